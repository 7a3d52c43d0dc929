/*
 * Forwards selection and hit calls from a child object to its EraserTarget, which
 * EraserTarget.Awake assigns, and returns false when none is set. Start hides this object's own
 * mesh.
 */
using UnityEngine;

public class EraserSubTarget : MonoBehaviour
{
	public EraserTarget eraser_target;

	public void Start()
	{
		MeshRenderer mesh_renderer = gameObject.GetComponent<MeshRenderer>();

		if( mesh_renderer != null )
			mesh_renderer.enabled = false;

	}

	public bool EraserSubTarget_Selected()
	{
		if( eraser_target != null )
		{
			return eraser_target.EraserTarget_Selected();
		}

		return false;
	}

	public bool EraserSubTarget_Unselected()
	{
		if( eraser_target != null )
		{
			return eraser_target.EraserTarget_Unselected();
		}

		return false;
	}

	public bool GotHit( Vector3 source )
	{
		if( eraser_target != null )
		{
			return eraser_target.GotHit( source );
		}

		return false;
	}
}
