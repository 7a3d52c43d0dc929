/*
 * Setup replaces the skeleton with a fresh copy of Skeleton_Prefab under this object. Trigger
 * gives each direct child of the copy a Rigidbody and a MeshCollider so it falls apart. Five
 * seconds later Update removes those components, leaving the pieces where they landed.
 */
using UnityEngine;

public class PhysicsCollapse : RespawnEraserTriggers
{
	public GameObject Skeleton_Prefab;
	public bool REMOVE=false;
    public GameObject Skeleton_Spawned;

    float Remove_Colliders_Timer;

    void Update()
    {
        // Clearing REMOVE makes the removal run once per trigger.
        if (REMOVE && Time.time > Remove_Colliders_Timer)
        {
            REMOVE = false;
            foreach (Transform child in Skeleton_Spawned.transform)
            {
                GameObject child_object = child.gameObject;
                Rigidbody rb = child_object.GetComponent<Rigidbody>();
                Destroy(rb);
                MeshCollider col = child_object.GetComponent<MeshCollider>();
                Destroy(col);
            }
        }
    }

    /// <summary>
    /// The old copy is destroyed first so each setup leaves one skeleton, reset to this object's
    /// position and rotation at unit scale.
    /// </summary>
    public override void Setup()
    {
        base.Setup();

        if (Skeleton_Spawned != null) { Destroy(Skeleton_Spawned); }
        Skeleton_Spawned = Instantiate(Skeleton_Prefab);
        Skeleton_Spawned.transform.parent = transform;
        Skeleton_Spawned.transform.localPosition = Vector3.zero;
        Skeleton_Spawned.transform.localEulerAngles = Vector3.zero;
        Skeleton_Spawned.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public override bool Trigger()
    {
        if (TRIGGERED) { return false; }
        TRIGGERED = true;

        // TRIGGERED is already set here, so with no skeleton nothing happens until Setup runs.
        if (Skeleton_Spawned == null) { return false; }
        REMOVE = true;
        Remove_Colliders_Timer = Time.time + 5f;
        foreach (Transform child in Skeleton_Spawned.transform)
        {
            GameObject child_object = child.gameObject;
            child_object.AddComponent<Rigidbody>();
            child_object.AddComponent<MeshCollider>();
        }
        return true;
    }
}
