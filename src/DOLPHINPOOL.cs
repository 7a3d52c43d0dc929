/*
 * Hands out student objects built from one prefab, each placed under its desk, and remembers every
 * one so ReleaseDolphinPrefabs can destroy them together.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOLPHINPOOL : MonoBehaviour
{
    public GameObject Dolphin_Student_Prefab;

    List<DolphinStudent> Handed_Out_Dolphins = new List<DolphinStudent>();

    public DolphinStudent GetDolphinPrefab(DolphinStudentUniqueness dolphin_student_uniqueness)
    {
        // Parenting to the desk lets the desk's transform carry the student.
        GameObject dolphin = Instantiate(Dolphin_Student_Prefab, dolphin_student_uniqueness.transform);

        // NAMED AS THE DESK SO GameLevel CAN FIND THE PLAYER
        dolphin.name = dolphin_student_uniqueness.name;
        // The offset is local to the desk and the rotation is reset, so the student faces the way
        // its desk does.
        dolphin.transform.localPosition = dolphin_student_uniqueness.Position_Offset;
        dolphin.transform.localRotation = Quaternion.identity;

        DolphinStudent dolphin_student = dolphin.GetComponent<DolphinStudent>();
        dolphin_student.m_DolphinStudentUniqueness = dolphin_student_uniqueness;

        // Every object handed out is tracked until the next release.
        Handed_Out_Dolphins.Add(dolphin_student);

        return dolphin_student;
    }

    public void ReleaseDolphinPrefabs()
    {
        foreach (DolphinStudent dolphin_student in Handed_Out_Dolphins)
        {
            // MAY ALREADY BE GONE WITH ITS DESK
            if (dolphin_student != null)
            {
                Destroy(dolphin_student.gameObject);
            }
        }

        // A fresh list drops every reference once all have been released.
        Handed_Out_Dolphins = new List<DolphinStudent>();
    }
}
