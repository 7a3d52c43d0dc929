/*
 * On trigger, rotates about Spin_Axis through How_Many_Spins full turns at Spin_Speed degrees per
 * second; for example, 3 spins at 500 take about 2.2 seconds.
 */
using UnityEngine;

public class SpinTarget : RespawnEraserTriggers
{
	public Vector3 Spin_Axis = Vector3.up;
    public float How_Many_Spins = 3;
    public float Spin_Speed = 500;
	float Total_Spins =0;

    void Awake()
    {
        Total_Spins = 0;
    }

    public override bool Trigger()
    {
        if (TRIGGERED) { return false; }
        TRIGGERED = true;
        Total_Spins = How_Many_Spins * 360;
        return true;
    }

    void Update()
    {
        if (Total_Spins > 0)
        {
            // Min keeps the last step from overshooting the remaining angle.
            float spin_amount = Mathf.Min(Total_Spins, Time.deltaTime * Spin_Speed);
            transform.Rotate(Spin_Axis, spin_amount);
            Total_Spins -= spin_amount;
        }
    }
}
