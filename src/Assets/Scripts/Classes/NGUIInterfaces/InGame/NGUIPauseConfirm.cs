/*
 * Shows a confirmation panel over the pause screen for leaving to the menu or restarting. Show
 * records which QuitType was chosen and fades in the background, text and two buttons with
 * staggered delays. Vazgec closes it and gives button control back to NGUIPause. Cik acts on the
 * stored type, then clears the challenge object and resets through NGUIFader.
 */
using UnityEngine;

#pragma warning disable 618 // 'GoTweenConfig.minFrame' is obsolete...

public class NGUIPauseConfirm : NGUIScreen 
{
    public enum QuitType
    {
        Menu,
        Restart
    }

    public UISprite background;

    public UISprite text;

    public UISprite button1;
    public UISprite button2;

    public NGUIPause nguiPause;
    public NGUIFader nguiFader;

    /// <summary>
    /// Set by each Show and read only by Cik.
    /// </summary>
    QuitType m_type;

    void Start ()
    {
        gameObject.SetActive(false);
        background.transform.localScale = new Vector3(
            Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject),
            1136f,
            1f
            );
    }

    public void Show(QuitType type)
    {
        gameObject.SetActive(true);

        m_type = type;

        EnableButtons();

        background.color = new Color(1f, 1f, 1f, 0f);
        text.color = new Color(1f, 1f, 1f, 0f);

        button1.color = new Color (1f, 1f, 1f, 0f);
        button2.color = new Color (1f, 1f, 1f, 0f);

        Go.to(background, 0.3f, new GoTweenConfig()
            .colorProp("color", Color.white)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0f)
            );

        Go.to(text, 0.3f, new GoTweenConfig()
            .colorProp("color", Color.white)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.05f)
            );

        Go.to(button1, 0.3f, new GoTweenConfig()
            .colorProp("color", Color.white)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.1f)
            );

        Go.to(button2, 0.3f, new GoTweenConfig()
            .colorProp("color", Color.white)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.15f)
            );
    }

    public void Hide()
    {
        DisableButtons();
        gameObject.SetActive(false);
    }

    public void Vazgec()
    {
        Hide();
        nguiPause.EnableButtons();
    }

    public void Cik()
    {  
        if (m_type == QuitType.Menu)
        {
            GameState.shouldStartWithMenu = true;
        }
        else
        {
            // A restart also rewinds the tutorial step. It needs a GameAI in the loaded scene,
            // which it looks up and restarts before the reset.
            GameState.shouldStartWithMenu = false;
            GameAI.currentTutorialStep = 0;
            (FindObjectOfType(typeof(GameAI)) as GameAI).restartGame();
        }

        // Runs for both quit types.
        PlatformServiceHelper.challengeObject = null;
        nguiFader.ResetGame();
    }
}
