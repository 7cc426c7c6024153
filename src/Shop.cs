/*
 * Runs the shop as one static instance. Animator triggers open and close it, and ShopActive holds
 * GameControl's shop state until its ShopOpen flag clears. ActivateButton charges a ShopButton's
 * cost and applies every upgrade flag that button carries. For gamepad input, MoveShopIcon clamps
 * a grid cursor and PressButton resolves that cursor to a named button object. Buying the shop gun
 * starts GatlingGun, which fires PrimaryGun's shot at the first active rock at that gun's fire
 * rate, and buying overdrive runs a five-second spread barrage from OverdriveGun.
 */
using UnityEngine;

public class Shop : SpriteControl
{
    /// <summary>
    /// Assigned in Start, so the last Shop to start is the one reached through instance.
    /// </summary>
    public static Shop instance;
    public Sprite ShopOpen;
    public Sprite ShopClosed;
    public Sprite ShopBG;
    public Sprite ShopBGTip;
    public Gun PrimaryGun;
    public Gun OverdriveGun;
    public Transform TargetRock;
    public SpriteRenderer PressELoop;
    public TextMesh TipThanks;
    public Transform ControllerShopIcon;

    public void Start()
    {
        instance = this;
        // Both guns are replaced by clones, so the damage upgrades below change these copies and
        // leave the assigned originals untouched.
        PrimaryGun = Instantiate(PrimaryGun);
        OverdriveGun = Instantiate(OverdriveGun);
        ShowEButton(false);
        ShowCancelIcon(false);
        ShowTipBG(false);
    }

    public void SetShop(bool _b)
    {
        GetComponent<Animator>().SetTrigger((_b) ? "OpenShop" : "CloseShop");
    }

    public void ActivateShop()
    {
        StartCoroutine("ShopActive");
    }

    public void EnableGun()
    {
        StartCoroutine("GatlingGun");
    }

    public void Overdrive()
    {
        StartCoroutine("ShopOverdrive");
    }

    public void ShowEButton(bool _b)
    {
        // The prompt's animator always receives the current gamepad state whatever _b is; only the
        // looping sprite follows _b. The children named here and in the next two methods must
        // exist, or the lookups throw.
        transform.Find("PressE").GetComponent<Animator>().SetBool("ControllerActive", _IN.GamepadActive);
        PressELoop.enabled = _b;
    }

    void ShowTipBG(bool _b)
    {
        transform.Find("ShopBG").GetComponent<SpriteRenderer>().sprite = (_b) ? ShopBGTip : ShopBG;
    }

    public void ShowCancelIcon(bool _b)
    {
        transform.Find("CancelIcon").GetComponent<SpriteRenderer>().enabled = _b;
    }

