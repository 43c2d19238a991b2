/*
 * Sizes a backdrop to the camera, blinks an overlay sprite through shuffled level colors at low
 * alpha in an endless loop, and tints the top and bottom borders by the current level.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace TalroDor.ColorBallZ
{
    public class Background : MonoBehaviour
    {
        public static Background _instance;
        private List<Color> colors;
        public SpriteRenderer srToBlink;
        public SpriteRenderer sr_top, sr_bottom;
        private Color originalColor;
        private float alpha = 0.05f;
        // Use this for initialization
        void Awake()
        {
            _instance = this;
            // Copied so that shuffling leaves GameManager's list in order, which SetBorderColors
            // needs to map levels to colors.
            this.colors = new List<Color>();
            List<Color> colors = FindObjectOfType<GameManager>().colors;
            foreach (var item in colors)
            {
                this.colors.Add(item);
            }
            Util.Shuffle(this.colors);
            var color = GetComponent<SpriteRenderer>().color;
            color.a = alpha;
            srToBlink.color = color;
            originalColor = color;
        }

        private void Start()
        {
            SetSize();
            DOBlink();
            SetBorderColors();
        }

        public void SetBorderColors()
        {
            int colorIndex = GameManager._instance.Level - 1;
            // Wraps the index into range: with 5 colors, level 7 gives index 6, then 1.
            while (colorIndex > GameManager._instance.colors.Count - 1)
            {
                colorIndex -= GameManager._instance.colors.Count;
            }
            var color = GameManager._instance.colors[colorIndex];

            sr_bottom.color = color;
            sr_top.color = color;
        }

        private void SetSize()
        {
            float w = Util.GetCamWidth();
            transform.localScale = Vector2.one * (w * 1.45f);
        }
        private void DOBlink()
        {
            // Fades to a random color and back, 0.08 s each way, then recurses from the completion
            // callback; only killing the tweens, as DOTween.KillAll in GameManager.GameOver does,
            // stops the loop.
            Util.Shuffle(colors);
            Color col = colors[0];
            col.a = alpha;
            srToBlink.DOColor(col, 0.08f).OnComplete(() =>
            {
                srToBlink.DOColor(originalColor, 0.08f).OnComplete(() =>
                {
                    DOBlink();
                });
            });
        }
    }
}
