using UnityEngine;
using System.Collections;

/// <summary>
/// General Controller for Nazli's animations
/// Controls idle situtation with randomly winking her eye
/// </summary>
public class NazliAnimationController : MonoBehaviour
{
    private AnimationClip wink;         // wink animation
    private AnimationClip idle;         // idle animation

    // Use this for initialization
    void Start()
    {
        // starting coroutine
        StartCoroutine("animationAI");
    }

    /// <summary>
    /// Coroutine for random blinking
    /// </summary>
    /// <returns>yield value</returns>
    IEnumerator animationAI()
    {
        // This loop only ends when winAnimation or loseAnimation calls StopAllCoroutines.
        while (true)
        {
            // waits from 2 seconds to 8 seconds
            yield return new WaitForSeconds(Random.Range(2f, 8f));

            // most of the time plays wink a eye animation
            if (Random.Range(0f, 1f) < .65f)
            {
                // There is a 65% chance of a wink, otherwise the ear clip plays.
                GetComponent<Animation>().Play("nazli wink");
            }
            // play ear animation sometimes
            else
            {
                GetComponent<Animation>().Play("nazli ear");
            }        
        }
    }

    /// <summary>
    /// Starts winning animation
    /// </summary>
    public void winAnimation()
    {
        // This stops the idle loop so it cannot cut off the win clip. It also stops any earlier
        // win coroutine that is still waiting.
        StopAllCoroutines();

        StartCoroutine("winAnimationCoroutine");
    }

    /// <summary>
    /// Coroutine for winning animation and
    /// starting blinking process again.
    /// </summary>
    /// <returns>yield value</returns>
    IEnumerator winAnimationCoroutine()
    {
        GetComponent<Animation>().Play("nazli win");

        yield return new WaitForSeconds(.5f);

        // Coroutines are started by name string, so renaming a method breaks this call. The idle
        // loop waits 2–8 s first, so the next idle clip comes at least 2.5 s after the win starts.
        StartCoroutine("animationAI");
    }

    /// <summary>
    /// Starts losing animation
    /// </summary>
    public void loseAnimation()
    {
        StopAllCoroutines();

        // Nothing restarts the idle loop here. It stays stopped until winAnimation runs.
        GetComponent<Animation>().Play("nazli lose");
    }
}