    void MakeSmoke(int _amount)
    {
        for (int i = 0; i < _amount; i++)
        {
            Decal smokeDecal = Instantiate(GameControl.Instance.SmokePoofDecal, transform);
            smokeDecal.transform.parent = GameControl.Instance.DecalPool;
            smokeDecal.transform.localPosition = smokeDecal.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.1f, 0.1f), 0);
        }
    }

    System.Collections.IEnumerator ShopActive()
    {
        ShowEButton(false);
        GameControl.Instance.OpenShop();
        // Polls every fixed step until GameControl clears ShopOpen; CloseShop is then called here
        // as well as by the exit button.
        while (GameControl.Instance.ShopOpen)
        {
            yield return new WaitForFixedUpdate();
        }
        GameControl.Instance.CloseShop();
    }

    void ShootGun()
    {

        Shot spawnShot = Instantiate(PrimaryGun.Shot, transform);
        // Shots leave from an offset of 0.5 right and 0.5 down in local space and aim at
        // TargetRock, with up to ±ShotSpread added per axis after normalizing.
        spawnShot.transform.localPosition += new Vector3(0.5f, -0.5f, 0);
        spawnShot.SetDirection(((Vector2)(TargetRock.transform.position - transform.position)).normalized + new Vector2(Random.Range(-PrimaryGun.ShotSpread, PrimaryGun.ShotSpread), Random.Range(-PrimaryGun.ShotSpread, PrimaryGun.ShotSpread)));
        spawnShot.transform.parent = GameControl.Instance.ShotPool;
        spawnShot.SetDamage(PrimaryGun.Damage);
        _AC.Instance.PlaySound(PrimaryGun.FireSound);
    }

    void ChooseTarget()
    {
        // Needs an active rock. The pick is always index 0.
        if (GameControl.Instance.ActiveRock.Count > 0)
        {
            TargetRock = GameControl.Instance.ActiveRock[0].transform;
        }
        else
        {
            TargetRock = null;
        }
    }

    System.Collections.IEnumerator GatlingGun()
    {
        ChooseTarget();
        while (true)
        {
            // This uses Unity's destroyed-object check. A dying rock that has already been removed
            // from ActiveRock stays the target until its object is destroyed, and after that a new
            // target is chosen.
            if (TargetRock != null && !GameControl.Instance.GameplayPause)
            {
                ShootGun();
            }
            else { ChooseTarget(); }
            // One round fires every 1/FireRate seconds, e.g. 0.25 s at FireRate 4. A paused or
            // targetless round picks a target again instead of firing, and FireRate 0 makes the
            // wait infinite.
            yield return new WaitForSeconds(1f / (PrimaryGun.FireRate));
        }
    }

    System.Collections.IEnumerator ShopOverdrive()
    {
        // A 5 s budget drained by each shot's interval: at FireRate 10 each shot spends 0.1,
        // giving 50 shots. Paused steps spend nothing, and the extra fixed-step yield after each
        // shot makes the real duration slightly longer.
        float overdriveTimer = 5f;
        while (overdriveTimer > 0)
        {
            if (!GameControl.Instance.GameplayPause)
            {
                Shot spawnShot = Instantiate(OverdriveGun.Shot, transform);
                spawnShot.transform.localPosition += new Vector3(0.5f, -0.5f, 0);
                // A y range of -0.5 to 0 keeps every direction in the negative-y half; a zero draw
                // on both axes normalizes to a zero vector, and that shot does not move.
                Vector2 shootTowards = new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0f));
                spawnShot.SetDirection(shootTowards.normalized);
                spawnShot.transform.parent = GameControl.Instance.ShotPool;
                spawnShot.SetDamage(OverdriveGun.Damage);
                _AC.Instance.PlaySound(OverdriveGun.FireSound);
                yield return new WaitForSeconds(1f / (OverdriveGun.FireRate));
                overdriveTimer -= 1f / (OverdriveGun.FireRate);
            }
            yield return new WaitForFixedUpdate();
        }
    }

    public void ActivateButton(ShopButton _btn)
    {
        // Disabled buttons do nothing, not even the not-enough-money flash.
        if (_btn.btnDisabled) { return; }
        Player p = GameControl.Player;
        int cash = GameControl.Instance.Cash;
        // Cost and Cash share one unit, which ShopButton displays as hundredths of a dollar. Each
        // flag below is checked independently, so a button with several flags applies all of them
        // for one charge.
        if(_btn.Cost <= cash)
        {
            GameControl.Instance.AddCash(-_btn.Cost);
            if (_btn.AddGunDamage)
            {
                // ChangeCost adds to Cost, so passing Cost + 25 makes the new cost 2 × Cost + 25:
                // 100 becomes 225, then 475.
                _btn.ChangeCost(_btn.Cost + 25);
                p.PrimaryGun.Damage++;
            }
            if (_btn.AddAxeDamage)
            {
                // Passing Cost doubles the price, e.g. 100 to 200; the pickup, fruit and overdrive
                // buttons grow the same way.
                _btn.ChangeCost(_btn.Cost);
                p.SecondaryGun.Damage += 10;
            }
            if (_btn.ReduceSpread)
            {
                // Grows by a flat 25 per purchase and sells out once the player's spread reaches 0
                // or below.
                _btn.ChangeCost(25);
                if (p.ReduceSpread() <= 0f)
                {
                    _btn.Disable();
                }
            }
            if (_btn.ReduceROF)
            {
                // Grows by 150 per purchase and sells out once ReduceROF returns 15 or more.
                _btn.ChangeCost(150);
                if (p.ReduceROF() >= 15f)
                {
                    _btn.Disable();
                }
            }
            if (_btn.Multishot)
            {
                // A one-time purchase, so the cost is left as it was.
                p.PrimaryGun.MultiShot++;
                _btn.Disable();
            }
            if (_btn.PickupRadius)
            {
                _btn.ChangeCost(_btn.Cost);
                if (p.IncreasePickupRadius() > 5f) { _btn.Disable(); }
            }
            if (_btn.AddHeart)
            {
                p.ModifyMaxHealth(2);
                p.ChangeHealth(2);
                // The new cost is 2 × Cost + 200, and the button sells out at 10 max health.
                _btn.ChangeCost(_btn.Cost + 200);
                if (p.MaxHealth >= 10) { _btn.Disable(); }
            }
            if (_btn.AddTime)
            {
                // The timer display is refreshed straight away with the new seconds left; the
                // price grows by 20 per purchase.
                GameControl.Instance.AddTime(30);
                TimerUI.Instance.UpdateTime(GameControl.Instance.SecondsLeft);
                _btn.ChangeCost(20);
            }
            if (_btn.AddAxe)
            {
                p.MaxAxes += 1;
                p.AddAxe();
                // The new cost is 2 × Cost + 300, and the button sells out when MaxAxes reaches 4.
                _btn.ChangeCost(_btn.Cost + 300);
                if (p.MaxAxes >= 4) { _btn.Disable(); }
            }
            if (_btn.DropFruit)
            {
                _btn.ChangeCost(_btn.Cost);
                Loot spawnLoot = Instantiate(GameControl.Instance.Loot, transform);
                // The cherry stays a child of the shop and is placed at a fixed world point with z
                // -10.
                spawnLoot.transform.position = new Vector3(0, 4.1f, -10);
                spawnLoot.SetLoot(GameControl.Instance.Cherry);
            }
            if (_btn.ShopGun)
            {
                //display a gun near the rocks
                instance.EnableGun();
                // GameObject.Find only returns active objects, so both of these buttons must be
                // active in the scene.
                GameObject.Find("ShopOverdriveBTN").GetComponent<ShopButton>().Enable();
                GameObject.Find("ShopGunDamageBTN").GetComponent<ShopButton>().Enable();
                GameControl.Instance.SetShopOverdrive(true);
                //shop overdrive button on
                _btn.Disable();
            }
            if(_btn.ShopGunDamage)
            {
                //each purchase of this upgrade makes this more expensive
                _btn.ChangeCost(_btn.Cost + 100);
                // Only the shop gun's clones gain damage here; the player's guns are unaffected.
                instance.PrimaryGun.Damage += 5;
                instance.OverdriveGun.Damage += 10;
            }
            if (_btn.ShopOverdrive)
            {
                _btn.ChangeCost(_btn.Cost);
                instance.Overdrive();
                GameControl.Instance.SetShopOverdrive(false);
                // The cooldown coroutine runs on GameControl, started by name, after overdrive
                // availability has been switched off.
                GameControl.Instance.StartCoroutine("ShopOverdriveCooldown");
                _btn.Disable();
            }
            if(_btn.Tip)
            {
                ShowTipBG(true);
                TipThanks.text = "I can finally put my kids through college! ^_^";
                _btn.Disable();
            }
            if (_btn.LaserSight)
            {
                GameControl.Player.SetLaserSight(true);
                _btn.Disable();
            }
            if (_btn.ExitShop)
            {
                // Exit still goes through the cost check above, so it only closes the shop while
                // Cash is at least the button's Cost.
                GameControl.Instance.CloseShop();
            }

        }
        else
        {
            // Nothing is charged and no flag is applied.
            NotEnoughMoney.Instance.FlashMessage();
        }
    }

    public Vector2Int MoveShopIcon(Vector2Int _pos)
    {
        // Column 2 allows rows 0 to 5 and the other columns 0 to 4, matching PressButton's grid; x
        // is already clamped, so the default case cannot be reached.
        switch (Mathf.Clamp(_pos.x, 0, 2))
        {
            case 0:
                _pos = new Vector2Int(Mathf.Clamp(_pos.x, 0, 2), Mathf.Clamp(_pos.y, 0, 4));
                break;
            case 1:
                _pos = new Vector2Int(Mathf.Clamp(_pos.x, 0, 2), Mathf.Clamp(_pos.y, 0, 4));
                break;
            case 2:
                _pos = new Vector2Int(Mathf.Clamp(_pos.x, 0, 2), Mathf.Clamp(_pos.y, 0, 5));
                break;
            default:
                break;
        }
        // Columns sit 5.2 units apart from x -7.3, and rows step 1.2 units down from y 2.8: (2, 5)
        // puts the icon at (3.1, -3.2, -5).
        ControllerShopIcon.transform.position = new Vector3(-7.3f + (_pos.x * 5.2f), 2.8f - (_pos.y * 1.2f), -5f);
        // The clamped position is returned so the caller can keep its cursor in range.
        return _pos;
    }

    public void PressButton(Vector2Int _pos)
    {
        // Each press looks its button up by object name; positions outside the grid fall through
        // to a default and do nothing, and a missing or inactive object makes GetComponent throw.
        switch (_pos.x)
        {
            case 0:
                switch (_pos.y)
                {
                    case 0:
                        ActivateButton(GameObject.Find("ShopLessSpreadBTN").GetComponent<ShopButton>());
                        break;
                    case 1:
                        ActivateButton(GameObject.Find("ShopLessROFBTN").GetComponent<ShopButton>());
                        break;
                    case 2:
                        ActivateButton(GameObject.Find("ShopPlayerDamageBTN").GetComponent<ShopButton>());
                        break;
                    case 3:
                        ActivateButton(GameObject.Find("ShopGunMultiBTN").GetComponent<ShopButton>());
                        break;
                    case 4:
                        ActivateButton(GameObject.Find("ShopLaserBTN").GetComponent<ShopButton>());
                        break;
                    default:
                        break;
                }
                break;
            case 1:
                switch (_pos.y)
                {
                    case 0:
                        ActivateButton(GameObject.Find("ShopAddTimeBTN").GetComponent<ShopButton>());
                        break;
                    case 1:
                        ActivateButton(GameObject.Find("ShopPickupBTN").GetComponent<ShopButton>());
                        break;
                    case 2:
                        ActivateButton(GameObject.Find("ShopHealthBTN").GetComponent<ShopButton>());
                        break;
                    case 3:
                        ActivateButton(GameObject.Find("ShopDropFruitBTN").GetComponent<ShopButton>());
                        break;
                    case 4:
                        ActivateButton(GameObject.Find("ShopTipBTN").GetComponent<ShopButton>());
                        break;
                    default:
                        break;
                }
                break;
            case 2:
                switch (_pos.y)
                {
                    case 0:
                        ActivateButton(GameObject.Find("ShopAxeBTN").GetComponent<ShopButton>());
                        break;
                    case 1:
                        ActivateButton(GameObject.Find("ShopAxeDamageBTN").GetComponent<ShopButton>());
                        break;
                    case 2:
                        ActivateButton(GameObject.Find("ShopGunBTN").GetComponent<ShopButton>());
                        break;
                    case 3:
                        ActivateButton(GameObject.Find("ShopGunDamageBTN").GetComponent<ShopButton>());
                        break;
                    case 4:
                        ActivateButton(GameObject.Find("ShopOverdriveBTN").GetComponent<ShopButton>());
                        break;
                    case 5:
                        // Column 2's extra row 5 is the exit button.
                        ActivateButton(GameObject.Find("ShopExitBTN").GetComponent<ShopButton>());
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }
}
