/*
 * Floating warning text that rises one unit from the player's position at creation while fading
 * from white to clear over about one second, then destroys itself.
 */
using UnityEngine;

public class PlayerWarning : MonoBehaviour
{
    private float percentage;
    private TextMesh textDisplay;
    private Vector3 startPosition;
    private Vector3 endPosition;

    private void Awake()
    {
        textDisplay = GetComponent<TextMesh>();
        startPosition = GameControl.Player.transform.position;
        endPosition = startPosition + Vector3.up;
        transform.localPosition = Vector3.Lerp(startPosition, endPosition, 0);
    }

    private void Update()
    {
        // Destroy waits until the frame ends, so this Update still finishes its last step.
        if (percentage > 1)
        { Destroy(gameObject); }

        textDisplay.color = Color.Lerp(Color.white, Color.clear, percentage);
        transform.localPosition = Vector3.Lerp(startPosition, endPosition, percentage);
        percentage += Time.deltaTime;
    }

    public void SetText(string _text)
    {   textDisplay.text = _text;   }
}
