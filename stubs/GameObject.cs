// Stand-in for the Unity engine: game objects, their components, tags, layers and activation, written for this project; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Cube
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        internal bool IsPrefab;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            Attach(new Transform());
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// The setter takes any string; Unity throws for a tag not defined in the tag manager.
        /// </summary>
        public string tag { get; set; }

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return ActiveSelf && !IsPrefab && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>A cube of 1 x 1 x 1 with a MeshRenderer and a BoxCollider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only a MeshRenderer and a BoxCollider are added, with no MeshFilter or cube mesh;
            // Unity's CreatePrimitive also adds a MeshFilter holding the cube mesh.
            GameObject cube = new GameObject(type.ToString());
            cube.AddComponent<MeshRenderer>();
            cube.AddComponent<BoxCollider>();
            return cube;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T));
            Attach(component);
            if (activeInHierarchy)
            {
                Engine.Wake(component);
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.Owner = this;
            Components.Add(component);
            if (!IsPrefab)
            {
                Engine.Register(component);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in Components)
            {
                if (component is T found && !component.Destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>Activating wakes the components that have not woken yet.</summary>
        public void SetActive(bool value)
        {
            ActiveSelf = value;
            if (activeInHierarchy)
            {
                Engine.Wake(this);
            }
        }
    }
}
