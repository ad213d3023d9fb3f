/*
 * Drives the in-game pause screen. Start stretches the background and hides the panel. Show resets
 * every element to a transparent, lowered pose and tweens them up into place with staggered
 * delays. The sound and music toggles read and write the soundDisabled and musicDisabled
 * preferences together with SoundController. Continue hides the panel and resumes play through
 * NGUIInfo. Restart and Menu disable this panel's buttons and hand off to NGUIPauseConfirm, which
 * re-enables them if the player backs out with Vazgec.
 */
using UnityEngine;

#pragma warning disable 618 // 'GoTweenConfig.minFrame' is obsolete...

public class NGUIPause : NGUIScreen
{
    /// <summary>
    /// Stretched to full screen width in Start; Show neither fades nor moves it.
    /// </summary>
    public UISprite background;

    /// <summary>
    /// Decorative sprites that fade in and rise 100 units in Show, each after its own delay.
    /// </summary>
    public UISprite splash1;
    public UISprite splash2;
    public UISprite banana;
    public UISprite chocolate;
    public UISprite strawberry;

    /// <summary>
    /// devamet and yenidenoyna fade in and rise, while menu only slides into place.
    /// </summary>
    public UISprite devamet;
    public UISprite yenidenoyna;
    public UISprite menu;

    /// <summary>
    /// The state methods switch only the On sprites on and off; the Off sprites are never
    /// deactivated here and are only animated.
    /// </summary>
    public UISprite soundOn;
    public UISprite soundOff;

    public UISprite musicOn;
    public UISprite musicOff;

    public NGUIInfo nguiInfo;
    public NGUIFader nguiFader;
    public NGUIPauseConfirm nguiPauseConfirm;

    /// <summary>
    /// Width is the screen width converted into UIRoot's virtual units, so the background spans the
    /// full width at any resolution; height is fixed at 1136. The panel then stays hidden until
    /// Show.
    /// </summary>
    void Start ()
    {
        background.transform.localScale = new Vector3(
            Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject),
            1136f,
            1f
            );

