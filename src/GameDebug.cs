/*
 * Static hook that replaces the text of this object's TextMesh; Start must run first.
 */
using UnityEngine;

public class GameDebug : MonoBehaviour
{
    public static TextMesh DebugText;

    void Start()
    {
        DebugText = GetComponent<TextMesh>();
    }
    public static void UpdateText(string _str)
    {
        DebugText.text = _str;
    }
}
