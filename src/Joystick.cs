using UnityEngine;

// The on-screen pad: its GUITexture's pixelInset, in screen points, is the area a finger works in.
[System.Serializable]
public class Joystick : MonoBehaviour
{
    public Vector2 position = Vector2.zero;
    public int tapCount = 0;

    // Update is called once per frame
    public virtual void Update()
    {
        Rect pad = guiTexture.pixelInset;
        position = Vector2.zero;
        tapCount = 0;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (pad.Contains(touch.position))
            {
                // Each axis runs from -1 to 1: the finger's offset from the centre over half the pad.
                position = new Vector2((touch.position.x - pad.x - pad.width / 2) / (pad.width / 2),
                    (touch.position.y - pad.y - pad.height / 2) / (pad.height / 2));
                tapCount = touch.tapCount;
            }
        }
    }
}
