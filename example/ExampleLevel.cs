using UnityEngine;

/// <summary>
/// Does the host's part for one level: builds in code the objects a level scene holds, as the
/// scene file would, and gives scripted touches on the HUD camera.
/// </summary>
public class ExampleLevel
{
    // Layers: the mech's body, deadly things, the mech's feelers, and items the feelers ignore.
    public const int mechLayer = 8, deathlyLayer = 9, feelerLayer = 10, itemLayer = 11;

    public MechController mech;
    public HUDBehaviour hud;
    public Camera hudCamera;
    public GameObject pauseButton, resumeButton, unlockButton, exit;
    public miniTVBehaviour tv;
    public RespawnMech respawn;
    public WinMech win;
    public UnlockScreen unlockScreen;
    public EndLevelMenu endLevelMenu;
    public Transform joystickPivot;

    /// <summary>
    /// The scene list of the build: "Menu", then ten levels a world ("1-01" ... "8-10").
    /// </summary>
    public static void RegisterScenes()
    {
        StubHost.sceneNames.Clear();
        StubHost.sceneNames.Add("Menu");
        for (int w = 1; w <= 8; w++)
            for (int l = 1; l <= 10; l++)
                StubHost.sceneNames.Add(w + "-" + l.ToString("00"));
    }

    /// <summary>
    /// Loads the level of the given world and level (from 1) with this builder as its scene.
    /// </summary>
    public static ExampleLevel Load(int world, int level)
    {
        RegisterScenes();
        var built = new ExampleLevel();
        string scene = world + "-" + level.ToString("00");
        StubHost.sceneBuilders[scene] = built.Build;
        Application.LoadLevel(scene);
        StubHost.Frames(2);
        built.mech.startEffect.ShowMech(); // the start effect's animation event
        StubHost.RunUntil(() => built.mech.isGrounded(), 50); // it drops onto the floor
        return built;
    }

