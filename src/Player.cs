using UnityEngine;
using System.Collections;

/// <summary>
/// Player movement, shooting, axe throwing, health and invulnerability frames, plus shop stat
/// upgrades.
/// </summary>
public class Player : SpriteControl
{
    private float ShotCooldown;
    private bool Invulnerable = false;
    #region Vars
    [Header("Player Values")]
    public int MaxHealth;   //within this current version, max health can be increased
    private int Health;
    public int MaxAxes;     //max allowed axes for the player to have
    private int Axes;
    public float PickupRadius;

    //shot defines the type of shot the player fires, like normal bullets or axe
    public Shot Shot;
    public Gun PrimaryGun;      //base gun the player has
    public Gun SecondaryGun;    //alt fire, trash can or whatever

    public Transform GunIcon;
    public Transform LaserSight;
    private bool DamageBonus = false;

    private Animator Anim;
    public AudioClip DamageAudio;
    public AudioClip GameOver;
    #endregion

    public bool InShop { get; private set; } 

    //rotational direction of gun attached between two axes, then normalized.
    //Should never be zero because of how the input manager returns input.
    public Vector2 AimDirection { get; private set; }

    private void Start()
    {
        //Clone gun scriptable objects to maintain data integrity
        PrimaryGun = Instantiate(PrimaryGun);
        // Copies of the gun assets, so shop upgrades change only this run's values and not the
        // shared assets.
        SecondaryGun = Instantiate(SecondaryGun);

        //Assign health and axes and update UI with amount
        Health = MaxHealth;
        Axes = MaxAxes;
        AxeUI.Instance.UpdateDisplay(Axes, MaxAxes);
        // Two health per heart, rounded up: MaxHealth 5 gives 3 containers.
        HealthUI.Instance.UpdateContainers((int)Mathf.Ceil(MaxHealth / 2f), MaxHealth);
        GameControl.Instance.SetPlayer(this);

        //set up the delay between initial shot possibility
        ShotCooldown = Time.time;
        Invulnerable = false;

        Anim = GetComponent<Animator>();
    }

