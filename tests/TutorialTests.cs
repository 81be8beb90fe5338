/*
 * Drives a loaded example level frame by frame through the stub host to check the tutorial zones.
 * A jump zone pauses the mech and ignores jumps until its overlay text has finished. A death
 * clears a finished zone. A pad info zone is cleared with A before the jump prompt is reached. A
 * power-up tutorial goes on after a long text. Tutorial text follows the controls in use. Each
 * test calls StubHost.Reset first, so the shared fields only ever hold that test's objects.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Text the TUTO_JUMP id gives when no gamepad is named; two tests rely on it.
    /// </summary>
    const string jumpTouchText = "Touch the right of the screen to jump !";

    ExampleLevel level;
    MechController mech;
    InstantTutoJump zone;

    // World 1 level 2 with a jump zone ahead of the mech, as the level scene would hold it.
    void LoadWithJumpZone()
    {
        StubHost.Reset();
        level = ExampleLevel.Load(1, 2);
        mech = level.mech;
        var go = new GameObject("TutoJump");
        go.layer = ExampleLevel.itemLayer;
        go.transform.position = new Vector3(4, 1, 0);
        // The object stays inactive while the collider and the tutorial component are set up, so
        // the zone only goes live once textID and sprites are in place.
        go.SetActive(false);
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(1, 2, 1);
        box.isTrigger = true;
        zone = go.AddComponent<InstantTutoJump>();
        zone.textID = "TUTO_JUMP";
        zone.sprites = new Renderer[0];
        go.SetActive(true);
    }

    [Fact]
    public void JumpZonePausesTheMechShowsItsTextAndResumesOnAJumpOnceTheTextIsOut()
    {
        LoadWithJumpZone();
        var overlay = mech.tutoOverlay;
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.tutoPause, 100));
        Assert.True(overlay.enabled);
        Assert.True(overlay.JumpHandRenderer.spriteR.enabled);
        // The mech's position while paused, kept to show that an early jump does not move it.
        Vector3 stopped = mech.transform.position;

        // The text has not finished typing yet, so this jump must leave the pause on for the
        // following frames.
        level.Jump();
        Assert.False(overlay.hasFinishDisplayText());
        StubHost.Frames(5);
        Assert.True(mech.tutoPause);
        Assert.Equal(stopped, mech.transform.position);

        Assert.True(StubHost.RunUntil(overlay.hasFinishDisplayText, 200));
        Assert.Equal(jumpTouchText, overlay.textLines[0].text);
        // Only a jump made after the text is fully out ends the pause, marks the zone done and
        // hides the overlay.
        level.Jump();
        Assert.False(mech.tutoPause);
        Assert.True(zone.isDone);
        Assert.False(overlay.enabled);
        // Rising above y 2 shows the jump that ended the pause really launched the mech.
        Assert.True(StubHost.RunUntil(() => mech.transform.position.y > 2f, 50));
        Assert.Equal(JumpController.JumpPhase.Jumped, mech.jumpController.jumpPhase);
    }

    [Fact]
    public void ADeathGivesTheDoneZoneBack()
    {
        LoadWithJumpZone();
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.tutoPause, 100));
        Assert.True(StubHost.RunUntil(mech.tutoOverlay.hasFinishDisplayText, 200));
        level.Jump();
        level.ReleaseRun();
        Assert.True(zone.isDone);

        // After the kill and respawn, the zone's isDone flag must be cleared so the same zone can
        // pause the mech again.
        mech.Kill();
        level.respawn.Respawn();
        Assert.True(StubHost.RunUntil(() => !mech.dead, 200));
        Assert.False(zone.isDone);
        mech.startEffect.ShowMech();
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.tutoPause, 100));
    }

    [Fact]
    public void InfoZoneGoesOnAtPadAOnceAndLeavesTheJumpPromptToItsOwnInput()
    {
        LoadWithJumpZone();
        // With a pad named, the info zone placed at x 2 is met before the jump zone at x 4 and is
        // cleared with A.
        Input.SetJoystickNames("pad");
        var go = new GameObject("TutoInfo");
        go.transform.position = new Vector3(2, 1, 0);
        go.SetActive(false);
        go.AddComponent<BoxCollider>().isTrigger = true;
        var info = go.AddComponent<InstantTutoInfo>();
        info.textID = "TUTO_TV";
        info.sprites = new SpriteRenderer[0];
        go.SetActive(true);
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.tutoPause, 100));
        Assert.True(StubHost.RunUntil(mech.tutoOverlay.hasFinishDisplayText, 200));
        PressA();
        Assert.True(info.isDone);
        Assert.False(mech.tutoPause);

        // A pressed right as the jump zone starts must not end the jump prompt, which still has
        // its own text to show.
        Assert.True(StubHost.RunUntil(() => zone.tutoStarted, 100));
        PressA();
        Assert.True(mech.tutoPause);
        Assert.True(mech.tutoOverlay.enabled);
    }

    /// <summary>
    /// Press and release each get their own frame, so both changes of the button are seen.
    /// </summary>
    static void PressA()
    {
        Input.SetButton("Joystick A", true);
        StubHost.Frame();
        Input.SetButton("Joystick A", false);
        StubHost.Frame();
    }

    [Fact]
    public void PowerUpTutorialOfItsLevelGoesOnAtATapAfterATextLongerThanItsLines()
    {
        StubHost.Reset();
        level = ExampleLevel.Load(1, 3);
        var go = new GameObject("TutoPowerUp");
        go.transform.position = new Vector3(3, 3, 0);
        go.SetActive(false);
        go.AddComponent<BoxCollider>().isTrigger = true;
        var tuto = go.AddComponent<TutoPowerUp>();
        tuto.sprites = go.AddComponent<RendererGroup>();
        // 12 repeats of a 23 character sentence make 276 characters, more than the overlay lines
        // hold.
        tuto.text = string.Concat(System.Linq.Enumerable.Repeat("Tap a power to use it. ", 12));
        go.SetActive(true);
        // The pause holds right after activation, before any frame has run.
        Assert.True(level.mech.tutoPause);
        var crate = new GameObject("Crate");
        crate.transform.position = new Vector3(3, 3, 0);
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<Rigidbody>();

        Assert.True(StubHost.RunUntil(level.mech.tutoOverlay.hasFinishDisplayText, 400));
        // The crate dropping below 1.5 shows physics kept running while the mech was paused.
        Assert.True(crate.transform.position.y < 1.5f);
        level.Jump();
        Assert.True(tuto.isDone);
        Assert.False(level.mech.tutoPause);
    }

    [Fact]
    public void TutoTextTakesTheVariantOfTheControlsInUseElseThePlainId()
    {
        StubHost.Reset();
        new GameObject("GamepadManager").AddComponent<GamepadManager>();
        new GameObject("LocalizeManager").AddComponent<LocalizeManager>();
        var texts = new GameObject("TutoTextManager").AddComponent<TutoTextManager>();

        Assert.Equal(jumpTouchText, texts.GetTutoText("TUTO_JUMP"));
        Assert.Equal("Free the TVs on your way !", texts.GetTutoText("TUTO_TV"));
        // An id with no text gives back an empty string.
        Assert.Equal("", texts.GetTutoText("NO_SUCH_TEXT"));

        // Once a pad is named, TUTO_JUMP switches to its pad wording, while TUTO_TV keeps one text
        // for both.
        Input.SetJoystickNames("pad");
        Assert.Equal("Press A to jump !", texts.GetTutoText("TUTO_JUMP"));
        Assert.Equal("Free the TVs on your way !", texts.GetTutoText("TUTO_TV"));
    }
}
