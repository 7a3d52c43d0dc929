/*
 * Rotates the object by SpinVector in Euler degrees every frame, in its local space, so the spin
 * rate follows the frame rate.
 */
using UnityEngine;

namespace Renneren {
    public class SimpleSpin : MonoBehaviour {
	
	    public Vector3 SpinVector;

	    // Use this for initialization
	    void Start () {
	
	    }
	
	    // Update is called once per frame
	    void Update () {
		    transform.Rotate(SpinVector);
	    }
    }
}
