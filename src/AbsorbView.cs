/*
 * Marks an object that stops bullets: GotHit always returns true, so ShotBullet destroys itself on
 * contact.
 */
using UnityEngine;

public class AbsorbView : MonoBehaviour
{
    public bool GotHit()
    {
        return true;
    }
}
