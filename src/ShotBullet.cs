/*
 * Flies a bullet along its forward axis each frame while it swells, and destroys it once it has
 * flown past Fly_Distance or hit a target. On a trigger hit it asks a TestVisualCheck first and
 * falls back to an AbsorbView, and removes itself when that target's GotHit returns true.
 */
using UnityEngine;

public class ShotBullet : MonoBehaviour
{

    public float Bullet_Speed = 5;
    public float Fly_Distance = 5;
    private float Total_Fly_Distance = 0;
    private float New_Scale = 1;

	void Update ()
    {
        // The check runs before moving, so the bullet lives one frame past the limit; at speed 5
        // and distance 5 it lasts about a second and grows to a scale near 11, since scale rises
        // by 10 per second from 1.
        if(Total_Fly_Distance > Fly_Distance)
        {
            Destroy(gameObject);
            return;
        }


        Vector3 fly_amount = transform.forward * Time.deltaTime * Bullet_Speed;
        Total_Fly_Distance += fly_amount.magnitude;
        transform.Translate(fly_amount, Space.World);
        New_Scale += Time.deltaTime * 10;
        transform.localScale = new Vector3(New_Scale, New_Scale, New_Scale);
	}

    void OnTriggerEnter(Collider other)
    {
        bool msg_send = false;
        // Objects with neither component are ignored, so the bullet passes through them.
        TestVisualCheck check_view = other.GetComponent<TestVisualCheck>();
        if (check_view == null)
        {
            AbsorbView check_absorb = other.GetComponent<AbsorbView>();
            if (check_absorb == null)
            {
                return;
            }

            msg_send = check_absorb.GotHit();
            if(msg_send)
            {
                Destroy(gameObject);
            }

            return;
        }

        msg_send = check_view.GotHit();
        if (msg_send)
        {
            Destroy(gameObject);
        }
    }
}
