/*
 * Editor-created asset that holds one weapon's settings for other code to read; it has no
 * behaviour of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Gun", menuName = "Gun")]
public class Gun : ScriptableObject
{
    public string GunName;
    public string Description;
    public Shot Shot;
    public AudioClip FireSound;
    public int Damage;
    public float FireRate;
    public float ShotSpread;
    public int MultiShot;
    public bool Automatic;
}
