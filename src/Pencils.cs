/*
 * Moves a single visible pencil between four answer marker positions. Start clones the A marker as
 * the moving pencil and hides every marker, which then serve only as target positions. SetPencil
 * records the old target and the new one and restarts the timer, and Update lerps between them.
 */
using UnityEngine;

public class Pencils : MonoBehaviour
{
    public GameObject Pencil_A;
    public GameObject Pencil_B;
    public GameObject Pencil_C;
    public GameObject Pencil_D;

    [HideInInspector]
    public Transform Real_Pencil;


    [HideInInspector]
    public Transform Pencil_Location;
    [HideInInspector]
    public Transform Old_Pencil_Location;
    [HideInInspector]
    public float Time_To_Location;

    void Start() {
        Pencil_Location      = Pencil_A.transform;
        Old_Pencil_Location = Pencil_Location;
        Time_To_Location = 1f;

        Real_Pencil = Instantiate(Pencil_A).transform;
        Real_Pencil.parent = transform;
        Real_Pencil.localEulerAngles = Vector3.zero;

            Real_Pencil.gameObject.SetActive(false);
              Pencil_A.SetActive(false);
              Pencil_B.SetActive(false);
              Pencil_C.SetActive(false);
              Pencil_D.SetActive(false);
        
    }

    public void SetPencil(string selection)
    {

        // Calls made before Start has created the pencil are ignored.
        if (Real_Pencil == null)
        {
            return;
        }

        Time_To_Location = 0f;

        Old_Pencil_Location = Pencil_Location;

        Real_Pencil.gameObject.SetActive(true);

        switch (selection)
        {
            case "a" :
                  Pencil_Location = Pencil_A.transform;

                break;
            case "b" :
                  Pencil_Location = Pencil_B.transform;
                break;
            case "c" :
                  Pencil_Location = Pencil_C.transform;
                break;
            case "d" :
                  Pencil_Location = Pencil_D.transform;
                break;
            default :

                Real_Pencil.gameObject.SetActive(false);
                break;
        }
    }
    void Update()
    {
        if (Real_Pencil != null)
        {
                  // The lerp factor is four times the timer, which is capped at 0.25 s, so a move
                  // takes a quarter second: after 0.1 s the pencil is 40% of the way. Each move
                  // starts from the previous target, not from the pencil's current spot.
                  Real_Pencil.localPosition = Vector3.Lerp(Old_Pencil_Location.localPosition, Pencil_Location.localPosition, Time_To_Location * 4f);
            Time_To_Location = Mathf.Min(Time_To_Location + Time.deltaTime, 0.25f);
        }
    }
}
