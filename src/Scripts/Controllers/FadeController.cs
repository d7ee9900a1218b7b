/*
 * Fades a CanvasGroup in or out through the static Show and Hide methods and runs an optional
 * callback when the fade ends. Each direction stops the other's coroutine. While either coroutine
 * runs, isFading is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Five;
using UnityEngine.UI;

public class FadeController : Singleton<FadeController>
{
    Coroutine showCoroutine = null;
    Coroutine hideCoroutine = null;

    [SerializeField]
    CanvasGroup canvasGroup;

    protected override void Awake()
    {
        base.Awake();

        canvasGroup.alpha = 0;
    }

    public bool isFading
    {
        get { return (showCoroutine != null || hideCoroutine != null); }
    }

    void ShowFade(Action action)
    {
        if (hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);

            hideCoroutine = null;
        }

        // The overlay blocks input from the moment a fade-in starts.
        canvasGroup.blocksRaycasts = true;

        if(!gameObject.activeSelf)
        {
            canvasGroup.alpha = 0;

            gameObject.SetActive(true);
        }

        // A Show call during a running fade-in keeps the first coroutine and its callback; the new
        // action is not run.
        if(showCoroutine == null)
        {
            showCoroutine = StartCoroutine(ShowCoroutine(action));
        }
    }

    void HideFade(Action action = null)
    {
        // An inactive object is already hidden, so the callback runs at once.
        if (!gameObject.activeSelf)
        {
            if (action != null)
                action();
            return;
        }

        if (showCoroutine != null)
        {
            StopCoroutine(showCoroutine);

            showCoroutine = null;
        }

        // Hide always starts from full opacity, even if a fade-in was only partly done.
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = false;

        if(hideCoroutine == null)
        {
            hideCoroutine = StartCoroutine(HideCoroutine(action));
        }
    }

    IEnumerator ShowCoroutine(Action action = null)
    {
        while (canvasGroup.alpha < 1.0f)
        {
            yield return null;

            // Alpha rises by 7 per second, so a fade from 0 takes about 0.14s; the first step
            // comes one frame after the start.
            canvasGroup.alpha += 7 * Time.deltaTime;
        }

        canvasGroup.alpha = 1;

        showCoroutine = null;

        if(action != null)
        {
            action();
        }
    }

    IEnumerator HideCoroutine(Action action = null)
    {
        while (canvasGroup.alpha > 0)
        {
            yield return null;

            canvasGroup.alpha -= 7 * Time.deltaTime;
        }

        canvasGroup.alpha = 0;

        // Deactivated at the end so the next Show resets alpha to 0 before fading in.
        gameObject.SetActive(false);

        hideCoroutine = null;

        if (action != null)
        {
            action();
        }
    }

    public static void Show(Action action = null)
    {
        Singleton<FadeController>.Instance.ShowFade(action);
    }

    public static void Hide(Action action = null)
    {
        Singleton<FadeController>.Instance.HideFade(action);
    }
}
