// Stand-in for Unity's UnityEngine.Object: only the members this project calls, plus the copy behind Instantiate (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        internal bool destroyed;
        private string objectName = "";
        private readonly int instanceId = ++nextInstanceId;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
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

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        internal Object ShallowCopy()
        {
            // MemberwiseClone also copies instanceId, so the copy keeps the original's hash code,
            // whereas Unity gives each instantiated object its own instance ID.
            Object copy = (Object)MemberwiseClone();
            return copy;
        }

        // INFO :: destruction

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Host.destroyQueue.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            // The flag is set on any game object, child or root, while Unity only honours
            // DontDestroyOnLoad for root objects and warns otherwise.
            if (!IsNull(go))
            {
                go.dontDestroyOnLoad = true;
            }
        }

        // INFO :: finding (live, active, non-template objects only)

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            // Only game objects in Host.objects and their components are searched, so an Object
            // copied by the plain branch of Instantiate is never found, unlike Unity, whose search
            // covers all loaded objects of the type.
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (go.destroyed || go.IsTemplate || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            T[] result = new T[found.Length];
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        // INFO :: instantiation

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, true, position, rotation);
        }
    }

    // Copies a hierarchy, then the serialized fields of its components, remapping references inside the copy.
    internal static class Cloner
    {
        private const int MaxDepth = 8;

        public static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            Component sourceComponent = original as Component;
            GameObject source = sourceComponent != null ? sourceComponent.gameObject : original as GameObject;
            if (source == null)
            {
                // Reference-type fields of this copy still point to the original's values, unlike
                // Unity, which copies a non-GameObject object's serialized data into the new
                // instance.
                Object plain = original.ShallowCopy();
                plain.name = original.name + "(Clone)";
                return plain;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyObject(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            // A template's copy is made active whatever the template's own flag says, unlike
            // Unity, where the clone of an inactive prefab is inactive too.
            if (source.IsTemplate)
            {
                copy.activeSelfField = true;
            }
            if (place)
            {
                copy.transform.localPosition = position;
                copy.transform.localRotation = rotation;
            }
            else
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }

            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                MonoBehaviour behaviour = pair.Value as MonoBehaviour;
                if (behaviour != null)
                {
                    Host.behaviours.Add(behaviour);
                }
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                MonoBehaviour behaviour = pair.Value as MonoBehaviour;
                if (behaviour != null)
                {
                    Host.RequestWake(behaviour);
                }
            }
            return sourceComponent != null ? (Object)map[sourceComponent] : copy;
        }

        private static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.activeSelfField = source.activeSelfField;
            Transform t = copy.transform;
            t.SetParentRaw(parent);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = t;

            foreach (Component component in source.components)
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                Component c = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(c);
                map[component] = c;
                pairs.Add(new KeyValuePair<Component, Component>(component, c));
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                CopyObject(child.gameObject, t, map, pairs);
            }
            return copy;
        }

        private static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            Behaviour sourceBehaviour = source as Behaviour;
            if (sourceBehaviour != null)
            {
                ((Behaviour)target).enabledField = sourceBehaviour.enabledField;
            }
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                CopyDeclaredFields(t, source, target, map, IsEngineType(t), 0);
            }
        }

        private static void CopyDeclaredFields(Type t, object source, object target, Dictionary<object, object> map, bool engine, int depth)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral)
                {
                    continue;
                }
                if (!engine)
                {
#pragma warning disable SYSLIB0050
                    if (field.IsInitOnly || field.IsNotSerialized)
#pragma warning restore SYSLIB0050
                    {
                        continue;
                    }
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (!IsSerializable(field.FieldType, true))
                    {
                        continue;
                    }
                }
                object value = field.GetValue(source);
                bool copied;
                object result = CopyValue(value, map, engine, depth, out copied);
                if (copied)
                {
                    field.SetValue(target, result);
                }
            }
        }

        private static bool IsSerializable(Type t, bool allowCollections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowCollections && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            }
            if (t.IsGenericType)
            {
                return allowCollections && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0], false);
            }
            if (t.IsAbstract || t.IsInterface || (t.Namespace != null && t.Namespace.StartsWith("System")))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<object, object> map, bool engine, int depth, out bool copied)
        {
            copied = true;
            // A null field stays null in the copy, unlike Unity's serializer, which fills a field
            // of a serializable class type with a new instance rather than leaving it null.
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string || value is Delegate || value is Type)
            {
                return value;
            }
            object existing;
            if (engine && map.TryGetValue(value, out existing))
            {
                return existing;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array newArray = (Array)array.Clone();
                if (engine)
                {
                    map[value] = newArray;
                }
                for (int i = 0; i < array.Length; i++)
                {
                    bool c;
                    object element = CopyValue(array.GetValue(i), map, engine, depth + 1, out c);
                    newArray.SetValue(c ? element : null, i);
                }
                return newArray;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                if (engine)
                {
                    map[value] = list;
                }
                foreach (object item in (IList)value)
                {
                    bool c;
                    object element = CopyValue(item, map, engine, depth + 1, out c);
                    list.Add(c ? element : null);
                }
                return list;
            }
            // A nested object reached at MaxDepth is left uncopied, so the target field keeps
            // whatever its constructor gave it, whereas Unity stops at its own serialization depth
            // limit.
            if (depth >= MaxDepth)
            {
                copied = false;
                return null;
            }
            bool innerEngine = IsEngineType(t);
            if (engine && value is IDictionary)
            {
                IDictionary dictionary = (IDictionary)Activator.CreateInstance(t);
                map[value] = dictionary;
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    bool ck, cv;
                    object key = CopyValue(entry.Key, map, true, depth + 1, out ck);
                    object item = CopyValue(entry.Value, map, true, depth + 1, out cv);
                    dictionary[ck ? key : entry.Key] = cv ? item : entry.Value;
                }
                return dictionary;
            }
            if (!engine && !innerEngine && !IsSerializable(t, false))
            {
                copied = false;
                return null;
            }
            if (t.IsGenericType || (t.Namespace != null && t.Namespace.StartsWith("System")))
            {
                // other collections of the engine's own parts are shared as they are
                return value;
            }
            object copy = !engine && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            if (engine)
            {
                map[value] = copy;
            }
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
            {
                CopyDeclaredFields(k, value, copy, map, engine || innerEngine, depth + 1);
            }
            return copy;
        }
    }
}
