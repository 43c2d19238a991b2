/*
 * Runs one round of the game: it starts the music and the player, spawns tutorial or level-intro
 * pieces, then feeds balls and obstacles in from the right on a one-second timer, tracks score,
 * level and goal, plays sounds, and ends the round on a collision or a completed level. DOStart
 * must run first. The first screen touch sends the player and moves the starting piece, whose move
 * callbacks chain the intro pieces and finally call AllowSpawns, releasing the SpawnObjects
 * coroutine. GameOver runs once per round and chooses between the second-chance panel and the
 * results panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Advertisements;
using System.Collections;
using TalroDor.UI;
using Facebook.Unity;
 
namespace TalroDor.ColorBallZ
{

    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Single instance set in Awake and read through GameManager._instance by the other
        /// scripts.
        /// </summary>
        public static GameManager _instance = null;

        /// <summary>
        /// Static fields keep their values across scene loads; Start consumes the retry and
        /// second-chance ones and clears them.
        /// </summary>
        public static bool _autoLoadNextLevel;
        public static bool _autoRetrySameLevel;
        public static bool _usedSecondChance;
        public static int _prevScore;
        /// <summary>
        /// Order matters: Background.SetBorderColors picks the border color by level index from
        /// this list, and it also feeds the player's color changes and the background blink.
        /// </summary>
        public List<Color> colors;

        public delegate void ResumeTweens();
        public static event ResumeTweens OnResumeTweens;

        public int numberOfPlayToShowInterstitial = 5;
        public string VerySimpleAdsURL = "http://assets.example/ads";
        public Transform background;
        public Transform obtaclePrefab;

        Player player;

        public AudioClip soundJump, soundFail, soundPoint;
        public AudioClip sound_powerUp, sound_getBall, sound_hitBlock, sound_levelComplete, sound_resultsGood, sound_resultsBad, sound_destroyBlock;
        public AudioClip MUSIC;
        public AudioSource audioSource;
        public AudioSource audioSource_BlockHit;
        private bool isGameOver = false;
        private bool isGameStarted = false;
        [SerializeField] private bool _2ndChanceActive;
        public int minBallCost = 1, maxBallCost = 5;
        public Transform prefab_ball;

        public bool IsGameOver { get { return isGameOver; } protected set { isGameOver = value; } }
        public bool IsGameStarted { get { return isGameStarted; } protected set { isGameStarted = value; } }
        int _score = 0;
        public int Score { get { return _score;} protected set { _score = value; } }
        int _level = 1;
        public int Level { get { return _level; } protected set { _level = value; } }
        int _goal = 100;
        public int Goal { get { return _goal; } protected set { _goal = value; } }
        int _best = 0;
        public int Best { get { return _best; } protected set { _best = value; } }

        bool _levelCompleted;
        public bool LevelCompleted { get { return _levelCompleted; } protected set { _levelCompleted = value; } }



        public void PlaySoundJump()
        {
            PlaySound(soundJump);
        }

        public void PlaySoundFail()
        {
            PlaySound(soundFail);
        }

        public void PlaySoundPoint()
        {
            PlaySound(soundPoint);
        }
        public void PlaySound_GetBall()
        {
            PlaySound(sound_getBall);
        }

        /// <summary>
        /// Chooses the good or bad results sound from _levelCompleted, which LevelComplete sets
        /// before calling GameOver.
        /// </summary>
        public void PlaySound_ShowResults()
        {
            if (_levelCompleted)
            {
                PlaySound(sound_resultsGood);
            }
            else
            {
                PlaySound(sound_resultsBad);
            }
        }

        public void PlaySound_HitBlock()
        {
            // Uses its own AudioSource, so raising the pitch by 0.025 per hit leaves the music and
            // other sounds unchanged; the pitch is not reset here.
            audioSource_BlockHit.PlayOneShot(sound_hitBlock);
            audioSource_BlockHit.pitch += 0.025f;
        }

        public void PlaySound_DestroyBlock()
        {
            PlaySound(sound_destroyBlock);
        }

        public void PlaySound_LevelComplete()
        {
            PlaySound(sound_levelComplete);
        }

        public void PlaySound_PowerUp()
        {
            PlaySound(sound_powerUp);
        }
        
        void PlaySound(AudioClip clip)
        {
            audioSource.PlayOneShot(clip);
        }


        public int m_point = 0;

        /// <summary>
        /// Setting a positive value updates the label and triggers the player's point animation,
        /// color change and sound; setting 0, as Awake does, only updates the label.
        /// </summary>
        int point
        {
            get { return m_point; }
            set
            {
                m_point = value;
                pointText.text = value.ToString();
                if (value > 0)
                {
                    player.DOPointAnim();
                    player.DOColor(colors);
                    PlaySoundPoint();
                }
            }
        }
        public Text pointText, textLast, textBest;
        void Awake()
        {

            _instance = this;
            player = FindObjectOfType<Player>();
            player.gameObject.SetActive(false);
            audioSource = GetComponent<AudioSource>();
            // DOTween is initialized only within the first two seconds of the app's run.
            if (Time.realtimeSinceStartup < 2)
            {
                DOTween.Init();
            }
            point = 0;
            Physics2D.gravity = new Vector2(0, -20);
            pointText.gameObject.SetActive(false);
            textLast.text = "Last\n" + Util.GetLastScore().ToString();
            textBest.text = "Best\n" + Util.GetBestScore().ToString();
            _level = Util.GetLevel();
            // Goal scales with level: level 3 gives 300.
            _goal = Level * 100;
            list_activeObstacles = new List<Transform>();
        }

        private void Start()
        {
            // DOStart resets the score to 0, so the saved score is restored after it; a
            // second-chance retry also gives the player 10 balls.
            if (_autoRetrySameLevel)
            {
                _autoRetrySameLevel = false;
                DOStart();
                if (_usedSecondChance)
                {
                    _usedSecondChance = false;
                    _2ndChanceActive = true;
                    _score = _prevScore;
                    UI_InGame._instance.UpdateInfo();
                    _prevScore = 0;
                    player.AddBalls(10, true);
                }
            }
            // A second-chance round is not reported as a new progression start.
            if (!_2ndChanceActive)
            {
                GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "game");
            }
        }

        public void DOStart()
        {
            isGameStarted = true;
            isGameOver = false;

            audioSource.clip = MUSIC;
            audioSource.loop = true;
            audioSource.Play();
            player.gameObject.SetActive(true);
            player.DOColor(colors);
            // The player waits to the left at x = -w/1.5, y = w/2.2, where w is the camera width,
            // with gravity off until the first touch.
            player.transform.position = new Vector2(-Util.GetCamWidth() / 1.5f, Util.GetCamWidth() / 2.2f);
            player.rb.velocity = Vector2.zero;
            player.rb.gravityScale = 0;
            // OnTouchScreen removes itself, so only the first touch after DOStart sends the
            // player.
            InputTouch.OnTouchScreen += OnTouchScreen;
            var pointColor = pointText.color;
            pointColor.a = 0;
            pointText.color = pointColor;
            pointText.gameObject.SetActive(true);
            _score = 0;
            UI_CanvasMain._instance.NewPanel(UI_CanvasMain._instance.panel_inGame);
            pointText.DOFade(1, 1);
            // The first three starts show the tutorial chain and later ones the level intro;
            // either way SpawnObjects starts now but waits for AllowSpawns.
            if (Util.GetTutorialCount() < 3)
            {
                Util.AddTutorialCount();
                Spawn_Tutorial1();
                GenerateSpawnList();
                StartCoroutine(SpawnObjects());
            }
            else
            {
                Spawn_LevelInfoAtStart();
                GenerateSpawnList();
                StartCoroutine(SpawnObjects());
            }
        }

        void SendPlayer()
        {
            player.rb.gravityScale = 1;
            // Gravity is restored, then the player slides to a quarter width left of center over
            // 0.3 s before Player.DOStart runs.
            player.transform.DOMoveX(-Util.GetCamWidth() / 4, .3f).OnComplete(() =>
            {
                player.DOStart();
            });
        }

        void OnTouchScreen()
        {
            InputTouch.OnTouchScreen -= OnTouchScreen;
            SendPlayer();
            MoveStartingObject();
        }

        /// <summary>
        /// Tutorial and intro spawns are parented to the background and tracked in
        /// list_activeObstacles; the first piece becomes t_startingObject for MoveStartingObject.
        /// </summary>
        void Spawn_Tutorial1()
        {
            var t = Instantiate(prefab_tut1);
            t.SetParent(background, false);
            t.position = new Vector2(-.04f * Util.GetCamWidth() / 2f, 0);
            list_activeObstacles.Add(t);
            t_startingObject = t;
        }

        public void Spawn_Tutorial2()
        {
            var t = Instantiate(prefab_tut2);
            t.SetParent(background, false);
            t.position = new Vector2(2.5f * Util.GetCamWidth() / 2f, 0);
            list_activeObstacles.Add(t);
            var obs = t.GetComponent<Obstacle>();
            // Each tutorial piece passes the next spawn to Obstacle.DOMove as its callback: tut2,
            // then tut3, then Spawn_LevelInfo, which finally calls AllowSpawns.
            obs.DOMove(6, Spawn_Tutorial3);
        }

        public void Spawn_Tutorial3()
        {
            var t = Instantiate(prefab_tut3);
            t.SetParent(background, false);
            t.position = new Vector2(2.5f * Util.GetCamWidth() / 2f, 0);
            list_activeObstacles.Add(t);
            var obs = t.GetComponent<Obstacle>();
            obs.DOMove(6, Spawn_LevelInfo);
        }

        public void Spawn_LevelInfoAtStart()
        {
            var t = Instantiate(prefab_levelIntro2);
            t.SetParent(background, false);
            t.position = new Vector2(-.01f * Util.GetCamWidth() / 2f, 0);
            list_activeObstacles.Add(t);
            t_startingObject = t;
        }

        public void Spawn_LevelInfo()
        {
            var t = Instantiate(prefab_levelIntro);
            t.SetParent(background, false);
            t.position = new Vector2(2.5f * Util.GetCamWidth() / 2f, 0);
            list_activeObstacles.Add(t);
            if (_level > 1)
                t_startingObject = t;
            var obs = t.GetComponent<Obstacle>();
            obs.DOMove(6, AllowSpawns);
        }

        void MoveStartingObject()
        {
            var obs = t_startingObject.GetComponent<Obstacle>();
            // A tutorial piece continues the tutorial chain and a level-info piece releases
            // spawning; any other piece leaves spawning blocked.
            if (obs.isTutorial && !obs.isLevelInfo)
            {
                obs.DOMove(2.5f, Spawn_Tutorial2);
            }
            else if (obs.isLevelInfo)
            {
                obs.DOMove(2.5f, AllowSpawns);
            }
        }

        /// <summary>
        /// Queue of upcoming spawns consumed from the front: true means a ball, false an obstacle.
        /// </summary>
        List<bool> list_spawnList;
        public Transform prefab_tut1, prefab_tut2, prefab_tut3, prefab_levelIntro, prefab_levelIntro2;
        Transform t_startingObject;

        void GenerateSpawnList()
        {
            list_spawnList = new List<bool>();
            // Random.Range with ints excludes the maximum, so there are 4 to 6 entries, all balls
            // except the last, which is an obstacle; e.g. 5 gives four balls then one obstacle.
            int count = Random.Range(4, 7);
            for (int i = 0; i < count; i++)
            {
                if (i < count - 1)
                {
                    list_spawnList.Add(true);
                }
                else
                {
                    list_spawnList.Add(false);
                }
            }

        }

        public List<Transform> list_activeObstacles;

        public void AllowSpawns()
        {
            allowSpawns = true;
        }
        bool allowSpawns;
        IEnumerator SpawnObjects()
        {

            // Polled each frame until AllowSpawns sets the flag at the end of the intro chain.
            while (!allowSpawns)
                yield return new WaitForEndOfFrame();
            // One spawn per second of scaled time; the queue is rebuilt once emptied, so the
            // ball-then-obstacle pattern repeats until the round ends.
            while (isGameStarted && !isGameOver)
            {
                if (list_spawnList[0])
                {
                    SpawnBall();
                }
                else if (!list_spawnList[0])
                {
                    SpawnObstacle();
                }
                yield return new WaitForSeconds(1);
                if (list_spawnList.Count == 0 && !isGameOver)
                {
                    GenerateSpawnList();
                }
            }
        }

        public void DespawnedObstacle()
        {
            list_spawnList.Add(obtaclePrefab);
        }

        public void DespawnedBall()
        {
            list_spawnList.Add(prefab_ball);
        }


        public void SpawnObstacle()
        {
            if (isGameOver)
                return;
            var obstacle = Instantiate(obtaclePrefab);
            list_activeObstacles.Add(obstacle);
            obstacle.SetParent(background, false);
            obstacle.position = new Vector2(1.5f * Util.GetCamWidth() / 2f, 0);
            // Obstacles start at quarter scale; those that are not balls are stretched to 1.05 on
            // x.
            obstacle.localScale = Vector2.one * .25f;
            Obstacle obs = obstacle.GetComponent<Obstacle>();
            if (!obs.isBall)
            {
                Vector2 scale = Vector2.one * .25f;
                scale.x = 1.05f;
                obstacle.localScale = scale;
            }
            // Values run from 0 to 99, so half of the obstacles get a power-up.
            int rand = Random.Range(0, 100);
            if (rand < 50)
            {
                obs.GivePowerUp();
            }
            // Each spawn consumes the head of the queue that SpawnObjects reads.
            list_spawnList.RemoveAt(0);
            obs.DOMove(GetGameSpeed(), null);
        }

        [SerializeField] float _gameSpeed = 2.5f;

        public void SpawnObstacleWithDelay()
        {
            // Invoke calls the method by name after the delay, so renaming SpawnObstacle or
            // SpawnBall breaks these calls without a compile error.
            Invoke("SpawnObstacle", 5);
        }

        public void SpawnBall()
        {
            if (isGameOver)
                return;
            var ball = Instantiate(prefab_ball);
            list_activeObstacles.Add(ball);
            ball.SetParent(background, false);
            ball.position = new Vector2(1.5f * Util.GetCamWidth() / 2f, 0);
            ball.localScale = Vector2.one * .25f;
            Obstacle obs = ball.GetComponent<Obstacle>();
            obs.Resize();
            list_spawnList.RemoveAt(0);
            obs.DOMove(GetGameSpeed(), null);
        }

        public void SpawnBallWithDelay()
        {
            Invoke("SpawnBall", 1f);
        }

        public void AddPoints(int pts = 1)
        {
            _score += pts;
            UI_InGame._instance.UpdateInfo();
        }

        public void LevelComplete()
        {
            // Set before GameOver so that it takes the completed-level branch: completion effect,
            // analytics complete event and results panel.
            _levelCompleted = true;
            player.StopAllCoroutines();
            PlaySound_LevelComplete();
            GameOver();
          
        }

        public void GameOver()
        {
            GameOver(false);
        }


     


        public void OnUIAnimOutStarted()
        {
            FindObjectOfType<TalroDor.UI.UIController>().HideVerySimpleShare ();
        }

        public void KillAllTweens()
        {
            // Stops every DOTween tween, including the background blink and the obstacle moves.
            DOTween.KillAll();
        }

        void Show2ndChance()
        {
            StartCoroutine(Show2ndChanceUI());
        }

        public void ShowGameOver()
        {
            StartCoroutine(ShowGameOverUI());
        }

        public void GameOver(bool fromUpOrDown)
        {
            // Runs once per round; repeated calls return here.
            if (isGameOver)
                return;
            Player._instance.EndPowerUp();
            PlayerTrail._instance.StartDestroyingOrbs();
            UI_InGame._instance.PlayAnim_OUT();
            if(_levelCompleted)
            {
                FX_LevelComplete._instance.Show();
            }
            ReportScoreToLeaderboard(_score);
            Util.SetLastScore(_score);
            isGameOver = true;
            player.DisableTouch();
            player.DisablePhysics();
            PlayerTrail._instance.StopMovingOrbs();
            Time.timeScale = 1;
           
            // The player's collider is destroyed and every running tween is killed, the background
            // blink included.
            Destroy(player.GetComponent<Collider2D>());
            player.DesactivateRenderer();
            DOTween.KillAll();
            player.DOParticle(5);

            // Once the second chance has been used or the level is done, the round is final and
            // results show after 0.1 s; otherwise the second-chance panel shows after 1.5 s.
            if (_2ndChanceActive || _levelCompleted)
            {
                GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "game", _score);
                StartCoroutine(ShowGameOverUI());
            }
            else
            {
                StartCoroutine(Show2ndChanceUI());
            }
        }

        IEnumerator ShowGameOverUI()
        {
            yield return new WaitForSeconds(0.1f);
            // Both panels set _deleteObstacles only after their delay has passed.
            _deleteObstacles = true;
            UI_CanvasMain._instance.NewPanel(UI_CanvasMain._instance.panel_gameOver);
           
        }

        IEnumerator Show2ndChanceUI()
        {
            yield return new WaitForSeconds(1.5f);
            _deleteObstacles = true;
            UI_CanvasMain._instance.NewPanel(UI_CanvasMain._instance.panel_2ndChance); 
        }

        public bool _deleteObstacles;

        IEnumerator _GameOver()
        {
            float t = Time.realtimeSinceStartup;
            while (true)
            {
                player.DOParticle(5);
                yield return 0;
                yield return 0;
                yield return 0;
                yield return 0;
                yield return 0;
                if (Time.realtimeSinceStartup - t > 2)
                    break;
            }
            Util.ReloadLevel();
        }

        public float GetGameSpeed()
        {

            // Speed drops 0.01 per level from _gameSpeed and is floored at 2: with 2.5, level 11
            // gives 2.4 and level 60 gives 2.
            float speed = _gameSpeed - ((_level - 1) * .01f);
            if (speed < 2)
                speed = 2;
            return speed;
        }
        private void ReportScoreToLeaderboard(int p)
        {
            print("Get very simple leaderboard to use it : http://assets.example/leaderboard");
        }


        public void ShowAds()
        {
        }
    }
}
