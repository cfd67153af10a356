/*
 * Drives one segment of a bike's trail wall: a box stretched along its local z axis, with a
 * thicker ghost copy that is scaled and moved along with it. A wall starts to sink once its owner
 * is gone, or once its lifespan runs out while it is on layer 8. It plays static part of the way
 * down and destroys itself and its ghost when low enough. Walls link to predecessors, so
 * StartFading spreads back along the chain. Split cuts a hole by shortening this wall and spawning
 * a new segment for the far side.
 */
using UnityEngine;

[System.Serializable]
public class WallScript : MonoBehaviour
{
    /// <summary>
    /// Shared by every wall, so changing one value changes all walls started afterwards.
    /// </summary>
    [System.NonSerialized]
    public static float wallThickness = 0.08f;
    [System.NonSerialized]
    public static float wallHeight;
    [System.NonSerialized]
    public static float wallVerticalOffset;
    [System.NonSerialized]
    public static float ghostThickness = 2.5f;
    [System.NonSerialized]
    public static float ghostVerticalOffset;
    [System.NonSerialized]
    public static float fadeSpeed = 0.85f;
    private Vector3 initialPosition;
    public GameObject ghost;
    private GameObject predecessorWall;
    private bool fade;
    public BikeScript owner;
    private float length;
    public float lifeSpan                           = 10f;
    public GameObject wallPrefab;
    public StaticAnimator staticAnimation;
    public Explosion explosion;
	
    public void Awake()
    {
        // Replaces the prefab reference with this wall's own ghost instance, which the rest of the
        // class moves, scales and destroys.
        ghost = (GameObject)Object.Instantiate(this.ghost, base.transform.position, base.transform.rotation);
        staticAnimation = gameObject.GetComponent<StaticAnimator>();
    }
	
    public void Start()
    {
        // Recorded before the offset below, so InitialPosition and EndPoint measure from the spawn
        // point.
        initialPosition = base.transform.position;
        base.transform.localScale = new Vector3(wallThickness, wallHeight, .5f * wallThickness);
        base.transform.Translate(0f, wallVerticalOffset, -.25f * wallThickness);
        ghost.transform.localScale = new Vector3(ghostThickness, wallHeight, (.5f * ghostThickness));
        ghost.transform.Translate(0f, ghostVerticalOffset, (-.25f * ghostThickness));
        fade = false;
    }

    public void Update()
    {
        lifeSpan -= Time.deltaTime;

        // Nothing in Update clears fade once it is set; only SetLength clears it.
        if (owner == null || (lifeSpan <= 0 && gameObject.layer == 8))
        {
			fade = true;
			base.enabled = true;
        }

        if (fade)
        {
            float yPos = gameObject.transform.position.y - Time.deltaTime * fadeSpeed;
            Vector3 pos                     = gameObject.transform.position;
            pos.y                           = yPos;
            gameObject.transform.position    = pos;

            // With fadeSpeed 0.85 and a height of 2, a wall at y 0 starts static after about 0.6 s
            // (y below -0.5) and is destroyed after about 2.35 s. StartStatic is called again on
            // every frame inside that band.
            if (gameObject.transform.position.y < -wallHeight)
            {
                Object.Destroy(ghost);
                Object.Destroy(gameObject);
            }
            else if (gameObject.transform.position.y < -wallHeight / 4f)
            {
                staticAnimation.StartStatic(1f);                
            }
        }
        // Puts the tracked length back onto the scale when the two differ. ChangeLength also adds
        // the amount to length, so l restores it. For example, length 3 and scale z 2.5 give
        // ChangeLength(0.5), which sets scale z to 3 while length stays 3.
        if (base.transform.localScale.z != length)
        {
            float l                         = length;
            ChangeLength(length - base.transform.localScale.z);
            length = l;
        }
    }

    public void SetPredecessor(object predecessor)
    {
        predecessorWall = predecessor as GameObject;
    }

    public void ChangeLength(float amount)
    {
        float z                             = gameObject.transform.localScale.z + amount;
        Vector3 scale                       = gameObject.transform.localScale;
        scale.z                             = z;
        gameObject.transform.localScale     = scale;
        // For a box centred on its pivot, moving by half the change keeps the opposite end in
        // place, so the wall grows at one end only.
        gameObject.transform.Translate(0f, 0f, amount / 2f);
        Vector3 ghostScale                  = ghost.transform.localScale;
        ghostScale.z                        = z;
        ghost.transform.localScale          = ghostScale;
        ghost.transform.Translate(0f, 0f, amount / 2f);
        length                              = length + amount;
    }

