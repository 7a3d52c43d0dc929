using UnityEngine;

public class SetTrophyVisibility : MonoBehaviour
{
	EraserTarget[] Eraser_Targets;
	bool[] Hit_Eraser_Targets;

    void Awake()
    {
        Eraser_Targets = FindObjectsOfType<EraserTarget>();
    }

    void Start()
    {
        foreach (EraserTarget eraser in Eraser_Targets)
        {
            int value = eraser.id_number;
        }
    }
}
