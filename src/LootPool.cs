using UnityEngine;

[CreateAssetMenu(fileName = "New Loot Pool", menuName = "Loot Pool")]
public class LootPool : ScriptableObject
{
    public LootPoolItem[] LootPoolItems;

    /// <summary>
    /// Weighted pick. Roll spans 1 to TotalWeight inclusive, so each item wins by its weight's
    /// share. The pool must not be empty.
    /// </summary>
    public LootObject ReturnLootItem()
    {
        LootObject ItemToReturn = LootPoolItems[0].Loot;
        int TotalWeight = 0;

        //add up total weight of items in pool
        foreach(LootPoolItem i in LootPoolItems)
        {   TotalWeight += i.LootWeight;    }

        int Roll = Random.Range(1, TotalWeight + 1);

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
    /// Weight defaults to 0, and an item with weight 0 never wins while another has weight.
    /// </summary>
    public LootPoolItem(LootObject _loot, int _lootWeight = 0)
    {
        Loot = _loot;
        LootWeight = _lootWeight;
    }
}
