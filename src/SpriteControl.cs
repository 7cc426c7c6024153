/*
 * Moves a sprite object toward a target point, lets it coast on a pushed velocity, shakes it from
 * a trauma value, and runs flash and destruction effects. Awake starts one MovePosition coroutine
 * that runs once per physics step for the object's life. NewPosition, StopMove, ChangeVelocity,
 * StopVelocity and AddTrauma only set fields that this loop reads on its next tick. With a
 * BoxCollider2D, movement goes through Controller2D with the layer mask; without one, the
 * transform is lerped directly. FlashColor and Destruct drive the material's _FlashAmount and
 * _Color properties, and Destruct calls the overridable DropLoot before destroying the object.
 */
using System.Collections;

using UnityEngine;

public class SpriteControl : MonoBehaviour
{
    /// <summary>
    /// Layer mask with only bit 11 set (value 2048), handed to Controller2D.
    /// </summary>
    private readonly int WallLayer=(1<<11);
    private Vector3 targetPosition;
    private Vector3 currentPosition;
    /// <summary>
    /// Displacement applied on the last shaken tick; it is subtracted before the next offset is
    /// added, so repeated shaking does not drift the object.
    /// </summary>
    private Vector3 shakeOffset;
    private bool isMoving;
    private float MoveSpeed;
    /// <summary>
    /// Shake strength, clamped to 0..1 each tick and reduced by 0.02 per shaken tick, so a value of
    /// 1 fades out over 50 physics steps.
    /// </summary>
    private float trauma;
    public Vector2 Velocity { get;private set; }
    private Controller2D Controller2D;

    [Header("Sprite Values")]
    public float Acceleration;
    public float MaxSpeed;

    private Color startColor;

    public SpriteRenderer MainSprite;
    public bool immobile;
    public bool lowPriority;

    private void Awake()
    {
        if (!MainSprite)
        {
            MainSprite=GetComponent<SpriteRenderer>();
        }

        if (GetComponent<BoxCollider2D>())
        {
            // Only objects with a BoxCollider2D get a Controller2D; the others fall back to the
            // lerp branch in MovePosition.
            Controller2D = new Controller2D(GetComponent<BoxCollider2D>(), WallLayer);
        }

        if (immobile)
        {
            // A mass of 10000 makes physics contacts barely move the object; immobile also turns
            // off shaking in MovePosition.
            GetComponent<Rigidbody2D>().mass=10000;
        }

        StartCoroutine("MovePosition");
        targetPosition = transform.position;

        // The starting tint is kept so FlashColor can blend from it and restore it.
        startColor = MainSprite.material.GetColor("_Color");
    }

    public void NewPosition(Vector3 _target, float _speed)
    {
        targetPosition = _target;
        MoveSpeed = _speed;
        isMoving = true;
    }

    /// <summary>
    /// Setting the target to the current position makes the distance test in MovePosition fail, so
    /// isMoving is cleared on the next tick.
    /// </summary>
    public void StopMove()
    {
        targetPosition = transform.position;
    }

    public void AddTrauma(float _trauma)
    {
        trauma = _trauma;   
    }

