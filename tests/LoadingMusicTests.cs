/*
 * Covers scene transitions and music. Begin resets the host, registers the scenes, and registers
 * the LoadingScreen and MusicManager objects in Resources under those names. Tests watch fades
 * through FadeInOutEffect's black screen, scene loads through Application.loadedLevelName, and
 * music through MechMusicManager.Instance's sources, volumes and low-pass filters. MenuTests
 * supplies the menu scene and taps. The music setting carries across a new start only because the
 * persistent data path is kept.
 */
using UnityEngine;
using Xunit;

public class LoadingMusicTests
{
    // The host's part: the scene list and the two prefabs Resources holds.
    internal static void Begin()
    {
        StubHost.Reset();
        ExampleLevel.RegisterScenes();
        var loading = new GameObject("LoadingScreen");
        var sprites = new GameObject("Sprites");
        sprites.transform.parent = loading.transform;
        // The sprites start hidden; tests wait for them to turn on as the sign that the loading
        // screen is showing.
        sprites.SetActive(false);
        Resources.Register("LoadingScreen", loading);
        loading.AddComponent<LoadingScript>().loadingScreenSprites = sprites;
        var music = new GameObject("MusicManager");
        Resources.Register("MusicManager", music);
        music.AddComponent<MechMusicManager>();
    }

    static SpriteRenderer Black => FadeInOutEffect.Instance.blackScreen;

    [Fact]
    public void TransitionLoadingCoversTheScreenLoadsTheSceneAndGoes()
    {
        Begin();
        float seen = 0;
        // The callback records the black screen's alpha when the fade calls it; the 1 expected
        // after 1.1 s means it ran under full black.
        Assert.True(LoadingScript.TransitionSimpleFade(string.Empty, () => seen = Black.color.a));
        StubHost.RunFor(1.1f);
        Assert.Equal(1f, seen);
        Assert.True(LoadingScript.TransitionLoading("Menu"));
        var loading = Object.FindObjectOfType<LoadingScript>();
        // While a loading transition runs, another is refused with false; once it has ended, a new
        // one is accepted.
        Assert.False(LoadingScript.TransitionLoading("1-01"));

        // The screen is fully black when the loading sprites appear; the loading object is gone
        // once Menu is loaded, and the black screen is then turned off.
        Assert.True(StubHost.RunUntil(() => loading.loadingScreenSprites.activeSelf, 100));
        Assert.Equal(1f, Black.color.a);
        Assert.True(StubHost.RunUntil(() => loading == null, 200));
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.False(Black.enabled);
        Assert.True(LoadingScript.TransitionLoading("1-01"));
    }

    [Fact]
    public void TitleScreenHandsOverToThePreloadedSceneOnATap()
    {
        Begin();
        StubHost.sceneBuilders["Title"] = () =>
        {
            MenuTests.MenuScene();
            var title = new GameObject("Title").AddComponent<pubScreenMenu>();
            title.nextScene = "Menu";
            (title.mech = new GameObject("Logo").AddComponent<MechAnimTorsalixLogo>()).eyes = new GameObject[0];
        };
        StubHost.sceneBuilders["Menu"] = MenuTests.MenuScene;
        Application.LoadLevel("Title");
        StubHost.RunFor(1f);
        // After a second the title's fade has cleared to alpha 0; a tap anywhere then hands over
        // to Menu.
        Assert.Equal(0f, Black.color.a);
        MenuTests.Tap(Vector3.zero);
        Assert.True(StubHost.RunUntil(() => Application.loadedLevelName == "Menu", 100));
        Assert.True(StubHost.RunUntil(() => !Black.enabled, 100));
    }

