/*
 * Shows the in-game panel with score, goal and level. On enable it fills in the texts, tints them
 * with the background's bottom color, and fades in after one frame. The fade-in caches child
 * layout sizes, plays the IN animation and unlocks input 0.5 seconds later. UpdateInfo is public
 * and is not called per frame here, so the texts change only when something calls it. PlayAnim_OUT
 * locks input and plays OUT with no follow-up action.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class UI_InGame : MonoBehaviour
{
    public static UI_InGame _instance;
    public Animator anim;
    public CanvasGroup cg;

    public Text txt_Score;
    public Text txt_level;
    public Text txt_goal;

    public CanvasGroup[] array_cGroups;
    public LayoutElement[] array_layoutElements;
    public Dictionary<int, Rect> dict_rects;

    void OnEnable()
    {
        _instance = this;
        UpdateInfo();
        StartCoroutine(Appear());
        txt_Score.color = TalroDor.ColorBallZ.Background._instance.sr_bottom.color;
        txt_goal.color = txt_Score.color;
        txt_level.color = txt_Score.color;
    }

    public void UpdateInfo()
    {
        txt_Score.text = "Score: <color=white>" + TalroDor.ColorBallZ.GameManager._instance.Score.ToString() + "</color>";
        txt_goal.text = "Goal: <color=white>" + TalroDor.ColorBallZ.GameManager._instance.Goal.ToString() + "</color>";
        txt_level.text = "Level <color=white>" + TalroDor.ColorBallZ.GameManager._instance.Level.ToString() + "</color>";
    }

    IEnumerator Appear()
    {
        cg.alpha = 0;
        yield return new WaitForEndOfFrame();
        // Repeats the tint from OnEnable one frame later, so a background color set during that
        // frame is picked up.
        txt_Score.color = TalroDor.ColorBallZ.Background._instance.sr_bottom.color;
        txt_goal.color = txt_Score.color;
        txt_level.color = txt_Score.color;
        SetUpLayoutGroups();
        PlayAnim_IN();
        cg.alpha = 1f;
    }

    void SetUpLayoutGroups()
    {
        // Only the first appearance captures sizes; later enables reuse the cached arrays and
        // rects.
        if (array_layoutElements.Length == 0) // Not Inited yet
        {
            Canvas.ForceUpdateCanvases();
            dict_rects = new Dictionary<int, Rect>();
            // The true argument includes inactive children, so hidden elements are cached as well.
            array_layoutElements = transform.GetComponentsInChildren<LayoutElement>(true);
            array_cGroups = transform.GetComponentsInChildren<CanvasGroup>(true);
            // Add Rects for each of them
            for (int i = 0; i < array_layoutElements.Length; ++i)
            {
                // Key i lines up with index i in array_layoutElements for lookups in
                // DisableAllLayoutGroups.
                dict_rects.Add(i, new Rect(array_layoutElements[i].GetComponent<RectTransform>().rect));
            }
        }
    }

    void DisableAllLayoutGroups()
    {
        for (int i = 0; i < array_layoutElements.Length; ++i)
        {
            Rect rect = dict_rects[i];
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
    }

    void PlayAnim_IN()
    {
        DisableAllLayoutGroups();
        anim.Play("IN", 0, 0);
        // Input returns after 0.5 seconds, a shorter delay than the results panels use.
        Invoke("EnableAllLayoutGroups", 0.5f);
    }

    public void PlayAnim_OUT()
    {
        // Input stays locked after OUT; only the delayed call in PlayAnim_IN unlocks it again.
        DisableAllLayoutGroups();
        anim.Play("OUT", 0, 0);
    }
}
