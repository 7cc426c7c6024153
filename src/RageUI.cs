using UnityEngine;
using System.Collections;

public class RageUI : MonoBehaviour
{
    public static RageUI Instance;
    public static bool SpawnBoss;

    private Transform RageBar;
    private SpriteRenderer RageText;
    private bool RageFlash;
    public float Rage { get; private set; }
    /// <summary>
    /// The bar fills as Rage approaches MaxRage; passing it triggers the boss warning.
    /// </summary>
    private float MaxRage = 1.5f;

    private void Awake()
    {
        Instance = this;
        SpawnBoss = false;
        RageText = transform.Find("RageSprite").GetComponent<SpriteRenderer>();
        RageBar = transform.Find("RageBar").transform;
        RageBar.localScale = new Vector2(0, 0.3f);
        Rage = 0;

        //shrink rage when not paused
        StartCoroutine("RageHeartbeat");
    }

    public void AddRage(float _value)
    {   Rage += _value; }

    //called when a boss has been killed
    public void ChillOut()
    {
        RageText.color = Color.white;
        //reset to a sixth of max rage
        Rage = (MaxRage / 6);
        //increase stages per boss kill
        MaxRage += .75f;
    }

    //check for rage boost return
    public int RageTier() { return (int)Mathf.Floor(Rage); }

    //draw rage UI based on ratio of current rage to max rage
    private void UpdateBar()
    {   RageBar.localScale = new Vector2((Rage / MaxRage) * 3, .3f);    }

    /// <summary>
    /// Every 0.25 s while unpaused, rage drops by 0.01, about 0.04 per second.
    /// </summary>
    private IEnumerator RageHeartbeat()
    {
        while (true)
        {
            if (!GameControl.Instance.GameplayPause)
            {
                // Checked before the clamp, so AddRage must push rage past MaxRage between ticks;
                // the text flashes each tick while it stays above.
                if (Rage > MaxRage)
                {
                    RageText.color = RageText.color == Color.white ? Color.red : Color.white;
                    // SpawnBoss stays set until reset elsewhere, so the warning shows once per
                    // rage peak.
                    if (!SpawnBoss)
                    {
                        SpawnBoss = true;
                        GameControl.Instance.CreatePlayerWarning("Boss incoming!");
                    }
                }
                Rage = Mathf.Clamp(Rage - 0.01f, 0, MaxRage);
                UpdateBar();
            }
            yield return new WaitForSeconds(0.25f);
        }
    }
}
