// Stand-in for Unity's object copying (Object.Instantiate) and for the deserialization that fills a
// scene's serialized fields. Instantiate copies a whole hierarchy: components are made with their
// constructors (field initialisers run), then serialized fields (public or [SerializeField], not static,
// not readonly, not [NonSerialized]) are copied; references to objects inside the copied hierarchy point
// at the copies; lists, arrays and [Serializable] classes are copied as new containers/instances.
// FillBlanks: after a scene build, null serialized fields of engine-object types in the game's
// components get blank objects (inactive, root level, named "owner.field"), null lists/arrays get
// empty ones. Textures, clips, text assets held by scene and prefab fields are marked as assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if ((object)original == null || original.m_destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject srcRoot = original as GameObject ?? ((Component)original).m_go;
            if (srcRoot.Root.m_asset) MarkAssets(srcRoot);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copyRoot = CloneTree(srcRoot, map);
            copyRoot.name = srcRoot.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, (Component)pair.Value, map);
            if (parent != null)
            {
                Vector3 p = copyRoot.m_transform.localPosition, s = copyRoot.m_transform.localScale, e = copyRoot.m_transform.localEulerAngles;
                Engine.Reparent(copyRoot.m_transform, parent);
                if (worldPositionStays)
                {
                    copyRoot.m_transform.position = p;
                    Vector3 ps = parent.lossyScale;
                    copyRoot.m_transform.localScale = new Vector3(ps.x != 0 ? s.x / ps.x : s.x, ps.y != 0 ? s.y / ps.y : s.y, ps.z != 0 ? s.z / ps.z : s.z);
                    copyRoot.m_transform.eulerAngles = e;
                }
            }
            Engine.Refresh(copyRoot);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name);
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.m_transform] = dst.m_transform;
            dst.m_transform.localPosition = src.m_transform.localPosition;
            dst.m_transform.localScale = src.m_transform.localScale;
            dst.m_transform.localEulerAngles = src.m_transform.localEulerAngles;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_go = dst;
                dst.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.m_transform.m_children)
            {
                GameObject childCopy = CloneTree(child.m_go, map);
                Engine.Reparent(childCopy.m_transform, dst.m_transform);
            }
            return dst;
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        /// <summary>Serialized fields of a component type, from the most derived type down to Behaviour.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType(), typeof(Component)))
                if (TryCopy(f.FieldType, f.GetValue(src), map, 0, out object v)) f.SetValue(dst, v);
        }

        static bool IsSystemType(Type t) => t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));

        static bool TryCopy(Type declared, object value, Dictionary<object, object> map, int depth, out object result)
        {
            result = null;
            if (value == null) return typeof(Object).IsAssignableFrom(declared);
            if (value is Object o)
            {
                result = map.TryGetValue(o, out object mapped) ? mapped : o;
                return true;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || vt == typeof(string) || vt == typeof(decimal))
            {
                result = value;
                return true;
            }
            if (depth > 8) return false;
            if (vt.IsArray)
            {
                Type et = vt.GetElementType();
                var src = (Array)value;
                Array copy = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                    if (TryCopy(et, src.GetValue(i), map, depth + 1, out object ev)) copy.SetValue(ev, i);
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                    copy.Add(TryCopy(et, item, map, depth + 1, out object ev) ? ev : (et.IsValueType ? Activator.CreateInstance(et) : null));
                result = copy;
                return true;
            }
            if (vt.IsValueType)
            {
                if (vt.Namespace == "UnityEngine" || (vt.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(vt)))
                {
                    result = value;
                    return true;
                }
                return false;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(vt) && !typeof(Delegate).IsAssignableFrom(vt))
            {
                object copy;
                // The copy takes the value's runtime type, so a subclass instance is copied as
                // that subclass with all its fields. Unity's serializer builds the field's
                // declared type instead and drops the subclass data.
                try { copy = Activator.CreateInstance(vt, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(vt); }
                foreach (FieldInfo f in SerializedFields(vt, typeof(object)))
                    if (TryCopy(f.FieldType, f.GetValue(value), map, depth + 1, out object fv)) f.SetValue(copy, fv);
                result = copy;
                return true;
            }
            return false;
        }

        // ---- blanks for a new scene ----

        /// <summary>Textures, clips, text assets... held by serialized fields of the objects under root become assets.</summary>
        internal static void MarkAssets(GameObject root)
        {
            foreach (GameObject go in Engine.Tree(root))
                foreach (Component c in go.m_components)
                    foreach (FieldInfo f in SerializedFields(c.GetType(), typeof(Component)))
                    {
                        object v = f.GetValue(c);
                        if (v is Object o) MarkAsset(o);
                        else if (v is IList list && !(v is string))
                            foreach (object item in list)
                                if (item is Object io) MarkAsset(io);
                    }
        }

        static void MarkAsset(Object o)
        {
            if (!(o is GameObject) && !(o is Component)) o.m_isAsset = true;
        }

        internal static void FillBlanks(List<GameObject> roots)
        {
            foreach (GameObject root in roots) MarkAssets(root);
            var level = new List<Component>();
            foreach (GameObject root in roots)
                foreach (GameObject go in Engine.Tree(root))
                    level.AddRange(go.m_components);
            // Components made as blanks are filled in the next round, for at most three rounds.
            // Scene components are filled at depth 0, their blank components at 1, and the blanks
            // those get at 2, so components made in that last round keep their null fields.
            for (int depth = 0; depth < 3 && level.Count > 0; depth++)
            {
                var next = new List<Component>();
                foreach (Component c in level)
                    if (c is MonoBehaviour && !c.m_destroyed) FillComponent(c, next);
                level = next;
            }
        }

        static void FillComponent(Component c, List<Component> made)
        {
            Assembly stubs = typeof(Object).Assembly;
            // The walk stops at the first base class from the engine's own assembly. Fields
            // declared by built-in classes such as AudioSource or Behaviour are never filled here.
            for (Type t = c.GetType(); t != null && t.Assembly != stubs; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    object blank = null;
                    if (typeof(Object).IsAssignableFrom(ft))
                        blank = MakeBlank(ft, c.m_go.name + "." + f.Name, made);
                    else if (ft.IsArray && ft.GetArrayRank() == 1)
                        blank = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        blank = Activator.CreateInstance(ft);
                    if (blank != null) f.SetValue(c, blank);
                }
        }

        static Object MakeBlank(Type type, string name, List<Component> made)
        {
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name);
                go.SetActive(false);
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform)) return go.m_transform;
                Component c = go.AddComponent(type);
                made.Add(c);
                return c;
            }
            if (type == typeof(Object)) return null;
            try
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                o.m_isAsset = true;
                return o;
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }
    }
}
