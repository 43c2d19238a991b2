/*
 * Drives the end-of-level results panel. On enable it fills in the score, level, goal and best
 * texts, picks a complete or failed title, tints the labels with the background's bottom color and
 * plays a results sound. It then fades in with the same sequence as the other panels: wait a
 * frame, cache the layout, play IN. After 1.5 seconds input unlocks and a static ad is attempted.
 * The play button plays OUT and, 1.5 seconds later, reloads the level with the auto-retry flag
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class UI_GameOver : MonoBehaviour
{
    public static UI_GameOver _instance;
    public Animator anim;
    public CanvasGroup cg;

    public Text txt_title;
    public Text txt_playButton;
    public Text txt_Score;
    public Text txt_level;
    public Text txt_goal;
    public Text txt_best;

    public CanvasGroup[] array_cGroups;
    public LayoutElement[] array_layoutElements;
    /// <summary>
    /// Rects keyed by index into array_layoutElements, captured once on the first appearance.
    /// </summary>
    public Dictionary<int, Rect> dict_rects;

    void OnEnable()
    {
        _instance = this;
        UpdateInfo();
        StartCoroutine(Appear());

        // LevelCompleted decides both the title and the play button label, for example "Next
        // Level" rather than "Retry".
        if (TalroDor.ColorBallZ.GameManager._instance.LevelCompleted)
        {
            txt_title.text = "Level Complete!";
            txt_playButton.text = "Next Level";
        }
        else
        {
            txt_title.text = "Level Failed!";
            txt_playButton.text = "Retry";
        }

        txt_Score.color = TalroDor.ColorBallZ.Background._instance.sr_bottom.color;
        txt_goal.color = txt_Score.color;
        txt_level.color = txt_Score.color;
        txt_best.color = txt_Score.color;
        TalroDor.ColorBallZ.GameManager._instance.PlaySound_ShowResults();
    }

    public void UpdateInfo()
    {
        // Rich-text tags show each value in white under a label that OnEnable tints. The \n puts
        // the value on its own line.
        txt_level.text = "Level\n<color=white>" + TalroDor.ColorBallZ.GameManager._instance.Level.ToString() + "</color>";
        txt_Score.text = "Score\n<color=white>" + TalroDor.ColorBallZ.GameManager._instance.Score.ToString() + "</color>";
        txt_goal.text = "Goal\n<color=white>" + TalroDor.ColorBallZ.GameManager._instance.Goal.ToString() + "</color>";
        txt_best.text = "Best\n<color=white>" + TalroDor.ColorBallZ.Util.GetBestScore().ToString() + "</color>";
    }

    IEnumerator Appear()
    {
        cg.alpha = 0;
        // Alpha stays 0 for one frame so the layout settles before its sizes are captured.
        yield return new WaitForEndOfFrame();
        SetUpLayoutGroups();
        PlayAnim_IN();
        cg.alpha = 1f;
    }

    void SetUpLayoutGroups()
    {
        // Only the first appearance captures sizes; later enables reuse the arrays and dict_rects.
        if (array_layoutElements.Length == 0) // Not Inited yet
        {
            // Forces a layout pass so the rects read below reflect final sizes.
            Canvas.ForceUpdateCanvases();
            dict_rects = new Dictionary<int, Rect>();
            array_layoutElements = transform.GetComponentsInChildren<LayoutElement>(true);
            array_cGroups = transform.GetComponentsInChildren<CanvasGroup>(true);
            // Add Rects for each of them
            for (int i = 0; i < array_layoutElements.Length; ++i)
            {
                dict_rects.Add(i, new Rect(array_layoutElements[i].GetComponent<RectTransform>().rect));
            }
        }
    }

    void DisableAllLayoutGroups()
    {
        for (int i = 0; i < array_layoutElements.Length; ++i)
        {
            Rect rect = dict_rects[i];
            // Frees each element from layout control while the animator moves it.
            array_layoutElements[i].ignoreLayout = true;
            array_layoutElements[i].GetComponent<RectTransform>().rect.Set(rect.x, rect.y, rect.width, rect.height);
        }

        foreach (CanvasGroup cg in array_cGroups)
        {
            cg.interactable = false;
        }
    }

    void EnableAllLayoutGroups()
    {
        foreach (LayoutElement le in array_layoutElements)
        {
            le.ignoreLayout = false;
        }

        foreach (CanvasGroup cg in array_cGroups)
        {
            cg.interactable = true;
        }
        // The static ad is attempted only after the intro has finished and input is back.
        AdManager._instance.AttemptToShowStaticAd();
    }

    void PlayAnim_IN()
    {
        DisableAllLayoutGroups();
        anim.Play("IN", 0, 0);
        // The 1.5 seconds here matches the wait in DelayedRestart.
        Invoke("EnableAllLayoutGroups", 1.5f);
    }

    public void UI_PressedPlayButton()
    {
        // Both branches run DelayedRestart, so completed and failed levels leave this panel the
        // same way.
        if (!TalroDor.ColorBallZ.GameManager._instance.LevelCompleted)
        {
            StartCoroutine(DelayedRestart());
        }
        else
        {
            StartCoroutine(DelayedRestart());
        }
    }

    IEnumerator DelayedRestart()
    {
        DisableAllLayoutGroups();
        anim.Play("OUT", 0, 0);
        yield return new WaitForSeconds(1.5f);
        // The flag is set before the reload because UI_CanvasMain.Awake checks it and hides the
        // main menu panel.
        TalroDor.ColorBallZ.GameManager._autoRetrySameLevel = true;
        TalroDor.ColorBallZ.Util.ReloadLevel();
    }

    public void UI_PressedShareButton()
    {
        ShareManager._instance.TakeScreenShot();
    }

    public void UI_PressedRateButton()
    {
    }
}
