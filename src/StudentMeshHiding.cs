/*
 * At Start, the skinned renderer is turned on when SKINNED_RENDERER is set, and otherwise the
 * plain mesh renderer is shown instead.
 */
using UnityEngine;
public class StudentMeshHiding : MonoBehaviour
{
	public bool SKINNED_RENDERER;
	public SkinnedMeshRenderer m_SkinnedMeshRenderer;
	public MeshRenderer m_MeshRenderer;

	public void Start()
	{
		if (SKINNED_RENDERER)
			m_SkinnedMeshRenderer.enabled = true;
		m_MeshRenderer.enabled = !SKINNED_RENDERER;
	}
}
