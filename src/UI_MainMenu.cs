/*
 * Runs the main menu panel. It starts hidden and non-interactive; then Start caches child layout
 * sizes, locks them, plays the IN animation and unlocks input after 1 second. It shows the saved
 * level and best score, tinted with the background's top color. Pressing start plays OUT and asks
 * GameManager to run DOStart 1.5 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_MainMenu : MonoBehaviour
{
    public Animator anim;
    public CanvasGroup cg;
    public CanvasGroup[] array_cGroups;
    public LayoutElement[] array_layoutElements;
    public Dictionary<int, Rect> dict_rects;

    public Text txt_level;
    public Text txt_best;

    void OnEnable()
    {
        // Hidden and locked here; Start makes the panel visible, and EnableAllLayoutGroups
        // restores input one second later.
        cg.interactable = false;
        cg.alpha = 0;
    }

    void Start()
    {
        SetUpLayoutGroups();
        // Unlike the other panels, setup runs in Start without a frame wait, and layout is locked
        // before IN plays.
        DisableAllLayoutGroups();
        PlayAnim_IN();
        Invoke("EnableAllLayoutGroups", 1f);
        txt_level.color = TalroDor.ColorBallZ.Background._instance.sr_top.color;
        txt_best.color = txt_level.color;
        txt_level.text = "Level\n<color=white>" + TalroDor.ColorBallZ.Util.GetLevel().ToString() + "</color>";
        txt_best.text = "Best\n<color=white>" + TalroDor.ColorBallZ.Util.GetBestScore().ToString() + "</color>";
    }

    void SetUpLayoutGroups()
    {
        // Only runs when no layout elements are cached yet; later calls keep the first capture.
        if (array_layoutElements.Length == 0) // Not Inited yet
        {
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
        cg.interactable = true;
    }

    void PlayAnim_IN()
    {
        anim.Play("IN", 0, 0);
        // The panel becomes visible at the moment IN starts, after being hidden in OnEnable.
        cg.alpha = 1;
    }

    public void UI_PressedStart()
    {
        DisableAllLayoutGroups();
        anim.Play("OUT", 0, 0);

        // The delayed call is scheduled on GameManager, so it still fires if this menu is
        // deactivated in the meantime.
        TalroDor.ColorBallZ.GameManager._instance.Invoke("DOStart", 1.5f);
    }
}
