/*
 * Moves a thrown eraser along its starting forward direction, arcing under Gravity and tumbling at
 * random rates. Once its path length passes Fly_Distance, it is destroyed and an eraser is granted
 * back. Touching an EraserSubTarget that accepts the hit instead leaves a smoke puff and removes
 * it with no grant.
 */
using UnityEngine;

public class ShotEraser : MonoBehaviour
{
	public float Bullet_Speed = 5;
	public float Fly_Distance = 5;
	Vector3 main_direction = Vector3.zero;
	float Total_Fly_Distance = 0;

	public float Gravity = 50;
	float Vertical;

	float Random_Rotation_x, Random_Rotation_y, Random_Rotation_z;

    bool ABSORBED;

    public GameObject Smoke_Puff;

	void Start()
	{
		// Starts rising at 17 units per second, and gravity lowers that each frame to make the
		// arc.
		Vertical = 17;

		main_direction = transform.forward;

		// Each axis spins at 180 to 360 degrees per second.
		Random_Rotation_x = Random.Range(180f, 360f);
		Random_Rotation_y = Random.Range(180f, 360f);
		Random_Rotation_z = Random.Range(180f, 360f);
	}
	
	// Update is called once per frame
	void Update()
	{
        this.transform.parent = LINKER.m._HOLDER.Bullet_Holder;
		if(Total_Fly_Distance > Fly_Distance)
		{
            if(LINKER.m._GAMELEVEL!=null) { LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.SHOT_RECENTLY = false; }
			Destroy(gameObject);
            // The level's player gets the eraser back; otherwise the tutorial's manager does.
            if(LINKER.m._GAMELEVEL!=null)
            {
                LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.GrantEraser();
            }
            else if(Tutorial.m!=null) { Tutorial.m.Eraser_Manager.GrantEraser(); }
			return;
		}
		Vertical -= Gravity * Time.deltaTime;
		Vector3 add = (main_direction*Time.deltaTime*Bullet_Speed) + (new Vector3(0, Vertical, 0) * Time.deltaTime);

		// The distance sums the actual path, vertical motion included, rather than straight-line
		// displacement.
		Total_Fly_Distance += add.magnitude;
		transform.Translate(add, Space.World);

		transform.Rotate(new Vector3((Random_Rotation_x)*Time.deltaTime, (Random_Rotation_y)*Time.deltaTime, (Random_Rotation_z)*Time.deltaTime), Space.World);
    }

    void OnTriggerEnter(Collider other)
    {
        // ABSORBED stops a second overlap from counting once the eraser has been taken.
        if (ABSORBED) { return; }
        EraserSubTarget sub_target = other.GetComponent<EraserSubTarget>();
        if (sub_target == null) { return; }
        // Only a hit the sub target accepts absorbs the eraser; otherwise it flies on.
        ABSORBED = sub_target.GotHit(other.transform.position);
        if(ABSORBED)
        {
            Debug.LogError("INSTANTIATING PUFF");
            Instantiate(Smoke_Puff, transform.position, Quaternion.identity);
            if (LINKER.m._GAMELEVEL!=null) { LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.SHOT_RECENTLY = false; }
            else if(Tutorial.m!=null) { Tutorial.m.HIT_ERASER_TARGET = true; }
            Destroy(gameObject);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + main_direction * 10);
    }
}
