/*
 * Tracks which top-level UI panel is shown; to switch, it hides the current panel and activates
 * the new one. It also opens the leaderboard canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CanvasMain : MonoBehaviour
{
    public static UI_CanvasMain _instance;
    public GameObject panel_main;
    public GameObject panel_inGame;
    public GameObject panel_2ndChance;
    public GameObject panel_gameOver;
    GameObject panel_current;

    public RectTransform rt_Title;
    void Awake()
    {
        _instance = this;
        // The main panel counts as current at start. If the game is set to auto-load or
        // auto-retry, that panel is hidden at once so play resumes without the menu.
        panel_current = panel_main;

        if(TalroDor.ColorBallZ.GameManager._autoLoadNextLevel || TalroDor.ColorBallZ.GameManager._autoRetrySameLevel ){
            panel_main.SetActive(false);
        }
    }

    public void NewPanel(GameObject newPanel)
    {
        panel_current.SetActive(false);
        panel_current = newPanel;
        panel_current.SetActive(true);
    }

    public void UI_ShowLeaderBoard()
    {
        UI_LeaderboardCanvas._instance.ShowCanvas();
    }
}
