/*
 * Checks the in-level power-ups and the reward roulette by building a level through ExampleLevel,
 * adding a power HUD beside it, then tapping, running and killing the mech while the stub host
 * steps time. Load resets the host and writes the chosen power and its charge count into slot 0 of
 * the save before the level loads. It then fills the level, mech and manager fields that every
 * power test uses afterwards. The roulette test builds its own object and uses none of these.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PowerUpTests
{
    /// <summary>
    /// Set by Load; each power test calls Load before touching them.
    /// </summary>
    ExampleLevel level;
    PowerUpManager manager;
    MechController mech;
    /// <summary>
    /// World point of the first power button; the second sits 2 units to its right.
    /// </summary>
    static readonly Vector3 slot0 = new Vector3(1004, 2, 0);

    /// <summary>
    /// Position is set after parenting and in world space, so the given point holds whatever the
    /// parent.
    /// </summary>
    static T Child<T>(Transform parent, string name, Vector3 position) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    // The level with its power HUD (a button a slot) and the power in slot 0 with its charges.
    void Load(PowerUpManager.powerUp power, int charges)
    {
        // Reset comes before the save edits so the two writes below are the state the level starts
        // from.
        StubHost.Reset();
        // Charges are stored by power index and slot 0 told which power it holds; speedBoost is
        // read back at index 0 and Invincible at index 5.
        SavesLoader.data.inventoryPowers[(int)power] = charges;
        SavesLoader.data.powerUpSelected[0] = (int)power;
        level = ExampleLevel.Load(1, 2);
        mech = level.mech;
        var go = new GameObject("PowerUps");
        // Inactive until every button and effect is wired, then activated at once.
        go.SetActive(false);
        manager = go.AddComponent<PowerUpManager>();
        manager.buttons = new PowerUpButton[2];
        for (int i = 0; i < 2; i++)
        {
            var b = manager.buttons[i] = Child<PowerUpButton>(go.transform, "Power" + i, slot0 + new Vector3(2 * i, 0, 0));
            b.gameObject.AddComponent<BoxCollider>();
            b.extand = b.gameObject.AddComponent<ExtandBar>();
            // Each bar's endPos is the button's own local position.
            b.extand.endPos = b.transform.localPosition;
            b.inUseAnim = Child<CustomAnimBehaviour>(b.transform, "InUse", b.transform.position);
            b.inUseAnim.spriteR = b.inUseAnim.gameObject.AddComponent<SpriteRenderer>();
            b.icon = Child<ChangeSprite>(b.transform, "Icon", b.transform.position);
            b.icon.spriteRenderer = b.icon.gameObject.AddComponent<SpriteRenderer>();
            b.icon.sprites = new Sprite[7];
            b.chargesText = Child<TextMesh>(b.transform, "Charges", b.transform.position);
        }
        manager.powerEffectAnim = Child<CustomAnimBehaviour>(mech.transform, "PowerEffect", mech.transform.position);
        manager.powerEffectAnim.spriteR = manager.powerEffectAnim.gameObject.AddComponent<SpriteRenderer>();
        mech.multiTouchControl.cancelingGameObjects = new[] { level.pauseButton, manager.buttons[0].gameObject, manager.buttons[1].gameObject };
        go.SetActive(true);
        // One frame lets the HUD show the charge counts.
        StubHost.Frame();
    }

    [Fact]
    public void SpeedBoostFromItsButtonSpendsTheChargeAndWidensTheClampFor5s()
    {
        Load(PowerUpManager.powerUp.speedBoost, 1);
        Assert.Equal("1", manager.buttons[0].chargesText.text);
        float start = Time.time;
        level.Tap(slot0);
        Assert.Equal(0, SavesLoader.data.inventoryPowers[0]);
        // Spending is written to the save file at once: the first inventoryPowers entry reads 0,
        // with carriage returns stripped so the check holds for either line ending.
        Assert.Contains("<inventoryPowers>\n    <int>0</int>", File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.xml")).Replace("\r", ""));
        level.HoldRun(1f);
        // Holding run must push x velocity past 13.9 within 50 frames.
        Assert.True(StubHost.RunUntil(() => mech.GetComponent<Rigidbody>().velocity.x > 13.9f, 50));
        level.ReleaseRun();
        // The boost is over when the speed offset returns to 0, which must happen 4.9 to 5.2 s
        // after the tap, with the in-use animation off and the bar retracting.
        Assert.True(StubHost.RunUntil(() => mech.moveController.moveSpeedOffsetAbs == 0f, 400));
        Assert.InRange(Time.time - start, 4.9f, 5.2f);
        Assert.False(manager.buttons[0].inUseAnim.spriteR.enabled);
        Assert.True(manager.buttons[0].extand.extandingBack);
    }

    [Fact]
    public void PowerTimeCountsOnlyWhileUnpausedAndAPausedTapSpendsNothing()
    {
        Load(PowerUpManager.powerUp.Invincible, 2);
        // The first tap spends one of two charges and makes the mech invincible.
        level.Tap(slot0);
        Assert.True(mech.invincible);
        Assert.Equal("1", manager.buttons[0].chargesText.text);
        // A tap while paused spends nothing: index 5 still holds 1.
        level.Tap(level.pauseButton.transform.position);
        level.Tap(slot0);
        Assert.Equal(1, SavesLoader.data.inventoryPowers[5]);
        // Six seconds paused exceeds the power's run, yet it stays on; after unpausing it lasts
        // 4.5 s more and ends within 50 frames, so paused time was not counted.
        StubHost.RunFor(6f);
        Assert.True(mech.invincible);
        level.Tap(level.pauseButton.transform.position);
        Assert.False(mech.pause);
        StubHost.RunFor(4.5f);
        Assert.True(mech.invincible);
        Assert.True(StubHost.RunUntil(() => !mech.invincible, 50));
    }

    [Fact]
    public void DeathEndsARunningPower()
    {
        Load(PowerUpManager.powerUp.TVGrab, 1);
        int magnetOff = 0;
        // Counts magnet-off events so the test can check the power's end fires exactly once.
        mech.OnAimantModeOff += () => magnetOff++;
        level.Tap(slot0);
        StubHost.RunFor(1f);
        Assert.True(manager.powerActive[0]);
        mech.Kill();
        StubHost.Frames(2);
        Assert.False(manager.powerActive[0]);
        Assert.Equal(1, magnetOff);
    }

    [Fact]
    public void ShieldPreventsTwoDeaths()
    {
        Load(PowerUpManager.powerUp.Bouclier, 1);
        level.Tap(slot0);
        // Each of the first two kills is absorbed while the shield is active, 2.1 s apart; after
        // the second the shield is spent and the third kill sticks.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(manager.powerActive[0]);
            mech.Kill();
            Assert.False(mech.dead);
            StubHost.RunFor(2.1f);
        }
        Assert.False(manager.powerActive[0]);
        mech.Kill();
        Assert.True(mech.dead);
    }

    [Fact]
    public void EmptySlotInTheShopAreaPausesIntoTheShop()
    {
        // Zero charges makes slot 0 an empty slot.
        Load(PowerUpManager.powerUp.speedBoost, 0);
        // A 6×2 trigger on the item layer centred at (6, 1), spanning x 3 to 9 and y 0 to 2.
        var shop = Child<BoxCollider>(null, "Shop", new Vector3(6, 1, 0));
        shop.gameObject.layer = ExampleLevel.itemLayer;
        shop.isTrigger = true;
        shop.size = new Vector3(6, 2, 1);
        shop.gameObject.AddComponent<PowerUpshop>();
        // Outside the shop an empty-slot tap does not pause.
        level.Tap(slot0);
        Assert.False(mech.pause);
        level.HoldRun(1f);
        // Running carries the mech into the trigger; half a second after release the button is
        // expected extended.
        Assert.True(StubHost.RunUntil(() => mech.isInShop, 100));
        level.ReleaseRun();
        StubHost.RunFor(0.5f);
        Assert.True(mech.isInShop && manager.buttons[0].extand.isExtand);
        // Something else passing out of the shop leaves the mech in it.
        var shot = Child<BoxCollider>(null, "Shot", new Vector3(4, 0.5f, 0));
        shot.size = new Vector3(0.2f, 0.2f, 0.2f);
        // A small kinematic body enters the trigger and leaves it over six frames; since it is not
        // the mech, isInShop must stay true.
        shot.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        StubHost.Frames(3);
        shot.transform.position = new Vector3(4, -5, 0);
        StubHost.Frames(3);
        Assert.True(mech.isInShop);
        // Inside the shop the empty-slot tap now pauses.
        level.Tap(slot0);
        Assert.True(mech.pause);
    }

    [Fact]
    public void RouletteSettlesOnASlotAndReportsItsReward()
    {
        StubHost.Reset();
        SavesLoader.data.inventoryPowers[1] = 1;
        var go = new GameObject("Roulette");
        go.SetActive(false);
        var roulette = go.AddComponent<RouletteBehaviour>();
        roulette.windowSprites = new ChangeSprite[0];
        // Twenty slots of 18 degrees each, which is why the final check divides z rotation by 18
        // and wraps with % 20.
        roulette.rouletteSprites = new SpriteRenderer[20];
        for (int i = 0; i < 20; i++)
            roulette.rouletteSprites[i] = Child<SpriteRenderer>(go.transform, "Slot" + i, Vector3.zero);
        roulette.rewardSprites = new Sprite[8];
        for (int i = 0; i < 8; i++)
            roulette.rewardSprites[i] = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        roulette.stopRouletteSpeedCurve = ScriptableObject.CreateInstance<CurveObject>();
        // Stop speed falls linearly from 1 to 0, and the bump curve is flat at 0.
        roulette.stopRouletteSpeedCurve.curve = AnimationCurve.Linear(0, 1, 1, 0);
        roulette.finalBumpCurve = ScriptableObject.CreateInstance<CurveObject>();
        roulette.finalBumpCurve.curve = AnimationCurve.Linear(0, 0, 1, 0);
        roulette.particuleEnd = go.AddComponent<ParticleSystem>();
        roulette.shaft = go.AddComponent<SpriteRenderer>();
        go.SetActive(true);
        StubHost.Frame();
        // After one frame the slots are filled from rewardSprites: slot 5 shows reward 5 and slot
        // 19 reward 2.
        Assert.Same(roulette.rewardSprites[5], roulette.rouletteSprites[5].sprite);
        Assert.Same(roulette.rewardSprites[2], roulette.rouletteSprites[19].sprite);

        // As the roulette screen does: start the wheel, then stop it with the reward callback.
        int reward = -1, calls = 0;
        roulette.StartRoulette();
        StubHost.RunFor(1f);
        // The callback is expected once: the shaft turning on marks the stop, and the extra second
        // catches a repeated call.
        roulette.StopRouletteWithDelay(1f, r => { reward = r; calls++; });
        Assert.True(StubHost.RunUntil(() => roulette.shaft.enabled, 1000));
        StubHost.RunFor(1f);
        Assert.Equal(1, calls);
        // E.g. z = 342 gives slot 19, while z = 359 rounds to 20 and wraps to slot 0.
        int slot = Mathf.RoundToInt(go.transform.localEulerAngles.z / 18f) % 20;
        Assert.Same(roulette.rewardSprites[reward], roulette.rouletteSprites[slot].sprite);
    }
}
