using UnityEngine;
using System.Collections;

/// <summary>
/// Obstacle controller for chicken.
/// This script controls chicken sounds,
/// particle emitters and gameplay flow.
/// </summary>
public class ObstacleChicken : Obstacle
{
    public GameObject chicken;              // chicken mesh
    public ParticleSystem dust;             // dust effect
    public ParticleSystem feathers;         // feather effect
    public ParticleSystem hit;              // hit effect

    public AudioSource soundRun;            // run sound
    public AudioSource soundDie;            // die sound

    #region General Methods

    /// <summary>
    /// This method is called when player colides the obstacle.
    /// This controls sound effect and particle eimitters.
    /// </summary>
    public override void CollideWithObstacle()
    {
		base.CollideWithObstacle();
        // This stops the running sound loop, so the chicken stops crying after it is hit.
        StopAllCoroutines();

        soundDie.Play();

        dust.Emit(20);
        feathers.Emit(20);

        chicken.SetActive(false);

        hit.Emit (30);
    }

    /// <summary>
    /// Stop all coroutines on recycle.
    /// </summary>
    public override void Recycled()
    {
        // stop all animations and sounds
        StopAllCoroutines();
    }

    /// <summary>
    /// Start coroutine with respawn
    /// </summary>
    public override void Respawned()
    {
        // Each call starts another sound loop. Recycled must stop the previous loop before a
        // second Respawned, or the loops overlap.
        StartCoroutine("c_ChickenSound");
    }
    #endregion

    /// <summary>
    /// This coroutine controls the chicken sound.
    /// 0.4 - 0.6 sound level and 1 - 1.5 seconds for sound intervals
    /// </summary>
    /// <returns></returns>
    IEnumerator c_ChickenSound()
    {
        while (true)
        {
            // sound multiplier according to sound check
            float m = SoundController.isSoundDisabled ? 0f : 1f;

            // The sound setting is read on every cry, so a toggle takes effect on the next one.
            // When sound is off the range is 0–0, and the clip plays at volume 0.
            soundRun.volume = Random.Range(0.4f * m, 0.6f * m);
            soundRun.Play();

            // Mixing an int and a float argument picks the float overload, so the gap is 1–1.5 s,
            // not a whole number.
            yield return new WaitForSeconds(Random.Range(1, 1.5f));
        }
    }
}
