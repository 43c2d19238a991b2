/*
 * Builds one obstacle column of bricks and sets it moving left across the screen. Awake picks the
 * variant: a tutorial brick or ball costing 1, a level-intro card showing level and goal, a normal
 * column whose costs grow with the score, or a ball column that places pickup balls in free slots.
 * Start then places top and bottom obstacles just outside the background and starts their sideways
 * loop, or gives ball pickups their amounts; it reads has2Balls, so it must run after Awake.
 * DOMove slides the obstacle off screen and destroys it unless it is a top or bottom obstacle.
 * Vanish greys out a column once a brick is hit, and Update and OnDisable remove the obstacle from
 * the GameManager's active list.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace TalroDor.ColorBallZ
{
    public class Obstacle : MonoBehaviour
    {
        /// <summary>
        /// Found once in Awake; CalculateCosts and GivePowerUp use the static instances instead.
        /// </summary>
        GameManager gameManager;

        /// <summary>
        /// One renderer per slot; ball placement reads srs[i] by brick index, so it must line up
        /// with array_bricks until DOColor shuffles it.
        /// </summary>
        public List<SpriteRenderer> srs;

        /// <summary>
        /// CalculateCosts fills six entries; a normal column gives brick i the cost list_costs[i],
        /// so it needs no more bricks than entries, while top and bottom obstacles keep the
        /// Inspector list.
        /// </summary>
        public List<int> list_costs;

        public Brick[]  array_bricks;
        public Color[]  array_colors;
        public Color    color_disabled;
        
        /// <summary>
        /// Marks an edge obstacle placed above or below the background; isDown is the mirrored one
        /// below.
        /// </summary>
        public bool     isUp;
        public bool     isDown;

        /// <summary>
        /// Edge obstacles skip cost calculation, are not destroyed by DOMove and end the game on
        /// contact.
        /// </summary>
        private bool    isUpOrDown
        {
            get { return isUp || isDown; }
        }

        /// <summary>
        /// Only managed obstacles remove themselves from the active list when disabled.
        /// </summary>
        public bool     isManaged;
        public bool     isTutorial;
        public bool     isLevelInfo;

        [Header("Ball Parameters")]
        public bool isBall;
        public Brick ballObj1;
        public Brick ballObj2;

        public TextMeshPro tm_ballAmt;
        public TextMeshPro tm_ballAmt2;

        public Transform t_minY;
        public Transform t_maxY;
        /// <summary>
        /// Chosen in Awake and read in Start to decide whether the second ball gets an amount.
        /// </summary>
        bool has2Balls;

        public bool hasPowerUp;

        public Material baseSpriteMaterial;

        public Brick tutorialBrick;

        /// <summary>
        /// Keeps the list removal and Destroy in Update to a single run.
        /// </summary>
        bool DestroyedSelf = false;

        [Header("Level Intro Parameters")]
        public TextMeshPro tm_level;
        [Header("Level Intro Parameters")]
        public TextMeshPro tm_goal;

        void Awake()
        {
            gameManager = FindObjectOfType<GameManager>();

            // Tutorial and level-intro obstacles skip random costs; an obstacle flagged as both
            // takes the level-intro branch.
            if(isTutorial && !isLevelInfo)
            {
                if (isBall)
                {
                    ballObj1.ballAmount = 1;
                    ballObj1.tm_ballCost.text = ballObj1.ballAmount.ToString();
                }
                else
                {
                    if(tutorialBrick != null)
                    {
                        tutorialBrick.SetSpriteMaterial();
                        tutorialBrick.SetCostAndColor(1);
                    }
                }
            }
            else if(isLevelInfo)
            {
                // Reads Level and Goal from the GameManager found just above.
                tm_level.text = "Level " + gameManager.Level.ToString();
                tm_goal.text = "Goal: " + gameManager.Goal.ToString() + " Points";
            }
            else
            {
                if (!isBall)
                {
                    // Edge obstacles use the costs set in the Inspector.
                    if (!isUpOrDown)
                        CalculateCosts();

                    for (int i = 0; i < array_bricks.Length; i++)
                    {
                        array_bricks[i].SetCostAndColor(list_costs[i]);
                        array_bricks[i].SetSpriteMaterial();                        
                    }
                }
                else
                {
                    // In a ball column, bricks are shown only at the chosen slots and take a
                    // random one of the six costs, and balls go into the leftover slots.
                    CalculateCosts();

                    // Random.Range with ints excludes the maximum, so this picks 1 to 3 slots.
                    int numballs = Random.Range(1, 4);
                    List<int> randomsBalls = new List<int>();

                    for (int i = 0; i < numballs; i++)
                    {                        
                        int index = Random.Range(0, array_bricks.Length);

                        if (i == 0)
                        {
                            randomsBalls.Add(index);
                        }
                        else
                        {
                            randomsBalls.Add(index);
                            // Only the previous pick is compared; a match moves down one slot and
                            // wraps below 0 to the last index, so with 6 bricks a repeated 0
                            // becomes 5.
                            if(randomsBalls[i] == randomsBalls[i-1])
                            {
                                randomsBalls[i]--;
                                if(randomsBalls[i] < 0)
                                {
                                    randomsBalls[i] = array_bricks.Length - 1;
                                }
                            }
                        }
                    }

                    // Collects the unpicked slot indices, which become the places where balls can
                    // go.
                    List<int> costless = new List<int>();

                    for (int i = 0; i < array_bricks.Length; i++)
                    {
                        if (!randomsBalls.Contains(i))
                        { 
                            costless.Add(i);
                        }
                        else
                        {
                            array_bricks[i].gameObject.SetActive(true);
                            // The cost is a random entry of list_costs, not the entry at index i.
                            array_bricks[i].SetCostAndColor(list_costs[(Random.Range(0, list_costs.Count))]);
                        }
                    }
                    
                    // Gives a 50% chance of a second ball.
                    has2Balls = Random.Range(0, 2) != 0;

                    ballObj1.gameObject.SetActive(true);
                    // Needs at least one free slot, or two when has2Balls is true; removing the
                    // used index keeps the second ball off the first ball's slot.
                    int index1 = costless[Random.Range(0, costless.Count)];
                    ballObj1.transform.localPosition = srs[index1].transform.localPosition;
                    costless.Remove(index1);
                    
                    if (has2Balls)
                    {
                        ballObj2.gameObject.SetActive(true);
                        int index2 = costless[Random.Range(0, costless.Count)];
                        ballObj2.transform.localPosition = srs[index2].transform.localPosition;
                        costless.Remove(index2);
                    }
                    else
                    {
                        ballObj2.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while the player is already powered up; otherwise it flags this obstacle
        /// and turns one random brick into a power-up.
        /// </summary>
        public void GivePowerUp()
        {
            if (Player._instance.IsPoweredUp) return;

            hasPowerUp = true;
            int index = Random.Range(0, array_bricks.Length);
            array_bricks[index].ChangeToPowerUp();
        }

        public void Resize()
        {
            // Balls are detached while the scale changes and then reattached, so the new scale
            // does not resize them.
            ballObj1.transform.parent = null;
            ballObj2.transform.parent = null;

            // The two assignments leave the scale at (1.05, 0.25).
            transform.localScale = Vector2.one * 0.25f;
            transform.localScale = new Vector2(1.05f, transform.localScale.y);

            ballObj1.transform.parent = transform;
            ballObj2.transform.parent = transform;
        }

        /// <summary>
        /// Builds six costs that rise with the score. For example, minBallCost 5, maxBallCost 10
        /// and Score 40 give minValue 9 and maxValue 18.
        /// </summary>
        void CalculateCosts()
        {
            list_costs = new List<int>();
            
            // minValue is minBallCost plus floor(Score / 10), capped at 30; maxValue is
            // maxBallCost plus floor(Score / 5), capped at 50.
            int minValue = GameManager._instance.minBallCost + Mathf.FloorToInt((float) GameManager._instance.Score * 1/10);
            if (minValue > 30) minValue = 30;

            int maxValue = GameManager._instance.maxBallCost + Mathf.FloorToInt((float) GameManager._instance.Score * 1/5);
            if (maxValue > 50) maxValue = 50;

            // Int ranges exclude the maximum: two cheap costs of 1 to 4, one below minValue, one
            // high cost from floor(0.75 * maxValue) (13 to 17 when maxValue is 18), and two from
            // minValue to maxValue - 1.
            list_costs.Add(Random.Range(1, 5));
            list_costs.Add(Random.Range(1, 5));

            list_costs.Add(Random.Range(1, minValue));

            list_costs.Add(Random.Range(Mathf.FloorToInt(maxValue * 0.75f), maxValue));
            list_costs.Add(Random.Range(minValue, maxValue));
            list_costs.Add(Random.Range(minValue, maxValue));

            // Shuffling keeps the cheap and high costs from always landing in the same slots.
            Util.Shuffle(list_costs);
        }

		void Start ()
        {
            // Tutorial and level-intro obstacles are finished in Awake.
            if (isTutorial || isLevelInfo)
                return;

            if (!isBall)
            {
                if(isUpOrDown)
                {
                    Background bg = FindObjectOfType<Background>();
                    SpriteRenderer bg_sr = bg.GetComponent<SpriteRenderer>();
                    // Uses the first renderer's height as the obstacle's height.
                    float h = srs[0].bounds.size.y;

                    if(isUp)
                    {
                        // Puts the centre half the obstacle's height beyond the background's half
                        // height. With a background 10 high and an obstacle 2 high, y is 6, so the
                        // lower edge sits at 5.
                        transform.position = new Vector2(transform.position.x, (bg_sr.bounds.size.y * 0.5f) + (h * 0.5f));
                    }
                    else
                    {
                        transform.position = new Vector2(transform.position.x, -(bg_sr.bounds.size.y * 0.5f) - (h * 0.5f));
                    }

                    // Starts the endless sideways loop.
                    DOUpOrDown();
                }
            }            
            else
            {
                // Ball pickups are worth 1 to 5 balls, since the maximum is excluded.
                ballObj1.ballAmount = Random.Range(1, 6);
                tm_ballAmt.text = ballObj1.ballAmount.ToString();

                if (has2Balls)
                {
                    ballObj2.ballAmount = Random.Range(1, 6);
                    tm_ballAmt2.text = ballObj2.ballAmount.ToString();
                }
            }
		}

        /// <summary>
        /// Moves the obstacle in two one-second linear legs and calls itself again from each
        /// completion callback. A top obstacle starting at local x 1 goes to 0, snaps to exactly 0,
        /// goes on to -1 and then jumps back to 1.
        /// </summary>
        void DOUpOrDown()
        {
            if(isUp)
            {
                transform.DOLocalMoveX(transform.localPosition.x - 1, 1f, false).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // A leg that does not end near 0 jumps straight back to the start at 1.
                    if(transform.localPosition.x < 0.1)
                    {
                        if(transform.localPosition.x > -0.1)
                        {
                            transform.localPosition = new Vector2(0, transform.localPosition.y);

                            transform.DOLocalMoveX(transform.localPosition.x - 1, 1f, false).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                transform.localPosition = new Vector2(1, transform.localPosition.y);
                                DOUpOrDown();
                            });
                        }
                        else
                        {
                            transform.localPosition = new Vector2(1, transform.localPosition.y);
                            DOUpOrDown();
                        }
                    }
                    else
                    {
                        transform.localPosition = new Vector2(1, transform.localPosition.y);
                        DOUpOrDown();
                    }
                });
            }
            else
            {
                // Mirrors the top case: a bottom obstacle moves right from -1 through 0 to 1 and
                // then jumps back to -1.
                transform.DOLocalMoveX(transform.localPosition.x + 1, 1f, false).SetEase(Ease.Linear).OnComplete(() =>
                {
                    if (transform.localPosition.x < 0.1)
                    {
                        if(transform.localPosition.x > -0.1)
                        {
                            transform.localPosition = new Vector2(0, transform.localPosition.y);

                            transform.DOLocalMoveX(transform.localPosition.x + 1, 1f, false).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                transform.localPosition = new Vector2(-1, transform.localPosition.y);
                                DOUpOrDown();
                            });
                        }
                        else
                        {
                            transform.localPosition = new Vector2(-1, transform.localPosition.y);
                            DOUpOrDown();
                        }                        
                    }
                    else
                    {
                        transform.localPosition = new Vector2(-1, transform.localPosition.y);
                        DOUpOrDown();
                    }
                });
            }
        }

        /// <summary>
        /// Ball columns keep their colours. Otherwise the renderers are shuffled and the first
        /// colors.Count of them are painted, so colors must not be longer than srs; afterwards srs
        /// no longer lines up with array_bricks.
        /// </summary>
        public void DOColor(List<Color> colors)
        {
            if (isBall) return;

            Util.Shuffle(srs);

            for (int i = 0; i < colors.Count; i++)
            {
                srs[i].color = colors[i];
            }
        }

        /// <summary>
        /// Splits counts into bands of 10 and blends between neighbouring colours in the table.
        /// </summary>
        public Color GetColorFromCount(int count)
        {
            int amt = 0;
            for (int i = 0; i < array_colors.Length - 1; i++)
            {
                // The first band whose upper bound amt is above count is used.
                amt = (i+1)*10;
                if(count < amt)
                {
                    // Because count is below amt, progress is count / amt. With count 15, i is 1
                    // and amt is 20, so the result is 75% of the way from array_colors[1] to
                    // array_colors[2].
                    float progress = (count % (amt)) / (float) (amt);
                    return Color.Lerp(array_colors[i], array_colors[i+1], progress);
                }                    
            }

            // Counts of (array_colors.Length - 1) * 10 or more get the last colour.
            return array_colors[array_colors.Length - 1];
        }

        /// <summary>
        /// In a tutorial only the tutorial brick bursts; otherwise the hit brick bursts and the
        /// rest fade to color_disabled.
        /// </summary>
        public void Vanish(Brick b)
        {
            if(isTutorial)
            {
                if(tutorialBrick != null)
                {
                    tutorialBrick.particles.Emit(30);
                    tutorialBrick.sr.enabled = false;
                    tutorialBrick.boxCollider2D.enabled = false;
                    tutorialBrick.tm_ballCost.enabled = false;
                }
            }
            else
            {
                // Bricks are matched to b by reference.
                for (int i = 0; i < array_bricks.Length; i++)
                {
                    if (array_bricks[i] == b)
                    {
                        array_bricks[i].sr.enabled = false;

                        array_bricks[i].particles.Emit(30);
                    }
                    else
                    {
                        // The other bricks fade over a quarter second.
                        array_bricks[i].sr.DOColor(color_disabled, 0.25f);
                        array_bricks[i].tm_ballCost.enabled = false;
                    }

                    // Colliders are turned off on every brick, the hit one included, so the column
                    // cannot be hit again.
                    array_bricks[i].boxCollider2D.enabled = false;
                    array_bricks[i].tm_ballCost.enabled = false;
                }
            }            
        }

        /// <summary>
        /// Hides both balls and every brick.
        /// </summary>
        public void HideBalls()
        {
            ballObj1.gameObject.SetActive(false);
            ballObj2.gameObject.SetActive(false);

            for (int i = 0; i < array_bricks.Length; i++)
            {
                array_bricks[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Slides left to a target set by camera width, runs callback and then destroys the
        /// obstacle unless it is an edge obstacle. With a camera width of 10 the target x is -12.5
        /// for a tutorial, -15 for a level intro and -6.25 otherwise.
        /// </summary>
        public void DOMove(float time, System.Action callback)
        {
            // The tutorial branch excludes level intros, so an obstacle flagged as both uses the
            // level-intro target.
            if (isTutorial && !isLevelInfo)
            {
                transform.DOMoveX(-2.5f * Util.GetCamWidth() / 2f, time, false).SetEase(Ease.Linear).OnComplete(() =>
                {
                    if (callback != null)
                        callback();

                    if (!isUpOrDown)
                        Destroy(gameObject);
                });
            }
            else if(isLevelInfo)
            {
                transform.DOMoveX(-3 * Util.GetCamWidth() / 2f, time, false).SetEase(Ease.Linear).OnComplete(() =>
                {
                    if (callback != null)
                        callback();

                    if (!isUpOrDown)
                        Destroy(gameObject);
                });
            }
            else
            {
                transform.DOMoveX(-1.25f * Util.GetCamWidth() / 2, time, false).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // The callback runs before Destroy.
                    if (callback != null)
                        callback();

                    if (!isUpOrDown)
                        Destroy(gameObject);
                });
            }
        }

        /// <summary>
        /// In this method only edge obstacles react, by ending the game; ball columns return at
        /// once.
        /// </summary>
        public void OnTestTrigger2D(Player player, Color color)
        {
            if (isBall) return;

            if (isUpOrDown)
            {
                gameManager.GameOver(true);
                return;
            }
        }
        
        void Update()
        {
            // Once the game is over and obstacle deletion is requested, each obstacle removes
            // itself from the active list and is destroyed.
            if (!DestroyedSelf && gameManager.IsGameOver && gameManager._deleteObstacles)
            {
                DestroyedSelf = true;
                gameManager.list_activeObstacles.Remove(transform);
                Destroy(this.gameObject);
            }
        }

        void OnDisable()
        {
            // Unmanaged obstacles are never removed from the list here.
            if (isManaged)
                gameManager.list_activeObstacles.Remove(transform);
        }
    }
}