    IEnumerator MovePosition()
    {
        float movePercentage=0;
        while(true)
        {
            // Arrival means within 0.1 units; arriving, or having no move order, clears isMoving,
            // which lets the coasting branch below run.
            if(isMoving && Vector3.Distance(targetPosition, transform.position) > 0.1f)
            {
                if (!GameControl.Instance.GameplayPause)
                {
                    if (Controller2D != null)
                    {
                        // The direction is normalized, so MoveSpeed is the step size passed to
                        // Controller2D; Velocity is zeroed afterwards so the coasting branch does
                        // not push again.
                        Velocity = (targetPosition - transform.position).normalized*MoveSpeed;
                        Controller2D.objectMove(transform, Velocity); CheckFlipSprite();
                        Velocity = Vector2.zero;
                    }
                    else
                    {
                        // The lerp fraction grows by Time.deltaTime/2 each tick, so the object
                        // covers a larger share of the remaining distance on every step.
                        transform.position=Vector3.Lerp(transform.position, targetPosition, movePercentage);
                        movePercentage+=Time.deltaTime/2f;
                    }
                }
            }
            else
            {
                isMoving=false;
            }

            if(!isMoving && Velocity!=Vector2.zero)
            {
                Controller2D.objectMove(transform, Velocity); CheckFlipSprite();

                // Halving each tick takes a velocity of 1 to 0.5, 0.25 and so on; after seven
                // ticks it is below 0.01 and is snapped to zero.
                Velocity = Vector2.Lerp(Velocity, Vector2.zero, 0.5f);
                if(Velocity.magnitude<0.01f)
                {
                    Velocity=Vector2.zero;
                }
            }

            trauma=Mathf.Clamp01(trauma);
            if(trauma>0 && !immobile)
            {
                currentPosition=transform.position-shakeOffset;
                // The offset scales with trauma squared and the tilt with trauma cubed, so trauma
                // 0.5 gives at most 0.075 units and about 5.6 degrees.
                float traumaSquare=Mathf.Pow(trauma, 2);
                float traumaCube=Mathf.Pow(trauma, 3);
                // Noise mapped from 0..1 to -1..1 and sampled at 30x time gives a fast jitter
                // around the position without the last tick's offset.
                float xOffset=0.3f*traumaSquare*(Mathf.PerlinNoise(Time.time*30, 0)*2-1); 
                float yOffset=0.3f*traumaSquare*(Mathf.PerlinNoise(0, Time.time*30)*2-1);  
                float zAngle=45*traumaCube*(Mathf.PerlinNoise(Time.time*30, 20)*2-1);  
                shakeOffset=new Vector3(xOffset, yOffset, 0);
                transform.position=currentPosition+shakeOffset;
                transform.rotation=Quaternion.Euler(0, 0, zAngle);

                trauma-=0.02f;
            }

            // Z follows y/10, plus 5 for lowPriority objects, to order depth by height; y=3 gives
            // z=0.3, or 5.3 when lowPriority is set.
            transform.position=new Vector3(transform.position.x, transform.position.y, transform.position.y/10f+(lowPriority?5:0));
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Fades _FlashAmount from 1 toward 0 in steps of 0.2 per physics tick; a non-white col also
    /// tints _Color back from col to startColor, and the last two lines reset both properties
    /// exactly.
    /// </summary>
    IEnumerator FlashColor(Color col)
    {
        float colorAmount=1;
    
        while(colorAmount>0)
        {
            colorAmount-=0.2f;
            MainSprite.material.SetFloat("_FlashAmount", colorAmount);
            if(col!=Color.white)
            {
                MainSprite.material.SetColor("_Color", Color.Lerp(startColor,col, colorAmount));
            }
            yield return new WaitForFixedUpdate();
        }
        MainSprite.material.SetFloat("_FlashAmount", 0);
        MainSprite.material.SetColor("_Color", startColor);
    }

    IEnumerator Destruct()
    {
        SetCollider(false);
        // The colliders are turned off first; the white amount rises by 0.15 per tick and passes 1
        // after seven ticks.
        float whiteAmount=0;
        while(whiteAmount<1)
        {
            whiteAmount+=0.15f;
            MainSprite.material.SetFloat("_FlashAmount", whiteAmount);
            yield return new WaitForFixedUpdate();
        }
    
        DropLoot();
        Destroy(gameObject);
    }

    public void ChangeVelocity(Vector2 _velocity)
    {
        Velocity+=_velocity;
    }

    public void StopVelocity()
    {
        Velocity=Vector2.zero;
    }

    public void SetCollider(bool _collider)
    {
        // Each collider type is looked up separately because GetComponent returns only the first
        // match, and a circle or polygon collider also matches Collider2D.
        if(transform.GetComponent<Collider2D>())
        {
            transform.GetComponent<Collider2D>().enabled=_collider;
        }

        if(transform.GetComponent<CircleCollider2D>())
        {
            transform.GetComponent<CircleCollider2D>().enabled=_collider;
        }

        if(transform.GetComponent<PolygonCollider2D>())
        {
            transform.GetComponent<PolygonCollider2D>().enabled=_collider;
        }
    }

    /// <summary>
    /// Empty hook that Destruct calls just before the object is destroyed, for subclasses to
    /// override.
    /// </summary>
    public virtual void DropLoot()
    {
        
    }

    private void CheckFlipSprite()
    {
        // Mathf.Sign returns 1 for zero, so a zero x velocity turns the sprite to face positive
        // scale.
        if(Mathf.Sign(Velocity.x)!=Mathf.Sign(MainSprite.transform.localScale.x))
        {
            MainSprite.transform.localScale=new Vector3(-MainSprite.transform.localScale.x, MainSprite.transform.localScale.y, MainSprite.transform.localScale.z);
        }
    }
}
