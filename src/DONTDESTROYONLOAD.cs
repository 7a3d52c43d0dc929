/*
 * Keeps its object alive across scene loads from Awake onward.
 */
using UnityEngine;

// LAZY WAY TO DO BELOW

public class DONTDESTROYONLOAD : MonoBehaviour 
{

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
