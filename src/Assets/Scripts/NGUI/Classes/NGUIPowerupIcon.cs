/*
 * Animates one icon of the power-up row. It remembers its scene scale, starts hidden, pops in with
 * a bounce at a given x, slides along x, and shrinks out before deactivating.
 * NGUIPowerupController reads width to space the row.
 */
using UnityEngine;

#pragma warning disable 618 // 'GoTweenConfig.minFrame' is obsolete...

public class NGUIPowerupIcon : MonoBehaviour
{
    protected Vector3 m_initialScale;
    protected static Vector3 scaleZero = new Vector3(0.001f, 0.001f, 0.001f);

    public float width;

	void Awake ()
    {
        // Scale is captured before deactivating and before Init, so Show can restore it.
        m_initialScale = transform.localScale;
        gameObject.SetActive(false);
        Init();
    }

    protected virtual void Init()
    {
        
    }

    public void MoveToPosition(float x, float delay = 0f)
    {
        GoTween tween = Go.to(transform, 0.6f, new GoTweenConfig()
                              .localPosition(new Vector3(x, 0f, 0f))
                              .setDelay(delay)
                              .setEaseType(GoEaseType.QuintInOut));
    }

    public void Show(float x, float delay = 0f)
    {
        // Stops any running move or Hide tween on this transform, so a quick hide-then-show starts
        // cleanly from near-zero scale.
        Go.killAllTweensWithTarget(transform);
        gameObject.SetActive(true);
        transform.localPosition = new Vector3(x, 0f, 0f);
        transform.localScale = scaleZero;

        GoTween tween = Go.to(transform, 0.6f, new GoTweenConfig()
                            .scale(m_initialScale)
                            .setDelay(delay)
                            .setEaseType(GoEaseType.BounceOut));
    }

    public void Hide(float delay = 0f)
    {
        GoTween tween = Go.to(transform, 0.3f, new GoTweenConfig()
                              .scale(scaleZero)
                              .setDelay(delay)
                              .setEaseType(GoEaseType.SineIn)
                              .onComplete(t => { gameObject.SetActive(false); }));
    }
}
