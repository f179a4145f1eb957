/*
 * Each frame copies the target's position onto this object, and its forward direction too when
 * faceForward is set. Start caches this object's transform, so Start must run before Update.
 */
using UnityEngine;
[System.Serializable]
public class FollowTransform : MonoBehaviour {

	public Transform targetTransform;
	public bool faceForward = false;

	private Transform thisTransform;

    public FollowTransform()
{
}

    // Use this for initialization
    public virtual void Start()
    {
        thisTransform = transform;
    }
	
    // Update is called once per frame
    public virtual void Update()
    {
        thisTransform.position = targetTransform.position;

        if (faceForward)
        {
            thisTransform.forward = targetTransform.forward;
        }
	}
}
