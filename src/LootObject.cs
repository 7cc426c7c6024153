/*
 * Inspector asset for one loot type, copied into Loot by SetLoot; Range only limits the Inspector
 * sliders for Heals and AddTime.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Loot", menuName = "Loot")]
public class LootObject : ScriptableObject
{
    public string Description;
    public Sprite objSprite;
    public int Value;
    public bool RefillAxe = false;
    public bool NoDespawn = false;
    public bool BounceAnim = false;
    [Range(0, 2)]
    public int Heals;
    [Range(0, 5)]
    public int AddTime;
}
