/*
 * Unity component whose Awake is empty, so it does nothing.
 */
using UnityEngine;

public class CameraConnectToInput : MonoBehaviour
{
	void Awake()
	{
	}
}