    static GameObject Obj(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public void Build()
    {
        Physics.IgnoreLayerCollision(feelerLayer, mechLayer);
        Physics.IgnoreLayerCollision(feelerLayer, deathlyLayer);
        Physics.IgnoreLayerCollision(feelerLayer, itemLayer);
        Obj("InputManager", Vector3.zero).AddComponent<InputManager>();
        Obj("GamepadManager", Vector3.zero).AddComponent<GamepadManager>();
        Obj("SoundsManager", Vector3.zero).AddComponent<MechSoundsManager>();
        Obj("MusicManager", Vector3.zero).AddComponent<MechMusicManager>();
        var front = Obj("FrontMenu", Vector3.zero).AddComponent<FrontMenu>();
        front.backButton = Obj("Back", Vector3.zero, front.transform).AddComponent<ExtandBar>();
        front.outfitButton = Obj("Outfit", Vector3.zero, front.transform).AddComponent<ExtandBar>();
        front.optionButton = Obj("Option", Vector3.zero, front.transform).AddComponent<ExtandBar>();

        // Cameras: the level's, following the mech, and the HUD's, far from the level.
        var cameraGO = Obj("MechCamera", new Vector3(0, 0, -10));
        cameraGO.tag = "MainCamera";
        var mechCamera = cameraGO.AddComponent<Camera>();
        mechCamera.orthographic = true;
        hudCamera = Obj("HudCamera", new Vector3(1000, 0, -10)).AddComponent<Camera>();
        hudCamera.orthographic = true;

        // HUD: the two TV counters, the death counter bar, the timer and the pause button.
        var hudGO = Obj("HUD", new Vector3(1000, 0, 0));
        pauseButton = Obj("PauseButton", new Vector3(1007, 4, 0), hudGO.transform);
        Box(pauseButton, Vector3.one, false);
        pauseButton.AddComponent<PressedEffect>();
        var deathBar = Obj("DeathBar", new Vector3(1000, 6, 0), hudGO.transform);
        var deathText = Obj("DeathText", new Vector3(1000, 6, 0), deathBar.transform);
        deathText.AddComponent<MeshRenderer>();
        var timer = Obj("Timer", new Vector3(1000, 4, 0), hudGO.transform);
        timer.AddComponent<MeshRenderer>();

        // End of the level: the unlock screen (hidden) and the end-level menu (inactive).
        var unlockGO = Obj("UnlockScreen", new Vector3(1000, 0, 0));
        unlockScreen = unlockGO.AddComponent<UnlockScreen>();
        unlockScreen.hudGO = hudGO;
        unlockScreen.skinSprite = Obj("Skin", new Vector3(1000, 0, 1), unlockGO.transform).AddComponent<SpriteRenderer>();
        unlockScreen.powerSprite = Obj("Power", new Vector3(1000, 0, 1), unlockGO.transform).AddComponent<SpriteRenderer>();
        unlockScreen.sprites = unlockGO.AddComponent<RendererGroup>();
        unlockButton = Obj("Pastille", new Vector3(1000, -2, 0), unlockGO.transform);
        Box(unlockButton, Vector3.one, false).enabled = false;
        unlockScreen.pastilleGO = unlockButton;
        var title = Obj("Title", new Vector3(1000, 2, 0), unlockGO.transform);
        title.AddComponent<SpriteRenderer>();
        unlockScreen.titleSprite = title.AddComponent<ChangeSprite>();
        unlockScreen.titleSprite.sprites = new Sprite[] { null, null };
        unlockScreen.imagesResources = new Sprite[8];
        unlockScreen.unlockDescriptions = new string[8];
        var description = Obj("Description", new Vector3(1000, -1, 0), unlockGO.transform);
        description.AddComponent<MeshRenderer>();
        unlockScreen.unlockDescriptionText = description.AddComponent<TextMesh>();
        unlockScreen.sprites.Hide(true);
        var endGO = Obj("EndLevelMenu", new Vector3(1000, 0, 0));
        endLevelMenu = endGO.AddComponent<EndLevelMenu>();
        var endTimer = Obj("EndTimer", new Vector3(1000, 0, 0), endGO.transform);
        endTimer.AddComponent<MeshRenderer>();
        endLevelMenu.currentTimer = endTimer.AddComponent<TextMesh>();
        endGO.SetActive(false);

        // Pause menu: a screen that slides in with its resume button.
        var pauseGO = Obj("PauseMenu", new Vector3(1000, 0, 0));
        var pauseMenu = pauseGO.AddComponent<PauseMenu>();
        pauseMenu.enabled = false;
        pauseMenu.screen = Obj("Screen", new Vector3(1000, 20, 0), pauseGO.transform).AddComponent<ExtandBar>();
        pauseMenu.screen.endPos = Vector3.zero;
        resumeButton = Obj("Resume", new Vector3(1000, 0, 0), pauseMenu.screen.transform);
        Box(resumeButton, Vector3.one, false);
        pauseMenu.resumeButton = resumeButton;
        pauseMenu.pauseFX = Obj("PauseFX", new Vector3(1000, 0, 0), pauseGO.transform).AddComponent<ParticleSystem>();
        pauseMenu.backgroundSprites = new Renderer[] { Obj("Background", new Vector3(1000, 0, 5), pauseGO.transform).AddComponent<SpriteRenderer>() };

        // The mech: body, death trigger, the four feelers, its sprite's animator and start effect.
        // It starts with its feet clear of the floor and drops onto it, at the start and after
        // each respawn, so its foot feeler gets a fresh contact.
        var mechGO = Obj("Mech", new Vector3(0, 1.2f, 0));
        mechGO.layer = mechLayer;
        mechGO.tag = "Hero";
        var body = mechGO.AddComponent<Rigidbody>();
        body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        mech = mechGO.AddComponent<MechController>();
        mech.bodyCollider = mechGO.AddComponent<CapsuleCollider>();
        // The death sphere is on a child: a device finds the MechController only on the body.
        var deathGO = Obj("Death", mechGO.transform.position, mechGO.transform);
        deathGO.layer = mechLayer;
        mech.deathCollider = deathGO.AddComponent<SphereCollider>();
        mech.deathCollider.radius = 0.4f;
        mech.deathCollider.isTrigger = true;
        mech.moveController = mechGO.AddComponent<MoveController>();
        mech.jumpController = mechGO.AddComponent<JumpController>();
        mech.pauseScript = mechGO.AddComponent<PauseAnimOnMechPause>();
        mech.footCollider = Feeler(mechGO, "Foot", new Vector3(0, -1, 0), new Vector3(0.6f, 0.1f, 1));
        mech.headCollider = Feeler(mechGO, "Head", new Vector3(0, 1, 0), new Vector3(0.6f, 0.1f, 1));
        mech.leftCollider = Feeler(mechGO, "Left", new Vector3(-0.55f, 0, 0), new Vector3(0.1f, 1.2f, 1));
        mech.rightCollider = Feeler(mechGO, "Right", new Vector3(0.55f, 0, 0), new Vector3(0.1f, 1.2f, 1));
        var sprite = Obj("Sprite", mechGO.transform.position, mechGO.transform);
        sprite.AddComponent<SpriteRenderer>();
        mech.mechAnimator = sprite.AddComponent<Animator>();
        respawn = sprite.AddComponent<RespawnMech>();
        respawn.mechController = mech;
        respawn.spriteRenderer = sprite.GetComponent<SpriteRenderer>();
        win = sprite.AddComponent<WinMech>();
        win.mechAnimator = mech.mechAnimator;
        var effect = Obj("StartEffect", Vector3.zero);
        mech.startEffect = effect.AddComponent<mechStartEffect>();
        mech.startEffect.mechController = mech;
        mech.startEffect.effectHolder = effect.transform;
        mech.startEffect.effectAnimator = effect.AddComponent<Animator>();
        mech.deathlyLayers = new int[] { deathlyLayer };
        mech.pauseButton = pauseButton;
        mech.mechCamera = mechCamera;
        mech.hudCamera = hudCamera;
        mech.mechCameraBehaviour = cameraGO.AddComponent<MechCameraBehaviour>();
        mech.shakeDeathCurve = AnimationCurve.Linear(0, 1, 1, 0);
        mech.blackScreen = Obj("BlackScreen", new Vector3(0, 0, -5), cameraGO.transform).AddComponent<SpriteRenderer>();
        mech.blackScreen.enabled = false;
        mech.overlayFadeInSpeed = 5;
        mech.overlayFadeOutSpeed = 5;
        mech.endlevelmenu = endLevelMenu;
        mech.unlockScreen = unlockScreen;
        mech.pauseMenu = pauseMenu;

        // Touch control: a left-half touch moves the joystick sprite, a right-half touch jumps; the
        // button animators show which is pressed.
        var control = mech.multiTouchControl = mechGO.AddComponent<MechMultiTouchControl>();
        joystickPivot = Obj("JoystickPivot", new Vector3(996, -4, 0), hudGO.transform).transform;
        control.joystickPivot = joystickPivot;
        control.joystick = Obj("Joystick", joystickPivot.position, joystickPivot).AddComponent<SpriteRenderer>();
        control.sprites = new Renderer[0];
        control.cancelingGameObjects = new GameObject[] { pauseButton };
        control.leftButton = Obj("LeftButton", new Vector3(994, -4, 0), hudGO.transform).AddComponent<Animator>();
        control.rightButton = Obj("RightButton", new Vector3(998, -4, 0), hudGO.transform).AddComponent<Animator>();
        control.jumpButton = Obj("JumpButton", new Vector3(1005, -4, 0), hudGO.transform).AddComponent<Animator>();

        hud = hudGO.AddComponent<HUDBehaviour>();
        hud.miniTVScoreCount = Counter(hudGO, "MiniTVCounter", new Vector3(995, 4, 0));
        hud.bigTVScoreCount = Counter(hudGO, "BigTVCounter", new Vector3(997, 4, 0));
        hud.deathExtand = deathBar.AddComponent<ExtandBar>();
        hud.deathExtand.endPos = new Vector3(0, 4, 0);
        hud.deathCountSprites = deathBar.AddComponent<RendererGroup>();
        hud.deathCounterText = deathText.AddComponent<TextMesh>();
        hud.pauseButton = pauseButton;
        hud.timerText = timer.AddComponent<TextMesh>();
        mech.hud = hud;

        // Tutorial overlay, off until a tutorial zone shows it: the text typed line by line in its
        // field, the hands and the screen-half filters. The texts come from LocalizeManager.
        Obj("LocalizeManager", Vector3.zero).AddComponent<LocalizeManager>();
        Obj("TutoTextManager", Vector3.zero).AddComponent<TutoTextManager>();
        var tutoGO = Obj("TutoOverlay", new Vector3(1000, 2, 0), hudGO.transform);
        tutoGO.SetActive(false);
        var tuto = mech.tutoOverlay = tutoGO.AddComponent<TutoOverlay>();
        tuto.textFieldContent = Obj("TextField", tutoGO.transform.position, tutoGO.transform).AddComponent<SpriteRenderer>();
        tuto.textFieldContent.transform.localScale = new Vector3(14, 2, 1);
        tuto.textLines = new TextMesh[3];
        for (int i = 0; i < tuto.textLines.Length; i++)
        {
            var line = Obj("TextLine" + i, new Vector3(994, 2.5f - 0.5f * i, 0), tutoGO.transform);
            line.AddComponent<MeshRenderer>();
            tuto.textLines[i] = line.AddComponent<TextMesh>();
            tuto.textLines[i].characterSize = 0.3f;
        }
        tuto.JumpHandRenderer = TutoSprite(tutoGO, "JumpHand", new Vector3(1005, -3, 0)).gameObject.AddComponent<CustomAnimBehaviour>();
        tuto.JumpHandRenderer.spriteR = tuto.JumpHandRenderer.GetComponent<SpriteRenderer>();
        tuto.validHandRenderer = TutoSprite(tutoGO, "ValidHand", new Vector3(1000, -3, 0)).gameObject.AddComponent<CustomAnimBehaviour>();
        tuto.validHandRenderer.spriteR = tuto.validHandRenderer.GetComponent<SpriteRenderer>();
        tuto.leftFilter = TutoSprite(tutoGO, "LeftFilter", new Vector3(995, 0, 1));
        tuto.rightFilter = TutoSprite(tutoGO, "RightFilter", new Vector3(1005, 0, 1));
        tuto.limitSprites = new SpriteRenderer[] { TutoSprite(tutoGO, "Limit", new Vector3(1000, 0, 1)) };
        tuto.sprites = new Renderer[] { tuto.textFieldContent };
        tuto.textFieldContent.enabled = false;
        tuto.overlayGuide = new ExtandBar[0];
        tuto.textButton = Box(tuto.textFieldContent.gameObject, Vector3.one, false);
        tuto.textButton.enabled = false;
        tuto.enabled = false;
        tutoGO.SetActive(true);

        // The level: a floor, a wall at its end, a mini TV, a deadly block behind the start and
        // the exit ahead.
        Box(Obj("Floor", new Vector3(20, -0.5f, 0)), new Vector3(60, 1, 2), false);
        Box(Obj("Wall", new Vector3(45, 5, 0)), new Vector3(1, 10, 2), false);
        tv = MiniTV("MiniTV", new Vector3(24, 1, 0));
        var spikes = Obj("Spikes", new Vector3(-6, 0.5f, 0));
        spikes.layer = deathlyLayer;
        Box(spikes, Vector3.one, true);
        exit = Obj("Exit", new Vector3(34, 1, 0));
        exit.layer = itemLayer;
        Box(exit, new Vector3(1, 2, 1), true);
        exit.AddComponent<EndLevel>().outExit = exit.transform;
    }

    static BodyColliderScript Feeler(GameObject mechGO, string name, Vector3 offset, Vector3 size)
    {
        var go = Obj(name, mechGO.transform.position + offset, mechGO.transform);
        go.layer = feelerLayer;
        go.AddComponent<Rigidbody>();
        Box(go, size, true);
        return go.AddComponent<BodyColliderScript>();
    }

    static SpriteRenderer TutoSprite(GameObject tutoGO, string name, Vector3 position)
    {
        var sprite = Obj(name, position, tutoGO.transform).AddComponent<SpriteRenderer>();
        sprite.enabled = false;
        return sprite;
    }

    static TvCounterHUD Counter(GameObject hudGO, string name, Vector3 position)
    {
        var go = Obj(name, position, hudGO.transform);
        var counter = go.AddComponent<TvCounterHUD>();
        counter.tvSprite = go.AddComponent<Animator>();
        var text = Obj(name + "Text", position, go.transform);
        text.AddComponent<MeshRenderer>();
        counter.textSprite = text.AddComponent<TextMesh>();
        return counter;
    }

    public static miniTVBehaviour MiniTV(string name, Vector3 position, int points = 1, int levelIndex = 0)
    {
        var go = Obj(name, position);
        go.layer = itemLayer;
        Box(go, Vector3.one, true);
        var tv = go.AddComponent<miniTVBehaviour>();
        tv.points = points;
        tv.miniTVLevelIndex = levelIndex;
        tv.anim = go.AddComponent<CustomAnimBehaviour>();
        tv.anim.spriteR = go.AddComponent<SpriteRenderer>();
        // Built inactive, as a disabled effect in a prefab, so it does not play on creation.
        var collectGO = Obj(name + "Collect", position, go.transform);
        collectGO.SetActive(false);
        var collect = collectGO.AddComponent<MiniTVCollect>();
        collect.enabled = false;
        collect.collectAnimator = collectGO.AddComponent<Animator>();
        collect.spriteR = collectGO.AddComponent<SpriteRenderer>();
        collect.miniTV = go.transform;
        collectGO.SetActive(true);
        tv.collectEffect = collect;
        return tv;
    }

    public Vector2 Screen(Vector3 hudPosition)
    {
        Vector3 p = hudCamera.WorldToScreenPoint(hudPosition);
        return new Vector2(p.x, p.y);
    }

    /// <summary>
    /// A finger put down on the joystick and dragged by dx (HUD units): right runs, left runs back.
    /// </summary>
    public void HoldRun(float dx)
    {
        Input.SetTouch(0, Screen(joystickPivot.position));
        StubHost.Frame();
        Input.SetTouch(0, Screen(joystickPivot.position + new Vector3(dx, 0, 0)));
        StubHost.Frame();
    }

    public void ReleaseRun()
    {
        Input.ReleaseTouch(0);
        StubHost.Frame();
    }

    /// <summary>
    /// A tap on the right half of the screen: a jump.
    /// </summary>
    public void Jump()
    {
        Tap(new Vector3(1005, -3, 0));
    }

    public void Tap(Vector3 hudPosition)
    {
        Input.SetTouch(1, Screen(hudPosition));
        StubHost.Frame();
        Input.ReleaseTouch(1);
        StubHost.Frame();
    }
}
