/*
 * Shows a heart container as empty, half or full by swapping its SpriteRenderer's sprite; HealthUI
 * sets one sprite per container.
 */
using UnityEngine;

public class Heart : MonoBehaviour
{
    public Sprite HeartFull;
    public Sprite HeartHalf;
    public Sprite HeartEmpty;

    public void SetSprite(int _sprite)
    {
        // Codes outside 0 to 2 leave the sprite unchanged.
        switch (_sprite)
        {
            case 0:
                GetComponent<SpriteRenderer>().sprite = HeartEmpty;
                break;
            case 1:
                GetComponent<SpriteRenderer>().sprite = HeartHalf;
                break;
            case 2:
                GetComponent<SpriteRenderer>().sprite = HeartFull;
                break;
        }
    }
}
