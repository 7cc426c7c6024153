/*
 * Shows a cash amount held in cents as dollars, so 1234 displays as $12.34.
 */
using UnityEngine;

public class CashUI : MonoBehaviour
{
    public static CashUI Instance;
    public LootDescPopup LootDesc;
    TextMesh Cash;

    void Awake()
    {
        Instance = this;
        Cash = GetComponent<TextMesh>();
    }

    public void UpdateCash(int _cash)
    {
        Cash.text = "$" + (_cash / 100f).ToString("0.00");
    }
}
