// Stand-in for the Unity engine's objects (not Unity): GameObject, Component and Transform with
// parents and children, Instantiate and Destroy, as the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal virtual bool destroyed => false;
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        // Copies the original's whole hierarchy; the copy's root is active and named "Name(Clone)".
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = source.Copy(null);
            copy.name = source.name + "(Clone)";
            copy.active = true;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(original is GameObject ? copy : (Object)copy.GetComponent(original.GetType()));
        }

        /// <summary>
        /// Only a GameObject can be destroyed here, and it is dropped at the end of the frame.
        /// Unity's Destroy also takes a component and removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => ((GameObject)obj).isDestroyed = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool active = true;
        internal bool isDestroyed;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        internal override bool destroyed => isDestroyed || (transform.parent is Transform p && p.gameObject.destroyed);
        public bool live => !destroyed && active && (transform.parent == null || transform.parent.gameObject.live);

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.live && o.name == name);

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.components.Clear();
            foreach (Component c in components)
            {
                Component cc = c.Clone();
                cc.gameObject = copy;
                copy.components.Add(cc);
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parent = parent;
            parent?.children.Add(copy.transform);
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool destroyed => gameObject.destroyed;
        public string tag => gameObject.tag;
        public bool active { get => gameObject.active; set => gameObject.active = value; }
        public Transform transform => gameObject.transform;
        public Animation animation => (Animation)GetComponent(typeof(Animation));
        public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
        public Camera camera => (Camera)GetComponent(typeof(Camera));
        public GUITexture guiTexture => (GUITexture)GetComponent(typeof(GUITexture));
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        // Live objects only, this one and all below it.
        public Component[] GetComponentsInChildren(Type type) =>
            (gameObject.live ? new[] { GetComponent(type) } : new Component[0])
            .Concat(transform.children.SelectMany(c => c.GetComponentsInChildren(type))).Where(c => c != null).ToArray();

        /// <summary>
        /// This is a shallow copy, so a copied script's fields still point at what the original's
        /// did, even at objects inside the copied hierarchy. Unity's Instantiate points such
        /// references at the matching copies instead.
        /// </summary>
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component { }
    public class MonoBehaviour : Behaviour { }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; internal set; }
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// The local position and rotation are kept, so the world pose moves with the new parent.
        /// Unity's one-argument SetParent keeps the world pose instead.
        /// </summary>
        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p.children.Add(this);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value, Vector3.up); }
        public Vector3 TransformDirection(Vector3 v) => rotation * v;
        public void Translate(Vector3 v) => position += rotation * v;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 target)
        {
            // As Unity does, a target at this very point leaves the rotation as it is.
            if (Vector3.Distance(target, position) > 0) rotation = Quaternion.LookRotation(target - position, Vector3.up);
        }

        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
