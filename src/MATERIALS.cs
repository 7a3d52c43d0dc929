using UnityEngine;

public class MATERIALS : MonoBehaviour
{
    // 4 FRAMES EACH, INDEXED BY LINKER.m.Frame_Index
    public Material[] WaitForTeacher;
    public Material[] AreYouSureYes;
    public Material[] AreYouSureNo;

    public Material No_Sheet;
}
