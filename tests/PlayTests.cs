/*
 * Plays the Gameplay scene headless to check the timer, waves and safe zone, player movement and
 * aim, shooting and axes, rocks, loot, health, cash, and rage with the boss. Each test calls Boot
 * to reach Gameplay. Most also call Calm, so only the rocks they Spawn or instantiate are on the
 * field. Tests then step frames with inputs and assert on the pools under GameControl, UI text,
 * heart sprite names and the log of text changes. Private fields are read and set by reflection
 * through Get and Set.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 5 to 16: the clock, waves, the player, rocks, loot, health, cash and rage.
/// </summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// Counts smoke decals above y 3.15. The boss test expects four more of them after the boss
    /// dies.
    /// </summary>
    static int ShopSmoke => Enumerable.Range(0, Pool("DecalPool").childCount).Select(i => Pool("DecalPool").GetChild(i))
        .Count(d => d.name == "SmokePoofDecal(Clone)" && d.position.y > 3.15f);

    [Fact]
    public void TimerCountsUnpausedSecondsWarnsFlashesAndEndsTheGame()
    {
        Boot();
        Calm();
        // Fifteen frames in, the timer still reads 1:00; fifty more take it to 0:59.
        Frames(15);
        Assert.Equal("1:00", Text("TimerUI"));
        Frames(50);
        Assert.Equal("0:59", Text("TimerUI"));
        // Escape pauses for 100 frames and Escape again resumes. The paused frames take nothing
        // off the clock.
        Frames(1, "Escape");
        Frames(100);
        Frames(1, "Escape");
        Assert.Equal("0:59", Text("TimerUI"));
        // 59 minus 43 leaves 16, so fifty frames later the timer shows 0:15 and the fifteen-second
        // warning has been logged.
        GameControl.Instance.AddTime(-43);
        Frames(50);
        Assert.Equal("0:15", Text("TimerUI"));
        Assert.Contains("PlayerWarning(Clone): 15 seconds remain!", Log);
        // Five more seconds off leaves about ten, and the timer text turns red within 13 frames.
        GameControl.Instance.AddTime(-5);
        Frames(13);
        Assert.Equal(Color.red, Find("TimerUI").GetComponent<TextMesh>().color);
        // Taking the last ten seconds ends the game within 100 frames.
        GameControl.Instance.AddTime(-10);
        Frames(100);
        Assert.Equal("Out of time!", Text("GameoverReason"));
    }

    [Fact]
    public void WavesSpawnAwayFromTheSafeZoneWhichGivesTheDamageBonus()
    {
        Boot();
        // There is no Calm here, so the first wave and its safe zone run as normal.
        Frames(15);
        Transform zone = Pool("SafeZone(Clone)");
        // Standing in the zone for 20 frames logs the damage-up warning and shows the OnFire
        // object.
        Player.transform.position = zone.position;
        Frames(20);
        Assert.Contains("PlayerWarning(Clone): Damage up!", Log);
        Assert.NotNull(Find("OnFire"));
        Frames(10);
        // The wave brings four rocks, each at least 1.5 units from the zone's centre.
        Assert.Equal(4, GameControl.Instance.ActiveRock.Count);
        Assert.All(GameControl.Instance.ActiveRock, r => Assert.True(Vector2.Distance(r.transform.position, zone.position) >= 1.5f));
        // Every rock is killed; the pool still holds a safe zone 55 frames later.
        foreach (Rock rock in GameControl.Instance.ActiveRock.ToList()) { rock.TakeDamage(99, Vector3.zero); }
        Frames(55);
        Assert.NotNull(Pool("SafeZone(Clone)"));
        // Far from the zone, the bonus ends and a wave of four comes. 250 frames later a further
        // wave has come, giving 8 or 9 active rocks.
        Player.transform.position = new Vector3(-9, 9, 0);
        Frames(120);
        Assert.Contains("PlayerWarning(Clone): Damage down", Log);
        Assert.Equal(4, GameControl.Instance.ActiveRock.Count);
        Frames(250);
        Assert.InRange(GameControl.Instance.ActiveRock.Count, 8, 9);
    }

    [Fact]
    public void HigherLevelsBringOtherKindsAndAFullFieldHoldsTheNextWaveBack()
    {
        Boot();
        // Level is static and set before the first wave. Invulnerability keeps the player alive
        // through the 150 frames.
        GameControl.Level = 5;
        Set(Player, "Invulnerable", true);
        Frames(150);
        Assert.Contains(GameControl.Instance.ActiveRock, r => r.name != "Rock(Clone)");
        // Twenty spires in a row from x -7 to 6.3 at y -3. With them on the field no safe zone
        // appears, even after 300 more frames.
        for (int i = 0; i < 20; i++) { Spawn(GameControl.Instance.Spire, -7 + i * 0.7f, -3); }
        Frames(2);
        Assert.Null(Pool("SafeZone(Clone)"));
        Frames(300);
        Assert.Null(Pool("SafeZone(Clone)"));
    }

    [Fact]
    public void WalkingEasesAndWallsStopThePlayer()
    {
        Boot();
        Calm();
        // Ten frames of D move the player only 0.5 to 1 unit, as the speed eases in.
        Frames(10, "D");
        Assert.InRange(Player.transform.position.x, 0.5f, 1f);
        Assert.True(Player.GetComponent<Animator>().GetBool("IsMoving"));
        // 300 frames of D and W end against the walls, with x between 7.5 and 8 and y between 3.5
        // and 4.5.
        Frames(300, "D", "W");
        Assert.InRange(Player.transform.position.x, 7.5f, 8f);
        Assert.InRange(Player.transform.position.y, 3.5f, 4.5f);
        Frames(5);
        Assert.False(Player.GetComponent<Animator>().GetBool("IsMoving"));
        // Walking left mirrors the sprite to a localScale.x of -1.
        Frames(5, "A");
        Assert.Equal(-1, Find("PlayerSprite").transform.localScale.x);
    }

    [Fact]
    public void AimFollowsTheMouseOrTheRightStick()
    {
        Boot();
        Calm();
        // Mouse turns a world point into screen pixels. A point level with the player gives aim
        // (1, 0), an unflipped gun and the reticule on that point.
        Mouse(3, -1);
        Frames(2);
        Transform gun = Find("GunSprite").transform;
        Assert.Equal(new Vector2(1, 0), Player.AimDirection.normalized);
        Assert.Equal(1, gun.localScale.y);
        Assert.Equal(new Vector2(3, -1), (Vector2)Find("Reticule").transform.position);
        // Aiming left flips the gun's y scale to -1.
        Mouse(-3, -1);
        Frames(2);
        Assert.Equal(-1, gun.localScale.y);
        // The gun stays on the aimed side whichever way the player walks.
        Frames(20, "D");
        Assert.True(gun.position.x < Player.transform.position.x);
        Mouse(6, -1);
        Frames(20, "A");
        Assert.True(gun.position.x > Player.transform.position.x);
        // On Windows, pad aim axes of 0 and -1 give aim (0, 1) and hide the reticule.
        Application.platform = RuntimePlatform.WindowsPlayer;
        Frames(1, "AimXWin=0", "AimYWin=-1");
        Assert.Equal(new Vector2(0, 1), Player.AimDirection);
        Assert.False(Find("Reticule").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void HoldingFireShootsAtTheFireRateAndTheBonusDoublesDamage()
    {
        Boot();
        Calm();
        Rock spire = Spawn(GameControl.Instance.Spire, 3, -1);
        Mouse(3, -1);
        // Fifty frames of fire, plus twenty for bullets to land, give four or five hits of 1 on
        // the spire.
        Frames(50, "Mouse0");
        Frames(20);
        Assert.InRange(Log.Count(l => l == "DamageNumber(Clone): 1"), 4, 5);
        // With the bonus a hit does 2. Twenty frames later no bullet is left in the pool.
        Player.SetDamageBonus(true);
        Frames(1, "Mouse0");
        Frames(20);
        Assert.Contains("DamageNumber(Clone): 2", Log);
        Assert.DoesNotContain("Bullet(Clone)", Names("ShotPool"));
        // A MultiShot of 3 puts three bullets in the pool from one press.
        Player.PrimaryGun.MultiShot = 3;
        Frames(1, "Mouse0");
        Assert.Equal(3, Names("ShotPool").Count(n => n == "Bullet(Clone)"));
    }

    [Fact]
    public void HitRocksFlashChipAndGetKnockedBackAndDeadOnesDropLootAndRage()
    {
        Boot();
        Calm();
        Rock rock = Spawn(GameControl.Instance.Rock, 3, 2);
        Rock spire = Spawn(GameControl.Instance.Spire, -3, 2);
        Frames(2);
        // A knockback of 0.5 moves the rock from x 3 to 3.5, shows a damage number, tints its
        // material away from white and leaves one chip decal.
        rock.TakeDamage(1, new Vector3(0.5f, 0, 0));
        Assert.Equal(3.5f, rock.transform.position.x, 2);
        Assert.Contains("DamageNumber(Clone): 1", Log);
        Assert.NotEqual(Color.white, rock.MainSprite.material.GetColor("_Color"));
        Assert.Single(Names("DecalPool"));
        spire.TakeDamage(1, new Vector3(0.5f, 0, 0));
        // The spire takes the same knockback and stays at x -3.
        Assert.Equal(-3f, spire.transform.position.x, 2);
        // Nine more damage kills the rock. It leaves ActiveRock at once and adds 0.15 rage. After
        // 30 frames it is gone and loot is in LootPool.
        rock.TakeDamage(9, Vector3.zero);
        Assert.DoesNotContain(rock, GameControl.Instance.ActiveRock);
        Assert.Equal(0.15f, RageUI.Instance.Rage, 3);
        Frames(30);
        Assert.False(rock);
        Assert.NotEmpty(Names("LootPool"));
        // Killed just as its attack comes due: Rock.ChasePlayer sends "Attacking" after the death.
        Rock late = Spawn(GameControl.Instance.Rock, 3, 2);
        // Thirty frames let the rock close in before the kill. The trigger set two frames later
        // must still end in its death and more loot.
        Frames(30);
        late.TakeDamage(9, Vector3.zero);
        Frames(2);
        late.GetComponent<Animator>().SetTrigger("Attacking");
        int loot = Names("LootPool").Length;
        Frames(30);
        Assert.False(late);
        Assert.True(Names("LootPool").Length > loot);
    }

    [Fact]
    public void RocksChaseShootAndGrowStalagmitesAndHurtThePlayer()
    {
        Boot();
        Calm();
        Rock bomb = Spawn(GameControl.Instance.BombRock, 5, 2);
        // Steps at most 300 frames, until the bomb rock's first shots appear, then expects eight
        // of them.
        for (int i = 0; i < 300 && Pool("ShotPool").childCount == 0; i++) { Frames(1); }
        Assert.Equal(8, Names("ShotPool").Length);
        // A spread's first shot heads at the player.
        Vector2 toPlayer = ((Vector2)(Player.transform.position - bomb.transform.position)).normalized;
        Vector2 first = Pool("ShotPool").GetChild(0).GetComponent<Shot>().Direction;
        // The dot product of the first shot's direction and the unit vector to the player must be
        // close to 1.
        Assert.InRange(first.x * toPlayer.x + first.y * toPlayer.y, 0.999f, 1.001f);
        bomb.TakeDamage(99, Vector3.zero);
        Rock tank = Spawn(GameControl.Instance.TankRock, 6, -1);
        Rock spire = Spawn(GameControl.Instance.Spire, -6, 3);
        Frames(100);
        // In 100 frames the tank moves left from x 6 to below 5.5.
        Assert.True(tank.transform.position.x < 5.5f);
        Frames(250);
        // After 250 more frames a stalagmite is in the shot pool, three active rocks still live
        // and the player has lost health.
        Assert.Contains("Stalagmite(Clone)", Names("ShotPool"));
        Assert.Equal(3, GameControl.Instance.ActiveRock.Count(r => r));
        Assert.NotEqual(new[] { "HeartFull", "HeartFull", "HeartFull" }, Hearts);
    }

    [Fact]
    public void EnemyShotsAndContactRocksHurtThePlayer()
    {
        Boot();
        Calm();
        Shot shot = Object.Instantiate(GameControl.Instance.EnemyShot, GameControl.Instance.ShotPool);
        // A shot placed at (3, -1) heading left hits the player within 80 frames and costs half a
        // heart.
        shot.transform.position = new Vector3(3, -1, 0);
        shot.SetDirection(Vector2.left);
        Frames(80);
        Assert.Equal(new[] { "HeartFull", "HeartFull", "HeartHalf" }, Hearts);
        // A rock spawned on the player costs another half heart within two frames.
        Spawn(GameControl.Instance.Rock, 0, -1);
        Frames(2);
        Assert.Equal(new[] { "HeartFull", "HeartFull", "HeartEmpty" }, Hearts);
    }

    [Fact]
    public void AxesAreThrownWhileAnyAreLeftAndAHitLeavesOneToPickUp()
    {
        Boot();
        Calm();
        Spawn(GameControl.Instance.Spire, 3, -1);
        Mouse(3, -1);
        // Two throws, each followed by an empty frame, use both axes. A third throw only logs the
        // warning.
        Frames(1, "Mouse1");
        Frames(1);
        Frames(1, "Mouse1");
        Frames(1);
        Assert.Equal(new[] { Color.black, Color.black }, AxeIcons);
        Frames(1, "Mouse1");
        Assert.Contains("PlayerWarning(Clone): No Axes!", Log);
        // The axe that hit the spire leaves a Loot object in the shot pool. Standing near it for
        // 60 frames gives the first axe back.
        Frames(30);
        Assert.Contains("Loot(Clone)", Names("ShotPool"));
        Player.transform.position = new Vector3(2.5f, -1, 0);
        Frames(60);
        Assert.Equal(Color.white, AxeIcons[0]);
    }

    [Fact]
    public void LootFliesToThePlayerAndGivesEverythingItCarriesWithItsDescription()
    {
        Boot();
        Calm();
        // Health is lowered and an axe thrown first, so that the heal and the refill both show.
        Player.ChangeHealth(-1);
        Loot loot = Object.Instantiate(GameControl.Instance.Loot, GameControl.Instance.LootPool);
        loot.SetLoot(new LootObject { Description = "Everything", Value = 100, AddTime = 3, Heals = 1, RefillAxe = true });
        loot.transform.position = new Vector3(1, -1, 0);
        Player.transform.position = new Vector3(0, -1, 0);
        Frames(1, "Mouse1");
        Frames(45);
        // Cash starts at 200 cents, as the cash test shows, so 100 more reads $3.00.
        Assert.Equal("$3.00", Text("CashUI"));
        Assert.Contains("PlayerWarning(Clone): +3 seconds", Log);
        Assert.Contains("PlayerWarning(Clone): +1 health", Log);
        Assert.Equal(new[] { "HeartFull", "HeartFull", "HeartFull" }, Hearts);
        Assert.Equal(Color.white, AxeIcons[1]);
        Assert.Contains("LootDescPopup(Clone): Everything", Log);
        // The description popup sits below the cash text and is gone after 30 more frames.
        Transform popup = Pool("LootDescPool").GetChild(0);
        Assert.True(popup.position.y < Find("CashUI").transform.position.y);
        Frames(30);
        Assert.Empty(Names("LootDescPool"));
    }

    [Fact]
    public void LootScattersThenDespawnsUnlessItNeverDoes()
    {
        Boot();
        Calm();
        Rock rock = Spawn(GameControl.Instance.Rock, 6, 3);
        // The coin is made under the rock, so it starts at the rock's place. The parent setter
        // then moves it to LootPool, keeping its world position.
        Loot coin = Object.Instantiate(GameControl.Instance.Loot, rock.transform);
        coin.SetLoot(rock.LootPool.LootPoolItems[0].Loot);
        coin.transform.parent = GameControl.Instance.LootPool;
        coin.Scatter(1, 0.1f);
        Loot axe = Object.Instantiate(GameControl.Instance.Loot, rock.transform);
        axe.SetLoot(GameControl.Instance.AxePickup);
        axe.transform.parent = GameControl.Instance.LootPool;
        rock.EnableRock(0);
        // The scattered coin moves within 50 frames, still exists 280 frames in, and is gone 100
        // frames later. The axe pickup is still there.
        Frames(50);
        Assert.NotEqual(new Vector2(6, 3), (Vector2)coin.transform.position);
        Frames(230);
        Assert.True(coin);
        Frames(100);
        Assert.False(coin);
        Assert.True(axe);
    }

    [Fact]
    public void HitsCostHealthWithBriefInvulnerabilityShakeAndOverlayUntilDeath()
    {
        Boot();
        Calm();
        // Two shots in the same frame cost only half a heart, as the second falls in the
        // invulnerable time.
        Player.GetShot();
        Player.GetShot();
        Frames(3);
        Assert.Equal(new[] { "HeartFull", "HeartFull", "HeartHalf" }, Hearts);
        // At low health the overlay shows, and the hit has shaken the camera off (0, 0).
        Assert.True(Find("LowHealth").GetComponent<SpriteRenderer>().color.a > 0);
        Assert.NotEqual(new Vector2(0, 0), (Vector2)Camera.main.transform.position);
        // Forty frames between shots outlast the invulnerability, so each of the five costs half a
        // heart. Six halves in all empty the three hearts.
        for (int i = 0; i < 5; i++)
        {
            Frames(40);
            Player.GetShot();
        }
        Frames(1);
        Assert.Equal(new[] { "HeartEmpty", "HeartEmpty", "HeartEmpty" }, Hearts);
        Assert.Equal("Oops you died.", Text("GameoverReason"));
    }

    [Fact]
    public void CashShowsCentsAndOnlyGainsCountTowardTheScore()
    {
        Boot();
        Calm();
        // 1234 cents on the starting 200 read $14.34, and a loss of 1000 reads $4.34. The score
        // still counts only the 1234 gained.
        GameControl.Instance.AddCash(1234);
        Assert.Equal("$14.34", Text("CashUI"));
        GameControl.Instance.AddCash(-1000);
        Assert.Equal("$4.34", Text("CashUI"));
        GameControl.Instance.GameOver("Done");
        Assert.Equal("Cash collected: $12.34", Text("GameoverScore"));
    }

    [Fact]
    public void RageFillsDrainsWarnsAndBringsTheBossWhoseDeathRaisesTheLevel()
    {
        Boot();
        Calm();
        RageUI.Instance.AddRage(1);
        // A rage of 1 reads 0.99 after 13 frames. Adding 0.6 more brings the boss warning and sets
        // SpawnBoss.
        Frames(13);
        Assert.Equal(0.99f, RageUI.Instance.Rage, 3);
        RageUI.Instance.AddRage(0.6f);
        Frames(13);
        Assert.Contains("PlayerWarning(Clone): Boss incoming!", Log);
        Assert.True(RageUI.SpawnBoss);
        // Calm stopped the waves, so SpawnWave is restarted to bring the boss.
        GameControl.Instance.StartCoroutine("SpawnWave");
        Frames(130);
        Assert.True(GameControl.Instance.BossActive);
        // Once the boss is active, rage is below 0.26 and MaxRage is 2.25.
        Assert.True(RageUI.Instance.Rage < 0.26f);
        Assert.Equal(2.25f, Get<float>(RageUI.Instance, "MaxRage"));
        Rock boss = GameControl.Instance.ActiveRock.Single(r => r.isBoss);
        // Standing at (0, 2.5) shows CancelIcon while the boss lives.
        Player.transform.position = new Vector3(0, 2.5f, 0);
        Frames(2);
        Assert.True(Find("CancelIcon").GetComponent<SpriteRenderer>().enabled);
        int smoke = ShopSmoke;
        // Killing the boss adds four smoke decals above y 3.15, raises Level to 2 and clears
        // BossActive.
        boss.TakeDamage(999, Vector3.zero);
        Frames(1);
        Assert.Equal(smoke + 4, ShopSmoke);
        Assert.Equal(2, GameControl.Level);
        Assert.False(GameControl.Instance.BossActive);
    }
}
