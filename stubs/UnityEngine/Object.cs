// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's null rule
// (a destroyed object compares equal to null), Destroy at the end of the frame, Instantiate
// (clones a GameObject with its children and components: every instance field that is not
// [NonSerialized], readonly or a delegate is copied, arrays, lists and [Serializable] objects into new ones; references into the original
// hierarchy point at the clone's counterparts) and FindObjectOfType over live, active objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public HideFlags hideFlags { get; set; }

        internal bool destroyed;

        public override string ToString() { return name ?? GetType().Name; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && this == null); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj == null) return;
            // DestroyImmediate on a Transform removes its whole GameObject at once in this stub.
            // Unity instead refuses to destroy a Transform component and logs an error.
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Transform t) t.gameObject.DestroyNow();
            else if (obj is Component c) c.DestroyNow();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return Live(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return Live(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type) { return Live(type).ToArray(); }

        private static IEnumerable<Object> Live(Type type)
        {
            foreach (var go in EngineLoop.Objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) yield return c;
            }
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var clone = Clone(original, parent);
            var t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            var src = (original as GameObject)?.transform ?? (original as Component)?.transform;
            if (t != null && src != null && worldPositionStays) { t.position = src.position; t.rotation = src.rotation; }
            return (T)clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = Clone(original, parent);
            var t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return (T)clone;
        }

        private static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>();
            var copy = go.CloneTree(map);
            copy.name = go.name + "(Clone)";
            var fields = new List<KeyValuePair<Component, Component>>();
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) fields.Add(new KeyValuePair<Component, Component>(c, (Component)pair.Value));
            foreach (var pair in fields) CopyFields(pair.Key, pair.Value, map, typeof(Component));
            if (parent != null) copy.transform.SetParentInternal(parent, false);
            else { copy.transform.position = go.transform.position; copy.transform.rotation = go.transform.rotation; }
            EngineLoop.Appear(copy);
            if (parent != null) parent.gameObject.Send("OnTransformChildrenChanged", null);
            return map[original];
        }

        private static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>(), typeof(Object));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type stop)
        {
            for (var type = from.GetType(); type != null && type != stop && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(Behaviour) || type == typeof(MonoBehaviour)) continue;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field passes this filter unless it is [NonSerialized],
                    // readonly or a delegate, so private fields are copied too. Unity's
                    // Instantiate copies only the fields its serializer keeps, which are public
                    // fields and [SerializeField] ones, and leaves other private fields at their
                    // defaults.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var c) ? c : value;
            if (value is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value != null && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly != typeof(object).Assembly && !(value is Delegate))
            {
                var copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map, typeof(object));
                return copy;
            }
            return value;
        }
    }
}
