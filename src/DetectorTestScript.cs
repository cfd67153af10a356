/*
 * Lets the object be fired as a projectile by toggling the public launch flag. Update starts the
 * flight along the object's local right axis at speed and remembers where it began; clearing
 * launch or entering any trigger ends the flight and puts the object back there.
 */
using UnityEngine;

public class DetectorTestScript : MonoBehaviour {
    public float distance;
    public bool launch;
    public float speed = 2;
    public Vector3 heading = Vector3.forward;

    MovingWalls walls;
    Transform myTransform;

    // Use this for initialization
    void Start() {
        walls = FindObjectOfType(typeof(MovingWalls)) as MovingWalls;
        projectile = GetComponent<AyProjectile>();
        myTransform = transform;
    }

    // Update is called once per frame
    void Update() {
        // heading is recomputed every frame from the transform, so a value set on the public field
        // is overwritten.
        heading = myTransform.TransformDirection(Vector3.right);
        // _wasLaunched turns the level flag into edges, so BeginProjectile runs once per change of
        // launch rather than every frame.
        if (launch && !_wasLaunched) {
            origPosition = myTransform.position;
            projectile.BeginProjectile(heading, speed);
            _wasLaunched = true;
        } else if (!launch && _wasLaunched) {
            projectile.EndProjectile();
            myTransform.position = origPosition;
            _wasLaunched = false;
        }

    }

    void OnTriggerEnter(Collider col) {
        // launch stays true after this reset, so the next Update launches again from the start
        // position.
        if (_wasLaunched) {
            projectile.EndProjectile();
            myTransform.position = origPosition;
            _wasLaunched = false;
        }
    }

    AyProjectile projectile;
    bool _wasLaunched = false;
    Vector3 origPosition;
}
