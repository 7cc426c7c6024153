// The host's part of the game, which the Unity editor's scene and asset files hold in the real
// project: the scenes "Global", "MainMenu" and "Gameplay" with their prefabs and assets, made in
// plain C#. Art and sound are named blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the game's scenes and assets in code; Boot fills the static prefab fields once through
/// MakePrefabs, and the three builders it registers afterwards only read them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer numbers for the masks below, read bit by layer as Physics2D.Raycast does: the player
    /// shot mask (1 &lt;&lt; 9) | (1 &lt;&lt; 11) is 2560, rocks and walls.
    /// </summary>
    const int PlayerLayer = 8, RockLayer = 9, ShopLayer = 10, WallLayer = 11;

    /// <summary>
    /// Templates made by MakePrefabs outside every scene and handed to scene objects by the
    /// builders.
    /// </summary>
    static Loot LootPrefab;
    static LootObject Coin, Gem, Clock, Cherry, AxePickup;
    static Rock RockPrefab, RangedRock, TankRock, RockBoss, Spire, BombRock, Stalagmite;
    static Shot EnemyShot;
    static Gun PlayerGun, AxeGun, ShopGun, OverdriveGun;
    static Heart HeartPrefab;
    static AxeIcon AxeIconPrefab;
    static DamageNumber DamageNumberPrefab;
    static PlayerWarning PlayerWarningPrefab;
    static LootDescPopup LootDescPrefab;
    static Transform SafeZone, SmokeSquib, SpawnAnim;
    static Decal RockChipDecal, SmokePoofDecal, LargeRockDecal;

    /// <summary>
    /// Resets the engine, makes the prefabs and assets outside every scene, registers the three
    /// builders, runs setup (the host's hooks) and loads Global.
    /// </summary>
    public static void Boot(Action setup = null)
    {
        Engine.Reset();
        MakePrefabs();
        // Keys are the names SceneManager.LoadScene is given, and the host's Show walks the same
        // keys.
        Engine.Builders["Global"] = BuildGlobal;
        Engine.Builders["MainMenu"] = BuildMainMenu;
        Engine.Builders["Gameplay"] = BuildGameplay;
        // Setup runs with the builders in place but before any scene is loaded, so its hooks are
        // ready when Global loads.
        setup?.Invoke();
        SceneManager.LoadScene("Global");
    }

    /// <summary>
    /// Sprites are names only, each call a new one; the name is what the host prints in brackets.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };
    /// <summary>
    /// Clips are half a second unless given a length; the two music clips get 120 and 90, the
    /// lengths AudioSource.time wraps by.
    /// </summary>
    static AudioClip Sound(string name, float length = 0.5f) => new AudioClip { name = name, length = length };

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0)
    {
        var g = new GameObject(name) { layer = layer };
        // The parent is set before the position, so x and y are local to the parent, or world with
        // none.
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static SpriteRenderer Draw(GameObject g, string sprite)
    {
        var r = g.AddComponent<SpriteRenderer>();
        r.sprite = Art(sprite);
        return r;
    }

    static TextMesh Text(GameObject g, string text = "")
    {
        var t = g.AddComponent<TextMesh>();
        t.text = text;
        return t;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false)
    {
        var b = g.AddComponent<BoxCollider2D>();
        b.size = new Vector2(width, height);
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// A template at the origin with no parent; the text and sprite, when asked for, are added
    /// before the T component, which is returned.
    /// </summary>
    static T Prefab<T>(string name, bool text = false, string sprite = null) where T : Component
    {
        var g = Make(name);
        if (text) { Text(g); }
        if (sprite != null) { Draw(g, sprite); }
        return g.AddComponent<T>();
    }

    static void MakePrefabs()
    {
        var loot = Make("Loot");
        loot.AddComponent<Animator>();
        LootPrefab = loot.AddComponent<Loot>();
        // The loot's drawing sits on a child, LootSprite, which starts with the Coin art.
        LootPrefab.MainSprite = Draw(Make("LootSprite", loot.transform), "Coin");
        // Value is paired with the description, 25 with +$0.25 and 100 with +$1.00; each loot
        // object sets only the effects it has.
        Coin = new LootObject { name = "Coin", Description = "Coin +$0.25", objSprite = Art("Coin"), Value = 25, BounceAnim = true };
        Gem = new LootObject { name = "Gem", Description = "Gem +$1.00", objSprite = Art("Gem"), Value = 100 };
        Clock = new LootObject { name = "Clock", Description = "Clock +2 seconds", objSprite = Art("Clock"), AddTime = 2 };
        Cherry = new LootObject { name = "Cherry", Description = "Cherry +1 health", objSprite = Art("Cherry"), Heals = 1 };
        AxePickup = new LootObject { name = "AxePickup", Description = "Axe", objSprite = Art("Axe"), RefillAxe = true, NoDespawn = true };
        // Every rock but RockBoss draws from RockLoot; the boss alone uses BossLoot.
        var rockLoot = new LootPool { name = "RockLoot", LootPoolItems = new[] { new LootPoolItem(Coin, 10), new LootPoolItem(Clock, 2), new LootPoolItem(Cherry, 1) } };
        var bossLoot = new LootPool { name = "BossLoot", LootPoolItems = new[] { new LootPoolItem(Gem, 5), new LootPoolItem(Coin, 5), new LootPoolItem(Cherry, 2) } };

        // SmokeSquib must exist before MakeShot, which stores it on each shot.
        SmokeSquib = Prefab<SpriteRenderer>("SmokeSquib", sprite: "SmokeSquib").transform;
        SafeZone = Prefab<SpriteRenderer>("SafeZone", sprite: "SafeZone").transform;
        SpawnAnim = Prefab<SpriteRenderer>("SpawnAnim", sprite: "SpawnAnim").transform;
        // Player shots hit rocks and walls; the enemy shot mask below is player and walls, (1 <<
        // 8) | (1 << 11) = 2304.
        int playerShotMask = (1 << RockLayer) | (1 << WallLayer);
        Shot bullet = MakeShot("Bullet", 0.3f, playerShotMask);
        Shot axe = MakeShot("Axe", 0.2f, playerShotMask);
        // Only the axe drops an axe and spins.
        axe.dropAxe = true;
        axe.Spin = 20;
        EnemyShot = MakeShot("EnemyShot", 0.1f, (1 << PlayerLayer) | (1 << WallLayer));
        // ShopGun and OverdriveGun fire the same ShopShot; Overdrive differs in Damage 2, FireRate
        // 10 and no spread.
        Shot shopShot = MakeShot("ShopShot", 0.3f, playerShotMask);
        // Guns are plain objects outside the scene graph; PlayerGun.Shot is also given to the
        // Player as its Shot.
        PlayerGun = new Gun { name = "PlayerGun", Shot = bullet, FireSound = Sound("Pew"), Damage = 1, FireRate = 4, ShotSpread = 0.05f, MultiShot = 1 };
        AxeGun = new Gun { name = "AxeGun", Shot = axe, FireSound = Sound("Throw"), Damage = 10, FireRate = 1, MultiShot = 1 };
        ShopGun = new Gun { name = "ShopGun", Shot = shopShot, FireSound = Sound("Turret"), Damage = 1, FireRate = 2, ShotSpread = 0.05f, MultiShot = 1 };
        OverdriveGun = new Gun { name = "OverdriveGun", Shot = shopShot, FireSound = Sound("Turret"), Damage = 2, FireRate = 10, MultiShot = 1 };

        // Arguments are health, loot amount, pool, speed, move, attack, interval, size and
        // immobile: the basic rock has 3 health, drops 2 loot, chases at 0.03, attack interval 2
        // and a 0.8 box.
        RockPrefab = MakeRock("Rock", 3, 2, rockLoot, 0.03f, Rock.MoveType.ChasePlayer, Rock.AttackType.Contact, 2, 0.8f);
        RangedRock = MakeRock("RangedRock", 3, 3, rockLoot, 0.025f, Rock.MoveType.AvoidPlayer, Rock.AttackType.SingleShot, 2.5f, 0.8f);
        TankRock = MakeRock("TankRock", 10, 5, rockLoot, 0.02f, Rock.MoveType.Beeline, Rock.AttackType.BurstShot, 3, 1.2f);
        // The boss has 60 health, 20 loot and a 2 unit box, and is the only rock marked isBoss.
        RockBoss = MakeRock("RockBoss", 60, 20, bossLoot, 0.02f, Rock.MoveType.ChasePlayer, Rock.AttackType.BlastShot, 2, 2f);
        RockBoss.isBoss = true;
        // Spire and Stalagmite have speed 0 and are immobile, which also gives them a Rigidbody2D.
        Spire = MakeRock("Spire", 6, 3, rockLoot, 0, Rock.MoveType.Stationary, Rock.AttackType.SpawnQuartz, 4, 0.8f, true);
        BombRock = MakeRock("BombRock", 4, 3, rockLoot, 0.035f, Rock.MoveType.Random, Rock.AttackType.BlastShot, 3, 0.8f);
        Stalagmite = MakeRock("Stalagmite", 2, 1, rockLoot, 0, Rock.MoveType.Stationary, Rock.AttackType.Contact, 5, 0.6f, true);
        // TankRock and RockBoss get contactDamage though their attacks are shots; RangedRock,
        // Spire and BombRock do not get it.
        foreach (Rock contact in new[] { RockPrefab, TankRock, RockBoss, Stalagmite }) { contact.contactDamage = true; }

        // The heart starts on HeartFull and keeps all three art states.
        HeartPrefab = Prefab<Heart>("Heart", sprite: "HeartFull");
        HeartPrefab.HeartFull = Art("HeartFull");
        HeartPrefab.HeartHalf = Art("HeartHalf");
        HeartPrefab.HeartEmpty = Art("HeartEmpty");
        AxeIconPrefab = Prefab<AxeIcon>("AxeIcon", sprite: "AxeIcon");
        DamageNumberPrefab = Prefab<DamageNumber>("DamageNumber", text: true);
        PlayerWarningPrefab = Prefab<PlayerWarning>("PlayerWarning", text: true);
        LootDescPrefab = Prefab<LootDescPopup>("LootDescPopup", text: true);
        // The popup's offset of half a unit down is kept as the template's local position.
        LootDescPrefab.transform.localPosition = new Vector3(0, -0.5f, 0);
        // Decal lifespans are 1, 0.5 and 5; only the smoke poof has motion.
        RockChipDecal = MakeDecal("RockChipDecal", 1, false, "RockChip1", "RockChip2");
        SmokePoofDecal = MakeDecal("SmokePoofDecal", 0.5f, true, "SmokePoof");
        LargeRockDecal = MakeDecal("LargeRockDecal", 5, false, "LargeRock1", "LargeRock2");
    }

    /// <summary>
    /// A shot gets no collider: its art is on a child named after it plus Sprite, e.g. BulletSprite
    /// with art Bullet, and what it may hit is held only in collisionMask.
    /// </summary>
    static Shot MakeShot(string name, float speed, int mask)
    {
        var shot = Prefab<Shot>(name);
        shot.Speed = speed;
        shot.collisionMask = mask;
        shot.SmokeSquib = SmokeSquib;
        var sprite = Make(name + "Sprite", shot.transform);
        Draw(sprite, name);
        shot.shotSprite = sprite.transform;
        return shot;
    }

    /// <summary>
    /// Needs at least one sprite name: the first is drawn, and every name becomes a separate entry
    /// of DecalSprites.
    /// </summary>
    static Decal MakeDecal(string name, float lifespan, bool motion, params string[] sprites)
    {
        var decal = Prefab<Decal>(name, sprite: sprites[0]);
        decal.Lifespan = lifespan;
        decal.AddMotion = motion;
        decal.DecalSprites = Array.ConvertAll(sprites, Art);
        return decal;
    }

    /// <summary>
    /// A rock whose animator runs it: it spawns, then attacks on "Attacking" and dies on "Death".
    /// </summary>
    static Rock MakeRock(string name, float health, int loot, LootPool pool, float speed, Rock.MoveType move,
        Rock.AttackType attack, float interval, float size, bool immobile = false)
    {
        // On RockLayer so the player shot mask covers it; the square trigger box lets
        // Physics2D.Triggers report overlaps with any other collider.
        var g = Make(name, layer: RockLayer);
        Draw(g, name);
        Box(g, size, size, true);
        // Only immobile rocks get a Rigidbody2D.
        if (immobile) { g.AddComponent<Rigidbody2D>(); }
        var anim = g.AddComponent<Animator>();
        var rock = g.AddComponent<Rock>();
        rock.EnemyName = name;
        rock.Health = health;
        rock.LootAmount = loot;
        rock.LootPool = pool;
        rock.MaxSpeed = speed;
        rock.enemyMove = move;
        rock.enemyAttack = attack;
        rock.AttackInterval = interval;
        rock.immobile = immobile;
        rock.SpawnSound = Sound(name + "Spawn");
        rock.AttackSound = Sound(name + "Attack");
        rock.HitSound = Sound("RockHit");
        rock.DeathSound = Sound("RockDeath");
        // Entry state events: when the rock first runs, PlaySpawnSound at once and EnableRock with
        // 1 half a second later.
        anim.events[""] = new List<(float, string, object)> { (0, "PlaySpawnSound", null), (0.5f, "EnableRock", 1) };
        var attacking = new List<(float, string, object)> { (0, "PlayAttackSound", null) };
        // Each attack adds one message 0.25 s after the sound, with its argument: FireShot 0.1,
        // FireBurst 3, FireSpread 8, MakeStalagmite none; Contact adds none, so contact rocks only
        // play the sound.
        switch (attack)
        {
            case Rock.AttackType.SingleShot: attacking.Add((0.25f, "FireShot", 0.1f)); break;
            case Rock.AttackType.BurstShot: attacking.Add((0.25f, "FireBurst", 3)); break;
            case Rock.AttackType.BlastShot: attacking.Add((0.25f, "FireSpread", 8)); break;
            case Rock.AttackType.SpawnQuartz: attacking.Add((0.25f, "MakeStalagmite", null)); break;
        }
        anim.events["Attacking"] = attacking;
        // Stalagmite's death sends DestroyRock, every other rock's Destruct, 0.1 s after the
        // trigger.
        anim.events["Death"] = new List<(float, string, object)> { (0.1f, name == "Stalagmite" ? "DestroyRock" : "Destruct", null) };
        // Death is an end state: later triggers are ignored, so nothing cancels the pending death
        // message.
        anim.ends.Add("Death");
        return rock;
    }

    static void BuildGlobal()
    {
        var ac = Make("_AC").AddComponent<_AC>();
        ac.TitleMusic = Sound("TitleMusic", 120);
        ac.GameplayMusic = Sound("GameplayMusic", 90);
        var input = Make("_IN").AddComponent<_IN>();
        // The two arrays pair by index, LEFT with A through CONFIRM with E, so they must keep the
        // same length and order.
        input.playerInputs = new[] { "LEFT", "RIGHT", "UP", "DOWN", "THROW", "PAUSE", "CONFIRM" };
        input.inputKey = new[] { KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S, KeyCode.Space, KeyCode.Escape, KeyCode.E };
        Make("Global").AddComponent<Global>();
        Text(Make("WelcomeText"), "Press any key");
        var camera = Make("Main Camera");
        // At x and y zero the screen centre (800, 450) maps to the world origin; the host's mouse
        // conversion uses this position.
        camera.transform.position = new Vector3(0, 0, -70);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShaker>();
        // The LowHealth overlay rides on the camera, red with zero alpha, so it starts invisible.
        Draw(Make("LowHealth", camera.transform), "LowHealth").color = new Color(1, 0, 0, 0);
    }

    static void BuildMainMenu()
    {
        var menu = Make("MenuControl").AddComponent<MenuControl>();
        menu.Logo = Draw(Make("Logo", null, 0, 2), "Logo").transform;
        // The cursor starts on the Start row, y -0.35.
        menu.Cursor = Draw(Make("Cursor", null, -7.33f, -0.35f), "Cursor").transform;
        var credits = Make("Credits", null, 3, -1.5f);
        // Credits is switched off before its text is set, so the host neither prints the change
        // nor lists it on screen until it is switched on.
        credits.SetActive(false);
        Text(credits, "Code, art and sound: the arena team");
        menu.Credits = credits.transform;
        // Name and label pairs, flattened: entry 2i is the object name, 2i+1 its label.
        string[] buttons = { "Menu_StartBTN", "Start", "Menu_AudioBTN", "Audio", "Menu_CreditsBTN", "Credits", "Menu_QuitBTN", "Quit" };
        float[] rows = { -0.35f, -1.26f, -2.42f, -3.33f };
        for (int i = 0; i < rows.Length; i++)
        {
            var button = Make(buttons[2 * i], null, -5.5f, rows[i]);
            Text(button, buttons[2 * i + 1]);
            Box(button, 2.5f, 0.8f);
        }
    }

    static void BuildGameplay()
    {
        var gc = Make("GameControl").AddComponent<GameControl>();
        gc.Loot = LootPrefab;
        gc.Cherry = Cherry;
        gc.AxePickup = AxePickup;
        gc.SpawnAnim = SpawnAnim;
        gc.Rock = RockPrefab;
        gc.RangedRock = RangedRock;
        gc.TankRock = TankRock;
        gc.RockBoss = RockBoss;
        gc.Spire = Spire;
        gc.BombRock = BombRock;
        gc.Stalagmite = Stalagmite;
        gc.EnemyShot = EnemyShot;
        gc.Heart = HeartPrefab;
        gc.SafeZone = SafeZone;
        gc.DamageNumber = DamageNumberPrefab;
        gc.PlayerWarning = PlayerWarningPrefab;
        gc.RockChipDecal = RockChipDecal;
        gc.SmokePoofDecal = SmokePoofDecal;
        gc.LargeRockDecal = LargeRockDecal;

        // The HUD runs along y 4.2, with health and axes just below at 3.6.
        var cash = Make("CashUI", null, -7, 4.2f);
        Text(cash);
        cash.AddComponent<CashUI>().LootDesc = LootDescPrefab;
        Text(Make("TimerUI", null, 0, 4.2f)).gameObject.AddComponent<TimerUI>();
        var rage = Make("RageUI", null, 4, 4.2f);
        Draw(Make("RageSprite", rage.transform), "RageText");
        Draw(Make("RageBar", rage.transform, 0.6f, 0), "RageBar");
        rage.AddComponent<RageUI>();
        Make("HealthUI", null, -7.5f, 3.6f).AddComponent<HealthUI>().Heart = HeartPrefab;
        Make("AxeUI", null, 7.5f, 3.6f).AddComponent<AxeUI>().AxeIcon = AxeIconPrefab;
        Text(Make("GameDebug", null, -7, -4.3f)).gameObject.AddComponent<GameDebug>();

        var shopUI = Make("ShopUI");
        // At z -5 the shop UI is nearer the camera at -70 than the play field at 0, so a point
        // test on overlapping boxes picks its buttons first.
        shopUI.transform.position = new Vector3(0, 0, -5);
        gc.ShopUI = shopUI.transform;
        var tip = Text(Make("TipThanks", shopUI.transform, -4, -4.2f));
        var icon = Make("ControllerShopIcon", shopUI.transform);
        Draw(icon, "ControllerShopIcon");
        Text(Make("NotEnoughMoney", shopUI.transform, -4, -3.5f), "Not enough money!").gameObject.AddComponent<NotEnoughMoney>();
        // Each item's flag sets one ShopButton switch; ShopGunDamage and ShopOverdrive also set
        // StartDisabled.
        var items = new (string name, string desc, int cost, Action<ShopButton> flag)[]
        {
            ("ShopLessSpreadBTN", "Less spread", 100, b => b.ReduceSpread = true),
            ("ShopLessROFBTN", "Faster fire", 150, b => b.ReduceROF = true),
            ("ShopPlayerDamageBTN", "Gun damage", 100, b => b.AddGunDamage = true),
            ("ShopGunMultiBTN", "Multishot", 500, b => b.Multishot = true),
            ("ShopLaserBTN", "Laser sight", 200, b => b.LaserSight = true),
            ("ShopAddTimeBTN", "+30 seconds", 50, b => b.AddTime = true),
            ("ShopPickupBTN", "Pickup radius", 100, b => b.PickupRadius = true),
            ("ShopHealthBTN", "Extra heart", 300, b => b.AddHeart = true),
            ("ShopDropFruitBTN", "Drop fruit", 50, b => b.DropFruit = true),
            ("ShopTipBTN", "Tip the shopkeeper", 100, b => b.Tip = true),
            ("ShopAxeBTN", "Extra axe", 300, b => b.AddAxe = true),
            ("ShopAxeDamageBTN", "Axe damage", 100, b => b.AddAxeDamage = true),
            ("ShopGunBTN", "Shop gun", 800, b => b.ShopGun = true),
            ("ShopGunDamageBTN", "Shop gun damage", 300, b => b.ShopGunDamage = b.StartDisabled = true),
            ("ShopOverdriveBTN", "Overdrive", 200, b => b.ShopOverdrive = b.StartDisabled = true),
            ("ShopExitBTN", "Exit", 0, b => b.ExitShop = true),
        };
        for (int i = 0; i < items.Length; i++)
        {
            // Five rows per column with the column capped at 2; only Exit, index 15, takes row 5,
            // since 15 % 5 would put it on row 0. Item 7 lands at column 1, row 2, (-0.1, 0.4);
            // Exit at (5.1, -3.2).
            int column = Math.Min(i / 5, 2), row = i == 15 ? 5 : i % 5;
            var button = Make(items[i].name, shopUI.transform, -5.3f + 5.2f * column, 2.8f - 1.2f * row);
            Text(button);
            Box(button, 4, 1);
            Draw(Make("ButtonBG", button.transform), "ButtonBG");
            var shopButton = button.AddComponent<ShopButton>();
            shopButton.Desc = items[i].desc;
            shopButton.Cost = items[i].cost;
            items[i].flag(shopButton);
        }

        var pause = Make("PauseUI");
        // The pause and game over panels share the shop UI's z of -5.
        pause.transform.position = new Vector3(0, 0, -5);
        gc.PauseUI = pause.transform;
        Text(Make("PauseText", pause.transform, 0, 1), "Paused");
        var quit = Make("QuitButton", pause.transform, 0, -1);
        Text(quit, "Quit to menu");
        Box(quit, 3, 1);
        var gameOver = Make("GameOverUI");
        gameOver.transform.position = new Vector3(0, 0, -5);
        gc.GameOverUI = gameOver.transform;
        Text(Make("GameoverReason", gameOver.transform, 0, 1));
        Text(Make("GameoverScore", gameOver.transform, 0, 0));

        // The player is on PlayerLayer, the only layer besides walls in the enemy shot mask, with
        // a solid box.
        var player = Make("Player", null, 0, -1, PlayerLayer);
        Box(player, 0.5f, 0.8f);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        var p = player.AddComponent<Player>();
        p.MaxHealth = 6;
        p.MaxAxes = 2;
        p.PickupRadius = 1.5f;
        p.Acceleration = 0.05f;
        p.Shot = PlayerGun.Shot;
        p.PrimaryGun = PlayerGun;
        p.SecondaryGun = AxeGun;
        p.DamageAudio = Sound("Ouch");
        p.GameOver = Sound("GameOver");
        // The drawing is a child, so that facing left flips it and not the gun.
        p.MainSprite = Draw(Make("PlayerSprite", player.transform), "Player");
        var gun = Make("PlayerGun", player.transform);
        gun.AddComponent<PlayerGun>();
        var gunSprite = Make("GunSprite", gun.transform);
        Draw(gunSprite, "Gun");
        var laser = Make("LaserSight", gunSprite.transform);
        Draw(laser, "LaserSight");
        // The laser sight sits under the gun drawing and starts switched off, as does OnFire
        // below.
        laser.SetActive(false);
        // Shots spawn at the gun's unrotated holder: Shot.Translate moves along the shot's own axes.
        p.GunIcon = gun.transform;
        p.LaserSight = laser.transform;
        var onFire = Make("OnFire", player.transform);
        Draw(onFire, "OnFire");
        onFire.SetActive(false);

        // The shop is on ShopLayer, which neither shot mask includes, with a trigger box.
        var shopObject = Make("Shop", null, 0, 3.3f, ShopLayer);
        Draw(shopObject, "Shop");
        Box(shopObject, 2.5f, 1.5f, true);
        shopObject.AddComponent<Rigidbody2D>();
        var shopAnim = shopObject.AddComponent<Animator>();
        // Opening and closing both send MakeSmoke with 4 at once; neither is an end state.
        shopAnim.events["OpenShop"] = new List<(float, string, object)> { (0, "MakeSmoke", 4) };
        shopAnim.events["CloseShop"] = new List<(float, string, object)> { (0, "MakeSmoke", 4) };
        var pressE = Make("PressE", shopObject.transform, 0, -1.1f);
        pressE.AddComponent<Animator>();
        var pressELoop = Draw(pressE, "PressE");
        Draw(Make("CancelIcon", shopObject.transform, 0, 1), "CancelIcon");
        Draw(Make("ShopBG", shopObject.transform), "ShopBG");
        var shop = shopObject.AddComponent<Shop>();
        shop.immobile = true;
        shop.ShopOpen = Art("ShopOpen");
        shop.ShopClosed = Art("ShopClosed");
        shop.ShopBG = Art("ShopBG");
        shop.ShopBGTip = Art("ShopBGTip");
        shop.PrimaryGun = ShopGun;
        shop.OverdriveGun = OverdriveGun;
        shop.PressELoop = pressELoop;
        shop.TipThanks = tip;
        shop.ControllerShopIcon = icon.transform;
        gc.Shop = shop;

        // Walls are one unit thick, so the open floor runs from x -8 to 8 and y -4.5 to 4.5; both
        // shot masks include WallLayer.
        Box(Make("WallLeft", null, -8.5f, 0, WallLayer), 1, 10);
        Box(Make("WallRight", null, 8.5f, 0, WallLayer), 1, 10);
        Box(Make("WallTop", null, 0, 5, WallLayer), 18, 1);
        Box(Make("WallBottom", null, 0, -5, WallLayer), 18, 1);
        var reticule = Make("Reticule");
        Draw(reticule, "Reticule");
        reticule.AddComponent<ReticuleTracking>();
    }
}
