/*
 * At start, shows or hides each EraserTarget in the scene from the current level's saved hit
 * flags, indexed by the target's id_number.
 */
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
        Hit_Eraser_Targets = LINKER.m._METADATA.GetLevelHitObjects(LINKER.m._CAMPAIGN.GetCurrentLevelAndSet(LINKER.m.Current_Level_Index));

        foreach (EraserTarget eraser in Eraser_Targets)
        {
            eraser.SetVisibility(Hit_Eraser_Targets[eraser.id_number]);
        }
    }
}
