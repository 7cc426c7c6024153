/*
 * An enemy rock that registers itself with GameControl on Start and runs an endless ChasePlayer
 * coroutine. While AIEnabled is set, that coroutine picks a movement target, waits a paused-aware
 * interval, stops and fires the "Attacking" animator trigger. TakeDamage spawns hit feedback, and
 * on the first lethal hit it unregisters the rock, switches off its AI and colliders and plays the
 * death animation. Damage numbers, decals, shots and spawned stalagmites are created at the rock
 * and then moved under GameControl's pool transforms, so they outlive the rock when DestroyRock
 * removes its object.
 */
using UnityEngine;

public class Rock : SpriteControl
{
    [Header("Rock Values")]
    public string EnemyName;
    public bool isBoss;
    public bool contactDamage;
    public MoveType enemyMove;
    public bool RangedAttack;
    public bool BurstAttack;
    public float Health;
    public int LootAmount;
    public LootPool LootPool;
    public AttackType enemyAttack;
    public AudioClip AttackSound;
    public AudioClip SpawnSound;
    public AudioClip DeathSound;
    public AudioClip HitSound;
    public float AttackInterval;
    /// <summary>
    /// Set on the first lethal hit, so the death sequence runs only once however many hits follow.
    /// </summary>
    bool DeathTrigger;
    /// <summary>
    /// Gates both movement and attacking in ChasePlayer; EnableRock sets it together with the
    /// colliders.
    /// </summary>
    public bool AIEnabled;

    public enum MoveType
    {
        ChasePlayer,
        AvoidPlayer,
        Stationary,
        Beeline,
        Random
    }

    public enum AttackType
    {
        Contact,
        SingleShot,
        BurstShot,
        SpawnQuartz,
        BlastShot,
        Explode,
        MakeWall
    }

    public void Start()
    {
        // Level is added to an int just below, so Level / 2 is integer division: levels 0 and 1
        // keep the base health, 2 and 3 double it, and 4 triples it.
        Health *= 1 + (GameControl.Level / 2);
        // Adds one loot per level, clamped to 1..75, so a base of 0 at level 0 still yields 1.
        LootAmount = Mathf.Clamp(LootAmount + GameControl.Level, 1, 75);
        GameControl.Instance.AddRock(this);
        // The coroutine is started by its string name, which must match the method name exactly.
        StartCoroutine("ChasePlayer");
    }

