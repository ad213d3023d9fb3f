/*
 * Lays out a centred row of power-up icons. Show and Hide map a Type to its icon, and ShowIcon or
 * HideIcon add it to or remove it from m_shownIcons, then recompute every position from the icons'
 * widths. UpdateLife drives the heart icon from a life count and hides it at zero. The list order
 * is the left-to-right order of the row.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 618 // 'GoTweenConfig.minFrame' is obsolete...

public class NGUIPowerupController : MonoBehaviour 
{
    public static NGUIPowerupController instance;

    public enum Type 
    {
        None,
        Turtle,
        Electric,
        Magnet,
        Heart
    }

    /// <summary>
    /// Icons currently in the row; duplicates are never added.
    /// </summary>
    private List<NGUIPowerupIcon> m_shownIcons;

    public NGUIPowerupIconHeart iconHeart;
    public NGUIPowerupIcon iconTurtle;
    public NGUIPowerupIcon iconElectric;
    public NGUIPowerupIcon iconMagnet;

    void Awake ()
    {
        m_shownIcons = new List<NGUIPowerupIcon>();

        instance = this;
    }

    public void Show (Type type)
    {
        switch (type)
        {
            case Type.Electric:
                ShowIcon(iconElectric);
                break;
            
            case Type.Heart:
                ShowIcon(iconHeart);
                break;
            
            case Type.Magnet:
                ShowIcon(iconMagnet);
                break;

            case Type.Turtle:
                ShowIcon(iconTurtle);
                break; 

            // None and any other value do nothing.
            default:
                break;
        }
    }

    public void Hide (Type type)
    {
        switch (type)
        {
            case Type.Electric:
                HideIcon(iconElectric);
                break;

            case Type.Heart:
                HideIcon(iconHeart);
                break;

            case Type.Magnet:
                HideIcon(iconMagnet);
                break;
            
            case Type.Turtle:
                HideIcon(iconTurtle);
                break; 

            default:
                break;
        }
    }

    public void UpdateLife(int life)
    {
        // At zero the heart shrinks out and its count is set without the pop animation. Any other
        // value shows the heart, which does nothing if it is already shown, and pops the new
        // count.
        if (life == 0)
        {
            HideIcon(iconHeart);
            iconHeart.UpdateHeartInstantly(life);
        }
        else
        {
            ShowIcon(iconHeart);
            iconHeart.UpdateHeart(life);
        }
    }

    private void ShowIcon (NGUIPowerupIcon icon)
    {
        if (m_shownIcons.Contains(icon))
            return;

        float totalWidth = 0f;

        for (int i = 0; i < m_shownIcons.Count; i++)
        {
            NGUIPowerupIcon other = m_shownIcons[i];
            totalWidth += other.width;
        }
        totalWidth += icon.width;

        // Centring example: existing widths 100 and 60 plus a new 80 give a total of 240 and a
        // start of -120. The existing centres move to -70 and 10, and the new icon appears at 80.
        float currentOffset = -totalWidth / 2f;
        float delayOffset = 0f;
        float tickOffset = 0.3f;

        for (int i = 0; i < m_shownIcons.Count; i++)
        {
            NGUIPowerupIcon other = m_shownIcons[i];

            currentOffset += other.width / 2f;
            other.MoveToPosition(currentOffset);
            currentOffset += other.width / 2f;
            // Each existing icon adds 0.3 s, so with two icons already shown the new one pops in
            // after 0.6 s; the existing icons move with no delay.
            delayOffset += tickOffset;
        }

        m_shownIcons.Add(icon);

        currentOffset += icon.width / 2f;
        icon.Show(currentOffset, delayOffset);
    }

    private void HideIcon (NGUIPowerupIcon icon)
    {
        if (!m_shownIcons.Contains(icon))
            return;

        // The removed icon shrinks in place while the remaining icons are recentred without it.
        icon.Hide();
        m_shownIcons.Remove(icon);

        float totalWidth = 0f;
        
        for (int i = 0; i < m_shownIcons.Count; i++)
        {
            NGUIPowerupIcon other = m_shownIcons[i];
            totalWidth += other.width;
        }
        
        float currentOffset = -totalWidth / 2f;
        float delayOffset = 0f;
        float tickOffset = 0.3f;
        
        for (int i = 0; i < m_shownIcons.Count; i++)
        {
            NGUIPowerupIcon other = m_shownIcons[i];
            
            currentOffset += other.width / 2f;
            other.MoveToPosition(currentOffset);
            currentOffset += other.width / 2f;
            delayOffset += tickOffset;
        }
    }
}
