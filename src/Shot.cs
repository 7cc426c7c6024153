/*
 * A projectile that, on each unpaused frame, casts a ray Speed long along Direction and then moves
 * either the full Speed or exactly to the hit point. On a hit it damages a Rock or notifies a
 * Player and spawns an optional smoke squib. It is destroyed at the start of the next Update,
 * first dropping an axe pickup when dropAxe is set.
 */
using UnityEngine;

public class Shot : MonoBehaviour
{
    public Vector3 Direction { get; private set; }
    int Damage;
    bool markedForDestruction;
    public LayerMask collisionMask;
    public Transform SmokeSquib;
    public bool dropAxe;
    [Range (-30f, 30f)]
    public float Spin;
    [Range(0.01f, 1.5f)]
    public float Speed;
    public Transform shotSprite;
    public bool EnemyShot;
    
    public void Update()
    {
        if (markedForDestruction)
        {
            if (dropAxe)
            {
                // The pickup is parented beside the shot, not under it, so it survives the Destroy
                // below.
                Loot spawnLoot = Instantiate(GameControl.Instance.Loot, transform.parent);
                spawnLoot.transform.position = transform.position;
                spawnLoot.SetLoot(GameControl.Instance.AxePickup);
                spawnLoot.Scatter(0.25f, 0.2f);
            }
            Destroy(gameObject);
        }

        if (Spin != 0 && shotSprite != null)
        {
            shotSprite.Rotate(0, 0, Spin);
        }
        if(!GameControl.Instance.GameplayPause)
        {
            // Movement is a fixed Speed per frame and is not scaled by frame time.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Direction, Speed, collisionMask);
            if (hit.collider && !markedForDestruction)
            {
                transform.Translate(Direction * hit.distance);
                markedForDestruction = true;
                if (hit.transform.GetComponent<Rock>())
                {
                    // Knockback is one tenth of the shot's direction.
                    hit.transform.GetComponent<Rock>().TakeDamage(Damage, Direction * 0.1f);
                    if (dropAxe) { CameraShaker.AddTrauma(0.3f); }
                }
                if (hit.transform.GetComponent<Player>())
                {
                    hit.transform.GetComponent<Player>().GetShot();
                }
                if (SmokeSquib)
                {
                    // The squib moves to the shot's parent so it is not destroyed along with the
                    // shot; it faces the hit normal with x mirrored and lasts 0.25 s.
                    Transform _smoke = Instantiate(SmokeSquib, transform);
                    _smoke.parent = transform.parent;
                    _smoke.eulerAngles = new Vector3(0, 0, GameControl.Instance.VectorToDegrees(new Vector2(-hit.normal.x, hit.normal.y)));
                    Destroy(_smoke.gameObject, 0.25f);
                }
            }
            else
            {
                transform.Translate(Direction * Speed);
            }
        }
        
    }

    public void SetDirection(Vector2 _direction)
    {
        Direction = _direction;
    }

    public void SetDamage(int _damage)
    {
        Damage = _damage;
    }
}
