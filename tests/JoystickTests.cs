/*
 * Checks that a joystick on a GUI texture pad turns a touch into a position scaled across the pad
 * and copies its tap count, then zeroes both when no touch remains.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JoystickTests
{
    [Fact]
    public void FingerOnThePadSetsPositionAndTapCountAndNoFingerZeroesThem()
    {
        Engine.Reset();
        GameObject pad = new GameObject("Pad");
        pad.AddComponent<GUITexture>().pixelInset = new Rect(100, 50, 200, 100);
        Joystick joystick = pad.AddComponent<Joystick>();
        Input.touches.Add(new Touch { position = new Vector2(250, 75), tapCount = 2 });
        Engine.Frame();
        // The 200 by 100 inset starts at 100,50, so x 250 maps to 0.5 and y 75 maps to -0.5.
        Assert.Equal(0.5f, joystick.position.x, 3);
        Assert.Equal(-0.5f, joystick.position.y, 3);
        Assert.Equal(2, joystick.tapCount);

        Input.touches.Clear();
        Engine.Frame();
        Assert.Equal(0f, joystick.position.x);
        Assert.Equal(0f, joystick.position.y);
        Assert.Equal(0, joystick.tapCount);
    }
}
