using UnityEngine;

public class ReticuleTracking : MonoBehaviour
{
    //keep a hold of reticule sprite renderer to toggle if gamepad is in use
    private SpriteRenderer ReticuleSprite;

    //get ahold of the sprite renderer so we don't have to constantly get components each update
    private void Start()
    {   ReticuleSprite = GetComponent<SpriteRenderer>();    }

    //update reticule position based on MOUSE CURSOR
    private void Update()
    {
        // Hidden while a gamepad is active, since aiming then comes from the stick.
        ReticuleSprite.enabled = !_IN.GamepadActive;

        //convert mouse position to position, let unity handle confining the cursor to the screen
        //variables here and in for position contribute to lag between cursor and reticle, don't cache variables.
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        //adjust depth to above all other depths
        transform.position = new Vector3(
            transform.position.x,
            transform.position.y,
            -50);
    }
}
