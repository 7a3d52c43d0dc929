using UnityEngine;
using System.Collections.Generic;

public class RandomizeMaterial : MonoBehaviour
{
	public Material[] Materials;

	public MeshRenderer[] Render_Targets;
	public SkinnedMeshRenderer[] Skinned_Render_Targets;

	// Use this for initialization
	void Start ()
	{
		// Each renderer takes a material not yet used; once all are used, the pool is refilled.
		List<int> material_pool = new List<int>();

		foreach (MeshRenderer r in Render_Targets)
		{
			if (material_pool.Count == 0)
				for (int i = 0; i < Materials.Length; i++)
					material_pool.Add(i);
			int index = Random.Range(0, material_pool.Count);
			r.material = Materials[material_pool[index]];

			material_pool.RemoveAt(index);
		}


		material_pool = new List<int>();

		foreach (SkinnedMeshRenderer r in Skinned_Render_Targets)
		{
			if (material_pool.Count == 0)
				for (int i = 0; i < Materials.Length; i++)
					material_pool.Add(i);
			int index = Random.Range(0, material_pool.Count);
			r.material = Materials[material_pool[index]];

			material_pool.RemoveAt(index);
		}
	}
}
