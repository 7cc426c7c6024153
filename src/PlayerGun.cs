using UnityEngine;


//handles seperate but playerattached trakcing necessities 
public class PlayerGun : MonoBehaviour
{
    //track attached player values
    private Player TargPlayer;

    //track normalized direction to mouse
    private Vector3 NormDirection;

    private Transform GunSprite;

    //initialize parent player and parent properties
    private void Start()
    {
        TargPlayer = transform.parent.GetComponent<Player>();
        GunSprite = transform.Find("GunSprite");
    }

    //update normalized mouse and flip guns if we need to on y axis
    private void Update()
    {
        // Normalized so the gun offset below does not depend on how far the mouse is.
        NormDirection = TargPlayer.AimDirection.normalized;

        //depth sorting is set by y value, so using y twice on z-axis makes it work properly
        transform.localPosition = new Vector3(NormDirection.x / 1.5f, NormDirection.y / 2, NormDirection.y * 2);

        //aim gun sprite towards mouse with rotation amount derived from VectorToDegrees and NormDirection
        float GunRotationalDirection = -GameControl.Instance.VectorToDegrees(NormDirection) + 90;
        // Converts the angle from VectorToDegrees into a sprite rotation offset by 90.
        GunSprite.transform.rotation = Quaternion.Euler(0, 0, GunRotationalDirection);

        //flip gun sprite if it is aiming backward based on intuition
        if (GunRotationalDirection < -90) { GunSprite.transform.localScale = new Vector3(1, -1, 1); }
        else { GunSprite.transform.localScale = new Vector3(1, 1, 1); }
    }
}
