/*
 * Controls the ball the player steers: taps give it an upward push, it tracks the ball count shown
 * on its label, and it pays for bricks it runs into. StartBreakingBrick chooses how a brick is
 * paid for: for free while powered up, game over with no balls, at once for a cost of 1, or
 * otherwise by a coroutine that freezes time and spends one ball per short tick. WaitForSecondsRT
 * counts unscaled time, so those ticks still advance while Time.timeScale is 0. The breakingBrick
 * flag blocks a second break until the current one finishes or its lockout ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace TalroDor.ColorBallZ
{
    /// <summary>
    /// A yield instruction that waits in real time, unaffected by Time.timeScale.
    /// </summary>
    public class WaitForSecondsRT : CustomYieldInstruction
    {
        private float m_Time;

        public WaitForSecondsRT(float aWaitTime)
        {
            m_Time = aWaitTime;
        }

        public override bool keepWaiting
        {
            get
            {
                // Each poll subtracts the unscaled frame time, and the wait ends on the first poll
                // that brings the remainder to zero or below.
                return (m_Time -= Time.unscaledDeltaTime) > 0;
            }
        }

        /// <summary>
        /// Resets the same instance, so one object can serve every tick of BreakBrick.
        /// </summary>
        public WaitForSecondsRT NewTime(float aTime)
        {
            m_Time = aTime;
            return this;
        }
    }

    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Set by the most recent Player to run Awake; Obstacle reads IsPoweredUp through it.
        /// </summary>
        public static Player _instance;
        
        GameManager gameManager;
        public SpriteRenderer sr;
        public ParticleSystem particle;
        public TextMesh textMesh;
        public TextMeshPro tm_balls;
        [System.NonSerialized]
        public Collider2D _collider;

        /// <summary>
        /// Set once by DOStart and gates touch input.
        /// </summary>
        bool isStarted;

        int numBalls;

        /// <summary>
        /// True while a brick is being paid for; StartBreakingBrick returns early while it is set.
        /// </summary>
        bool breakingBrick;

        bool isPoweredUp;

        /// <summary>
        /// Updated to the current per-ball delay while BreakBrick runs.
        /// </summary>
        public float hitDelay = 0.1f;

        public Rigidbody2D rb;

        public ParticleSystem ps_getPowerUp;

        public int Balls
        {
            get { return numBalls; }
            protected set { numBalls = value; }
        }
        
        public bool IsBreakingBrick
        {
            get { return breakingBrick; }
            protected set { breakingBrick = false; }
        }

        public bool IsPoweredUp
        {
            get { return isPoweredUp; }
            protected set { isPoweredUp = value; }
        }

        void Awake()
        {
            rb = GetComponent<Rigidbody2D>();

            _instance = this;
            gameManager = FindObjectOfType<GameManager>();
            sr = GetComponent<SpriteRenderer>();
            _collider = GetComponent<Collider2D>();

            // The collider stays off until DOStart, and the point text stays invisible until
            // DOPointAnim.
            _collider.enabled = false;
            Color c = textMesh.color;
            c.a = 0;
            textMesh.color = c;

            tm_balls.text = numBalls.ToString();
        }

        public Color GetColor()
        {
            return sr.color;
        }

        public void DesactivateRenderer()
        {
            sr.enabled = false;
            tm_balls.enabled = false;
        }

        /// <summary>
        /// Guarded by isStarted, so the touch handler is subscribed only once.
        /// </summary>
        public void DOStart()
        {
            if (isStarted)
                return;

            _collider.enabled = true;
            InputTouch.OnTouchScreen += OnTouchScreen;
            isStarted = true;
        }

        /// <summary>
        /// isStarted stays true, so a later DOStart will not subscribe again.
        /// </summary>
        public void DisableTouch()
        {
            InputTouch.OnTouchScreen -= OnTouchScreen;
        }

        public void DisablePhysics()
        {
            rb.velocity = Vector2.zero;
            rb.gravityScale = 0;
        }

        void OnTouchScreen()
        {
            if (!isStarted)
                return;

            // Replaces the current velocity instead of adding to it, so every tap gives the same
            // 5-unit rise.
            GetComponent<Rigidbody2D>().velocity = Vector2.up * 5f;
            gameManager.PlaySoundJump();
        } 
        
        public void DOPointAnim()
        {
            Color c = sr.color;
            c.a = 0;
            textMesh.color = c;

            textMesh.transform.DOLocalMoveY(.15f, 1f, false);

            // Fades the text in over 0.3 s; the second tween fades it out from 0.4 s, and both
            // write the same captured colour.
            DOVirtual.Float(0, 1f, .3f, (f) =>
            {
                c.a = f;
                textMesh.color = c;
            });

            DOVirtual.Float(1f, 0, .3f, (f) =>
            {
                c.a = f;
                textMesh.color = c;
            }).SetDelay(.4f);            
        }

        public void DOColor(List<Color> colors)
        {
        }

        public void DOParticle(int count)
        {
            particle.Emit(count);
        }

        /// <summary>
        /// With restore set, only the count and label change: no points, no sound and no goal
        /// check.
        /// </summary>
        public void AddBalls(int amt, bool restore = false)
        {
            numBalls += amt;
            tm_balls.text = numBalls.ToString();

            // Points equal the balls gained, and reaching the goal restores normal time and
            // completes the level.
            if(!restore)
            {
                GameManager._instance.AddPoints(amt);

                gameManager.PlaySound_GetBall();

                if(gameManager.Score >= gameManager.Goal)
                {
                    Time.timeScale = 1;
                    gameManager.LevelComplete();
                }
            }
        }

        public void UseBall()
        {
            numBalls--;
            tm_balls.text = numBalls.ToString();
        }

        /// <summary>
        /// The branches are checked in order, so a power-up overrides an empty ball count. For
        /// example, a brick costing 1 with 3 balls leaves 2 balls, adds 1 point and locks breaking
        /// for 0.25 s.
        /// </summary>
        public void StartBreakingBrick(Brick brick)
        {
            if (breakingBrick)
                return;

            breakingBrick = true;

            // Damages the whole brick at once for its full value in points and spends no balls.
            if(isPoweredUp)
            {
                GameManager._instance.AddPoints(brick.ballAmount);
                brick.TakeDamage(brick.ballAmount);

                if (GameManager._instance.Score >= GameManager._instance.Goal)
                {
                    Time.timeScale = 1;
                    GameManager._instance.LevelComplete();
                    breakingBrick = false;
                }
                else
                {
                    StartCoroutine(BreakingBrickDelay());
                }
            }
            else if (numBalls == 0)
            {
                // Running into a brick with no balls ends the game.
                breakingBrick = false;
                GameManager._instance.GameOver();
                gameManager.PlaySoundFail();
            }           
            else if (brick.ballAmount == 1 && numBalls >= 1)
            {
                UseBall();
                GameManager._instance.AddPoints(1);
                brick.TakeDamage(1);
                StartCoroutine(BreakingBrickDelay());
            }
            else
            {
                // Freezing time stops physics while balls are spent; BreakBrick waits in real
                // time.
                Time.timeScale = 0;
                StartCoroutine(BreakBrick(brick));
            }
        }

        /// <summary>
        /// The 0.25 s wait uses scaled time.
        /// </summary>
        IEnumerator BreakingBrickDelay()
        {
            yield return new WaitForSeconds(.25f);
            breakingBrick = false;
        }

        /// <summary>
        /// Each tick spends one ball, adds 1 point and deals 1 damage. The loop stops when the goal
        /// is reached, when the balls run out while the brick still has a positive ballAmount (game
        /// over), or when the brick's amount reaches 0, which also triggers a power-up if the brick
        /// has one.
        /// </summary>
        IEnumerator BreakBrick(Brick b)
        {
            PlayerTrail._instance.MoveOrbs();

            rb.gravityScale = 0;

            WaitForSecondsRT wait = new WaitForSecondsRT(.01f);

            int ballsSpent = 0;
            float delay = .1f;
            hitDelay = delay;

            gameManager.audioSource_BlockHit.pitch = 1f;
            
            // If the goal is already met, the loop is skipped and only the final cleanup runs.
            if (GameManager._instance.Score >= GameManager._instance.Goal)
            {
                Time.timeScale = 1;
                GameManager._instance.LevelComplete();
                breakingBrick = false;
            }
            
            while (breakingBrick)
            {
                // Entry needs at least one ball, since zero is caught in StartBreakingBrick; the
                // clamp keeps the count from going below 0.
                numBalls--;
                if (numBalls < 0)
                    numBalls = 0;

                tm_balls.text = numBalls.ToString();
                ballsSpent++;
                GameManager._instance.AddPoints(1);

                gameManager.PlaySound_HitBlock();

                b.TakeDamage(1);
                
                if (GameManager._instance.Score >= GameManager._instance.Goal)
                {
                    PlayerTrail._instance.StopMovingOrbs();

                    Time.timeScale = 1;
                    breakingBrick = false;
                    rb.gravityScale = 1;
                    GameManager._instance.LevelComplete();
                }
                else if (b.ballAmount > 0)
                {
                    if (numBalls > 0)
                    {
                        // The delay is 0.1 s for the first 5 balls, 0.075 s for balls 6 to 14,
                        // 0.05 s for 16 to 24 and 0.025 s from 25 on; at exactly 15 no range
                        // matches, so 0.075 s carries over.
                        if (ballsSpent > 5 && ballsSpent < 15)
                        {                            
                            delay = .075f;
                        }
                        else if (ballsSpent > 15 && ballsSpent < 25)
                        {
                            delay = .05f;
                        }
                        else if (ballsSpent >= 25)
                        {
                            delay = .025f;
                        }

                        hitDelay = delay;
                    }
                    else if(numBalls <= 0)
                    {                        
                        // The brick still has value but no balls are left, so the game ends.
                        breakingBrick = false;

                        Time.timeScale = 1;

                        PlayerTrail._instance.StopMovingOrbs();

                        GameManager._instance.GameOver();
                        gameManager.PlaySoundFail();
                    }
                }
                else
                {
                    // The brick is paid off, so normal time and gravity return.
                    PlayerTrail._instance.StopMovingOrbs();

                    Time.timeScale = 1;
                    breakingBrick = false;
                    rb.gravityScale = 1;

                    if (b.hasPowerUp)
                        PowerUp();
                }

                // One more wait runs even after the flag is cleared, and the loop exits after it.
                yield return wait.NewTime(delay);
            }

            // Repeats the cleanup on every exit path, which also restores gravity after a game
            // over.
            PlayerTrail._instance.StopMovingOrbs();

            Time.timeScale = 1;

            rb.gravityScale = 1;
        }

        /// <summary>
        /// Starts the five-second power-up and the orb colouring together.
        /// </summary>
        public void PowerUp()
        {
            StartCoroutine(UsePowerUp());

            PlayerTrail._instance.StartColoringOrbs();
        }

        /// <summary>
        /// Clears the flag early; UsePowerUp still hides the effect when its timer ends.
        /// </summary>
        public void EndPowerUp()
        {
            isPoweredUp = false;
        }

        IEnumerator UsePowerUp()
        {
            isPoweredUp = true;
            ps_getPowerUp.gameObject.SetActive(true);

            // Scaled time, so the power-up pauses while Time.timeScale is 0.
            yield return new WaitForSeconds(5);

            ps_getPowerUp.gameObject.SetActive(false);
            isPoweredUp = false;
        }
    }
}