        gameObject.SetActive(false);
    }

    public void Show()
    {
        // Re-enables the buttons that Hide, Restart or Menu disabled.
        EnableButtons();
        gameObject.SetActive(true);

        // Every animated sprite starts fully transparent and the colour tweens below bring alpha
        // back to 1; menu is not faded, only moved.
        splash1.color = new Color(1f, 1f, 1f, 0f);
        splash2.color = new Color(1f, 1f, 1f, 0f);
        banana.color = new Color(1f, 1f, 1f, 0f);
        chocolate.color = new Color(1f, 1f, 1f, 0f);
        strawberry.color = new Color(1f, 1f, 1f, 0f);

        devamet.color = new Color(1f, 1f, 1f, 0f);
        yenidenoyna.color = new Color(1f, 1f, 1f, 0f);

        soundOn.color = new Color(1f, 1f, 1f, 0f);
        soundOff.color = new Color(1f, 1f, 1f, 0f);
        musicOn.color = new Color(1f, 1f, 1f, 0f);
        musicOff.color = new Color(1f, 1f, 1f, 0f);


        // Each start position sits 100 units below its tween target. For example, splash1 starts
        // at -13 and rises to 87. The x values laid out in the scene are kept.
        splash1.transform.localPosition = new Vector3(splash1.transform.localPosition.x, -13f, 0f);
        splash2.transform.localPosition = new Vector3(splash2.transform.localPosition.x, 90f, 0f);
        banana.transform.localPosition = new Vector3(banana.transform.localPosition.x, 234f, 0f);
        chocolate.transform.localPosition = new Vector3(chocolate.transform.localPosition.x, 73f, 0f);
        strawberry.transform.localPosition = new Vector3(strawberry.transform.localPosition.x, 197f, 0f);

        devamet.transform.localPosition = new Vector3(devamet.transform.localPosition.x, -100f, 0f);
        yenidenoyna.transform.localPosition = new Vector3(yenidenoyna.transform.localPosition.x, -234f, 0f);

        // menu starts 126 units below its target, and its tween also resets x to 0.
        menu.transform.localPosition = new Vector3(menu.transform.localPosition.x, -126f, 0f);

        soundOn.transform.localPosition = new Vector3(soundOn.transform.localPosition.x, -434f, 0f);
        soundOff.transform.localPosition = new Vector3(soundOff.transform.localPosition.x, -434f, 0f);
        musicOn.transform.localPosition = new Vector3(musicOn.transform.localPosition.x, -434f, 0f);
        musicOff.transform.localPosition = new Vector3(musicOff.transform.localPosition.x, -434f, 0f);

        // Opaque white, the fade-in target for every colour tween.
        Color restore = new Color(1f, 1f, 1f, 1);

        // Delays stagger the fades: decorative sprites start between 0.03 and 0.14 s and run 0.4
        // s, while buttons and toggles start between 0.06 and 0.17 s and run 0.3 s.
        Go.to(splash1, 0.4f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.03f)
            .setTimeScale(1)
            );

        Go.to(splash2, 0.4f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.05f)
            );

        Go.to(banana, 0.4f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.08f)
            );

        Go.to(chocolate, 0.4f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.11f)
            );

        Go.to(strawberry, 0.4f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.14f)
            );

        Go.to(devamet, 0.3f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.06f)
            );

        Go.to(yenidenoyna, 0.3f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.12f)
            );

         Go.to(soundOn, 0.3f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.15f)
            );

         Go.to(soundOff, 0.3f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.15f)
            );

         Go.to(musicOn, 0.3f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.17f)
            );

         Go.to(musicOff, 0.3f, new GoTweenConfig()
            .colorProp("color", restore)
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.17f)
            );

        // Position tweens pair with the fades above and mostly share their duration and delay, so
        // each element rises while it fades in. The music toggles rise from 0.18 s rather than
        // 0.17 s.
        Go.to(splash1.transform, 0.4f, new GoTweenConfig()
            .localPosition(new Vector3(splash1.transform.localPosition.x, 87f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.03f)
            );

        Go.to(splash2.transform, 0.4f, new GoTweenConfig()
            .localPosition(new Vector3(splash2.transform.localPosition.x, 190f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.05f)
            );

        Go.to(banana.transform, 0.4f, new GoTweenConfig()
            .localPosition(new Vector3(banana.transform.localPosition.x, 334f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.08f)
            );

        Go.to(chocolate.transform, 0.4f, new GoTweenConfig()
            .localPosition(new Vector3(chocolate.transform.localPosition.x, 173f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.11f)
            );

        Go.to(strawberry.transform, 0.4f, new GoTweenConfig()
            .localPosition(new Vector3(strawberry.transform.localPosition.x, 297f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.14f)
            );

        Go.to(devamet.transform, 0.3f, new GoTweenConfig()
            .localPosition(new Vector3(devamet.transform.localPosition.x, 0f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.06f)
            );

        Go.to(yenidenoyna.transform, 0.3f, new GoTweenConfig()
            .localPosition(new Vector3(yenidenoyna.transform.localPosition.x, -134f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.12f)
            );

        Go.to(soundOn.transform, 0.3f, new GoTweenConfig()
            .localPosition(new Vector3(soundOn.transform.localPosition.x, -334f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.15f)
            );

        Go.to(soundOff.transform, 0.3f, new GoTweenConfig()
            .localPosition(new Vector3(soundOff.transform.localPosition.x, -334f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.15f)
            );

        Go.to(musicOn.transform, 0.3f, new GoTweenConfig()
            .localPosition(new Vector3(musicOn.transform.localPosition.x, -334f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.18f)
            );

        Go.to(musicOff.transform, 0.3f, new GoTweenConfig()
            .localPosition(new Vector3(musicOff.transform.localPosition.x, -334f, 0f))
            .setEaseType(GoEaseType.QuintOut)
            .setDelay(0.18f)
            );

        // menu gets the longest tween, 0.7 s after a 0.1 s delay, and lands at the panel origin.
        Go.to(menu.transform, 0.7f, new GoTweenConfig()
            .localPosition(new Vector3(0f, 0f, 0f))
            .setDelay(0.1f)
            .setEaseType(GoEaseType.QuintOut)
            );


        // GetInt returns 0 for a missing key, so sound and music show as on until the player first
        // switches them off.
        if (PlayerPrefs.GetInt("soundDisabled") == 0)
            SoundOnState();
        else
            SoundOffState();

        if (PlayerPrefs.GetInt("musicDisabled") == 0)
            MusicOnState();
        else
            MusicOffState();

    }

    /// <summary>
    /// Hides at once with no fade-out and leaves running tweens alone. Buttons are disabled first
    /// so they stay inert until the next Show.
    /// </summary>
    public void Hide()
    {
        DisableButtons();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Flips the saved flag, applies it through SoundController and updates the toggle sprite. The
    /// preference and the audio state change together, so the next Show reads the matching value.
    /// </summary>
    public void MusicSwitch()
    {
        if (PlayerPrefs.GetInt("musicDisabled") == 0)
        {
            // Music is On
            // Switch it Off

            SoundController.muteMusic();
            PlayerPrefs.SetInt("musicDisabled", 1);

            MusicOffState();
        }
        else
        {
            // Music is Off
            // Switch it On

            SoundController.unmuteMusic();
            PlayerPrefs.SetInt("musicDisabled", 0);

            MusicOnState();
        }
    }

    /// <summary>
    /// Same pattern as MusicSwitch, using the soundDisabled key and the sound mute calls.
    /// </summary>
    public void SoundSwitch()
    {
        if (PlayerPrefs.GetInt("soundDisabled") == 0)
        {
            // Sound is On
            // Switch it Off

            SoundController.muteSound();
            PlayerPrefs.SetInt("soundDisabled", 1);

            SoundOffState();
        }
        else
        {
            // Sound is Off
            // Switch it On

            SoundController.unmuteSound();
            PlayerPrefs.SetInt("soundDisabled", 0);

            SoundOnState();
        }
    }

    void SoundOffState()
    {
        soundOn.gameObject.SetActive(false);
    }

    void SoundOnState()
    {
        soundOn.gameObject.SetActive(true);
    }

    void MusicOffState()
    {
        musicOn.gameObject.SetActive(false);
       
    }

    void MusicOnState()
    {
        musicOn.gameObject.SetActive(true);
    }

    // UI EVENTS BELOW

    public void Continue()
    {
        // Hides before resuming, so the pause panel is gone when play restarts.
        Hide();
        nguiInfo.ResumeGame();
    }

    public void Restart()
    {
        // This panel stays visible under the confirmation, but its buttons are disabled.
        // NGUIPauseConfirm.Vazgec re-enables them, while Cik resets the game through the fader.
        DisableButtons();
        nguiPauseConfirm.Show(NGUIPauseConfirm.QuitType.Restart);
    }

    public void Menu()
    {
        // Same hand-off as Restart; the QuitType passed here decides what NGUIPauseConfirm.Cik
        // does.
        DisableButtons();      
        nguiPauseConfirm.Show(NGUIPauseConfirm.QuitType.Menu);
    }
}
