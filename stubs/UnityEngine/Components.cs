// Stand-in for the Unity engine's built-in components (not Unity): animation, sound, the overlap
// spheres that stand for physics, rigidbody, camera and GUI texture, as the game's scripts call them.
using System;
using System.Collections.Generic;
using SN = System.Numerics;

namespace UnityEngine
{
    public class Animation : Component
    {
        public string clip;
        float started;
        public void Play(string name) { clip = name; started = Time.time; }
        public void CrossFade(string name) => Play(name);
        // The current clip counts as playing for one second after it started.
        public bool IsPlaying(string name) => clip == name && Time.time - started < 1;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound " + clip?.name);
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    // Every collider is a sphere of its radius around its object's position.
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class CharacterController : Collider
    {
        public void SimpleMove(Vector3 speed) => transform.position += speed * Time.deltaTime;
    }

    public class Collision
    {
        public Transform transform;
    }

    public enum RigidbodyConstraints { None, FreezeRotation }

    // Takes forces and torques without moving.
    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public void AddForce(float x, float y, float z) { }
        public void AddRelativeForce(Vector3 force) { }
        public void AddTorque(float x, float y, float z) { }
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
    }

    public class Camera : Behaviour
    {
        Matrix4x4? projection;

        // 60 degree perspective for the screen, near 0.3, far 1000, depth from -1 to 1.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float f = 1 / MathF.Tan(MathF.PI / 6), near = 0.3f, far = 1000;
                return projection ?? new Matrix4x4(SN.Matrix4x4.Transpose(new SN.Matrix4x4(
                    f * Screen.height / Screen.width, 0, 0, 0, 0, f, 0, 0,
                    0, 0, (far + near) / (near - far), 2 * far * near / (near - far), 0, 0, -1, 0)));
            }
            set => projection = value;
        }

        // From the transform, looking down -z.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                SN.Matrix4x4.Invert(SN.Matrix4x4.CreateFromQuaternion(transform.rotation.N) * SN.Matrix4x4.CreateTranslation(transform.position.N), out SN.Matrix4x4 view);
                return new Matrix4x4(view * SN.Matrix4x4.CreateScale(1, 1, -1));
            }
        }
    }
}
