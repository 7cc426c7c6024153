/*
 * Drives one dropped loot item from spawn to pickup or despawn. SetLoot copies a LootObject's
 * values in. Start tilts the sprite and starts CheckDistance, which polls the player's range, and
 * LifeSpan, which flickers and then destroys the item. Collecting stops LifeSpan and runs Attract,
 * which flies the item to the player, applies its rewards and destroys it.
 */
using UnityEngine;

public class Loot : SpriteControl
{
    [Header("Loot Values")]
    private string Description;
    private Sprite objSprite;
    private int Value;
    private int Heals;
    private int AddTime;
    private bool RefillAxe;
    private bool BounceAnim;
    private bool NoDespawn;

    private bool collected = false;

    /// <summary>
    /// BounceAnim is read here, so SetLoot must be called before this object's first frame for the
    /// bounce to play.
    /// </summary>
    public void Start()
    {
        transform.Find("LootSprite").eulerAngles = new Vector3(0,0,Random.Range(0f, 360f));

        if (BounceAnim)
        {   GetComponent<Animator>().SetTrigger("Bounce");  }

        StartCoroutine("CheckDistance");

        StartCoroutine("LifeSpan");
    }

    public void SetLoot(LootObject _loot)
    {
        Description = _loot.Description;
        Value = _loot.Value;
        Heals = _loot.Heals;
        AddTime = _loot.AddTime;
        MainSprite.sprite = _loot.objSprite;
        RefillAxe = _loot.RefillAxe;
        NoDespawn = _loot.NoDespawn;
        BounceAnim = _loot.BounceAnim;
    }

    private System.Collections.IEnumerator CheckDistance()
    {
        while (true)
        {
            // Polled every 0.15 seconds; the loop breaks after one Collect, so Attract starts only
            // once from here.
            if (Vector3.Distance(transform.position, GameControl.Player.transform.position) < GameControl.Player.PickupRadius)
            {
                Collect(GameControl.Player.transform);
                break;
            }
            yield return new WaitForSeconds(0.15f);
        }
    }

    public void Collect(Transform _player)
    {   StopCoroutine("LifeSpan"); StartCoroutine("Attract", _player);    }

    public void Scatter(float _distance, float _time)
    {
        // Each axis shifts by up to plus or minus _distance, so a distance of 1 lands within a 2
        // by 2 square; z is kept.
        NewPosition(new Vector3(
            transform.position.x + Random.Range(-_distance, _distance),
            transform.position.y + Random.Range(-_distance, _distance),
            transform.position.z), _time);
    }

    private System.Collections.IEnumerator Attract(Transform _target)
    {
        MainSprite.enabled = true;
        Vector3 StartPoint = transform.position;
        float CollectSpeed = Random.Range(.4f, .6f);
        float CollectTime = 0;
        float Lerp = 0;
        // The curve bends through the midpoint of the start and target positions plus a random
        // offset of up to 2 units.
        Vector3 ArcPoint = (transform.position + _target.position) / 2 + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
        while (CollectTime < CollectSpeed)
        {
            Lerp = CollectTime / CollectSpeed;
            // The inner lerp moves from the start toward the arc point, and the outer lerp blends
            // that toward the target's current position by the same fraction; at 0.5 the item sits
            // halfway between the start-arc midpoint and the target.
            transform.position = Vector3.Lerp(Vector3.Lerp(StartPoint, ArcPoint, CollectTime / CollectSpeed), _target.position, Lerp);
            yield return new WaitForFixedUpdate();
            CollectTime += Time.fixedDeltaTime;
        }

        GameControl.Instance.AddCash(Value);
        LootDescPopup spawnDesc = Instantiate(CashUI.Instance.LootDesc, CashUI.Instance.transform);
        // Created under CashUI for its position, then moved into the pool; assigning parent keeps
        // the world position.
        spawnDesc.transform.parent = GameControl.Instance.LootDescPool;
        spawnDesc.SetText(Description);
        if (AddTime > 0)
        {
            GameControl.Instance.AddTime(AddTime);
            GameControl.Instance.CreatePlayerWarning("+" + AddTime + " second" + (AddTime == 1? "": "s"));
        }

        if (Heals > 0)
        {
            GameControl.Player.ChangeHealth(Heals);
            GameControl.Instance.CreatePlayerWarning("+" + Heals + " health");
        }

        if (RefillAxe)
        {   GameControl.Player.AddAxe();   }

        Destroy(gameObject);
    }

    private System.Collections.IEnumerator LifeSpan()
    {
        float LifeSpan = 0;
        while (true)
        {
            // Stopping by name takes effect at the next yield, while the counter is still 0, so
            // NoDespawn loot never flickers or despawns.
            if (NoDespawn) { StopCoroutine("LifeSpan"); }
            // After more than 5 unpaused seconds the sprite toggles 15 times at 0.1 seconds each,
            // about 1.5 seconds, and ends hidden before destruction.
            if (LifeSpan > 5)
            {
                //flicker loop 15x
                for(int i = 0; i < 15; i++)
                {
                    MainSprite.enabled = !MainSprite.enabled;
                    yield return new WaitForSeconds(.1f);
                }

                //self destruct
                Destroy(gameObject);
            }

            if (!GameControl.Instance.GameplayPause)
            {   LifeSpan += Time.deltaTime;  }

            yield return new WaitForFixedUpdate();
        }
    }
}
