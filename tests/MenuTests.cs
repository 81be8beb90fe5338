/*
 * Builds menu scenes from bare GameObjects and checks how the level select, outfit, avatar and
 * credits menus respond to simulated taps, drags, gamepad buttons and frame steps, and which scene
 * each asks to load. MenuScene lays out what all menus share: a camera with InputManager, a
 * gamepad manager, and the front menu's three extend bars. It also sets the static cam that Tap
 * uses to turn world points into touches, so it must run before any Tap. LevelSelect and Outfits
 * add one menu on top, keeping its GameObject inactive until every field is filled. Requested
 * reads the scene a LoadingScript is about to load, and Load registers a scene builder before
 * loading it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Shared static state: MenuScene and the avatar test overwrite it, and Tap always projects
    /// through whichever camera was set last.
    /// </summary>
    static Camera cam;

    /// <summary>
    /// Every tappable object here is a Box, a 2×2×2 BoxCollider around its position, so a tap
    /// within one unit on x and y of that point lands on it.
    /// </summary>
    static GameObject Box(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        // Parent is set before localPosition, so the position is relative to the parent, or a
        // world position when parent is null.
        go.transform.parent = parent;
        go.transform.localPosition = position;
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        return go;
    }

    // What every menu scene holds (a later scene's front menu destroys itself, as in the game).
    internal static void MenuScene()
    {
        // The orthographic camera at z = -10 looks along +z at the z = 0 plane where all boxes
        // sit, so WorldToScreenPoint maps world points straight onto them.
        cam = new GameObject("Camera").AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        cam.orthographic = true;
        // InputManager is given this camera explicitly; the avatar test checks that it is handed
        // back here after the avatar camera closes.
        cam.gameObject.AddComponent<InputManager>().cam = cam;
        new GameObject("Gamepad").AddComponent<GamepadManager>();
        var front = new GameObject("FrontMenu").AddComponent<FrontMenu>();
        // Each bar is built at 1.5 times its endPos, so the outfit bar starts at (6, 6) with
        // endPos (4, 4); tests therefore tap endPos, not the starting point.
        ExtandBar[] bars = new[] { new Vector3(-4, 4), new Vector3(4, 4), new Vector3(4, -4) }.Select(p =>
        {
            var bar = Box("Bar", p * 1.5f, front.transform).AddComponent<ExtandBar>();
            bar.endPos = p;
            return bar;
        }).ToArray();
        // Array order decides the roles: back at (-4, 4), outfit at (4, 4), option at (4, -4).
        front.backButton = bars[0];
        front.outfitButton = bars[1];
        front.optionButton = bars[2];
    }

    /// <summary>
    /// A tap spans two frames: the touch is held for one frame at the projected point, then
    /// released before a second frame runs.
    /// </summary>
    internal static void Tap(Vector3 world)
    {
        Input.SetTouch(0, cam.WorldToScreenPoint(world));
        StubHost.Frame();
        Input.ReleaseTouch(0);
        StubHost.Frame();
    }

    static string Requested()
    {
        var loading = Object.FindObjectOfType<LoadingScript>();
        // Null when no LoadingScript exists, which the tests read as nothing requested.
        return loading == null ? null : loading.nextScene;
    }

    /// <summary>
    /// The builder is registered before LoadLevel so the stub host has something to build for that
    /// name, and the 0.4 s run lets the load complete before the test continues.
    /// </summary>
    static void Load(string scene, System.Action build)
    {
        LoadingMusicTests.Begin();
        StubHost.sceneBuilders[scene] = build;
        Application.LoadLevel(scene);
        StubHost.RunFor(0.4f);
    }

    static SelectLevelMenu LevelSelect()
    {
        MenuScene();
        var nav = new GameObject("Nav").AddComponent<NavigateWorldMenu>();
        nav.leftButton = Box("Left", new Vector3(-6, 0, 0));
        nav.rightButton = Box("Right", new Vector3(6, 0, 0));
        var go = new GameObject("LevelSelect");
        // Inactive until all references are set, so no component wakes with empty fields;
        // SetActive(true) at the end activates everything at once.
        go.SetActive(false);
        var menu = go.AddComponent<SelectLevelMenu>();
        menu.scroll = go.AddComponent<HorizontalScrolling>();
        // Items is both the scroll target and the parent of every world page.
        menu.scrollabeItem = (menu.scroll.Items = new GameObject("Items")).transform;
        menu.paralaxFar = new GameObject("Far").transform;
        menu.paralaxFront = new GameObject("Front").transform;
        menu.ignore = new[] { nav.leftButton, nav.rightButton, FrontMenu.Instance.backButton.gameObject, FrontMenu.Instance.outfitButton.gameObject };
        // Eight world pages 35 units apart, each with ten buttons in two rows: button l sits at x
        // = -4 + 2·(l % 5), y = 1 for l < 5 else -1, so button 05 is at (4, 1) and 06 at (-4, -1).
        for (int w = 0; w < 8; w++)
        {
            var page = new GameObject("World").transform;
            page.parent = menu.scrollabeItem;
            page.localPosition = new Vector3(35 * w, 0, 0);
            var buttons = Enumerable.Range(0, 10).Select(l =>
            {
                // Names run 01 to 10 through the two-digit format, which is what the unlocked-name
                // assertion compares.
                var b = Box((l + 1).ToString("00"), new Vector3(-4 + 2 * (l % 5), l < 5 ? 1 : -1, 0), page).AddComponent<SelectionLevelButton>();
                b.levelNumber = b.gameObject.AddComponent<SpriteRenderer>();
                b.stars = new[] { 0, 1, 2 }.Select(i => new GameObject("Star").AddComponent<SpriteRenderer>()).ToArray();
                (b.buttonSprite = b.gameObject.AddComponent<ChangeSprite>()).sprites = new Sprite[2];
                (b.blobEffect = b.gameObject.AddComponent<BlobEffect>()).enabled = false;
                b.gameObject.AddComponent<PressedEffect>();
                return b;
            }).ToArray();
            // Per-world fields are looked up by name, levelButtonW1 to levelButtonW8 and
            // extand_world1 to extand_world8; if a name no longer matches, GetField returns null
            // and SetValue throws.
            typeof(SelectLevelMenu).GetField("levelButtonW" + (w + 1)).SetValue(menu, buttons);
            typeof(SelectLevelMenu).GetField("extand_world" + (w + 1)).SetValue(menu, new[] { new GameObject("Title").AddComponent<ExtandBar>() });
        }
        go.SetActive(true);
        return menu;
    }

    [Fact]
    public void LevelSelectShowsTheSaveAndLoadsOnlyUnlockedLevels()
    {
        LoadingMusicTests.Begin();
        var world1 = SavesLoader.data.worldArray[0];
        // Only levels 2 and 3 are unlocked here, yet three buttons come out unlocked, so the test
        // relies on level 1 being open in the default save.
        world1.levelArray[1].unlocked = world1.levelArray[2].unlocked = true;
        // One mini TV unlocked on level 2 is expected to light exactly one of its three stars.
        world1.levelArray[1].miniTVunlocked[2] = true;
        var buttons = LevelSelect().levelButtonW1;
        StubHost.Frames(2);

        Assert.Equal(new[] { "01", "02", "03" }, Object.FindObjectsOfType<SelectionLevelButton>().Where(b => !b.locked).Select(b => b.name).OrderBy(n => n));
        Assert.Equal(1, buttons[1].stars.Count(s => s.enabled));
        Assert.True(buttons[2].blobEffect.enabled);
        // Button 05 is locked, so its tap requests nothing; tapping 02 requests 1-02, the world
        // number followed by the two-digit level.
        Tap(buttons[4].transform.position);
        Assert.Null(Requested());
        Tap(buttons[1].transform.position);
        Assert.Equal("1-02", Requested());
        Assert.True(StubHost.RunUntil(() => Application.loadedLevelName == "1-02", 200));
    }

    [Fact]
    public void ArrowsAndDragsMoveBetweenWorlds()
    {
        LoadingMusicTests.Begin();
        var menu = LevelSelect();
        var nav = NavigateWorldMenu.Instance;
        StubHost.Frames(2);
        // On world 0 the left arrow is hidden.
        Assert.False(nav.leftButton.activeSelf);

        // A right-arrow tap shifts the pages by one page width, from 0 to -35, and the left arrow
        // appears.
        Tap(nav.rightButton.transform.position);
        Assert.Equal(1, menu.currentWorldView);
        Assert.Equal(-35f, menu.scrollabeItem.localPosition.x, 1);
        Assert.Equal(-80f, menu.paralaxFront.localPosition.x, 1);
        Assert.True(nav.leftButton.activeSelf);
        Tap(nav.leftButton.transform.position);
        Assert.Equal(0, menu.currentWorldView);
        Assert.Equal(0f, menu.scrollabeItem.localPosition.x, 1);

        // The drag goes from x = 3 to x = -22 over eleven frames, 25 units left and less than a
        // page width; after a second of settling the menu is expected on world 1.
        Vector3 from = cam.WorldToScreenPoint(new Vector3(3, 3, 0)), to = cam.WorldToScreenPoint(new Vector3(-22, 3, 0));
        for (int i = 0; i <= 10; i++)
        {
            Input.SetTouch(0, Vector3.Lerp(from, to, i / 10f));
            StubHost.Frame();
        }
        Input.ReleaseTouch(0);
        StubHost.RunFor(1f);
        Assert.Equal(1, menu.currentWorldView);
        Assert.True(nav.leftButton.activeSelf);
    }

    [Fact]
    public void GamepadMovesTheSelectionBetweenWorldsAndLoadsIt()
    {
        LoadingMusicTests.Begin();
        // World 2's first level is unlocked so R1 has a button to select there.
        SavesLoader.data.worldArray[1].levelArray[0].unlocked = true;
        // A joystick name and an EventSystem are set up before the menu is built.
        Input.SetJoystickNames("pad");
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var menu = LevelSelect();
        menu.gameObject.AddComponent<SelectionLevelGamepadControl>();
        StubHost.Frames(2);
        // With a pad present, world 1's first button starts selected.
        Assert.Equal(menu.levelButtonW1[0].gameObject, EventSystem.current.currentSelectedGameObject);

        // R1 is held for one frame and released; two more frames let the selection reach world 2's
        // first button with its blob effect on.
        Input.SetButton("Joystick R1", true);
        StubHost.Frame();
        Input.SetButton("Joystick R1", false);
        StubHost.Frames(2);
        Assert.Equal(menu.levelButtonW2[0].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.True(menu.levelButtonW2[0].blobEffect.enabled);
        // A on the selected button requests 2-01 within one frame.
        Input.SetButton("Joystick A", true);
        StubHost.Frame();
        Assert.Equal("2-01", Requested());
    }

    static void Outfits()
    {
        MenuScene();
        var go = new GameObject("OutfitMenu");
        go.SetActive(false);
        var menu = go.AddComponent<OutfitMenu>();
        menu.Items = new GameObject("Items").transform;
        menu.holders = new Transform[8];
        menu.outfitMechAnimator = new OutfitSkin[8];
        // Eight holders 30 units apart, each with a skin whose lockedSprite and unlockCondition
        // share one renderer.
        for (int i = 0; i < 8; i++)
        {
            menu.holders[i] = new GameObject("Holder").transform;
            menu.holders[i].parent = menu.Items;
            menu.holders[i].localPosition = new Vector3(30 * i, 0, 0);
            var skin = menu.outfitMechAnimator[i] = Box("Skin", Vector3.zero).AddComponent<OutfitSkin>();
            skin.sprite = skin.gameObject.AddComponent<SpriteRenderer>();
            skin.animator = skin.gameObject.AddComponent<Animator>();
            skin.unlockCondition = skin.lockedSprite = new GameObject("Lock").AddComponent<SpriteRenderer>();
        }
        (menu.nextButton = Box("Next", new Vector3(8, 0, 0))).AddComponent<SpriteRenderer>();
        (menu.prevButton = Box("Prev", new Vector3(-8, 0, 0))).AddComponent<SpriteRenderer>();
        // Parts the menu touches get empty arrays or bare components, so none of its references is
        // null.
        menu.extands = new ExtandBar[0];
        var treadMill = menu.treadMillEffect = go.AddComponent<TreadMillEffect>();
        treadMill.beltTop = treadMill.beltBot = new Transform[0];
        (treadMill.sourceRotate = treadMill.receptionRotate = go.AddComponent<AnimRotateSelf>()).animRotation = new AnimationClip();
        go.SetActive(true);
    }

    [Fact]
    public void OutfitMenuFromTheLevelSelectSavesUnlockedOutfitsOnlyAndGoesBack()
    {
        // Starting from a loaded level select lets Back be checked to return to Select.
        Load("Select", () => LevelSelect());
        SavesLoader.data.outfitNotif = true;
        // The Outfit builder is registered before the tap that requests that scene.
        StubHost.sceneBuilders["Outfit"] = Outfits;
        Tap(FrontMenu.Instance.outfitButton.endPos);
        // Waits up to 300 frames for Outfit to be loaded with no LoadingScript left; opening the
        // menu clears outfitNotif.
        Assert.True(StubHost.RunUntil(() => Application.loadedLevelName == "Outfit" && Requested() == null, 300));
        Assert.False(SavesLoader.data.outfitNotif);

        var next = Object.FindObjectOfType<OutfitMenu>().nextButton.transform.position;
        // The first Next shows outfit 1; after 2 s the save file holds it and one progress report
        // has gone to Social. A second Next leaves the saved outfit at 1.
        Tap(next);
        StubHost.RunFor(2f);
        Assert.Contains("<outfit>1</outfit>", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "save.xml")));
        Assert.Single(Social.reportedProgress);
        Tap(next);
        StubHost.RunFor(2f);
        Assert.Equal(1, SavesLoader.data.outfit);
        Tap(FrontMenu.Instance.backButton.endPos);
        Assert.Equal("Select", Requested());
    }

    [Fact]
    public void AvatarMenuSavesTheTappedAvatarAndClosesOnOk()
    {
        Load("Avatar", MenuScene);
        // Kept because cam is replaced by the avatar camera below.
        Camera sceneCam = cam;
        var go = new GameObject("Avatar");
        go.SetActive(false);
        var menu = go.AddComponent<SelectAvatarMenu>();
        (cam = menu.cam = new GameObject("AvatarCamera").AddComponent<Camera>()).orthographic = true;
        cam.transform.position = new Vector3(0, 0, -10);
        menu.ratio = cam.gameObject.AddComponent<ForceAspectRatio>();
        menu.menuExtand = go.AddComponent<ExtandBar>();
        menu.avatars = new[] { Box("Avatar1", new Vector3(-4, 0, 0)).AddComponent<Animator>(), Box("Avatar2", new Vector3(4, 0, 0)).AddComponent<Animator>() };
        menu.selectArrow = new GameObject("Arrow").transform;
        menu.okButton = Box("Ok", new Vector3(0, -4, 0)).GetComponent<BoxCollider>();
        menu.sprites = go.AddComponent<RendererGroup>();
        (menu.textSprite = go.AddComponent<ChangeSprite>()).sprites = new Sprite[2];
        menu.textSprite.spriteRenderer = go.AddComponent<SpriteRenderer>();
        go.SetActive(true);

        // Tapping the second avatar saves outfit 1.
        Tap(menu.avatars[1].transform.position);
        Assert.Equal(1, SavesLoader.data.outfit);
        Tap(menu.okButton.transform.position);
        // After OK and half a second, InputManager is expected back on the scene camera and the
        // avatar camera disabled.
        StubHost.RunFor(0.5f);
        Assert.Same(sceneCam, InputManager.Instance.cam);
        Assert.False(menu.cam.enabled);
    }

    [Fact]
    public void CreditsGoBackToTheMenu()
    {
        Load("Credits", () => { MenuScene(); new GameObject("Credits").AddComponent<CreditsMenuManager>(); });
        // Back in credits requests Menu.
        Tap(FrontMenu.Instance.backButton.endPos);
        Assert.Equal("Menu", Requested());
    }

    [Fact]
    public void SetOufitGivesTheMechTheSavedOutfit()
    {
        LoadingMusicTests.Begin();
        // Saved outfit 1 should select the second controller within one frame.
        SavesLoader.data.outfit = 1;
        var outfit = new GameObject("Mech").AddComponent<SetOufit>();
        outfit.mechAnimator = outfit.gameObject.AddComponent<Animator>();
        outfit.outfits = new[] { new RuntimeAnimatorController(), new RuntimeAnimatorController() };
        StubHost.Frame();
        Assert.Same(outfit.outfits[1], outfit.mechAnimator.runtimeAnimatorController);
    }
}