    [Fact]
    public void WorldMusicAndSoundsFollowTheLevelPause()
    {
        Begin();
        var level = ExampleLevel.Load(2, 1);
        new GameObject("Wind").AddComponent<AmbiantSound>().sound = "mech_walk";
        StubHost.RunFor(0.6f);
        var music = MechMusicManager.Instance.currentAudioSource;
        var sound = Object.FindObjectOfType<AmbiantSound>().GetComponentInChildren<AudioSource>();
        // After 0.6 s the level's music plays at a volume between 0.45 and 0.5, and the ambient
        // sound plays on loop.
        Assert.Equal(MechMusicManager.mechMusic.music_W1, music.music);
        Assert.InRange(music.source.volume, 0.45f, 0.5f);
        Assert.True(sound.isPlaying && sound.loop);

        level.Tap(level.pauseButton.transform.position);
        StubHost.RunFor(0.6f);
        // Pausing switches on the music's low-pass filter with a cutoff of 1000 to 2000 and stops
        // ambient sounds; resuming undoes both.
        Assert.True(music.lowPassFilter.enabled);
        Assert.InRange(music.lowPassFilter.cutoffFrequency, 1000, 2000);
        Assert.False(sound.isPlaying);
        level.Tap(level.resumeButton.transform.position);
        StubHost.RunFor(0.6f);
        Assert.False(music.lowPassFilter.enabled);
        Assert.True(sound.isPlaying);

        // A music change under the pause is muffled too, and the first music comes back clear.
        level.Tap(level.pauseButton.transform.position);
        StubHost.RunFor(0.6f);
        MechMusicManager.Instance.Transition(MechMusicManager.mechMusic.music_W2, 0.5f);
        StubHost.RunFor(0.6f);
        Assert.InRange(MechMusicManager.Instance.currentAudioSource.lowPassFilter.cutoffFrequency, 1000, 2000);
        level.Tap(level.resumeButton.transform.position);
        StubHost.RunFor(0.6f);
        MechMusicManager.Instance.Transition(MechMusicManager.mechMusic.music_W1, 0.5f);
        StubHost.RunFor(0.6f);
        Assert.False(music.lowPassFilter.enabled);
    }

    [Fact]
    public void MusicOptionTurnsMusicOffKeptInTheSaveAndBackOn()
    {
        Begin();
        MenuTests.MenuScene();
        FrontMenu.Instance.ShowOptionButton(true, true);
        Assert.NotNull(MechMusicManager.Instance.musicConfig);
        MechMusicManager.Instance.Transition(MechMusicManager.mechMusic.main_menu, 0.5f);
        StubHost.RunFor(0.6f);
        var source = MechMusicManager.Instance.currentAudioSource.source;
        // Asking again for the same music, now with the third argument set, leaves the volume at
        // 0.5.
        MechMusicManager.Instance.Transition(MechMusicManager.mechMusic.main_menu, 0.5f, true);
        StubHost.RunFor(0.6f);
        Assert.Equal(0.5f, source.volume);
        // A tap at the option button's end position turns music off: the volume is 0 within 0.2 s.
        MenuTests.Tap(FrontMenu.Instance.optionButton.endPos);
        StubHost.RunFor(0.2f);
        Assert.Equal(0f, source.volume);

        // New start on the same save: music stays off, so a Transition creates no source at all.
        string save = Application.persistentDataPath;
        StubHost.Reset();
        Application.persistentDataPath = save;
        MenuTests.MenuScene();
        FrontMenu.Instance.ShowOptionButton(true, true);
        MechMusicManager.Instance.Transition(MechMusicManager.mechMusic.selection_menu, 1);
        StubHost.RunFor(0.4f);
        Assert.Empty(MechMusicManager.Instance.sources);
        MechMusicManager.Instance.StopMusicFade(1);
        // Turning music on again plays the last music asked for, at a volume above 0.4, and saves
        // musicEnabled.
        MenuTests.Tap(FrontMenu.Instance.optionButton.endPos);
        StubHost.RunFor(0.6f);
        Assert.True(SavesLoader.data.musicEnabled);
        Assert.Equal(MechMusicManager.mechMusic.selection_menu, MechMusicManager.Instance.currentAudioSource.music);
        Assert.True(MechMusicManager.Instance.currentAudioSource.source.volume > 0.4f);

        // Music asked for while off, and already made before, becomes current when music is back.
        MechMusicManager.Instance.Transition(MechMusicManager.mechMusic.main_menu, 0.5f);
        StubHost.RunFor(0.6f);
        MenuTests.Tap(FrontMenu.Instance.optionButton.endPos);
        StubHost.RunFor(0.2f);
        MechMusicManager.Instance.Transition(MechMusicManager.mechMusic.selection_menu, 0.5f);
        MenuTests.Tap(FrontMenu.Instance.optionButton.endPos);
        StubHost.RunFor(0.2f);
        Assert.Equal(MechMusicManager.mechMusic.selection_menu, MechMusicManager.Instance.currentAudioSource.music);
    }

