/*
 * While MOVING, sweeps the object back and forth about its up axis. Each frame it also casts a ray
 * from the object toward each Target_Directions entry and sets the matching LineRenderer to end at
 * the hit point or, with no hit, well past the target. Move_Left_Angle and Move_Right_Angle hold
 * the sweep state: whichever is non-zero counts the degrees turned in that direction.
 */
using UnityEngine;

public class LazerPointer : MonoBehaviour
{
    public bool MOVING;
    public LineRenderer[] m_LineRenderers;

    public Transform[] Target_Directions;

    public float Move_Left_Angle, Move_Right_Angle;

    RaycastHit hit;
    Ray ray;
    int layer_mask;

    Vector3 Target_Position, Transform_Position;
    public float Move_Speed = 1;
    public float Max_Angle = 30;
    float Max_View_Distance = 500;

    void Awake()
    {
        // Raycasts skip layers 2 and 13.
        layer_mask = ~((1 << 2) | (1 << 13));
    }

    void Update()
    {
        if (!MOVING) { return; }

        float move_val = Time.deltaTime * Move_Speed;
        if (Move_Left_Angle!=0)
        {
            Move_Left_Angle += move_val;
            transform.Rotate(Vector3.up, move_val);
            // At Max_Angle the counter resets and the other counter gets a tiny non-zero value,
            // which flips the direction; when both are zero the pointer doesn't sweep.
            if (Move_Left_Angle >= Max_Angle)
            {
                Move_Left_Angle = 0;
                Move_Right_Angle += .0001f;
            }
        }
        else if (Move_Right_Angle != 0)
        {
            Move_Right_Angle += move_val;
            transform.Rotate(Vector3.up, -move_val);
            if (Move_Right_Angle >= Max_Angle)
            {
                Move_Right_Angle = 0;
                Move_Left_Angle += .0001f;
            }
        }

        // Target_Directions needs at least as many entries as m_LineRenderers, since both use the
        // same index.
        for(int i=0; i<m_LineRenderers.Length; i++)
        {
            hit = new RaycastHit();
            Target_Position = Target_Directions[i].position;
            Transform_Position = transform.position;
            ray = new Ray(Transform_Position, Target_Position - Transform_Position);
            if(Physics.Raycast(ray,out hit, Max_View_Distance, layer_mask))
            {
                m_LineRenderers[i].SetPositions(new Vector3[] { Transform_Position, hit.point });
            }
            else
            {
                // With no hit, the line runs ten times the distance to the target.
                m_LineRenderers[i].SetPositions(new Vector3[] { Transform_Position, Transform_Position + (Target_Position - Transform_Position)*10 });
            }
        }

    }
}
