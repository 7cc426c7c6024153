using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New Loot Pool", menuName = "Loot Pool")]
public class LootPool : ScriptableObject
{
    public LootPoolItem[] LootPoolItems;

    /// <summary>
    /// Weighted pick. Roll spans 0 to TotalWeight inclusive, and a roll of 0 always picks the first
    /// item. The pool must not be empty.
    /// </summary>
    public LootObject ReturnLootItem()
    {
        LootObject ItemToReturn = LootPoolItems[0].Loot;
        int TotalWeight = 0;

        //add up total weight of items in pool
        foreach(LootPoolItem i in LootPoolItems)
        {   TotalWeight += i.LootWeight;    }

        int Roll = Random.Range(0, TotalWeight + 1);

        foreach(LootPoolItem i in LootPoolItems)
        {
            ItemToReturn = i.Loot;
            Roll -= i.LootWeight;
            // The first item that brings Roll to zero or below wins; if no item does, the last
            // item is returned.
            if (Roll <= 0) { break; }
        }

        return ItemToReturn;
    }
}

[System.Serializable]
public class LootPoolItem
{
    public LootObject Loot;
    public int LootWeight;

    /// <summary>
    /// Weight defaults to 0, and an item with weight 0 only wins when the roll is already 0.
    /// </summary>
    public LootPoolItem(LootObject _loot, int _lootWeight = 0)
    {
        Loot = _loot;
        LootWeight = _lootWeight;
    }
}
