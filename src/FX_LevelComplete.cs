/*
 * Plays the level-complete effect tinted to match the background: Show first recolors the particle
 * systems, then activates the effect's content object.
 */
using UnityEngine;

public class FX_LevelComplete : MonoBehaviour {

    public static FX_LevelComplete _instance;

    public ParticleSystem ps_main;
    public ParticleSystem ps_stars1;
    public ParticleSystem ps_stars2;
    public GameObject _content;

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Each star particle gets a random color between white and the main color; setting it through
    /// the MainModule copy still updates the particle system.
    /// </summary>
    private void SetColor()
    {
        ps_main.startColor = TalroDor.ColorBallZ.Background._instance.sr_top.color;
        
        ParticleSystem.MinMaxGradient g = new ParticleSystem.MinMaxGradient(new Color(1, 1, 1), ps_main.startColor);
        g.mode = ParticleSystemGradientMode.RandomColor;
        ParticleSystem.MainModule colorStars1 = ps_stars1.main;
        colorStars1.startColor = g;
        ParticleSystem.MainModule colorStars2 = ps_stars2.main;
        colorStars2.startColor = g;
    }
    

    public void Show()
    {
        SetColor();
        _content.SetActive(true);
    }
}
