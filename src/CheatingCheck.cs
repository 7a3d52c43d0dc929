using UnityEngine;

//Shoot out laser when activated to check to see if player is cheating.
//Attached to teacher helmet.
public class CheatingCheck : MonoBehaviour {

	public float Time_Between_Shots = 0.1f;
	private float Shoot_Timer = 0;

	public GameObject Shoot_Bullet;

	// Update is called once per frame
	void Update () {
		if(LINKER.m._GAMELEVEL.HIDE_SPHERE == false){
			return;
		}

		if(Time.time > Shoot_Timer){
        	Shoot_Timer = Time.time + Time_Between_Shots;

            GameObject tempBullet =
                Instantiate(Shoot_Bullet, transform.position, Quaternion.identity);
            tempBullet.transform.forward = transform.forward;
            tempBullet.transform.parent = LINKER.m._HOLDER.Bullet_Holder;

            if(GameTesting.m != null){
	            MeshRenderer mesh_renderer = tempBullet.GetComponent<MeshRenderer>();
	            mesh_renderer.enabled = GameTesting.m.SHOW_BULLETS;

			}
		}
	}
}
