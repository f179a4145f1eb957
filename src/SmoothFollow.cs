/*
 * Places the camera distance units behind the target along a damped yaw, the target yaw plus
 * lookAtAngle, and at a damped height above it, then aims at the target. Running in LateUpdate
 * reads the target after that frame's movement.
 */
using UnityEngine;
 
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour {
	public Transform target;   
	public float distance = 2.75f;  
	public float height = 2.5f;   
	public float heightDamping = 2.0f; 
	public float rotationDamping;   
	public float lookAtAngle;  
 
	public virtual void LateUpdate () {
		// With no target the camera stays where it is.
		if (!target){
			return;
		}
		// Only yaw and height are damped, while horizontal position snaps each frame; when
		// rotationDamping is 0, LerpAngle returns the current yaw unchanged.
		float wantedRotationAngle = target.eulerAngles.y + lookAtAngle; float wantedHeight = target.position.y + height; float currentRotationAngle = transform.eulerAngles.y; float currentHeight = transform.position.y; currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime); currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime); Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0); transform.position = target.position; transform.position -= currentRotation * Vector3.forward * distance; Vector3 position = transform.position; position.y = currentHeight; transform.position = position; transform.LookAt(target);

	}
}