    public float GetLength()
    {
        // Reads the scale, which can differ from Length() until the next Update brings them back
        // together.
        return base.transform.localScale.z;
    }

    public void SetLength(float amount)
    {
        fade = false;
        // Turns the absolute length into a change: a length of 2 with SetLength(5) gives
        // ChangeLength(3).
        ChangeLength(amount - GetLength());
    }

    public void ChangeSize(float scaleFactor)
    {
        base.transform.localScale = new Vector3(base.transform.localScale.x, scaleFactor, base.transform.localScale.z);
    }

    public void SetToWallLayer()
    {
        gameObject.layer = 8;
    }

    public void StartFading()
    {
        fade = true;
        base.enabled = true;
        // Recurses through every predecessor, so the whole chain behind this wall fades.
        if (predecessorWall != null)
        {
        	WallScript previousWallScript = predecessorWall.GetComponent<WallScript>();
            previousWallScript.StartFading();
        }
    }

    public bool IsFading()
    {
        return fade;
    }

    public float Length()
    {
        return length;
    }

    public Component PredecessorScript()
    {
        // Unity's null test also treats a destroyed predecessor as missing, giving null.
        return !predecessorWall ? null : predecessorWall.GetComponent<WallScript>();
    }

    public Vector3 InitialPosition()
    {
        return initialPosition;
    }

    public Vector3 EndPoint()
    {
    	return (initialPosition + length * base.transform.TransformDirection(new Vector3(0f, 0f, 1f)).normalized);
    }

    public void Split(Vector3 holePos, float holeSize)
    {
        // A hole as long as the wall, or longer, just makes the whole wall fade.
        if (holeSize >= length) {
            fade = true;
            return;
        }
        Vector3 direction       = base.transform.TransformDirection(new Vector3(0f, 0f, 1f)).normalized;
        Vector3 endPoint        = initialPosition + length * direction;
        // The split point is placed on the wall's line at the hole's distance from the start,
        // whichever side the hole lies on.
        Vector3 splitPosition   = initialPosition + (holePos - initialPosition).magnitude * direction;

        float lengthOfFirstAfter	= (endPoint - splitPosition).magnitude;
        float totalLength           = (splitPosition - initialPosition).magnitude;
    
        if (owner != null && owner.currentWall == gameObject)
        {
            // Only when this is the owner's current wall does the owner start a new one before the
            // cut.
            owner.CreateNewWall();
        }

        Vector3 previousWallPosition    = new Vector3(splitPosition.x, base.transform.position.y, splitPosition.z);
        GameObject previousWall         = (GameObject)Object.Instantiate(this.wallPrefab, previousWallPosition, base.transform.rotation);
        previousWall.layer                      = gameObject.layer;
        previousWall.renderer.material          = (owner != null) ? owner.wallMaterial : renderer.material;
        WallScript previousWallScript           = previousWall.GetComponent<WallScript>();
        // The new segment takes over this wall's predecessor and then becomes this wall's
        // predecessor, so StartFading still reaches every piece.
        previousWallScript.SetPredecessor(predecessorWall);
        previousWallScript.owner                = owner;
		previousWallScript.name					= "foo";
        // Copying the remaining lifespan makes both pieces expire together.
        previousWallScript.lifeSpan             = lifeSpan;
        
        SetPredecessor(previousWall);
        previousWallScript.ChangeLength(holeSize);
        previousWallScript.staticAnimation.StartStatic(staticAnimation.staticTimeRemaining);
        // With length 10, the hole at 4 and a hole size of 2, the far piece gets 6 - 1 = 5. This
        // wall changes by 4 - 10 - 1 = -7, down to 3, and 3 + 2 + 5 = 10.
        previousWallScript.length = lengthOfFirstAfter - holeSize / 2f;
        if (previousWallScript.length <= 0f)
        {
            // A piece left with no length is dropped by twice the wall height.
            previousWallScript.transform.Translate(0f, -wallHeight * 2f, 0f);
        }
        
        ChangeLength((totalLength - length - holeSize / 2f));
        if (length < 0f)
        {
            base.transform.Translate(0f, -wallHeight * 2f, 0f);
        }
        Explosion e = (Explosion)Object.Instantiate(this.explosion, splitPosition, base.transform.rotation);
        
        // The explosion is tinted with the wall's own colour when its material has one, and
        // otherwise with the owner's trail colour, if the owner is still there.
        if(renderer.material.HasProperty("_Color"))
        {
        	e.renderer.material.SetColor("_TintColor", renderer.material.color);
    	}
        else if (owner != null)
        {
        	e.renderer.material.SetColor("_TintColor", owner.trailColor);
        }
    }
}
