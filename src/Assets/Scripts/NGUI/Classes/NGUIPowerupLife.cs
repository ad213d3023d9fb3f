/*
 * Shows a standalone heart with an "x" count label. AddLife and RemoveLife step a stored count by
 * one. UpdateLife animates the pair in when the count rises from zero and out when it falls to
 * zero.
 */
using UnityEngine;

public class NGUIPowerupLife : MonoBehaviour 
{
    public static NGUIPowerupLife instance;

    public UISprite heart;
    public UILabel text;

    /// <summary>
    /// Starts at 0 and can go below zero, since RemoveLife does not clamp.
    /// </summary>
    private int m_life;

	void Awake () 
    {
        m_life = 0;

        instance = this;

        heart.gameObject.SetActive(false);
        text.gameObject.SetActive(false);
	}

    public void AddLife()
    {
        UpdateLife(m_life + 1);
    }

    public void RemoveLife()
    {
        UpdateLife(m_life - 1);
    }

    public void UpdateLife(int newLife)
    {
        // Pop-in runs only from exactly zero, scaling to fixed sizes over 0.3 s with the label 0.1
        // s behind. Changes between non-zero values only rewrite the text.
        if (m_life == 0 && newLife > 0)
        {
            Go.killAllTweensWithTarget(heart.transform);
            Go.killAllTweensWithTarget(text.transform);
            heart.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            text.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            Go.to(heart.transform, 0.3f, new GoTweenConfig().scale(new Vector3(51.32419f, 43.5478f, 1f)).setEaseType(GoEaseType.BackOut));
            Go.to(text.transform, 0.3f, new GoTweenConfig().scale(new Vector3(50f, 50f, 1f)).setEaseType(GoEaseType.BackOut).setDelay(0.1f));
            heart.gameObject.SetActive(true);
            text.gameObject.SetActive(true);
        }
        else if (m_life > 0 && newLife == 0)
        {
            Go.killAllTweensWithTarget(heart.transform);
            Go.killAllTweensWithTarget(text.transform);
            Go.to(heart.transform, 0.1f, new GoTweenConfig()
                  .scale(new Vector3(0.01f, 0.01f, 0.01f))
                  .setEaseType(GoEaseType.SineIn)
                  .onComplete(tween => { heart.gameObject.SetActive(false); }));
            Go.to(text.transform, 0.1f, new GoTweenConfig()
                  .scale(new Vector3(0.01f, 0.01f, 0.01f))
                  .setEaseType(GoEaseType.SineIn)
                  .onComplete(tween => { text.gameObject.SetActive(false); }));
        }

        m_life = newLife;
        // For example, 3 gives "x3".
        text.text = "x" + m_life;
    }
}
