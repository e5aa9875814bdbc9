// Stand-in for the Unity engine: the base of all engine objects, written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static long s_nextId;

        internal readonly long Id = ++s_nextId;
        internal bool Destroyed;

        public string name { get; set; }

        /// <summary>Takes effect at the end of the frame: OnDestroy runs and the object then equals null.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null))
            {
                Engine.MarkForDestroy(obj);
            }
        }

        /// <summary>Clones a whole object with its children and components; the clone belongs to the scene.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject is cloned here: any other original leaves source null and Clone
            // fails, while Unity clones a component's whole object and returns the matching
            // component.
            GameObject source = original as GameObject;
            GameObject clone = Clone(source, null);
            if (clone.activeInHierarchy)
            {
                Engine.Wake(clone);
            }
            return clone as T;
        }

        private static GameObject Clone(GameObject source, Transform parent)
        {
            GameObject clone = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.ActiveSelf = source.activeSelf;
            Transform from = source.transform;
            Transform to = clone.transform;
            if (parent == null)
            {
                to.position = from.position;
                to.rotation = from.rotation;
            }
            else
            {
                to.SetParent(parent, false);
                to.localPosition = from.localPosition;
                to.localRotation = from.localRotation;
            }
            to.localScale = from.localScale;
            foreach (Component component in source.Components)
            {
                if (!(component is Transform))
                {
                    clone.Attach(CopySerialized(component));
                }
            }
            foreach (Transform child in from.Children.ToArray())
            {
                Clone(child.gameObject, to);
            }
            return clone;
        }

        /// <summary>A new component of the same type with the public and [SerializeField] fields copied, as Unity's serializer does.</summary>
        private static Component CopySerialized(Component source)
        {
            Component copy = (Component)Activator.CreateInstance(source.GetType());
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every public field is copied, even one marked NonSerialized or of a type
                    // Unity cannot serialize; Unity's serializer leaves those at their default.
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                    {
                        // References are copied as they stand, so a field naming an object inside
                        // the source hierarchy still names it; Unity remaps such references to the
                        // clones.
                        object value = field.GetValue(source);
                        if (value is Array array)
                        {
                            value = array.Clone();
                        }
                        else if (value is IList && value.GetType().IsGenericType)
                        {
                            value = Activator.CreateInstance(value.GetType(), value);
                        }
                        field.SetValue(copy, value);
                    }
                }
            }
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed;
            bool bNull = b is null || b.Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && Destroyed;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    /// <summary>Marks a private field that the scene sets in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
