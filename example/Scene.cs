// The game's one scene, built in code as Unity would load it from its file: every object that the
// scripts expect, with its components and its fields wired, and the prefabs that they instantiate.
// No art: sprites are blank. Geometry: the camera shows 10 x 17.8 world units; the background is
// 14.5 high, with the bars just outside it.
using System;
using System.Collections.Generic;
using TalroDor;
using TalroDor.ColorBallZ;
using TalroDor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// The background's height in world units. The bricks of a column divide it into six equal
    /// bands.
    /// </summary>
    public const float PlayHeight = 14.5f;
    /// <summary>
    /// 14.5 / 6 ≈ 2.417 world units: the height of each brick once its column is scaled.
    /// </summary>
    const float BrickHeight = PlayHeight / 6;

    /// <summary>
    /// Five cost colours. Every obstacle from NewObstacle gets this same array instance, not a
    /// copy, so writing into one obstacle's array_colors changes it for all of them.
    /// </summary>
    static readonly Color[] costColors = { new Color(0.3f, 0.9f, 0.4f), new Color(1, 0.9f, 0.2f), new Color(1, 0.55f, 0.1f), new Color(1, 0.2f, 0.2f), new Color(0.7f, 0.2f, 0.9f) };
    /// <summary>
    /// One material, with only its name set, shared by every obstacle as its baseSpriteMaterial.
    /// </summary>
    static readonly Material spriteMaterial = new Material { name = "Sprites-Default" };

    /// <summary>Registers the scene, loads it and runs its first frame.</summary>
    public static void Start()
    {
        // Build is registered before LoadScene so the load has a builder to call. One Frame
        // follows, and Program.Main calls Start once before it reads any command.
        Host.RegisterScene(Build);
        Host.LoadScene();
        Host.Frame();
    }

    /// <summary>
    /// Objects that keep themselves across reloads (DontDestroyOnLoad) are built with the first
    /// load only.
    /// </summary>
    static void Build()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        // Height is 2 × 5 / aspect and width is that times aspect, so the view is always 10 units
        // wide. For a 9:16 aspect of 0.5625 the size is ≈ 8.89 and the height ≈ 17.8.
        camera.orthographicSize = 5 / camera.aspect;

        Player player = BuildPlayer();
        // Must come before BuildCanvas, which finds the GameManager with FindObjectOfType and
        // wires texts into it.
        BuildGameManager();
        new GameObject("InputTouch", typeof(InputTouch));
        BuildBackground();
        BuildLevelCompleteEffect();
        BuildCanvas();
        new GameObject("UIController", typeof(UIController));
        new GameObject("ShareManager", typeof(ShareManager));
        // A set _instance means an earlier load already built an AdManager that survived the
        // reload, and building here again would leave two.
        if (!AdManager._instance)
        {
            new GameObject("AdManager", typeof(AdManager));
        }
        // BuildSocial makes the controller and the leaderboard canvas together, so this one test
        // guards both against being built twice.
        if (!PlayfabFacebook_Controller.SharedInstance)
        {
            BuildSocial();
        }
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new child's local transform at identity.
    /// It is therefore scaled with its parent (the 0.5 Player, for one) instead of being
    /// counter-scaled. A null parent leaves it at the scene root.
    /// </summary>
    static GameObject Child(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// RectTransform is put first in the list so it is in place before the UI components that
    /// follow it are added.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var types = new List<Type>(components);
        types.Insert(0, typeof(RectTransform));
        return Child(name, parent, types.ToArray());
    }

    static Text Label(string name, Transform parent, string text)
    {
        // The LayoutElement comes with every label and button.
        var label = Ui(name, parent, typeof(LayoutElement)).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        // A null onClick adds no listener. LinkButton relies on this and adds its own.
        var button = Ui(name, parent, typeof(LayoutElement), typeof(Image)).AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// Every panel carries the CanvasGroup and Animator that its panel script fetches with
    /// GetComponent. Program.Show lists objects whose names begin with "panel", and every name
    /// given here does.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active)
    {
        var panel = Ui(name, parent, typeof(CanvasGroup), typeof(Animator));
        // Of the four canvas panels only panel_main starts active.
        panel.SetActive(active);
        return panel;
    }

    static Player BuildPlayer()
    {
        var go = new GameObject("Player", typeof(SpriteRenderer), typeof(BoxCollider2D));
        // Children made with Child keep local scale 1, so they also show at half size in the
        // world.
        go.transform.localScale = Vector3.one * 0.5f;
        var rb = go.AddComponent<Rigidbody2D>();
        // A gravity scale of zero means physics gravity does not move the player.
        rb.gravityScale = 0;
        var player = go.AddComponent<Player>();
        player.rb = rb;
        player.particle = Child("Particles", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        player.textMesh = Child("PointText", go.transform, typeof(TextMesh)).GetComponent<TextMesh>();
        player.tm_balls = Child("BallCount", go.transform, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
        var powerUp = Child("PowerUpFx", go.transform, typeof(ParticleSystem));
        // The power-up effect starts inactive.
        powerUp.SetActive(false);
        player.ps_getPowerUp = powerUp.GetComponent<ParticleSystem>();

        var trail = Child("Trail", go.transform).AddComponent<PlayerTrail>();
        // Five offsets, each farther behind the player. array_orbs is sized from this array, so
        // there is one orb for each offset.
        trail.array_xPositions = new[] { -0.35f, -0.6f, -0.8f, -0.95f, -1.05f };
        trail.array_orbs = new PlayerTrailOrb[trail.array_xPositions.Length];
        for (int i = 0; i < trail.array_orbs.Length; i++)
        {
            var orb = Child("Orb" + i, trail.transform, typeof(SpriteRenderer), typeof(Rigidbody2D)).AddComponent<PlayerTrailOrb>();
            // With 0.4 local under the 0.5 player, each orb is 0.2 units across in the world.
            orb.transform.localScale = Vector3.one * 0.4f;
            orb.GetComponent<Rigidbody2D>().gravityScale = 0;
            orb.sr = orb.GetComponent<SpriteRenderer>();
            orb.go_particles = Child("Particles", orb.transform, typeof(ParticleSystem));
            trail.array_orbs[i] = orb;
        }
        // Six trail colours.
        trail.array_colors = new[] { Color.red, new Color(1, 0.5f, 0), new Color(1, 1, 0), new Color(0, 1, 0), new Color(0, 0.5f, 1), new Color(0.6f, 0, 1) };
        return player;
    }

    static void BuildGameManager()
    {
        // Two AudioSources: one on the manager itself and one on the BlockHitAudio child for brick
        // hits.
        var go = new GameObject("GameManager", typeof(AudioSource));
        var gm = go.AddComponent<GameManager>();
        gm.colors = new List<Color> { new Color(0.2f, 0.8f, 1), new Color(1, 0.3f, 0.6f), new Color(0.5f, 1, 0.3f), new Color(1, 0.8f, 0.2f), new Color(0.7f, 0.4f, 1), new Color(1, 0.5f, 0.3f) };
        gm.audioSource_BlockHit = Child("BlockHitAudio", go.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        // The clips are empty: none of them holds sound data.
        gm.soundJump = new AudioClip();
        gm.soundFail = new AudioClip();
        gm.soundPoint = new AudioClip();
        gm.sound_powerUp = new AudioClip();
        gm.sound_getBall = new AudioClip();
        gm.sound_hitBlock = new AudioClip();
        gm.sound_levelComplete = new AudioClip();
        gm.sound_resultsGood = new AudioClip();
        gm.sound_resultsBad = new AudioClip();
        gm.sound_destroyBlock = new AudioClip();
        gm.MUSIC = new AudioClip();
        // The parent for spawned obstacles, a root object outside the GameManager.
        gm.background = new GameObject("Obstacles").transform;
        gm.obtaclePrefab = ColumnPrefab();
        gm.prefab_ball = BallObstaclePrefab();
        gm.prefab_tut1 = TutorialPickupPrefab("Tutorial1");
        gm.prefab_tut2 = TutorialBrickPrefab();
        gm.prefab_tut3 = TutorialPickupPrefab("Tutorial3");
        gm.prefab_levelIntro = LevelIntroPrefab("LevelIntro");
        gm.prefab_levelIntro2 = LevelIntroPrefab("LevelIntro2");
    }

    /// <summary>
    /// The settings every obstacle shares. isManaged is true here, and only Bar turns it back off.
    /// </summary>
    static Obstacle NewObstacle(string name)
    {
        var obstacle = new GameObject(name).AddComponent<Obstacle>();
        obstacle.array_colors = costColors;
        obstacle.color_disabled = new Color(0.4f, 0.4f, 0.4f);
        obstacle.baseSpriteMaterial = spriteMaterial;
        obstacle.isManaged = true;
        return obstacle;
    }

    /// <summary>A priced brick: a trigger box with its cost, particles and the rainbow effect.</summary>
    static Brick NewBrick(string name, Transform parent, Vector3 localScale)
    {
        // The SpriteRenderer and ParticleSystem are created with the object. The collider, effect
        // and Brick script are added after, and the Brick's fields are pointed at these
        // components.
        var go = Child(name, parent, typeof(SpriteRenderer), typeof(ParticleSystem));
        go.transform.localScale = localScale;
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        // The rainbow effect is present but starts disabled.
        go.AddComponent<_2dxFX_PlasmaRainbow>().enabled = false;
        var brick = go.AddComponent<Brick>();
        brick.sr = go.GetComponent<SpriteRenderer>();
        brick.particles = go.GetComponent<ParticleSystem>();
        brick.boxCollider2D = box;
        brick.tm_ballCost = Child("Cost", go.transform, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
        return brick;
    }

    /// <summary>A pickup: a brick with isBall, whose cost text, named Pickup, shows the balls it gives.</summary>
    static Brick NewPickup(string name, Transform parent, float size)
    {
        var pickup = NewBrick(name, parent, Vector3.one * size);
        pickup.isBall = true;
        // Program.Show prints TextMeshPro names, so pickup amounts are listed as "tmp Pickup" and
        // kept apart from brick costs named "Cost".
        pickup.tm_ballCost.name = "Pickup";
        return pickup;
    }

    /// <summary>
    /// Six bricks stacked over the whole play height. GameManager scales the column to
    /// (1.05, 0.25), so each brick is 1 wide and a sixth of the play height in the world.
    /// </summary>
    static void StackBricks(Obstacle obstacle, bool active)
    {
        // Dividing by the column's scale cancels it. The width is 1 / 1.05 ≈ 0.952 local, which is
        // 1 in the world, and the height is 2.417 / 0.25 ≈ 9.667 local, which is 2.417 in the
        // world.
        var scale = new Vector3(1.05f, 0.25f, 1);
        obstacle.array_bricks = new Brick[6];
        for (int i = 0; i < 6; i++)
        {
            var brick = NewBrick("Brick" + i, obstacle.transform, new Vector3(1 / scale.x, BrickHeight / scale.y, 1));
            // Centres run from (0 − 2.5) × 2.417 ≈ −6.04 to (5 − 2.5) × 2.417 ≈ +6.04 world units.
            // With half a brick on each end the column spans ±7.25, the whole 14.5, centred on the
            // obstacle.
            brick.transform.localPosition = new Vector3(0, (i - 2.5f) * BrickHeight / scale.y, 0);
            // Columns pass true. The ball obstacle passes false, so its slots start inactive.
            brick.gameObject.SetActive(active);
            obstacle.array_bricks[i] = brick;
            // srs collects every brick renderer of the obstacle, in brick order.
            obstacle.srs.Add(brick.sr);
        }
    }

    static Transform ColumnPrefab()
    {
        var obstacle = NewObstacle("Obstacle");
        StackBricks(obstacle, true);
        // The assembled object goes to Host.Prefab, and the transform of what it returns is kept
        // as the prefab.
        return Host.Prefab(obstacle.gameObject).transform;
    }

    /// <summary>
    /// Six brick slots, inactive until priced, and two pickups that take free slots. GameManager
    /// scales it to 0.25, then Resize stretches it to (1.05, 0.25) with the pickups kept 1.2 wide.
    /// </summary>
    static Transform BallObstaclePrefab()
    {
        var obstacle = NewObstacle("BallObstacle");
        obstacle.isBall = true;
        StackBricks(obstacle, false);
        // 1.2 / 0.25 = 4.8 local, which the 0.25 scale turns back into 1.2 world units.
        obstacle.ballObj1 = NewPickup("Pickup1", obstacle.transform, 1.2f / 0.25f);
        obstacle.ballObj2 = NewPickup("Pickup2", obstacle.transform, 1.2f / 0.25f);
        // The amount texts are the pickups' own cost texts, so setting tm_ballAmt changes the text
        // on Pickup1.
        obstacle.tm_ballAmt = obstacle.ballObj1.tm_ballCost;
        obstacle.tm_ballAmt2 = obstacle.ballObj2.tm_ballCost;
        // Both pickups start inactive in the prefab.
        obstacle.ballObj1.gameObject.SetActive(false);
        obstacle.ballObj2.gameObject.SetActive(false);
        return Host.Prefab(obstacle.gameObject).transform;
    }

    static Transform TutorialPickupPrefab(string name)
    {
        var obstacle = NewObstacle(name);
        obstacle.isTutorial = true;
        obstacle.isBall = true;
        // This pickup is sized 1.2 local, without the division by 0.25 used in BallObstaclePrefab.
        obstacle.ballObj1 = NewPickup("Pickup", obstacle.transform, 1.2f);
        return Host.Prefab(obstacle.gameObject).transform;
    }

    static Transform TutorialBrickPrefab()
    {
        var obstacle = NewObstacle("Tutorial2");
        obstacle.isTutorial = true;
        // A single brick, 1 wide and one brick-height (≈ 2.417) tall in local units.
        obstacle.tutorialBrick = NewBrick("Brick", obstacle.transform, new Vector3(1, BrickHeight, 1));
        return Host.Prefab(obstacle.gameObject).transform;
    }

    static Transform LevelIntroPrefab(string name)
    {
        var obstacle = NewObstacle(name);
        obstacle.isLevelInfo = true;
        // Two level texts under the obstacle, with the goal set 1.5 units below the level.
        obstacle.tm_level = Child("tm_level", obstacle.transform, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
        obstacle.tm_goal = Child("tm_goal", obstacle.transform, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
        obstacle.tm_goal.transform.localPosition = new Vector3(0, -1.5f, 0);
        return Host.Prefab(obstacle.gameObject).transform;
    }

    /// <summary>The background, its blink and the top and bottom bars, whose colours it sets.</summary>
    static void BuildBackground()
    {
        var go = new GameObject("Background", typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().color = new Color(0.1f, 0.1f, 0.15f);
        var background = go.AddComponent<Background>();
        background.srToBlink = Child("Blink", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The bars are built here because Background holds their renderers as sr_top and
        // sr_bottom.
        background.sr_top = Bar("TopBar", true);
        background.sr_bottom = Bar("BottomBar", false);
    }

    /// <summary>
    /// A bar is an obstacle with one wide solid brick: touching it ends the run, without the
    /// brick-breaking that a trigger would start.
    /// </summary>
    static SpriteRenderer Bar(string name, bool isUp)
    {
        var obstacle = NewObstacle(name);
        // Exactly one of isUp and isDown is set.
        obstacle.isUp = isUp;
        obstacle.isDown = !isUp;
        // Unlike every other obstacle, a bar is not managed.
        obstacle.isManaged = false;
        // 30 local units wide, three times the 10-unit view.
        var brick = NewBrick("Bar", obstacle.transform, new Vector3(30, 1, 1));
        brick.boxCollider2D.isTrigger = false;
        // Program.Show lists only enabled texts, so the bar's cost text stays out of its output.
        brick.tm_ballCost.enabled = false;
        obstacle.array_bricks = new[] { brick };
        obstacle.srs.Add(brick.sr);
        // A single cost of 0, matching the bar's single brick.
        obstacle.list_costs.Add(0);
        return brick.sr;
    }

    static void BuildLevelCompleteEffect()
    {
        var fx = new GameObject("FX_LevelComplete").AddComponent<FX_LevelComplete>();
        fx._content = Child("Content", fx.transform);
        // The content starts inactive, and the three particle systems sit under it.
        fx._content.SetActive(false);
        fx.ps_main = Child("Main", fx._content.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        fx.ps_stars1 = Child("Stars1", fx._content.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        fx.ps_stars2 = Child("Stars2", fx._content.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
    }

    static void BuildCanvas()
    {
        // The canvas sits at the scene root, since Ui is given a null parent.
        var canvas = Ui("Canvas", null, typeof(Canvas)).AddComponent<UI_CanvasMain>();
        var gm = UnityEngine.Object.FindObjectOfType<GameManager>();

        canvas.panel_main = Panel("panel_main", canvas.transform, true);
        var menu = canvas.panel_main.AddComponent<UI_MainMenu>();
        menu.anim = menu.GetComponent<Animator>();
        menu.cg = menu.GetComponent<CanvasGroup>();
        canvas.rt_Title = (RectTransform)Ui("Title", menu.transform).transform;
        menu.txt_level = Label("Level", menu.transform, "");
        menu.txt_best = Label("Best", menu.transform, "");
        // The score labels sit on the main menu panel but belong to the GameManager.
        gm.textLast = Label("LastScore", menu.transform, "");
        gm.textBest = Label("BestScore", menu.transform, "");
        Button("Start", menu.transform, menu.UI_PressedStart);
        Button("Leaderboard", menu.transform, canvas.UI_ShowLeaderBoard);
        // MoreGames also gets DesactivateIfMobile.
        LinkButton<OpenMoreGames>("MoreGames", menu.transform, b => b.OnClicked).gameObject.AddComponent<DesactivateIfMobile>();
        LinkButton<ButtonLike>("Like", menu.transform, b => b.OnClickedFacebookLikeButton);
        LinkButton<ButtonRate>("Rate", menu.transform, b => b.OnClickedRate);
        // With a null handler, no click listener is added from here.
        LinkButton<ButtonOpenUrl>("Website", menu.transform, null);
        LinkButton<ButtonLeaderboard>("Scores", menu.transform, b => b.OnClickedOpenLeaderboard);
        LinkButton<ButtonWatchAd>("WatchAd", menu.transform, b => b.OnClickedWatchAd);

        canvas.panel_inGame = Panel("panel_inGame", canvas.transform, false);
        var hud = canvas.panel_inGame.AddComponent<UI_InGame>();
        hud.anim = hud.GetComponent<Animator>();
        hud.cg = hud.GetComponent<CanvasGroup>();
        hud.txt_Score = Label("Score", hud.transform, "");
        hud.txt_goal = Label("Goal", hud.transform, "");
        hud.txt_level = Label("Level", hud.transform, "");
        gm.pointText = Label("Point", hud.transform, "");
        var balls = Label("Balls", hud.transform, "");
        // UI_PlayerBalls sits on the label's own object and points at that same Text.
        balls.gameObject.AddComponent<UI_PlayerBalls>().txt_balls = balls;

        canvas.panel_2ndChance = Panel("panel_2ndChance", canvas.transform, false);
        var chance = canvas.panel_2ndChance.AddComponent<UI_2ndChance>();
        chance.anim = chance.GetComponent<Animator>();
        chance.cg = chance.GetComponent<CanvasGroup>();
        // The second-chance prompts start with their texts set. Most other labels here start
        // empty.
        chance.txt_prompt1 = Label("Prompt1", chance.transform, "Second chance?");
        chance.txt_prompt2 = Label("Prompt2", chance.transform, "Watch a video to go on");
        chance.txt_timer = Label("Timer", chance.transform, "");
        chance.img_timer = Ui("TimerImage", chance.transform).AddComponent<Image>();
        Button("WatchVideo", chance.transform, chance.UI_PressedWatchVideo);
        Button("Skip", chance.transform, chance.UI_PressedSkipVideo);

        canvas.panel_gameOver = Panel("panel_gameOver", canvas.transform, false);
        var results = canvas.panel_gameOver.AddComponent<UI_GameOver>();
        results.anim = results.GetComponent<Animator>();
        results.cg = results.GetComponent<CanvasGroup>();
        results.txt_title = Label("Title", results.transform, "");
        results.txt_Score = Label("Score", results.transform, "");
        results.txt_level = Label("Level", results.transform, "");
        results.txt_goal = Label("Goal", results.transform, "");
        results.txt_best = Label("Best", results.transform, "");
        var play = Button("Play", results.transform, results.UI_PressedPlayButton);
        // The Play button's label is its child, so it moves and hides with the button.
        results.txt_playButton = Label("PlayLabel", play.transform, "");
        Button("Share", results.transform, results.UI_PressedShareButton);
        LinkButton<ButtonRate>("Rate", results.transform, b => b.OnClickedRate);
        // The share card lives under the game-over panel: two images and two labels.
        var card = Ui("ShareCard", results.transform).AddComponent<UI_ShareMessage>();
        card.img_top = Ui("CardTop", card.transform).AddComponent<Image>();
        card.img_bottom = Ui("CardBottom", card.transform).AddComponent<Image>();
        card.txt_intro = Label("CardIntro", card.transform, "");
        card.txt_level = Label("CardLevel", card.transform, "");
    }

    /// <summary>A button with its own script, whose handler (if any) the click calls.</summary>
    static T LinkButton<T>(string name, Transform parent, Func<T, UnityAction> handler) where T : MonoBehaviour
    {
        var button = Button(name, parent, null);
        // The script must exist before the handler runs, because handler(script) returns a
        // delegate bound to that instance.
        var script = button.gameObject.AddComponent<T>();
        if (handler != null)
        {
            button.onClick.AddListener(handler(script));
        }
        return script;
    }

    /// <summary>
    /// The sign-in controller (which also fades the leaderboard canvas) and the leaderboard canvas
    /// with its two social screens. Both keep themselves across reloads.
    /// </summary>
    static void BuildSocial()
    {
        var controller = new GameObject("PlayfabFacebook").AddComponent<PlayfabFacebook_Controller>();
        controller.playFabTitleId = "C0B1A";
        // The fader shares the controller's object, and its cGroup is the leaderboard canvas's
        // CanvasGroup.
        var fader = controller.gameObject.AddComponent<UI_LeaderboardCanvas>();

        var canvas = Ui("LeaderboardCanvas", null, typeof(Canvas), typeof(CanvasGroup), typeof(LeaderboardCanvasSingleton));
        fader.cGroup = canvas.GetComponent<CanvasGroup>();
        // Close hides the leaderboard canvas through the fader.
        Button("Close", canvas.transform, fader.HideCanvas);

        var social = Ui("panel_social", canvas.transform).AddComponent<YourScript>();
        // Both social panels ask for 10 results on the "HighScore" board.
        social._resultsCount = 10;
        social.LeaderBoardName = "HighScore";
        // This Text is also wired as info.txt_playerName1 below, so writes through either field
        // change the same label.
        social.userName = Label("UserName", social.transform, "You're not signed into Facebook");
        social.panel_loginPrompt = Ui("panel_loginPrompt", social.transform);
        Label("LoginPrompt", social.panel_loginPrompt.transform, "Sign in to see the leaderboard");
        social.panel_loginLoading = Ui("panel_loginLoading", social.transform);
        Label("LoginLoading", social.panel_loginLoading.transform, "Loading...");
        // Only the login prompt and the login buttons start visible. The loading, player info,
        // leaderboard buttons and leaderboard panels all start inactive.
        social.panel_loginLoading.SetActive(false);
        social.panel_playerInfo = Ui("panel_playerInfo", social.transform);
        social.profilePicture = Ui("Picture", social.panel_playerInfo.transform).AddComponent<Image>();
        social.playerHighScore = Label("HighScore", social.panel_playerInfo.transform, "");
        social.playerLevel = Label("PlayerLevel", social.panel_playerInfo.transform, "");
        social.panel_playerInfo.SetActive(false);

        social.panel_playerInfo2 = Ui("panel_playerInfo2", social.transform);
        var info = social.panel_playerInfo2.AddComponent<UI_LeaderboardPlayerInfo>();
        // The info panel's first set of fields reuses the social panel's widgets. Only the second
        // set gets new labels and an image.
        info.txt_playerName1 = social.userName;
        info.img_playerPic1 = social.profilePicture;
        info.txt_score1 = social.playerHighScore;
        info.txt_level1 = social.playerLevel;
        info.txt_playerName2 = Label("InfoName", info.transform, "");
        info.img_playerPic2 = Ui("InfoPicture", info.transform).AddComponent<Image>();
        info.txt_score2 = Label("InfoScore", info.transform, "");
        info.txt_level2 = Label("InfoLevel", info.transform, "");
        social.panel_playerInfo2.SetActive(false);

        social.panel_loginButtons = Ui("panel_loginButtons", social.transform);
        // btn_login and btn_leaderBoard are kept as GameObjects, not Buttons.
        social.btn_login = Button("Login", social.panel_loginButtons.transform, social.OnLoginToFacebookClick).gameObject;
        social.ButtonText = Label("LoginLabel", social.btn_login.transform, "Login");
        social.btn_leaderBoard = Button("ShowLeaderboard", social.panel_loginButtons.transform, social.onLeaderboardClick).gameObject;
        social.panel_leaderBoardButtons = Ui("panel_leaderBoardButtons", social.transform);
        Button("SaveScore", social.panel_leaderBoardButtons.transform, social.OnSaveScoreClick);
        social.panel_leaderBoardButtons.SetActive(false);
        social.panel_leaderBoardLoading = Ui("panel_leaderBoardLoading", social.transform);
        Label("LeaderboardLoading", social.panel_leaderBoardLoading.transform, "Loading...");
        social.panel_leaderBoardLoading.SetActive(false);
        social.leaderboardPanel = Ui("panel_leaderboard", social.transform);
        social.leaderboardEntryParent = Ui("Entries", social.leaderboardPanel.transform).transform;
        social.leaderboardPanel.SetActive(false);
        // The entry prefab for leaderboard rows, which are placed under leaderboardEntryParent.
        social._LeadEntry = RowPrefab();

        var simple = Ui("panel_simple", canvas.transform).AddComponent<YourScript2>();
        simple._resultsCount = 10;
        simple.LeaderBoardName = "HighScore";
        simple.userName = Label("UserName2", simple.transform, "");
        simple.profilePicture = Ui("Picture2", simple.transform).AddComponent<Image>();
        simple.playerHighScore = Label("HighScore2", simple.transform, "");
        var login2 = Button("Login2", simple.transform, simple.OnLoginToFacebookClick);
        simple.ButtonText = Label("LoginLabel2", login2.transform, "Login to FB");
        Button("ShowLeaderboard2", simple.transform, simple.onLeaderboardClick);
        Button("SaveScore2", simple.transform, simple.OnSaveScoreClick);
        // An InputField named Score2, which Program.Type can fill by that name.
        simple.scoreField = Ui("Score2", simple.transform).AddComponent<InputField>();
        simple.leaderboardPanel = Ui("panel_leaderboard2", simple.transform);
        simple.leaderboardEntryParent = Ui("Entries2", simple.leaderboardPanel.transform).transform;
        simple.leaderboardPanel.SetActive(false);
        simple._LeadEntry = Row2Prefab();
    }

    /// <summary>
    /// Three inactive marker images named Top1 to Top3, in that order.
    /// </summary>
    static Image[] TopBoxes(Transform row)
    {
        var boxes = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            boxes[i] = Ui("Top" + (i + 1), row).AddComponent<Image>();
            // A blank 32 × 32 texture, used whole with its pivot at the lower left. Program.Show
            // would print these as 32x32.
            boxes[i].sprite = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), Vector2.zero);
            boxes[i].gameObject.SetActive(false);
        }
        return boxes;
    }

    static LeaderboardEntry RowPrefab()
    {
        // Row prefabs are built at the root, with no parent.
        var row = Ui("Row", null).AddComponent<LeaderboardEntry>();
        row.RankText = Label("RowRank", row.transform, "");
        row.PictureImage = Ui("RowPicture", row.transform).AddComponent<Image>();
        row.NameText = Label("RowName", row.transform, "");
        row.ScoreText = Label("RowScore", row.transform, "");
        row.LevelText = Label("RowLevel", row.transform, "");
        row.userPositionBox = TopBoxes(row.transform);
        // The row component built here is returned, not what Host.Prefab gives back.
        Host.Prefab(row.gameObject);
        return row;
    }

    static LeaderboardEntry2 Row2Prefab()
    {
        var row = Ui("Row2", null).AddComponent<LeaderboardEntry2>();
        row.Rankimage = Ui("RowRankImage", row.transform).AddComponent<Image>();
        row.RankText = Label("RowRank", row.transform, "");
        row.PictureImage = Ui("RowPicture", row.transform).AddComponent<Image>();
        row.NameText = Label("RowName", row.transform, "");
        row.ScoreText = Label("RowScore", row.transform, "");
        // The gold, silver and bronze rank colours, as RGB.
        row.Gold = new Color(1, 0.84f, 0);
        row.Silver = new Color(0.75f, 0.75f, 0.75f);
        row.Bronze = new Color(0.8f, 0.5f, 0.2f);
        // Both row kinds share the TopBoxes markers.
        row.userPositionBox = TopBoxes(row.transform);
        Host.Prefab(row.gameObject);
        return row;
    }
}
