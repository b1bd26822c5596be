using UnityEngine;

public class AimAtTarget : MonoBehaviour {

	public Transform target;

	//Turn the turret to face its target
	private void Update()
	{
		if (target != null)
		{
			transform.LookAt(target);
		}
	}
}
