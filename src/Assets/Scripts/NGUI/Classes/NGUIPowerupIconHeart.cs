/*
 * Extends the power-up icon with a number label whose scale pops from near-zero back to its
 * original size on each animated count update.
 */
using UnityEngine;

#pragma warning disable 618 // 'GoTweenConfig.minFrame' is obsolete...

public class NGUIPowerupIconHeart : NGUIPowerupIcon
{
    private int m_heartCount;

    public UILabel text;
    private Vector3 m_textTransformInitial;

    /// <summary>
    /// Runs from the base Awake and captures the label's scene scale as the pop target.
    /// </summary>
    protected override void Init()
    {
        m_textTransformInitial = text.transform.localScale;
    }

    public void UpdateHeart(int count)
    {
        m_heartCount = count;

        text.text = count.ToString();

        UpdateHeartAnimation();
    }

    public void UpdateHeartInstantly(int count)
    {
        m_heartCount = count;
        
        text.text = count.ToString();
    }

    private void UpdateHeartAnimation()
    {
        // Stopping running tweens first lets rapid updates restart the pop instead of stacking.
        Go.killAllTweensWithTarget(text.transform);

        text.transform.localScale = scaleZero;

        Go.to(text.transform, 0.6f, new GoTweenConfig()
              .scale(m_textTransformInitial)
              .setEaseType(GoEaseType.BackOut));
    }
}
