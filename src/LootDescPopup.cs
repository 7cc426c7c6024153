/*
 * Description text that drifts down 0.02 units and loses 0.05 alpha each frame, so it lasts about
 * 20 frames before destroying itself.
 */
using UnityEngine;

public class LootDescPopup : MonoBehaviour
{
    private TextMesh LootText;

    public void Awake()
    {   LootText = GetComponent<TextMesh>();    }

    public void SetText(string _text)
    {   LootText.text = _text;  }

    public void Update()
    {
        if (LootText.color.a > 0)
        {
            transform.Translate(Vector3.down * 0.02f);
            LootText.color = new Color(1, 1, 1, LootText.color.a - 0.05f);
        }
        else
        {   Destroy(gameObject);    }
    }
}
