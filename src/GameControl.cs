using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameControl : MonoBehaviour
{
    public bool DevEZMODE;
    public static GameControl Instance;

    [Header("Prefabs")]
    public Loot Loot;
    public LootObject Cherry;
    public LootObject AxePickup;
    public Transform SpawnAnim;
    public Rock Rock;
    public Rock RangedRock;
    public Rock TankRock;
    public Rock RockBoss;
    public Rock Spire;
    public Rock BombRock;
    public Rock Stalagmite;
    public Shot EnemyShot;
    public Heart Heart;
    public Shop Shop;

    [Header("UI")]
    public Transform SafeZone;
    public Transform ShopUI;
    public Transform GameOverUI;
    public Transform PauseUI;
    public DamageNumber DamageNumber;
    public PlayerWarning PlayerWarning;

    [Header("Effects")]
    public Decal RockChipDecal;
    public Decal SmokePoofDecal;
    public Decal LargeRockDecal;

    public static int Level;
    int Wave;

    float Score = 0;
    int SecondsWave;

    bool SpawnTriggered;
    bool LoseScreen;
    bool ShopOverdriveEnabled = false;

    Vector2Int ControllerShopPosition;
    static SpriteRenderer LowHealth;

    public static Player Player { get; private set; }
    public int Cash { get; private set; }
    public int SecondsLeft { get; private set; }
    public List<Rock> ActiveRock { get; private set; }
    public bool BossActive { get; private set; }
    public bool GameplayPause { get; private set; }
    public bool ShopOpen { get; private set; }

    public Transform LootPool { get; private set; }
    public Transform RockPool { get; private set; }
    public Transform LootDescPool { get; private set; }
    public Transform AnimPool { get; private set; }
    public Transform ShotPool { get; private set; }
    public Transform SquibPool { get; private set; }
    public Transform DamageNumberPool { get; private set; }
    public Transform DecalPool { get; private set; }

    void Awake()
    {
        // The Global scene must be loaded for _AC and the other shared objects to exist; loading
        // it non-additively also replaces the scenes already open.
        if (!SceneManager.GetSceneByName("Global").isLoaded)
        {
            SceneManager.LoadScene("Global");
        }

        Instance = this;

        Level = 1;
        Wave = 0;
        // Cash is in cents, so 200 is $2.00.
        Cash = 200;

        ShopUI.gameObject.SetActive(false);
        PauseUI.gameObject.SetActive(false);
        GameOverUI.gameObject.SetActive(false);

        // Spawned objects are grouped under pools parented to this object, so they go away with
        // the Gameplay scene.
        LootPool = new GameObject("LootPool").transform;
        LootPool.parent = transform;
        RockPool = new GameObject("RockPool").transform;
        RockPool.parent = transform;
        LootDescPool = new GameObject("LootDescPool").transform;
        LootDescPool.parent = transform;
        AnimPool = new GameObject("AnimPool").transform;
        AnimPool.parent = transform;
        ShotPool = new GameObject("ShotPool").transform;
        ShotPool.parent = transform;
        SquibPool = new GameObject("SquibPool").transform;
        SquibPool.parent = transform;
        DamageNumberPool = new GameObject("DamageNumberPool").transform;
        DamageNumberPool.parent = transform;
        DecalPool = new GameObject("DecalPool").transform;
        DecalPool.parent = transform;

        ActiveRock = new List<Rock>();

        SecondsLeft = 60;
        SecondsWave = 5;
    }

    void Start()
    {
        _AC.Instance.PlayMusic(_AC.Instance.GameplayMusic, 1f, true);
        
        //Starts the time for the rest of the game
        StartCoroutine("Timer");

        //Update all of the UI parts that can't be updated busy working
        CashUI.Instance.UpdateCash(Cash);
    }

    //Game pause
    void Update()
    {
        // The game-over screen stays paused.
        if (_IN.InputPress["PAUSE"] && !LoseScreen)
        {
            // While the shop is open, pause closes the shop instead of toggling the pause menu.
            if (ShopOpen)
            {
                CloseShop();
            }
            else
            {
                GameplayPause = !GameplayPause;
                Player.SetInputEnable(!GameplayPause);
                PauseUI.gameObject.SetActive(GameplayPause);
            }
        }
        //Dev kill boss stuff don't touch
        if (Input.GetKeyDown(KeyCode.B) && DevEZMODE)
        {
            RageUI.SpawnBoss = true;
        }

        //I need this
        if(Input.GetKeyDown(KeyCode.R) && DevEZMODE)
        {
            Player.PickupRadius++;
        }

        if(Input.GetKeyDown(KeyCode.O) && DevEZMODE)
        {
            AddCash(5000);
        }

        //When at the shop, an input can make the shop open up
        if (Player.InShop)
        {
            if (_IN.InputPress["CONFIRM"] && !ShopOpen && !BossActive)
            {
                Shop.instance.ActivateShop();
            }
            else if (ShopOpen && _IN.GamepadActive && _IN.InputPress["PAUSE"])
            {
                CloseShop();
            }
        }

        //When the game is paused...
        if (GameplayPause)
        {
            //If player clicks on the quit button, it quits the game
            if (Input.GetMouseButtonDown(0))
            {
                // A zero-direction ray only returns the collider under the cursor.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 32f);
                if (hit.transform && hit.transform.name == "QuitButton")
                {
                    // The main menu is loaded before this scene is unloaded, so a scene always
                    // stays loaded.
                    SceneManager.LoadScene("MainMenu", LoadSceneMode.Additive);
                    SceneManager.UnloadSceneAsync("Gameplay");
                }

                //If during shop hours, check if a shop button is pressed
                if (ShopOpen && Input.GetMouseButtonDown(0))
                {
                    if (hit.collider != null)
                    {
                        if (hit.transform.GetComponent<ShopButton>() && !hit.transform.GetComponent<ShopButton>().btnDisabled)
                        {
                            Shop.instance.ActivateButton(hit.transform.GetComponent<ShopButton>());
                        }
                    }
                }
            }
            else
            {
                // Confirm in the pause menu quits to the main menu; this check is skipped while
                // the shop or the game-over screen is showing.
                if(!ShopOpen && !LoseScreen && _IN.InputPress["CONFIRM"])
                {
                    SceneManager.LoadScene("MainMenu", LoadSceneMode.Additive);
                    SceneManager.UnloadSceneAsync("Gameplay");
                }

                //Same but its controller
                if (ShopOpen)
                {
                    if (_IN.InputPress["DOWN"])
                    {
                        // Shop rows grow downward, so pressing down adds to y.
                        ControllerShopPosition = Shop.instance.MoveShopIcon(ControllerShopPosition - Vector2Int.down);
                    }

                    if (_IN.InputPress["UP"])
                    {
                        ControllerShopPosition = Shop.instance.MoveShopIcon(ControllerShopPosition - Vector2Int.up);
                    }

                    if (_IN.InputPress["RIGHT"])
                    {
                        ControllerShopPosition = Shop.instance.MoveShopIcon(ControllerShopPosition + Vector2Int.right);
                    }

                    if (_IN.InputPress["LEFT"])
                    {
                        ControllerShopPosition = Shop.instance.MoveShopIcon(ControllerShopPosition + Vector2Int.left);
                    }

                    if (_IN.InputPress["CONFIRM"])
                    {
                        Shop.instance.PressButton(ControllerShopPosition);
                    }
                }
            }
        }
    }

    //Sets the player
    public void SetPlayer(Player _player)
    {
        Player = _player;
    }

    //Opens the shop and a coroutine because the shop makes the player... not physics (nevermind lol)
    public void OpenShop()
    {
        StartCoroutine("ShopOpenDelay");
    }

    /// <summary>
    /// Waits one physics step before freezing the player, so the stop isn't overwritten by the
    /// current FixedUpdate.
    /// </summary>
    IEnumerator ShopOpenDelay()
    {
        yield return new WaitForFixedUpdate();
        Player.StopVelocity();
        Player.SetInputEnable(false);
        ShopOpen = true;
        GameplayPause = true;
        ControllerShopPosition = Shop.instance.MoveShopIcon(Vector2Int.zero);
        ShopUI.gameObject.SetActive(true);
        if (ShopOverdriveEnabled)
        {
            GameObject.Find("ShopOverdriveBTN").GetComponent<ShopButton>().Enable();
        }
    }

    //Closes shop ez
    public void CloseShop()
    {
        Player.SetInputEnable(true);
        // A short invulnerability after closing the shop, so the player doesn't take a hit on the
        // first frame back.
        Player.StartCoroutine("Invuln", 0.5f);
        ShopOpen = false;
        GameplayPause = false;
        ShopUI.gameObject.SetActive(false);
    }

    //Adds cash to the player and updates the shop view
    public void AddCash(int _cash)
    {
        // Only positive amounts count toward Score, so spending doesn't lower the game-over total.
        if (_cash > 0)
        {
            Score += _cash;
        }
        Cash += _cash;
        CashUI.Instance.UpdateCash(Cash);
    }

    //Adds time so the player doesn't get hit
    public void AddTime(int _time)
    {
        SecondsLeft += _time;
        TimerUI.Instance.UpdateTime(SecondsLeft);
    }

    //Sets shop overdrive (from the Perk)
    public void SetShopOverdrive(bool _b)
    {
        ShopOverdriveEnabled = _b;
    }

    //Game over and coroutine
    public void GameOver(string _message)
    {
        GameplayPause = true;
        LoseScreen = true;
        Player.SetInputEnable(false);
        GameOverUI.gameObject.SetActive(true);
        GameOverUI.Find("GameoverReason").GetComponent<TextMesh>().text = _message;
        GameOverUI.Find("GameoverScore").GetComponent<TextMesh>().text = "Cash collected: $" + (Score / 100f).ToString("0.00");
        StartCoroutine("ResetGame");
    }

    IEnumerator ResetGame()
    {
        // The one-second delay keeps a held key from skipping the game-over screen at once.
        yield return new WaitForSeconds(1f);
        while(!Input.anyKeyDown)
        {
            yield return null;
        }

        SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);
        SceneManager.UnloadSceneAsync("Gameplay");
    }

    //Time, listen that's important
    IEnumerator Timer()
    {
        // Short delay so TimerUI.Instance is set before the first update.
        yield return new WaitForSeconds(0.25f);
        float SecondTrigger = 0;
        TimerUI.Instance.UpdateTime(SecondsLeft);

        while (true)
        {
            //You better spawn things when the rocks are gone otherwise your map kinda doesn't mean anything
            if(ActiveRock.Count == 0 && !SpawnTriggered)
            {
                StartCoroutine("SpawnWave");
                SecondsWave = 5;
            }

            //Seconds trigger is what counts down phhase phhase 
            if(!GameplayPause)
            {
                // Real seconds are built from fixed steps because the loop yields
                // WaitForFixedUpdate; paused time isn't counted.
                SecondTrigger += Time.fixedDeltaTime;
            }

            //Awe yea when time goes up...
            if (SecondTrigger > 1f)
            {
                //Kill the player if they're out of time
                if(--SecondsLeft < 0)
                {
                    GameOver("Out of time!");
                }
                //Or update the time ui
                else
                {
                    TimerUI.Instance.UpdateTime(SecondsLeft);

                    //If the player is gonna die soon, give them a warning
                    if(SecondsLeft < 5 || SecondsLeft == 10 || SecondsLeft == 15)
                    {
                        CreatePlayerWarning(SecondsLeft + " seconds remain!");
                    }
                }

                //Count down to the next wave
                SecondsWave--;
                //Spawn wave time :D
                if (SecondsWave <= 0)
                {
                    //Too many rocks gonna spawn.. player will already get too many new rocks
                    if (ActiveRock.Count > Mathf.Clamp(18 + Wave, 0, 25))
                    {
                        SecondsWave += 5;
                    }
                    // A wave still spawning holds the next one back a second at a time.
                    else if (SpawnTriggered)
                    {
                        SecondsWave++;
                    }
                    else
                    {
                        StartCoroutine("SpawnWave");
                        if (BossActive)
                        {
                            SecondsWave += 8; //When the boss is there, it needs much more leg room
                        }
                        else
                        {
                            SecondsWave += 5;
                        }

                        //Shoorter timer for faster game
                        if(Level > 4)
                        {
                            // Later levels shorten the gap, so at level 11 and above a normal wave
                            // comes every 3 seconds.
                            SecondsWave--;
                        }
                        //super faster game!!
                        if (Level > 10)
                        {
                            SecondsWave--;
                        }
                    }
                }

                //Otherwise keep counting down and wait until all the rocks are dead again to spawn in some more
                SecondTrigger -= 1f;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    //Add/Remove Rocks to the active list so the player knows when they're done or not
    public void AddRock(Rock _rock)
    {
        ActiveRock.Add(_rock);
    }
    public void RemoveRock(Rock _rock)
    {
        ActiveRock.Remove(_rock);
        // Removing the boss reopens the shop and clears BossActive, which lets the next boss
        // spawn.
        if(_rock.isBoss)
        {
            Shop.instance.SetShop(true);
            BossActive = false;
        }
    }

    //Spawns in a new wave of the rocks people seem to like
    IEnumerator SpawnWave()
    {
        Wave++;
        // SpawnTriggered stops the timer from starting overlapping waves while this one is still
        // running.
        SpawnTriggered = true;

        //The safe area is kinda nice
        Vector3 SafeArea = new Vector3(Random.Range(-6f, 6f), Random.Range(-2.5f, 2.5f), 20f);
        Transform SafeAreaCircle = Instantiate(SafeZone, transform);
        SafeAreaCircle.transform.position = SafeArea;

        //2.25 seconds to get out of the area.. no excuses. Determines if the player takes a damage bonus for not getting out of the way
        float WaitTime = 0;
        while(WaitTime < 2.25f)
        {
            if(!GameplayPause)
            {
                WaitTime += Time.deltaTime;
            }

            // Standing inside the zone adds 0.25 per fixed step, so it ends the wait much sooner.
            if(Vector2.Distance(SafeArea, Player.transform.position) < 1.5f)
            {
                WaitTime += 0.25f;
            }
            yield return new WaitForFixedUpdate();
        }
        // The bonus depends only on where the player stands when the wait ends.
        Player.SetDamageBonus(Vector2.Distance(SafeArea, Player.transform.position) < 1.5f);
        Destroy(SafeAreaCircle.gameObject);

        //Boss time!!
        if (RageUI.SpawnBoss && !BossActive)
        {
            BossActive = true;
            Shop.instance.SetShop(false);
            Vector3 SafeAreaBOSS = SafeArea;
            // Spawn points are rerolled until they are at least 1.5 units from the safe zone.
            while (Vector2.Distance(SafeAreaBOSS, SafeArea) < 1.5f)
            {
                SafeAreaBOSS = new Vector3(Random.Range(-7f, 7f), Random.Range(-3f, 3f), 0f);
            }
            SpawnEnemy(RockBoss, SafeAreaBOSS);
            RageUI.Instance.ChillOut();
            RageUI.SpawnBoss = false;
        }

        //This spawns in all of the rocks what wooow
        int EnemyPoints = 3 + Level + (Wave / 5) + (int)(Score / 5000f);
        while (EnemyPoints > 0)
        {
            Vector3 SafeArea2 = SafeArea;
            while (Vector2.Distance(SafeArea2, SafeArea) < 1.5f)
            {
                SafeArea2 = new Vector3(Random.Range(-7f, 7f), Random.Range(-3f, 3f), 0f);
            }

            //Spawns in DIFFERENT enemies! Pretty chill
            if (EnemyPoints > 6 && Random.Range(0f, 1f) > 0.8f && Level > 2)
            {
                SpawnEnemy(TankRock, SafeArea2);
                EnemyPoints -= 2;
            }
            else if (EnemyPoints > 4 && Random.Range(0f, 1f) > 0.5f && Level > 1)
            {
                SpawnEnemy(RangedRock, SafeArea2);
                EnemyPoints--;
            }
            else if (EnemyPoints > 2 && Random.Range(0f, 1f) > 0.65f && Level > 3)
            {
                SpawnEnemy(Spire, SafeArea2);
                EnemyPoints -= 2;
            }
            else if (EnemyPoints > 3 && Random.Range(0f, 1f) > 0.75f && Level > 4)
            {
                SpawnEnemy(BombRock, SafeArea2);
                EnemyPoints -= 2;
            }
            else
            {
                SpawnEnemy(Rock, SafeArea2);
                EnemyPoints--;
            }

            yield return new WaitForSeconds(0.05f);
        }

        //One second before people spawn in again
        yield return new WaitForSeconds(1f);
        // The extra second keeps the empty-field check from firing again before the new rocks have
        // registered.
        SpawnTriggered = false;
    }

    //Create a new enemy
    public void CreateEnemy(Rock _rock, Vector3 _position)
    {
        //If the position is outside of the defined bounds, clamp it back in
        if(_position.x < -7f || _position.x > 7f)
        {
            _position = new Vector3(7f * Mathf.Sign(_position.x), _position.y, _position.z);
        }
        if(_position.y < -3f || _position.y > 3f)
        {
            _position = new Vector3(_position.x, 3f * Mathf.Sign(_position.y), _position.z);
        }
        SpawnEnemy(_rock, _position);
    }

    //Spawn one save area rock owo!
    void SpawnEnemy(Rock _rock, Vector3 _position)
    {
        Instantiate(_rock, RockPool).transform.position = _position;
    }

    //Cooldown after a shop overdrive
    IEnumerator ShopOverdriveCooldown()
    {
        float OverdriveCooldown = 10f;

        // Counts down only while unpaused, using fixed steps to match the yield.
        while(OverdriveCooldown > 0)
        {
            if(!GameplayPause)
            {
                OverdriveCooldown -= Time.fixedDeltaTime;
            }
            yield return new WaitForFixedUpdate();
        }

        CreatePlayerWarning("Overdrive Ready");
        ShopOverdriveEnabled = true;
    }

    //Warnings ooohhh scaryyy
    public void CreatePlayerWarning(string _text)
    {
        Instantiate(PlayerWarning, transform).SetText(_text);
    }

    ///math stuff

    //Converts an angle in degrees into a direction
    public Vector2 DegreesToVector(float _degrees)
    {
        return Quaternion.Euler(0f, 0f, _degrees) * Vector2.right;
    }

    //Converts a labeled direction into an angle in degrees
    public float VectorToDegrees(Vector2 _direction)
    {
        if(_direction.x < 0)
        {
            // The angle is measured clockwise from +y, in degrees 0 to 360: (0,1) gives 0, (1,0)
            // gives 90, (-1,0) gives 270.
            return 360 - Mathf.Atan2(_direction.x, _direction.y) * Mathf.Rad2Deg * -1;
        }
        else
        {
            return Mathf.Atan2(_direction.x, _direction.y) * Mathf.Rad2Deg;
        }
    }

    //Yea this exists lol I forgot
    public static void AddLevel()
    {
        Level++;
    }
}
