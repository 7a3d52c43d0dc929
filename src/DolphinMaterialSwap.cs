/*
 * On start, gives the skinned mesh one randomly chosen material from the configured array.
 */
using UnityEngine;

public class DolphinMaterialSwap : MonoBehaviour {

    public Material[] Dolphin_Materials;

    public SkinnedMeshRenderer m_Renderer;

    void Start()
    {
         m_Renderer.sharedMaterial = Dolphin_Materials[Random.Range(0, Dolphin_Materials.Length)];
    }

}
