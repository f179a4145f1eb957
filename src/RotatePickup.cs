using UnityEngine;

[System.Serializable]
public class RotatePickup : MonoBehaviour
{

    public float speed = 60;

    // Use this for initialization
    public virtual void Start()
    {
        
    }
	
	// Update is called once per frame
    public virtual void Update()
    {
    // At 60 degrees per second about local up, it makes one turn every 6 s.
    transform.Rotate(Vector3.up * Time.deltaTime * speed);
    }
}
