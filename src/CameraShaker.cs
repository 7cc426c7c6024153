/*
 * Shakes and tilts the camera from a static trauma level that decays each frame, and fades the
 * alpha of a child LowHealth sprite that TakeDamage raises. The static members let other code call
 * without a reference, but Start must have run before TakeDamage.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    static float Trauma;
    static SpriteRenderer LowHealth;

    void Start()
    {
        LowHealth = transform.Find("LowHealth").GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Clamping keeps stacked AddTrauma calls within 0 to 1.
        Trauma = Mathf.Clamp01(Trauma);

        if(Trauma > 0)
        {
            // Squaring and cubing mute light hits: trauma 0.5 scales the offset by 0.25 and the
            // tilt by 0.125.
            float shake = Mathf.Pow(Trauma, 2f);
            float rotate = Mathf.Pow(Trauma, 3f);

            float x = 1f * shake * (Mathf.PerlinNoise(Time.time * 30, 0) * 2 - 1);
            float y = 1f * shake * (Mathf.PerlinNoise(0, Time.time * 30) * 2 - 1);
            float z = 10f * rotate * (Mathf.PerlinNoise(Time.time * 30, 20) * 2 - 1);
            
            transform.position = new Vector3(x, y, -70f);
            transform.rotation = Quaternion.Euler(0f, 0f, z);

            // At 0.05 per frame, full trauma dies out in 20 frames.
            Trauma -= 0.05f;
        }

        if(LowHealth.color.a > 0)
        {
            LowHealth.color -= new Color(0f, 0f, 0f, 0.02f);
        }
    }

    public static void AddTrauma(float _trauma)
    {
        Trauma += _trauma;
    }

    public static void TakeDamage(float _damage)
    {
        LowHealth.color += new Color(0f, 0f, 0f, _damage);
    }
}
