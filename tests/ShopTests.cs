/*
 * Drives the running game through its shop, pause and game-over screens, timed effects, dev keys,
 * angle and clamp helpers, and checks loot weighting and wall collision on their own. Most tests
 * call Boot and Calm, then step frames with keys held and clicks at world points, then read back
 * game state, UI text and the log. OpenShop and Buy wrap the shop steps that several tests share.
 * The last two tests build their objects directly: the loot test needs no scene, and the collision
 * test registers a scene builder before loading it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs 17 to 24: the shop, pause, game over, effects, dev switches, debug text and the maths,
/// then the rules of loot pools and wall collisions.
/// </summary>
public class ShopTests : GameTest
{
    static ShopButton Button(string name) => Find(name).GetComponent<ShopButton>();

    /// <summary>
    /// Moves the player to (0, 2.5), the spot where the first test later sees the PressE prompt,
    /// lets two frames pass before pressing E, then two more before the shop UI is read.
    /// </summary>
    void OpenShop()
    {
        Player.transform.position = new Vector3(0, 2.5f, 0);
        Frames(2);
        Frames(1, "E");
        Frames(2);
    }

    /// <summary>
    /// Clicks the middle of a shop button.
    /// </summary>
    static void Buy(string name)
    {
        Vector3 p = Find(name).transform.position;
        // Click takes world x and y, so the button's own position hits its middle.
        Click(p.x, p.y);
    }

    [Fact]
    public void ShopOpensFromItsAreaSellsByClickAndPadAndClosesWithPause()
    {
        Boot();
        Calm();
        Assert.False(Find("PressE").GetComponent<SpriteRenderer>().enabled);
        OpenShop();
        Assert.NotNull(Find("ShopUI"));
        Assert.True(GameControl.Instance.GameplayPause);
        Assert.Equal("Exit FREE!", Text("ShopExitBTN"));
        Assert.Equal("Need shop gun", Text("ShopOverdriveBTN"));
        // Buying extra time leaves $1.50 and sets the clock to 90 seconds, and the label then
        // shows the next price, $0.70.
        Buy("ShopAddTimeBTN");
        Assert.Equal("$1.50", Text("CashUI"));
        Assert.Equal(90, GameControl.Instance.SecondsLeft);
        Assert.Equal("+30 seconds $0.70", Text("ShopAddTimeBTN"));
        // At $1.50 the shop gun cannot be bought: cash stays the same and the NotEnoughMoney text
        // shows almost fully opaque.
        Buy("ShopGunBTN");
        Assert.Equal("$1.50", Text("CashUI"));
        Assert.True(Find("NotEnoughMoney").GetComponent<TextMesh>().color.a > 0.9f);
        GameControl.Instance.AddCash(1000);
        // Gamepad path: D then S twice, with a frame without keys after each press, moves the shop
        // cursor to (-2.1, 0.4), and E there buys max health, giving 8 health over 4 containers.
        Frames(1, "D");
        Frames(1);
        Frames(1, "S");
        Frames(1);
        Frames(1, "S");
        Frames(1);
        Assert.Equal(new Vector2(-2.1f, 0.4f), (Vector2)Find("ControllerShopIcon").transform.position);
        Frames(1, "E");
        Assert.Equal(8, Player.MaxHealth);
        Assert.Equal(4, HealthUI.Instance.Containers.Length);
        Buy("ShopGunMultiBTN");
        Assert.Equal("Sold out! :(", Text("ShopGunMultiBTN"));
        Assert.False(Find("ShopGunMultiBTN").GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(2, Player.PrimaryGun.MultiShot);
        // Escape closes the shop, ends the gameplay pause and leaves the player invulnerable.
        Frames(1, "Escape");
        Assert.Null(Find("ShopUI"));
        Assert.False(GameControl.Instance.GameplayPause);
        Assert.True(Get<bool>(Player, "Invulnerable"));
        // Stepping off the spot and back shows the PressE prompt again after the shop closes.
        Player.transform.position = new Vector3(0, -1, 0);
        Frames(2);
        Player.transform.position = new Vector3(0, 2.5f, 0);
        Frames(2);
        Assert.True(Find("PressE").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void EveryShopButtonAppliesItsEffect()
    {
        Boot();
        Calm();
        OpenShop();
        // 100000 covers all nine purchases, so every button below takes effect and none shows the
        // money warning.
        GameControl.Instance.AddCash(100000);
        foreach (string name in new[] { "ShopLessSpreadBTN", "ShopLessROFBTN", "ShopPlayerDamageBTN", "ShopLaserBTN",
            "ShopPickupBTN", "ShopTipBTN", "ShopAxeBTN", "ShopAxeDamageBTN", "ShopDropFruitBTN" })
        {
            Buy(name);
        }
        Assert.NotNull(Find("Shop").transform.Find("Loot(Clone)"));
        Assert.Equal(0.024f, Player.PrimaryGun.ShotSpread, 3);
        Assert.Equal(5, Player.PrimaryGun.FireRate);
        Assert.Equal(2, Player.PrimaryGun.Damage);
        Assert.NotNull(Find("LaserSight"));
        Assert.Equal(2.5f, Player.PickupRadius);
        Assert.Equal("ShopBGTip", Find("ShopBG").GetComponent<SpriteRenderer>().sprite.name);
        Assert.StartsWith("I can finally", Text("TipThanks"));
        Assert.Equal(3, Player.MaxAxes);
        Assert.Equal(20, Player.SecondaryGun.Damage);
        // After one purchase each label shows its next price, here $1.25 and $2.00.
        Assert.Equal("Less spread $1.25", Text("ShopLessSpreadBTN"));
        Assert.Equal("Axe damage $2.00", Text("ShopAxeDamageBTN"));
        Buy("ShopExitBTN");
        Assert.Null(Find("ShopUI"));
    }

    [Fact]
    public void ShopGunFiresAtTheFirstRockAndOverdriveCoolsDown()
    {
        Boot();
        Calm();
        OpenShop();
        GameControl.Instance.AddCash(10000);
        Buy("ShopGunBTN");
        // The overdrive label changes from "Need shop gun" to a price once the shop gun is owned.
        Assert.Equal("Overdrive $2.00", Text("ShopOverdriveBTN"));
        Buy("ShopGunDamageBTN");
        Assert.Equal("Shop gun damage $7.00", Text("ShopGunDamageBTN"));
        Frames(1, "Escape");
        // A stationary tank rock gives the shop gun a fixed target, and within 100 frames a damage
        // number of 6 appears in the log.
        Rock first = Spawn(GameControl.Instance.TankRock, 0.5f, -2);
        first.enemyMove = Rock.MoveType.Stationary;
        Frames(100);
        Assert.Contains("DamageNumber(Clone): 6", Log);
        OpenShop();
        Buy("ShopOverdriveBTN");
        Frames(1, "Escape");
        Frames(5);
        // Five frames after overdrive starts, the shot pool holds more than one ShopShot.
        Assert.True(Names("ShotPool").Count(n => n == "ShopShot(Clone)") > 1);
        // Cooldown trace: 455 frames after closing the shop, no ready warning has appeared; by 555
        // it has, so the cooldown ends between the two.
        Frames(450);
        Assert.DoesNotContain("PlayerWarning(Clone): Overdrive Ready", Log);
        Frames(100);
        Assert.Contains("PlayerWarning(Clone): Overdrive Ready", Log);
    }

    [Fact]
    public void PauseStopsThePlayerAndTheClockAndItsQuitButtonGoesToTheMenu()
    {
        Boot();
        Calm();
        Frames(1, "Escape");
        Assert.NotNull(Find("PauseUI"));
        // Thirty frames of D while paused leave the player at x 0.
        Frames(30, "D");
        Assert.Equal(0, Player.transform.position.x, 3);
        Frames(1, "Escape");
        Assert.Null(Find("PauseUI"));
        Frames(1);
        Frames(1, "Escape");
        // (0, -1) is where the pause menu's quit button is clicked.
        Click(0, -1);
        Frames(1);
        AssertBackInTheMenu();
    }

    [Fact]
    public void ConfirmInThePauseMenuGoesToTheMenu()
    {
        Boot();
        Calm();
        Frames(1, "Escape");
        // E in the pause menu confirms and leaves for the menu without a click.
        Frames(1, "E");
        Frames(1);
        AssertBackInTheMenu();
    }

    [Fact]
    public void GameOverShowsTheReasonStopsInputAndAKeyAfterASecondReturnsToTheMenu()
    {
        Boot();
        Calm();
        GameControl.Instance.GameOver("Test over");
        Assert.Equal("Test over", Text("GameoverReason"));
        Assert.Equal("Cash collected: $0.00", Text("GameoverScore"));
        // Escape and D inside the first 41 frames after game over neither move the player nor
        // leave the screen; only the D press after 61 frames returns to the menu.
        Frames(1, "Escape");
        Frames(40, "D");
        Assert.Equal(0, Player.transform.position.x, 3);
        Frames(20);
        Frames(1, "D");
        Frames(1);
        AssertBackInTheMenu();
    }

    [Fact]
    public void EffectsRiseFadeShakeAndGo()
    {
        Boot();
        Calm();
        Rock rock = Spawn(GameControl.Instance.Rock, 2, -2);
        rock.enemyMove = Rock.MoveType.Stationary;
        Frames(1);
        // One frame after spawning, the rock's z is -0.2.
        Assert.Equal(-0.2f, rock.transform.position.z, 3);
        rock.TakeDamage(1, Vector3.zero);
        Transform number = Pool("DamageNumberPool").GetChild(0);
        Vector3 start = number.position;
        GameControl.Instance.CreatePlayerWarning("Hey");
        Transform warning = Pool("PlayerWarning(Clone)");
        Frames(5);
        // After 5 frames the damage number and the warning have risen and faded, and the hit rock
        // is rotated by its shake.
        Assert.True(number.position.y > start.y);
        Assert.True(number.GetComponent<TextMesh>().color.a < 1);
        Assert.True(warning.position.y > -1);
        Assert.True(warning.GetComponent<TextMesh>().color.a < 1);
        Assert.NotEqual(0, rock.transform.rotation.z);
        Frames(50);
        // The shake jitters around the rock's place and leaves it there.
        Assert.Equal(2, rock.transform.position.x, 3);
        Assert.Equal(-2, rock.transform.position.y, 3);
        // After 55 frames both texts are destroyed, and Unity's bool conversion of a destroyed
        // object is false.
        Assert.False(number);
        Assert.False(warning);
        // The decal lasts longer: it is fading after 150 frames and destroyed after 300.
        Transform decal = Pool("DecalPool").GetChild(0);
        Frames(150);
        Assert.True(decal.GetComponent<SpriteRenderer>().color.a < 1);
        Frames(150);
        Assert.False(decal);
    }

    [Fact]
    public void DevSwitchesCallTheBossWidenPickupAndAddCash()
    {
        Boot();
        Calm();
        // With DevEZMODE set, B, R and O together set the boss flag, widen pickup to 2.5 and bring
        // cash to $52.00.
        GameControl.Instance.DevEZMODE = true;
        Frames(1, "B");
        Frames(1, "R");
        Frames(1, "O");
        Assert.True(RageUI.SpawnBoss);
        Assert.Equal(2.5f, Player.PickupRadius);
        Assert.Equal("$52.00", Text("CashUI"));
    }

    [Fact]
    public void GameDebugShowsALine()
    {
        Boot();
        GameDebug.UpdateText("debug line");
        Assert.Equal("debug line", Text("GameDebug"));
    }

    [Fact]
    public void AnglesConvertEnemiesAreClampedIntoTheFieldAndRageHasTiers()
    {
        Boot();
        Calm();
        GameControl gc = GameControl.Instance;
        Assert.Equal(new Vector2(0, 1), gc.DegreesToVector(90));
        // VectorToDegrees measures clockwise from up: up 0, right 90, left 270.
        Assert.Equal(0, gc.VectorToDegrees(Vector2.up), 3);
        Assert.Equal(90, gc.VectorToDegrees(Vector2.right), 3);
        Assert.Equal(270, gc.VectorToDegrees(Vector2.left), 3);
        // A spawn at (20, -9) is clamped to (7, -3), while (2, 1) lies inside the field and stays
        // put.
        Rock rock = Spawn(gc.Rock, 20, -9);
        Assert.Equal(new Vector2(7, -3), (Vector2)rock.transform.position);
        Rock inside = Spawn(gc.Rock, 2, 1);
        Assert.Equal(new Vector2(2, 1), (Vector2)inside.transform.position);
        // Adding 1.2 rage gives tier 1.
        RageUI.Instance.AddRage(1.2f);
        Assert.Equal(1, RageUI.Instance.RageTier());
    }

    [Fact]
    public void LootPoolPicksByWeightAndNeverAZeroWeightItem()
    {
        // A has no weight given, B has weight 1 and C has weight 3.
        LootObject a = new LootObject { name = "A" }, b = new LootObject { name = "B" }, c = new LootObject { name = "C" };
        var pool = new LootPool { LootPoolItems = new[] { new LootPoolItem(a), new LootPoolItem(b, 1), new LootPoolItem(c, 3) } };
        // The fixed seed makes the 400 draws repeat exactly on every run.
        UnityEngine.Random.InitState(3);
        var picks = Enumerable.Range(0, 400).Select(i => pool.ReturnLootItem()).ToList();
        // B's expected share is 1 of 4 total weight, about 100 of 400, so the test allows 60 to
        // 140.
        Assert.InRange(picks.Count(p => p == b), 60, 140);
        Assert.DoesNotContain(a, picks);
    }

    [Fact]
    public void Controller2DStopsJustShortOfAWallAndIgnoresOtherLayers()
    {
        Boot(false);
        // The builder runs when the "Walls" scene loads: a wall on layer 11 at x 2 and another box
        // on layer 9 at (0, 2).
        Engine.Builders["Walls"] = () =>
        {
            new GameObject("Wall") { layer = 11 }.AddComponent<BoxCollider2D>().transform.position = new Vector3(2, 0, 0);
            new GameObject("Other") { layer = 9 }.AddComponent<BoxCollider2D>().transform.position = new Vector3(0, 2, 0);
        };
        SceneManager.LoadScene("Walls", LoadSceneMode.Additive);
        var mover = new GameObject("Mover").AddComponent<BoxCollider2D>();
        // The mask 1 << 11 makes the controller collide only with layer 11.
        var controller = new Controller2D(mover, 1 << 11);
        // Default boxes are 1 unit wide, so the wall's left edge is at 1.5; moving 1.2 stops at
        // 0.99, leaving the mover's right edge 0.01 short of the wall.
        controller.objectMove(mover.transform, new Vector3(1.2f, 0, 0));
        Assert.Equal(0.99f, mover.transform.position.x, 4);
        // Already at the gap, a further 0.1 move is blocked completely.
        controller.objectMove(mover.transform, new Vector3(0.1f, 0, 0));
        Assert.Equal(0.99f, mover.transform.position.x, 4);
        // Moving up 1.2 would overlap the layer 9 box (top edge 1.7 past its bottom at 1.5), but
        // the mask ignores it, so the move is taken in full.
        controller.objectMove(mover.transform, new Vector3(0, 1.2f, 0));
        Assert.Equal(1.2f, mover.transform.position.y, 4);
    }
}