    public void TakeDamage(int _damage, Vector3 _knockback)
    {
        // Reparenting keeps the world scale inherited from the rock, so the scale is reset to one
        // after the move into the pool.
        DamageNumber spawnNumber = Instantiate(GameControl.Instance.DamageNumber, transform);
        spawnNumber.transform.parent = GameControl.Instance.DamageNumberPool;
        spawnNumber.transform.localScale = Vector3.one;
        spawnNumber.SetText(_damage);
        AddTrauma(0.5f);
        StartCoroutine("FlashColor", Color.red);
        Health -= _damage;
        // The killing hit chips twice: once here and again in the death branch.
        ChipAway();
        if (Health <= 0 && DeathTrigger == false)
        {
            //KILLED
            DeathTrigger = true;
            lowPriority = true;
            // Zero stops ChasePlayer from moving or attacking and turns off every BoxCollider2D,
            // so shot raycasts no longer hit the dying rock.
            EnableRock(0);
            NewPosition(transform.position, 0.1f);
            GameControl.Instance.RemoveRock(this);
            // Kills add rage only while no boss fight is active.
            if(GameControl.Instance.BossActive == false) { RageUI.Instance.AddRage(0.15f); }
            ChipAway();
            GetComponent<Animator>().SetTrigger("Death");
            if (DeathSound) { _AC.Instance.PlaySound(DeathSound); }
            if (isBoss)
            {
                ChonkAway();
                MakeSmoke(8);
                CameraShaker.AddTrauma(0.5f);
                // Advancing the level feeds the health and loot scaling of rocks whose Start runs
                // afterwards.
                GameControl.AddLevel();
            }
            else
            {
                CameraShaker.AddTrauma(0.2f);
            }
        }
        else
        {
            // Non-lethal hits, and any hit after DeathTrigger is set, land here; knockback is a
            // local translation and is skipped for immobile rocks.
            GetComponent<Animator>().SetTrigger("GetHit");
            if (HitSound) { _AC.Instance.PlaySound(HitSound); }
            if (!immobile)
            {
                transform.Translate(_knockback);
            }
        }
    }
    void FireShot(float _spread)
    {
        Shot spawnShot = Instantiate(GameControl.Instance.EnemyShot, transform);
        // Aims at the player's position jittered by up to 0.5 per axis, normalizes, then adds up
        // to ±_spread per axis without renormalizing. Shot moves Direction * Speed per frame, so
        // the shot's speed varies along with its angle.
        spawnShot.SetDirection(((Vector2)(GameControl.Player.transform.position - transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0))).normalized + new Vector2(Random.Range(-_spread, _spread), Random.Range(-_spread, _spread)));
        spawnShot.transform.parent = GameControl.Instance.ShotPool;
        spawnShot.SetDamage(1);
    }

    void FireSpread(int _count)
    {
        // The starting angle is derived from the direction to the player through GameControl's
        // degree conversion.
        float spreadDegrees = -GameControl.Instance.VectorToDegrees(GameControl.Player.transform.position - transform.position) + 90;
        // Integer division: 4 shots sit 90 degrees apart, but 7 shots use 51 degrees and leave a
        // 54-degree gap after the last one; a count of 0 throws DivideByZeroException.
        float divisor = 360 / _count;
        for(int i = 0; i < _count; i++)
        {
            Shot spawnShot = Instantiate(GameControl.Instance.EnemyShot, transform);
            spawnShot.SetDirection(GameControl.Instance.DegreesToVector(spreadDegrees + (divisor * i)));
            spawnShot.transform.parent = GameControl.Instance.ShotPool;
            spawnShot.SetDamage(1);
        }
    }

    void FireBurst(int _count)
    {
        for(int i = 0; i < _count; i++)
        {
            Shot spawnShot = Instantiate(GameControl.Instance.EnemyShot, transform);
            // Each shot gets its own ±0.5 per-axis offset added after normalizing, so the burst
            // fans out around the line to the player.
            spawnShot.SetDirection(((Vector2)(GameControl.Player.transform.position - transform.position)).normalized + new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)));
            spawnShot.transform.parent = GameControl.Instance.ShotPool;
            spawnShot.SetDamage(1);
        }
    }

    void MakeStalagmite()
    {
        // The new stalagmite's own Start adds it to ActiveRock, so each spawn counts toward this
        // cap of 20.
        if(GameControl.Instance.ActiveRock.Count < 20)
        {
            Rock spawnRock = Instantiate(GameControl.Instance.Stalagmite, transform);
            // The offset is applied while the stalagmite is still a child of this rock, and only
            // then is it moved under ShotPool.
            spawnRock.transform.localPosition += new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0);
            spawnRock.transform.parent = GameControl.Instance.ShotPool;
        }
    }

    public override void DropLoot()
    {
        // The bound is drawn once, and the int overload excludes the maximum.
        // LootAmount 1 at level 0 gives Range(0, 1), which is always 0, so nothing drops.
        int amount = Random.Range(LootAmount / 2, LootAmount + (GameControl.Level / 3));
        for (int i = 0; i < amount; i++)
        {
            Loot spawnLoot = Instantiate(GameControl.Instance.Loot, transform);
            spawnLoot.SetLoot(LootPool.ReturnLootItem());
            spawnLoot.transform.parent = GameControl.Instance.LootPool;
            spawnLoot.Scatter(1, Random.Range(0.05f, 0.1f));
        }
    }


    System.Collections.IEnumerator ChasePlayer()
    {
        // A random start delay of up to 1 s keeps rocks spawned together from acting in lockstep.
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        while (true)
        {
            Vector3 targetPos = transform.position;
            if (AIEnabled)
            {
                //calculate a direction to move
                switch (enemyMove)
                {
                    case MoveType.ChasePlayer:
                        // This heads for the player 75% of the time and otherwise for a random
                        // point between -6 and 6 on each axis; AvoidPlayer uses the same choice at
                        // 10%.
                        targetPos = (Random.Range(0f, 1f) < 0.75f) ? GameControl.Player.transform.position : new Vector3(Random.Range(-6f, 6f), Random.Range(-6f, 6f), 0);
                        NewPosition(targetPos, MaxSpeed);
                        break;
                    case MoveType.AvoidPlayer:
                        targetPos = (Random.Range(0f, 1f) < 0.1f) ? GameControl.Player.transform.position : new Vector3(Random.Range(-6f, 6f), Random.Range(-6f, 6f), 0);
                        NewPosition(targetPos, MaxSpeed);
                        break;
                    case MoveType.Beeline:
                        targetPos = GameControl.Player.transform.position;
                        NewPosition(targetPos, MaxSpeed);
                        break;
                    case MoveType.Random:
                        targetPos = new Vector3(Random.Range(-6f, 6f), Random.Range(-6f, 6f), 0);
                        NewPosition(targetPos, MaxSpeed);
                        break;
                    // Stationary lands here: the rock does not move, but it still waits and
                    // attacks below.
                    default:
                        //no behavior
                        break;
                }


                // The wait is AttackInterval ±0.5 s, so an interval of 2 gives 1.5 to 2.5 s. Time
                // stops counting while GameplayPause is set, so a pause delays the attack instead
                // of skipping it.
                float Lifespan = AttackInterval + Random.Range(-0.5f, 0.5f);
                while (Lifespan > 0)
                {
                    if (!GameControl.Instance.GameplayPause)
                    {
                        Lifespan -= Time.deltaTime;
                    }
                    yield return new WaitForFixedUpdate();
                }

                StopMove();

                GetComponent<Animator>().SetTrigger("Attacking"); //animation plays attack behavior
            }
            // This wait also runs while the AI is off, so the loop just idles until AIEnabled
            // returns; it never exits and ends only when the object is destroyed.
            yield return new WaitForSeconds(Random.Range(0f, 1f));
        }
    }

    void ChipAway()
    {
        Decal spawnDecal = Instantiate(GameControl.Instance.RockChipDecal, transform);
        spawnDecal.transform.parent = GameControl.Instance.DecalPool;
    }

    void ChonkAway()
    {
        // The bound is redrawn from 2 to 4 on every iteration and compared with <=, so iterations
        // 0 to 2 always run and 3 to 5 decals spawn.
        for (int i = 0; i <= Random.Range(2, 5); i++)
        {
            Decal spawnDecal = Instantiate(GameControl.Instance.LargeRockDecal, transform);
            spawnDecal.transform.parent = GameControl.Instance.DecalPool;
        }
    }

    void MakeSmoke(int _amount)
    {
        for(int i = 0; i < _amount; i++)
        {
            Decal smokeDecal = Instantiate(GameControl.Instance.SmokePoofDecal, transform);
            smokeDecal.transform.parent = GameControl.Instance.DecalPool;
            // The local position under DecalPool comes from the decal's world position plus ±0.5
            // horizontal and ±0.1 vertical jitter.
            smokeDecal.transform.localPosition = smokeDecal.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.1f, 0.1f), 0);
        }
    }

    public void EnableRock(int _i)
    {
        // Any nonzero argument enables; zero clears the AI flag and disables every BoxCollider2D
        // on this object.
        AIEnabled = (_i != 0);
        foreach (BoxCollider2D f in transform.GetComponents<BoxCollider2D>())
        {
            f.enabled = (_i != 0);
        }
    }

    public void DestroyRock()
    {
        // Removing the object also ends the ChasePlayer coroutine.
        Destroy(gameObject);
    }

    public void PlayAttackSound()
    {
        if (AttackSound) { _AC.Instance.PlaySound(AttackSound); }
    }
    public void PlaySpawnSound()
    {
        if (SpawnSound) { _AC.Instance.PlaySound(SpawnSound); }
    }
}
