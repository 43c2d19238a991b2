/*
 * Fades the leaderboard canvas group in and out by stepping its alpha in coroutines, and blocks
 * input until a fade-in completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_LeaderboardCanvas : MonoBehaviour
{
    public static UI_LeaderboardCanvas _instance;
    public CanvasGroup cGroup;
    public Sprite spr_null;

    public void Awake()
    {
        _instance = this;
    }

    public void ShowCanvas()
    {
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
		cGroup.interactable = false;
        cGroup.alpha = 0;
        cGroup.gameObject.SetActive(true);
        // Steps of 0.1 reach 1 in about ten passes. Each wait lasts at least one frame, so the
        // fade takes at least ten frames.
        while (cGroup.alpha < 1f)
        {
            cGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.01f);
        }
		cGroup.interactable = true;
    }

    public void HideCanvas()
    {
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        cGroup.interactable = false;
        cGroup.alpha = 1f;
        // Steps of 0.05 per frame take about twenty frames. The object is deactivated once alpha
        // reaches 0.
        while (cGroup.alpha > 0f)
        {
            cGroup.alpha -= 0.05f;
            yield return new WaitForEndOfFrame();
        }
        cGroup.interactable = false;
        cGroup.gameObject.SetActive(false);
    }
}
