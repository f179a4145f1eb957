/*
 * Before each cull, makes the camera's projection oblique so its near plane is the plane through
 * the plane transform's position, with a world-down normal, expressed in camera space.
 * CalculateObliqueMatrix rewrites the matrix.
 */
using UnityEngine;
[System.Serializable]
public class ObliqueNear : MonoBehaviour {
	public Transform plane;
	 public virtual Matrix4x4 CalculateObliqueMatrix(Matrix4x4 projection, Vector4 clipPlane) 
	{
	    Vector4 q = projection.inverse * new Vector4(
	            Mathf.Sign(clipPlane.x),
	            Mathf.Sign(clipPlane.y),
	            1.0f,
	            1.0f
	        );
	    // Scaling makes the plane's dot product with q equal to 2.
	    Vector4 c = clipPlane * (2.0f / (Vector4.Dot (clipPlane, q)));
	    // third row = clip plane - fourth row
	
	    projection[2] = c.x - projection[3];
	    projection[6] = c.y - projection[7];
	    projection[10] = c.z - projection[11];
	    projection[14] = c.w - projection[15];
		
	    return projection;
	}

	public virtual void OnPreCull () 
	{
		Matrix4x4 projection = this.camera.projectionMatrix;
		Matrix4x4 worldToCamera = this.camera.worldToCameraMatrix;
		Vector3 localPosition = worldToCamera.MultiplyPoint(plane.position);
		// The normal is fixed to world down, so only the plane transform's position matters and
		// its rotation is ignored.
		Vector3 localNormal = worldToCamera.MultiplyVector(-Vector3.up);
		localNormal.Normalize();
		Vector4 clipPlane = localNormal;
		clipPlane.w = -Vector3.Dot(localNormal, localPosition);

// Use the same clip plane for oblique projection matrix
		this.camera.projectionMatrix = CalculateObliqueMatrix(projection, clipPlane);
	}
}
