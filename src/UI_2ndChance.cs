/*
 * Runs the second-chance offer panel. On enable it hides its canvas group, waits a frame, caches
 * child layout sizes, plays the IN animation and, 1.75 seconds later, unlocks input and starts a
 * countdown. Update drains the countdown each frame and keeps the prompt text tinted to the
 * background's top color. Award2ndChance plays OUT and reloads the level, carrying the score over;
 * skipping or running out of time plays OUT and then shows game over. Both exits wait 1.75 seconds
 * for the OUT animation before they act.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class UI_2ndChance : MonoBehaviour
{
    public static UI_2ndChance _instance;
    public Animator anim;
    public CanvasGroup cg;
    public Text txt_timer;
    public Text txt_prompt1;
    public Text txt_prompt2;
    public Image img_timer;
    /// <summary>
    /// Seconds left on the countdown. UpdateInfo clamps it at zero, and OnEnable does not reset it.
    /// </summary>
    float iTime = 10;
    float maxTime = 10;

    /// <summary>
    /// StartTimer sets this once the intro animation finishes. Skipping or timing out clears it,
    /// which stops the countdown.
    /// </summary>
    bool bCoutdown;

    public CanvasGroup[] array_cGroups;
    public LayoutElement[] array_layoutElements;
    public Dictionary<int, Rect> dict_rects;

    public void StartTimer()
    {
        bCoutdown = true;
    }

    public void UI_PressedWatchVideo()
    {
        // This only shows the ad; the second chance itself is granted through Award2ndChance, not
        // here.
        AdManager._instance.ShowRewardedAd();
    }

    public void Award2ndChance()
    {
        StartCoroutine(DelayedRestart());
    }

    public void UI_PressedSkipVideo()
    {
        StartCoroutine(DelayedGameOver());
        bCoutdown = false;
    }

    void OnEnable()
    {
        _instance = this;
        UpdateInfo();
        StartCoroutine(Appear());
        // Shows the full count ("10" with maxTime 10) and a full ring before the countdown begins.
        txt_timer.text = maxTime.ToString();
        img_timer.fillAmount = 1;
    }

    void Update()
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        if (bCoutdown)
        {
            // Example: with 0.3 s left and a 0.5 s frame, iTime goes to -0.2 and is clamped to 0,
            // so the label shows 0 and the fill is 0/10 = 0. With 9.2 s left, CeilToInt makes the
            // label show 10.
            iTime -= Time.deltaTime;
            if (iTime < 0)
            {
                iTime = 0;
            }
            txt_timer.text = Mathf.CeilToInt(iTime).ToString();
            img_timer.fillAmount = iTime / maxTime;
            // The exact comparison holds because the clamp above sets iTime to exactly 0. Clearing
            // bCoutdown then makes this branch run only once.
            if (iTime == 0)
            {
                UI_PressedSkipVideo();
                bCoutdown = false;
            }
        }

        // This runs every frame, even while the countdown is off, so the prompts follow the
        // background's top color.
        txt_prompt1.color = TalroDor.ColorBallZ.Background._instance.sr_top.color;
        txt_prompt2.color = txt_prompt1.color;
    }

    IEnumerator Appear()
    {
        cg.alpha = 0;
        // Alpha stays 0 while one frame passes, so the layout settles before its rects are
        // captured.
        yield return new WaitForEndOfFrame();
        SetUpLayoutGroups();
        PlayAnim_IN();
        cg.alpha = 1f;
    }

    void SetUpLayoutGroups()
    {
        if (array_layoutElements.Length == 0) // Not Inited yet
        {
            Canvas.ForceUpdateCanvases();
            dict_rects = new Dictionary<int, Rect>();
            array_layoutElements = transform.GetComponentsInChildren<LayoutElement>(true);
            array_cGroups = transform.GetComponentsInChildren<CanvasGroup>(true);
            // Add Rects for each of them
            for (int i = 0; i < array_layoutElements.Length; ++i)
            {
                // Key i matches index i in array_layoutElements; DisableAllLayoutGroups looks
                // rects up by that index.
                dict_rects.Add(i, new Rect(array_layoutElements[i].GetComponent<RectTransform>().rect));
            }
        }
    }

    void DisableAllLayoutGroups()
    {
        for (int i = 0; i < array_layoutElements.Length; ++i)
        {
            Rect rect = dict_rects[i];
            // ignoreLayout takes each element out of layout control so the animator can move it
            // freely.
            array_layoutElements[i].ignoreLayout = true;
            array_layoutElements[i].GetComponent<RectTransform>().rect.Set(rect.x, rect.y, rect.width, rect.height);
        }

        foreach (CanvasGroup cg in array_cGroups)
        {
            // Blocks input on every child group while the panel animates.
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
        StartTimer();
    }

    void PlayAnim_IN()
    {
        DisableAllLayoutGroups();
        anim.Play("IN", 0, 0);
        // Input unlocks and the timer starts after 1.75 seconds, the same wait the OUT paths use.
        Invoke("EnableAllLayoutGroups", 1.75f);
    }

    IEnumerator DelayedRestart()
    {
        DisableAllLayoutGroups();
        anim.Play("OUT", 0, 0);
        yield return new WaitForSeconds(1.75f);
        // These static fields are set before ReloadLevel so the reloaded scene can read them. The
        // current score is stored as _prevScore, and _usedSecondChance records that the offer was
        // used.
        TalroDor.ColorBallZ.GameManager._autoRetrySameLevel = true;
        TalroDor.ColorBallZ.GameManager._prevScore = TalroDor.ColorBallZ.GameManager._instance.Score;
        TalroDor.ColorBallZ.GameManager._usedSecondChance = true;
        TalroDor.ColorBallZ.Util.ReloadLevel();
    }

    IEnumerator DelayedGameOver()
    {
        DisableAllLayoutGroups();
        anim.Play("OUT", 0, 0);
        yield return new WaitForSeconds(1.75f);
        TalroDor.ColorBallZ.GameManager._instance.ShowGameOver();
    }
}
