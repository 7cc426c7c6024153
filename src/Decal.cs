/*
 * Debris sprite with a random sprite and spin that slides toward a random nearby point during its
 * first half second. It fades over five seconds once Lifespan passes and destroys itself 5.5
 * seconds after Lifespan.
 */
using UnityEngine;

public class Decal : MonoBehaviour
{
    public Sprite[] DecalSprites;
    public float SpreadDistance = 0.5f;
    public float Lifespan;
    public bool AddMotion;
    float MoreMotion;

    SpriteRenderer rend;
    Color rendColor;

    Vector3 targPos;

    float Lifetimer;

    void Start()
    {
        rend = GetComponent<SpriteRenderer>();
        rend.sprite = DecalSprites[Random.Range(0, DecalSprites.Length)];
        if (AddMotion)
        {
            MoreMotion = Random.Range(1f, 2.5f);
            transform.localScale = Vector3.one * (MoreMotion / 4f);
        }

        // The +5 z pushes the decal behind objects at the spawn depth.
        targPos = transform.position + new Vector3(Random.Range(-SpreadDistance, SpreadDistance), Random.Range(-SpreadDistance, SpreadDistance), 5f);
        transform.eulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));

        rendColor = Color.white;
    }

    void Update()
    {
        if (Lifetimer < 0.5f)
        {
            // The lerp factor Lifetimer * 2 reaches 1 at half a second.
            transform.position = Vector3.Lerp(transform.position, targPos, Lifetimer * 2f);
        }

        if (Lifetimer > Lifespan)
        {
            // At Lifespan + 2.5 seconds, alpha is 0.5.
            rendColor.a = ((Lifespan + 5f) - Lifetimer) / 5f;
            rend.color = rendColor;
        }

        if (Lifetimer > Lifespan + 5.5f)
        {
            Destroy(gameObject);
        }

        if (MoreMotion > 0)
        {
            transform.localScale = Vector3.one * (MoreMotion / 4f);
            transform.Rotate(Vector3.up * MoreMotion);
            // Dropping 0.07 per frame, a start of 2.5 lasts about 36 frames.
            MoreMotion -= 0.07f;
            if(MoreMotion <= 0)
            {
                // When the spin ends, the timeline jumps five seconds ahead.
                Lifetimer += 5f;
            }
        }

        Lifetimer += Time.deltaTime;
    }
}
