/*
 * Editor tool, triggered by ticking SUCK or SPIT when gizmos are drawn. SUCK removes each object
 * named 0SUBTARGET it finds, without searching inside one, and saves its parent name, scale and
 * position in three parallel lists. SPIT rebuilds those objects from ColliderPrefab under
 * transforms with the saved parent names and removes each entry it uses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeacherManageColliders : MonoBehaviour
{
    public bool SUCK = false;
    public bool SPIT = false;
    public GameObject ColliderPrefab;
    public List<Vector3> m_LocalScale;
    public List<Vector3> m_LocalPos;
    public List<string> m_Parents;

    void OnDrawGizmos()
    {
        if(SUCK)
        {
            SUCK = false;
            DoSuck(transform);

        }
        if(SPIT)
        {
            SPIT = false;
            DoSpit(transform);
        }
    }

    void DoSuck(Transform cur_t)
    {
        if(cur_t.name == "0SUBTARGET")
        {
            m_Parents.Add(cur_t.parent.name);
            // Reparenting to this root first makes the saved local scale and position relative to
            // the root rather than the old parent.
            cur_t.transform.parent = transform;
            m_LocalScale.Add(cur_t.localScale);
            m_LocalPos.Add(cur_t.localPosition);
            DestroyImmediate(cur_t.gameObject);
        }
        else
        {
            // Children are copied to an array first because DestroyImmediate removes them from the
            // hierarchy being walked.
            foreach(Transform sub_transform in cur_t.Cast<Transform>().ToArray())
            {
                DoSuck(sub_transform);
            }
        }
    }

    void DoSpit(Transform cur_t)
    {
        foreach (Transform sub_transform in cur_t)
        {
            DoSpit(sub_transform);
        }
        
        // Entries match by parent name only, so with duplicate names they go to the first
        // same-named transform reached in this children-first walk.
        int index = m_Parents.IndexOf(cur_t.name);
        
        while( index >=0)
        {
            GameObject sub_target = Instantiate(ColliderPrefab);
            sub_target.name = "0SUBTARGET";
            sub_target.transform.parent = transform;
            sub_target.transform.localScale = m_LocalScale[index];
            sub_target.transform.localPosition = m_LocalPos[index];
            sub_target.transform.localEulerAngles = Vector3.zero;
            // Values are applied under the root and the object is then reparented, which keeps
            // that world placement; rotation is not saved and comes back as the root's.
            sub_target.transform.parent = cur_t;

            m_LocalScale.RemoveAt(index);
            m_LocalPos.RemoveAt(index);
            m_Parents.RemoveAt(index);
            index = m_Parents.IndexOf(cur_t.name);

        }
        
    }
}
