/*
 * Plain touch record holding a time and a 2D position, with no logic.
 */
using UnityEngine;

public class TouchData {

	public float time;
	public Vector2 position;
}