    [Fact]
    public void WelcomeWorldActivatesItsSceneBehindTheFade()
    {
        Begin();
        new GameObject("Sounds").AddComponent<MechSoundsManager>();
        new GameObject("Camera").AddComponent<Camera>().tag = "MainCamera";
        var welcome = new GameObject("Welcome").AddComponent<WelcomeWorld>();
        welcome.sceneToLoad = "1-01";
        welcome.shakeOptions = new ShakeEffect.shakeOptions();
        var board = new GameObject("Board");
        board.SetActive(false);
        welcome.boardPop = board.AddComponent<SpritePop>();
        welcome.boardPop.sprite = new GameObject("Sprite");
        welcome.boardPop.source = board.transform;
        board.SetActive(true);

        StubHost.RunFor(3f);
        // After 3 s the board has popped but no scene is loaded; the scene is switched only one
        // frame after the fade reaches full black.
        Assert.True(welcome.boardPop.sprite.activeSelf);
        Assert.Equal("", Application.loadedLevelName);
        Assert.True(StubHost.RunUntil(() => Black.color.a == 1f, 100));
        Assert.Equal("", Application.loadedLevelName);
        StubHost.Frame();
        Assert.Equal("1-01", Application.loadedLevelName);
        Assert.True(StubHost.RunUntil(() => !Black.enabled, 100));
    }

    [Fact]
    public void WorldTransitionSwapsTheParallaxUnderBlackAndChangesTheMusic()
    {
        Begin();
        var go = new GameObject("Transition");
        go.AddComponent<BoxCollider>().isTrigger = true;
        var transition = go.AddComponent<BlackScreenTransitionWorld>();
        transition.blackScreen = go.AddComponent<SpriteRenderer>();
        transition.worldMusic2 = MechMusicManager.mechMusic.music_W2;
        transition.parallax1 = new GameObject("Parallax1");
        (transition.parallax2 = new GameObject("Parallax2")).SetActive(false);
        // High fade speeds keep both fades short, so the RunUntil limits below are reached well in
        // time.
        transition.fadeInSpeed = transition.fadeOutSpeed = 200;
        // A kinematic body with a collider at the origin sits inside the transition trigger, which
        // starts the transition.
        var mech = new GameObject("Mech");
        mech.AddComponent<BoxCollider>();
        mech.AddComponent<Rigidbody>().isKinematic = true;

        // The parallax swap happens while the black screen's opacity is 1, together with the
        // switch to music_W2; afterwards the black screen turns off.
        Assert.True(StubHost.RunUntil(() => transition.parallax2.activeSelf, 200));
        Assert.False(transition.parallax1.activeSelf);
        Assert.Equal(1f, transition.blackScreen.material.GetFloat("_Opacity"), 1);
        Assert.Equal(MechMusicManager.mechMusic.music_W2, MechMusicManager.Instance.currentMusic);
        Assert.True(StubHost.RunUntil(() => !transition.blackScreen.enabled, 200));
    }
}
