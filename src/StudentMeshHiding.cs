using UnityEngine;
public class StudentMeshHiding : MonoBehaviour
{
	public bool SKINNED_RENDERER;
	public SkinnedMeshRenderer m_SkinnedMeshRenderer;
	public MeshRenderer m_MeshRenderer;

	public void Start()
	{
		m_SkinnedMeshRenderer.enabled = true;
		m_MeshRenderer.enabled = false;
	}
}
