/*
 * Tints the attached sprite black for 0 and white for 1; any other value leaves the colour
 * unchanged.
 */
using UnityEngine;

public class AxeIcon : MonoBehaviour
{
    public void SetSprite(int _sprite)
    {
        switch(_sprite)
        {
            case 0:
                GetComponent<SpriteRenderer>().color = Color.black;
                break;
            case 1:
                GetComponent<SpriteRenderer>().color = Color.white;
                break;
        }
    }
}
