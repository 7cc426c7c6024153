/*
 * A purchasable shop entry whose flags tell Shop.ActivateButton which upgrade to apply; that
 * method then calls ChangeCost, Disable or Enable to update the button. Cost is shown as
 * hundredths of a dollar, so 250 reads "$2.50", and a cost of 0 or less reads "FREE!".
 */
using UnityEngine;

public class ShopButton : MonoBehaviour
{
    public string Desc;
    public int Cost;
    public bool btnDisabled { get; private set; }

    public bool StartDisabled;
    public bool AddHeart;
    public bool AddTime;
    public bool AddAxe;
    public bool ReduceSpread;
    public bool ReduceROF;
    public bool Multishot;
    public bool PickupRadius;
    public bool AddGunDamage;
    public bool AddAxeDamage;
    public bool ShopGun;
    public bool ShopGunDamage;
    public bool DropFruit;
    public bool ShopOverdrive;
    public bool LaserSight;
    public bool Tip;
    public bool ExitShop;

    public void Start()
    {
        transform.Find("ButtonBG").GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
        UpdateText(Desc + " " + ((Cost > 0) ? "$" + ((float)Cost / 100).ToString("0.00") : "FREE!"));
        // StartDisabled blocks purchases and grays the button but leaves its collider on, unlike
        // Disable.
        if (StartDisabled)
        {
            btnDisabled = true;
            transform.Find("ButtonBG").GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.gray);
            UpdateText("Need shop gun");
        }
    }

    public void Disable()
    {
        // Disable also turns off the collider; Enable restores it along with the price text.
        GetComponent<BoxCollider2D>().enabled = false;
        btnDisabled = true;
        transform.Find("ButtonBG").GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.gray);
        UpdateText("Sold out! :(");
    }
    public void Enable()
    {
        GetComponent<BoxCollider2D>().enabled = true;
        btnDisabled = false;
        transform.Find("ButtonBG").GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
        UpdateText(Desc + " " + ((Cost > 0) ? "$" + ((float)Cost / 100).ToString("0.00") : "FREE!"));
    }
    public void ChangeCost(int _cost)
    {
        // Adds to the current cost instead of replacing it, so ChangeCost(Cost) doubles the price.
        Cost += _cost;
        UpdateText(Desc + " " + ((Cost > 0) ? "$" + ((float)Cost / 100).ToString("0.00") : "FREE!"));
    }

    void UpdateText(string _text)
    {
        GetComponent<TextMesh>().text = _text;
    }
}
