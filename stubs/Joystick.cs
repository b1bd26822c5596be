// Stand-in for the engine's mobile on-screen joystick asset: the host sets position as the touch on it would.
using UnityEngine;

public class Joystick : MonoBehaviour {
	public Vector2 position;	//-1 to 1 on each axis
}
