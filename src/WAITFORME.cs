/*
 * Holds a public ready flag that starts false for others to set.
 */
using UnityEngine;

// LAZY WAY OF SAYING I AM AWAKE

public class WAITFORME : MonoBehaviour {

	public bool I_AM_READY = false;
}
