/*
 * A single cell of an obstacle: either a brick whose count the player wears down hit by hit, or a
 * ball pickup that grants that many balls. Its color comes from the parent Obstacle by count
 * unless a power-up has turned it white with a rainbow effect, and any solid collision with it
 * ends the game.
 */
using UnityEngine;
using TMPro;
namespace TalroDor.ColorBallZ
{
    public class Brick : MonoBehaviour
    {
        Obstacle obstacle;
        public SpriteRenderer sr;
        public TextMeshPro tm_ballCost;
        public bool isBall = false;
        public int ballAmount;
        public ParticleSystem particles;
        public BoxCollider2D boxCollider2D;
        public bool hasPowerUp;
        _2dxFX_PlasmaRainbow fx_rainbow;
        // Use this for initialization
        void Awake()
        {
            obstacle = GetComponentInParent<Obstacle>();
            fx_rainbow = GetComponent<_2dxFX_PlasmaRainbow>();
        }

        /// <summary>
        /// Looks up its components itself rather than relying on Awake, and sets cost and color
        /// only under an Obstacle that is neither isUp nor isDown.
        /// </summary>
        public void SetCostAndColor(int cost)
        {
            boxCollider2D = GetComponent<BoxCollider2D>();
            obstacle = GetComponentInParent<Obstacle>();
            sr = GetComponent<SpriteRenderer>();
            if (obstacle != null && !obstacle.isUp && !obstacle.isDown)
            {
                ballAmount = cost;
                tm_ballCost.text = ballAmount.ToString();
                sr.color = obstacle.GetColorFromCount(ballAmount);
                particles.startColor = sr.color;
            }
        }

        public void ChangeToPowerUp()
        {
            // Costs under 10 are raised by 10, so 3 becomes 13; a cost of 10 or more stays as it
            // is.
            if (ballAmount < 10)
            {
                ballAmount += 10;
            }
            hasPowerUp = true;
            sr.color = Color.white;
            fx_rainbow = GetComponent<_2dxFX_PlasmaRainbow>();
            // Disabling then enabling the effect runs its disable and enable handlers again on the
            // now white sprite.
            fx_rainbow.enabled = false;
            fx_rainbow.enabled = true;

            tm_ballCost.text = ballAmount.ToString();
            tm_ballCost.outlineWidth = .25f;
        }

        public void SetSpriteMaterial()
        {
            if(obstacle == null)
            {
                obstacle = GetComponentInParent<Obstacle>();
            }
            sr.material = new Material(obstacle.baseSpriteMaterial);
        }

        public void TakeDamage(int amt = 1)
        {
            ballAmount -= amt;
            tm_ballCost.text = ballAmount.ToString();
            // A powered-up brick keeps its white color and emits red particles instead of
            // count-based ones.
            if (!hasPowerUp)
            {
                sr.color = obstacle.GetColorFromCount(ballAmount); 
            }
            if (!hasPowerUp)
            {
                particles.startColor = sr.color;
            }
            else
            {
                particles.startColor = Color.red;
            }
            // At zero or below, the parent obstacle removes this brick and the destroy sound
            // plays.
            if (ballAmount <= 0)
            {
                obstacle.Vanish(this);
              GameManager._instance.PlaySound_DestroyBlock();
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            Player player = other.GetComponent<Player>();
            if (player != null && obstacle != null)
            {
                if (!isBall)
                {
                    // The obstacle is told of the hit with this brick's color before the player
                    // starts breaking it.
                    obstacle.OnTestTrigger2D(player, sr.color);
                    player.StartBreakingBrick(this);
                }
                else
                {
                    player.AddBalls(ballAmount, false);
                    gameObject.SetActive(false);
                }
            }
            else
            {
                // When a regular brick overlaps a ball pickup, the pickup's obstacle hides its
                // balls.
                if (!isBall)
                {
                    Brick brick = other.GetComponent<Brick>();
                    if (brick && brick.isBall)
                    {
                        brick.obstacle.HideBalls();
                    }
                }

            }
        }

        private void OnDisable()
        {
            // The bool test uses Unity's destroyed-object check, since the effect may be absent.
            if (fx_rainbow)
            {
                fx_rainbow.enabled = false;
            }
        }

        private void OnCollisionEnter2D(Collision2D coll)
        {
            // GameOver returns at once if the game is already over, but the fail sound still plays
            // on every collision.
            GameManager._instance.GameOver();
            GameManager._instance.PlaySoundFail();

        }
    }
}
