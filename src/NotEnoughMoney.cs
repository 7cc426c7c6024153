/*
 * Shows a white message that fades out. FlashMessage resets it to opaque and lowers alpha by 0.03
 * each fixed step, about 34 steps to invisible.
 */
using System.Collections;
using UnityEngine;

public class NotEnoughMoney : MonoBehaviour
{
    private TextMesh DisplayText;
    public static NotEnoughMoney Instance;

    private void Start()
    {
        // Instance is set in Start, so callers must wait until this object has started.
        Instance = this;
        DisplayText = GetComponent<TextMesh>();
        DisplayText.color = new Color(1, 1, 1, 0);
    }

    public void FlashMessage()
    {
        StartCoroutine("DisplayMessage");
    }

    private IEnumerator DisplayMessage()
    {
        DisplayText.color = Color.white;

        while(DisplayText.color.a > 0)
        {
            DisplayText.color = new Color(1, 1, 1, DisplayText.color.a - 0.03f);
            yield return new WaitForFixedUpdate();
        }
    }
}
