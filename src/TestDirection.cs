/*
 * Each frame computes the signed angle in the ground plane from the object's facing to the
 * direction toward the world origin, maps it to 0..1 and logs it, and draws both directions as
 * gizmos.
 */
using UnityEngine;

public class TestDirection : MonoBehaviour {

	public Vector3 Me_Forward;
	public Vector3 Him_Me;

	void Update () {

		Vector3 Center = Vector3.zero;
		Center.y = 0;

		Vector3 Me_Pos = transform.position;
		Me_Pos.y = 0;

		Me_Forward = transform.forward;
		Me_Forward.y = 0;

		Him_Me = (Center - Me_Pos).normalized;


		float angle = Vector3.Angle (Me_Forward, Him_Me);

		if (Vector3.Cross (Me_Forward, Him_Me).y < 0) {
			angle = -angle;
		}

		// -180..180 degrees becomes 0..1, so facing the origin gives 0.5 and facing directly away
		// gives 0 or 1 depending on the side.
		angle = angle / (360.0f);
		angle += 0.5f;

		Debug.Log (angle);




	}

	void OnDrawGizmos(){

		Gizmos.color = Color.red;

		Gizmos.DrawLine (transform.position, transform.position + Me_Forward);

		Gizmos.color = Color.blue;

		Gizmos.DrawLine (transform.position, transform.position + Him_Me);

	}

}
