/*
 * Plays one explosion burst when the object starts: it picks a random clip, emits a batch of
 * particles and gives each one an outward or kicked-back velocity. After that, every frame
 * reapplies the two sound pitches and points a FilmstripAnimator on the same object, if there is
 * one, at this renderer's material.
 */
using UnityEngine;

[System.Serializable]
public class Explosion : MonoBehaviour
{
    public float explosionPower             = 45f;
    public int particleNumber               = 200;
    public Vector3 movingVelocity;
    public ParticleEmitter emitter;
    public bool explodeSound                = true;
    public AudioSource explodeSoundEmitter;
    public AudioSource crashSoundEmitter;
    public AudioClip explodeSound1;
    public AudioClip explodeSound2;
    public AudioClip explodeSound3;
    public AudioClip explodeSound4;
    public AudioClip explodeSound5;
    public float explodeSoundPitch          = 1f;
    public float crashSoundPitch            = 1f;
    public bool kickBack;
    public int kickBackSign                 = 1;

    public void Start()
    {
        explodeSoundEmitter.clip = RandomSound();
        explodeSoundEmitter.Play();
        emitter.Emit(particleNumber);
        // The velocities edited below only take effect when the array is assigned back to the
        // emitter after the loop.
        Particle[] particleArray = emitter.particles;
        int i = 0;
        for (int j = particleArray.Length; i < j; i++)
        {
            Vector3 position                    = particleArray[i].position - base.transform.position;
            position.Normalize();
            if (kickBack)
            {
                // Integer division makes the first factor 1 for sign 1 and 0 for sign -1, and the
                // up factor 1.25 or 0.25. Sign 1 gives outward minus the travel direction plus
                // 1.25 up; sign -1 gives the travel direction plus 0.25 up. Both are scaled by a
                // random fraction of explosionPower.
                particleArray[i].velocity       = ((float)((kickBackSign + 1) / 2) * position - (float)kickBackSign * movingVelocity.normalized + (((float)kickBackSign + 1.5f) / 2f) * Vector3.up) * (explosionPower * Random.value);
            }
            else
            {
                // Without kickBack, every particle flies straight out at explosionPower and also
                // carries the moving velocity.
                particleArray[i].velocity       = position * explosionPower + movingVelocity;
            }
        }
        emitter.particles = particleArray;
        if (crashSoundEmitter && !explodeSound)
        {
            crashSoundEmitter.mute = true;
        }
    }

    private AudioClip RandomSound()
    {
        // Random.value lies in [0, 1], so num runs from 0 to 5. Values below 0.3 give clip 1, each
        // 0.2 band after that gives clips 2, 3 and 4, and 0.9 or more gives clip 5; for example,
        // 0.62 gives 3.6, which is cast to 3.
        int num = (int)(Random.value * 5f + 0.5f);
        AudioClip audioClip = null;
        if (num == 0 || num == 1)
        {
            audioClip = explodeSound1;
        }
        else if (num == 2)
        {
            audioClip = explodeSound2;
        }
        else if (num == 3)
        {
            audioClip = explodeSound3;
        }
        else if (num != 4)
        {
            audioClip = explodeSound5;
        }
        else
        {
            audioClip = explodeSound4;
        }
        return audioClip;
    }

    public void Update()
    {
        if (crashSoundEmitter)
        {
            crashSoundEmitter.pitch = crashSoundPitch;
        }
        explodeSoundEmitter.pitch               = explodeSoundPitch;
        FilmstripAnimator explodeMaterialChange = (FilmstripAnimator)gameObject.GetComponent(typeof(FilmstripAnimator));
        if (explodeMaterialChange != null)
        {
            explodeMaterialChange.targetMaterial    = base.renderer.material;
        }
    }
}
