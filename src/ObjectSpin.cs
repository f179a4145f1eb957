using UnityEngine;
[System.Serializable]
public class ObjectSpin : MonoBehaviour {
	
	/// <summary>
	/// These are degrees per second about each axis.
	/// </summary>
	public float DegreesX;
	public float DegreesY;
	public float DegreesZ;


    public ObjectSpin()
	{

	}

    // Use this for initialization
    public virtual void Start()
    {

        // This drops any editor rotation so the spin starts from identity.
        this.transform.localRotation = Quaternion.identity;

	
    }
	
    // Update is called once per frame
    public virtual void Update () {

        this.transform.Rotate(DegreesX * Time.deltaTime,DegreesY * Time.deltaTime,DegreesZ * Time.deltaTime);
	}
}
