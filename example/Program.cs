// The host's part: builds the scene, then reads commands, runs their frames on the stand-in engine
// and prints the screen after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameController game = Scene.Build();
        // The first frame gives every behaviour that Scene.Build made its Awake and Start, and
        // then an Update. So the first screen printed already shows time 0.02, one step of 1/60 s.
        Engine.Frame();
        Print(game);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Run(line)) Print(game);
            else Console.WriteLine("usage: click X Y (GUI point, from top left) | key K | touch X Y (screen point, from bottom left) | release | wait SECONDS");
        }
    }

    // Sets the input that the line gives for the next frame and runs its frames; false for a line
    // that is no command, which changes nothing.
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each word after the command is read as a number in the invariant culture, with a dot for
        // decimals, or becomes NaN when it is not one. So "click 10 x" holds a NaN and gives no
        // point.
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        bool point = n.Length == 2 && !n.Any(float.IsNaN);
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            case "click" when point: Input.click = new Vector2(n[0], n[1]); break;
            case "key" when words.Length == 2: Input.keys.Add(words[1]); break;
            case "touch" when point: Input.touches.Add(new Touch { position = new Vector2(n[0], n[1]), tapCount = 1 }); break;
            case "release" when words.Length == 1: Input.touches.Clear(); break;
            // Seconds become frames of 1/60 s, at least one: "wait 0.5" gives 30 frames, and "wait
            // 0" or "wait 0.001" gives 1. A negative or missing number falls through to the usage
            // line.
            case "wait" when n.Length == 1 && n[0] >= 0: frames = Math.Max(1, (int)Math.Round(n[0] * 60)); break;
            default: return false;
        }
        // Each accepted command runs its frames here. The engine clears the click and the keys
        // after the first of these frames, while touches stay held until release.
        for (int i = 0; i < frames; i++) Engine.Frame();
        return true;
    }

    static void Print(GameController game)
    {
        Console.WriteLine($"time {Time.time:0.00}  gameState {game.gameState}  lives {game.lives}");
        foreach (var d in GUI.drawn) Console.WriteLine($"  {d.kind} {d.style} \"{d.text}\" {d.rect}");
        // The hero is looked up by name on every print, and Find returns only live objects.
        PlayerControl hero = (PlayerControl)GameObject.Find("Player").GetComponent(typeof(PlayerControl));
        foreach (Joystick pad in new[] { hero.moveJoystick, hero.punchPad, hero.kickPad })
            Console.WriteLine($"  pad {pad.name} {pad.guiTexture.pixelInset}{(pad.active ? "" : " off")}");
        Transform p = hero.transform;
        // p.Find searches only the player's direct children, and the printed word shows that
        // child's active flag.
        Console.WriteLine($"  player {p.position} facing {p.forward} clip {hero.animation.clip} gun {(p.Find("______04").active ? "shown" : "hidden")}");
        foreach (GameObject o in Engine.Objects.Where(o => o.GetComponent(typeof(Camera)) != null))
            Console.WriteLine($"  camera {o.name} {o.transform.position}");
        Console.WriteLine($"  shadow {GameObject.Find("Shadow").transform.position}  spinner turned {GameObject.Find("Spinner").transform.eulerAngles}");
        // Instantiate names its copies with "(Clone)", so these are the spawned objects still live
        // at the end of the frame. The inactive prefabs are left out.
        foreach (GameObject o in Engine.Objects.Where(o => o.live && o.name.EndsWith("(Clone)")))
            Console.WriteLine($"  object {o.name} {o.transform.position}");
    }
}