    private void Update()
    {
        if (InputEnable)
        {
            //axis the player is moving on based on raw keyboard input
            Vector2 Axis = Vector2.zero;

            //calculate direction vector based on keyboard input
            if (_IN.InputDown["LEFT"])  { Axis += (Vector2.left * this.Acceleration); }
            // Pressing both opposite keys cancels to zero, and diagonals add two full-size
            // components.
            if (_IN.InputDown["RIGHT"]) { Axis += (Vector2.right * this.Acceleration); }
            if (_IN.InputDown["UP"])    { Axis += (Vector2.up * this.Acceleration); }
            if (_IN.InputDown["DOWN"])  { Axis += (Vector2.down * this.Acceleration); }

            //adjust saved velocity
            ChangeVelocity(Axis);

            //calculate aim direction based on mouse if there is no joystick input
            if (_IN.AimDirection == Vector2.zero)
            {
                //direction mouse is from player
                AimDirection = Camera.main.ScreenPointToRay(Input.mousePosition).origin - transform.position;
            }
            else
            {   AimDirection = _IN.AimDirection;    }

            //animate movement
            if(Axis != Vector2.zero)
            {
                if(!Anim.GetBool("IsMoving"))
                { Anim.SetBool("IsMoving", true); }
            }
            else
            {
                if(Anim.GetBool("IsMoving"))
                { Anim.SetBool("IsMoving", false); }
            }

            #region Shooting
            //track when player fires for primary gun if they hold click
            if (Input.GetMouseButton(0) || _IN.AimDirection != Vector2.zero)
            {
                // FireRate is shots per second: a rate of 4 gives a 0.25 s cooldown. A rate of
                // zero makes the cooldown infinite.
                if (ShotCooldown < Time.time)
                {
                    // The damage bonus doubles the damage multiplier.
                    FireShot(PrimaryGun, DamageBonus ? 2: 1);
                    ShotCooldown = Time.time + (1 / PrimaryGun.FireRate);
                }
            }

            //track when player fires for secondary gun on right click, doesn't hold
            if (Input.GetMouseButtonDown(1) || _IN.InputPress["THROW"])
            {
                //only throw if you have ammo to throw
                if(Axes > 0)
                {
                    // Axes are only spent on a press, not while held, and a throw with none left
                    // only shows a warning.
                    Axes--;
                    AxeUI.Instance.UpdateDisplay(Axes, MaxAxes);
                    FireShot(SecondaryGun, 1);
                }
                else
                {   GameControl.Instance.CreatePlayerWarning("No Axes!");   }
            }
            #endregion
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //only take damage if not invulnerable, you only lose iframes upon taking damage!
        //also gotta check if the rock dealing damage is a contact type rock
        if (collision.transform.GetComponent<Rock>() && collision.transform.GetComponent<Rock>().contactDamage)
        {
            // Only contact rocks cause damage, and nothing happens while invulnerable.
            if (!Invulnerable)
            {   StartCoroutine("GetHit", 1);    }
        }

        //check if player touched a shop area
        if(collision.transform.GetComponent<Shop>())
        {
            InShop = true;
            Shop.instance.ShowEButton(true);

            // While a boss is active the shop shows a cancel icon.
            if (GameControl.Instance.BossActive)
            {   Shop.instance.ShowCancelIcon(true); }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        //check if player stepped out of a shop area
        if (collision.transform.GetComponent<Shop>())
        {
            InShop = false;
            Shop.instance.ShowEButton(false);
            Shop.instance.ShowCancelIcon(false);
        }
    }

    public void GetShot()
    {
        if(!Invulnerable)
        {   StartCoroutine("GetHit", 1); }
    }

    public void ChangeHealth(int _change)
    {
        //clamp health to max health and 0, then update the health meaters
        Health = Mathf.Clamp(Health + _change, 0, MaxHealth);
        HealthUI.Instance.UpdateDisplay(Health);
    }

    public void AddAxe()
    {
        if (Axes < MaxAxes) { Axes++; }
        AxeUI.Instance.UpdateDisplay(Axes, MaxAxes);
    }

    #region Shop Stats
    //these functions are called from the shop items that modify weapon stats
    public float ReduceSpread()
    {
        //reduce shot spread by set amount
        PrimaryGun.ShotSpread = Mathf.Clamp(PrimaryGun.ShotSpread - 0.026f, 0, float.PositiveInfinity);
        return PrimaryGun.ShotSpread;
    }

    public float ReduceROF()
    {
        //increase fire rate by set amount
        PrimaryGun.FireRate++;
        return PrimaryGun.FireRate;
    }

    public float IncreasePickupRadius()
    {
        //increase pickup radius of loot by set increment amount
        PickupRadius++;
        return PickupRadius;
    }
    #endregion

    #region Gun Firing Support
    //fire shot based on information on gun object
    private void FireShot(Gun _gun, int _mult)
    {
        //instantiate bullet and set his details
        Shot NewShot = Instantiate(_gun.Shot, GunIcon.transform);

        //shot aims in a straight line (with a bit of gun spread)
        NewShot.SetDirection(AimDirection.normalized + new Vector2(
            Random.Range(-_gun.ShotSpread, _gun.ShotSpread),
            Random.Range(-_gun.ShotSpread, _gun.ShotSpread)));

        NewShot.transform.parent = GameControl.Instance.ShotPool;
        NewShot.SetDamage(_gun.Damage * _mult);

        //play fire sound
        _AC.Instance.PlaySound(_gun.FireSound);

        //does the gun shoot multiple shots
        if (_gun.MultiShot > 1)
        {
            //start on 1 because we already shot one lolololo
            for (int i = 1; i < _gun.MultiShot; i++)
            {
                // Extra pellets get an extra 0.1 spread on top of the gun's spread.
                NewShot = Instantiate(_gun.Shot, GunIcon.transform);
                NewShot.SetDirection(AimDirection.normalized + new Vector2(
                    Random.Range(-0.1f - _gun.ShotSpread, 0.1f + _gun.ShotSpread),
                    Random.Range(-0.1f - _gun.ShotSpread, 0.1f + _gun.ShotSpread)));
                NewShot.transform.parent = GameControl.Instance.ShotPool;
                NewShot.SetDamage(_gun.Damage * _mult);
            }
        }
    }
    #endregion

    #region Player Health and Invulnerability on Hit
    private IEnumerator GetHit(int _damage)
    {
        //take damage and update health
        ChangeHealth(-(_damage));

        CameraShaker.AddTrauma(.8f);
        // Shake strength follows the share of health lost: 3 of 4 lost gives 0.75.
        CameraShaker.TakeDamage((float)(MaxHealth - Health) / MaxHealth);

        //check if dead or not, then start tiny invulnerability
        if (Health > 0)
        {
            // About 0.75 s of i-frames, flickering the sprite every fixed step.
            Invulnerable = true;
            float OuchTimer = Time.time + .75f;
            while (Time.time < OuchTimer)
            {
                MainSprite.enabled = false;
                yield return new WaitForFixedUpdate();
                MainSprite.enabled = true;
                yield return new WaitForFixedUpdate();
            }
            Invulnerable = false;
        }
        else
        {
            // On death the player stays invulnerable so no further hits start.
            Invulnerable = true;

            //begin game over mode!
            GameControl.Instance.GameOver("Oops you died.");
        }
    }

    private IEnumerator Invuln(float _time)
    {
        //start invulnerability
        Invulnerable = true;
        float InvulnTimer = Time.time + _time;

        //while timer is still going, flicker the sprite
        while (Time.time < InvulnTimer)
        {
            MainSprite.enabled = false;
            yield return new WaitForFixedUpdate();
            MainSprite.enabled = true;
            yield return new WaitForFixedUpdate();
        }

        //return to state where player can take damage
        Invulnerable = false;
    }
    #endregion

    private bool InputEnable = true;

    public void SetInputEnable(bool _b) { InputEnable = _b; }

    /// <summary>
    /// MaxHealth never drops below 1; current health is not clamped here until the next
    /// ChangeHealth.
    /// </summary>
    public void ModifyMaxHealth(int _value)
    {
        MaxHealth += _value;
        if (MaxHealth < 1) { MaxHealth = 1; }
        HealthUI.Instance.UpdateContainers((int)Mathf.Ceil(MaxHealth / 2f), Health);
    }

    public void SetDamageBonus(bool _b)
    {
        // The warning shows only when the state actually changes.
        if (_b != DamageBonus)
        {
            if (_b)
            {
                transform.Find("OnFire").gameObject.SetActive(_b);
                GameControl.Instance.CreatePlayerWarning("Damage up!");
            }
            else
            {
                transform.Find("OnFire").gameObject.SetActive(_b);
                GameControl.Instance.CreatePlayerWarning("Damage down");
            }
        }
        DamageBonus = _b;
    }

    public void SetLaserSight(bool _b)
    {
        transform.Find("PlayerGun/GunSprite/LaserSight").gameObject.SetActive(_b);
    }
}
