/*
 * Keeps the camera at the x and z offset from target that it had at start, easing toward it each
 * frame and leaving height untouched.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    // Fields
    private float offSetX;
    private float offSetY;
    public Transform target;
    private float offSetZ;

    // Methods
    public virtual void Start() {
        // Offsets are captured once, so the scene's initial placement sets the follow distance;
        // target must be assigned before Start runs.
        this.offSetX = this.transform.position.x - this.target.position.x;
        this.offSetY = this.transform.position.y - this.target.position.y;
        this.offSetZ = this.transform.position.z - this.target.position.z;
    }

    public virtual void Update() {
        // With t = deltaTime * 3.5, at 60 fps each frame closes about 3.5/60 ≈ 6% of the remaining
        // gap, which gives an eased follow.
        float newX = Mathf.Lerp(this.transform.position.x, this.target.position.x + this.offSetX, Time.deltaTime * 3.5f);
        // Transform.position returns a copy, so the copy is edited and then written back.
        Vector3 position = this.transform.position;
        position.x = newX;
        this.transform.position = position;
        float newZ = Mathf.Lerp(this.transform.position.z, this.target.position.z + this.offSetZ, Time.deltaTime * 3.5f);
        Vector3 position1 = this.transform.position;
        position1.z = newZ;
        this.transform.position = position1;
    }
}
