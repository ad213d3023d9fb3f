/*
 * Displays one shared message overlay with an optional button. Show sets the text, fades in the
 * background, slides the title up, and slides the button in only when a callback is given. The
 * State field records whether the overlay is closed or open with or without the button, so a
 * second Show while open only swaps the text and callback and moves the button to match. Hide
 * fades everything out and runs an optional callback when the fade ends, or at once if already
 * closed.
 */
using System;
using UnityEngine;

public class NGUINotification : NGUIScreen
{
    /// <summary>
    /// Assigned in Start, so it stays null until this object's Start has run.
    /// </summary>
    public static NGUINotification instance;
    public UISprite background;
    public UILabel title;
    public UISprite button;

    public enum State
    {
        Closed,
        OpenWithCancel,
        OpenWithoutCancel
    }

    public State state;
    Action m_callback;

    void Start ()
    {
        state = State.Closed;

        gameObject.SetActive(false);
        background.transform.localScale = new Vector3(
            Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject),
            1136f,
            1f
            );

        instance = this;
    }

    public void Show(string notificationString)
    {
        Show(notificationString, null);
    }

    public void Show(string notificationString, Action callback)
    {
        m_callback = callback;
        title.text = notificationString;

        gameObject.SetActive(true);

        EnableButtons();

        if (state == State.Closed)
        {
            background.color = new Color(1f, 1f, 1f, 0f);
            Go.to(background, 1f, new GoTweenConfig()
                .colorProp("color", new Color(1f, 1f, 1f, 1f))
                .setEaseType(GoEaseType.QuintOut));
            // Title and button start off-screen below; the title rises from y -790 to 10 over 0.8
            // s.
            title.transform.localPosition = new Vector3(0f, -790, 0f);
            button.transform.localPosition = new Vector3(0f, -926, 0f);

            Go.to(title.transform, 0.8f, new GoTweenConfig()
                .localPosition(new Vector3(0f, 10f, 0f))
                .setEaseType(GoEaseType.QuintOut)
                .setDelay(0f)
                );

            if (callback != null)
            {
                state = State.OpenWithCancel;
                ButtonIn();
            }
            else
            {
                state = State.OpenWithoutCancel;
            }
        }
        else
        {
            // When already open, background and title stay as they are; only the button moves, and
            // only when the presence of a callback changes.
            if (state == State.OpenWithoutCancel && callback != null)
            {
                ButtonIn();
                state = State.OpenWithCancel;
            }
            else if (state == State.OpenWithCancel && callback == null)
            {
                ButtonOut();
                state = State.OpenWithoutCancel;
            }
        }

    }

    public void Hide(Action callback = null)
    {
        if (state != State.Closed)
        {
            DisableButtons();

            // Stops the show tweens first so a fade-in still running cannot fight the fade-out.
            Go.killAllTweensWithTarget(background);
            Go.killAllTweensWithTarget(title.transform);

            Go.to(background, 0.6f, new GoTweenConfig()
                .colorProp("color", new Color(1f, 1f, 1f, 0f))
                .setEaseType(GoEaseType.SineIn)
                .onComplete((tween) =>
                    {
                        // state is set to Closed before this runs. If Show reopened the overlay
                        // during the fade, the object is therefore left active.
                        if (state == State.Closed)
                            gameObject.SetActive(false);
                        if (callback != null)
                            callback();
                    }));

            Go.to(title.transform, 0.5f, new GoTweenConfig()
                .localPosition(new Vector3(0f, -790f, 0f))
                .setEaseType(GoEaseType.QuintIn)
                .setDelay(0.08f)
                );

            ButtonOut();

            state = State.Closed;
        }
        else
        {
            // Already closed: the callback runs immediately, with no animation.
            if (callback != null)
                callback();
        }
    }

    void ButtonIn()
    {
        Go.to(button.transform, 0.9f, new GoTweenConfig()
                .localPosition(new Vector3(0f, -126f, 0f))
                .setEaseType(GoEaseType.QuintOut)
                .setDelay(0.1f)
                );
    }

    void ButtonOut()
    {
        Go.to(button.transform, 0.6f, new GoTweenConfig()
                .localPosition(new Vector3(0f, -926f, 0f))
                .setEaseType(GoEaseType.QuintIn)
                .setDelay(0f)
                );
    }

    public void ContinueHandler()
    {
        if (m_callback != null)
            m_callback();
    }
}
