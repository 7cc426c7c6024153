/*
 * Floating number that flies off on a random upward arc, falls back under per-frame gravity,
 * fades, and is destroyed half a second after spawning.
 */
using UnityEngine;

public class DamageNumber : MonoBehaviour
{
    Vector2 velocity;
    TextMesh textMesh;

    void Awake()
    {
        textMesh = GetComponent<TextMesh>();
        velocity = new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(0.15f, 0.25f));
        Destroy(gameObject, 0.5f);
    }

    void Update()
    {
        transform.Translate(velocity);
        velocity += Vector2.down * 0.02f;
        // Alpha drops 0.05 per frame, so the text is fully transparent after 20 frames.
        textMesh.color -= new Color(0f, 0f, 0f, 0.05f);
    }

    public void SetText(int _number)
    {
        textMesh.text = _number.ToString();
    }
}
