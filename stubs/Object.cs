// Stand-in for Unity: Object, with Unity's null, Instantiate (serialized fields copied, inner references
// pointed at the copies), Destroy and the finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Transform parent) => Host.Wake(Clone(original, parent));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = Clone(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Host.Wake(copy);
        }

        public static void Destroy(Object obj) => Host.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => Host.kept.Add(target as GameObject ?? ((Component)target).gameObject);
        public static T FindAnyObjectByType<T>() where T : Object => Host.Running().OfType<T>().FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => FindAnyObjectByType<T>();

        static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(original, map);
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component component && component is not Transform)
                    CopyFields(component, pair.Value, map);
            copy.transform.Link(parent);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<object, object> map)
        {
            Transform source = original.transform;
            // The copy keeps the original's name; Unity names the root of a clone with a "(Clone)"
            // suffix.
            var copy = new GameObject(original.name, (Transform)Activator.CreateInstance(source.GetType())) { tag = original.tag, layer = original.layer };
            copy.active = original.active;
            copy.transform.localPosition = source.localPosition;
            copy.transform.localRotation = source.localRotation;
            copy.transform.localScale = source.localScale;
            map[original] = copy;
            map[source] = copy.transform;
            foreach (Component component in original.components.Where(c => c is not Transform))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.children)
                CloneTree(child.gameObject, map).transform.Link(copy.transform);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object) && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly && Serialized(field.FieldType))
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        /// <summary>
        /// Any struct counts here; Unity copies a struct field only for primitives, enums, its own
        /// types and structs marked [Serializable].
        /// </summary>
        static bool Serialized(Type type) => type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray
            || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                // A null field stays null here, while Unity's serializer fills a null field of a
                // [Serializable] class with a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out object copy) ? copy : o;
                case string: return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsValueType) return value;
            object clone = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
