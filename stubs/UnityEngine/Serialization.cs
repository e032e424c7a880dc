// Stand-in for Unity's serializer: default values of serialized fields and the deep copy done by Object.Instantiate.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static bool IsEngineType(Type t) => t.Assembly == EngineAssembly;

        // Serialized fields: public or [SerializeField], instance, not readonly/[NonSerialized], of a serializable
        // type. Fields declared by the engine's own types are all kept (their state), except [NonSerialized].
        internal static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly) continue;
                        if (IsEngineType(f.DeclaringType)) { list.Add(f); continue; }
                        if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                        if (CanSerialize(f.FieldType)) list.Add(f);
                    }
                return fieldCache[type] = list.ToArray();
            }
        }

        static bool IsSystem(Type t) => t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System");

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && !IsSystem(t);

        static bool CanSerialize(Type t, bool inner = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return IsEngineType(t) || (t.IsSerializable && !IsSystem(t));
            if (!inner && t.IsArray && t.GetArrayRank() == 1) return CanSerialize(t.GetElementType(), true);
            if (!inner && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0], true);
            return IsSerializableClass(t);
        }

        static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static void ApplyDefaults(Component c)
        {
            if (IsEngineType(c.GetType())) return;
            Fill(c, c, 0);
        }

        static void Fill(object target, Component owner, int depth)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (IsEngineType(f.DeclaringType)) continue;
                var v = f.GetValue(target);
                if (v != null && depth < 7 && IsSerializableClass(v.GetType())) Fill(v, owner, depth + 1);
                if (v is Object o ? !ReferenceEquals(o, null) : v != null) continue;
                var d = DefaultFor(f.FieldType, f.Name, owner, depth);
                if (d != null) f.SetValue(target, d);
            }
        }

        static object DefaultFor(Type t, string name, Component owner, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // A null AudioMixer field gets a fresh mixer named after the field, whereas Unity
            // leaves an unassigned reference null.
            if (t == typeof(AudioMixer)) return new AudioMixer { name = name };
            // An unassigned GameObject field gets a new hidden child of the owner named after the
            // field, whereas Unity leaves the reference null.
            if (t == typeof(GameObject)) return Placeholder(owner.go, name, null);
            // Unassigned engine component fields likewise get a hidden placeholder child carrying
            // that component, with Concrete choosing a concrete type for abstract ones such as
            // Collider2D; Unity leaves these null.
            if (typeof(Component).IsAssignableFrom(t) && IsEngineType(t))
            {
                var concrete = Concrete(t);
                return concrete == null ? null : Placeholder(owner.go, name, concrete);
            }
            if (IsSerializableClass(t) && depth < 7)
            {
                var inst = NewInstance(t);
                Fill(inst, owner, depth + 1);
                return inst;
            }
            return null;
        }

        static Type Concrete(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return typeof(Transform);
            if (t == typeof(Collider2D)) return typeof(BoxCollider2D);
            if (t == typeof(Graphic) || t == typeof(MaskableGraphic)) return typeof(Image);
            if (t == typeof(Renderer)) return typeof(SpriteRenderer);
            if (t == typeof(Selectable)) return typeof(Button);
            if (t == typeof(BaseRaycaster)) return typeof(GraphicRaycaster);
            if (t.IsAbstract || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)) return null;
            return t;
        }

        internal static GameObject Child(GameObject parent, string name, bool hidden)
        {
            var g = new GameObject(name, true) { isAsset = parent.isAsset, hidden = hidden };
            g.transform.parentT = parent.transform;
            parent.transform.kids.Add(g.transform);
            return g;
        }

        // A blank hidden child of the owner carrying the component; returns the object, its transform or the component.
        static object Placeholder(GameObject owner, string name, Type type)
        {
            var g = Child(owner, name, true);
            if (type == null) return g;
            var c = g.AddComponent(type);
            if (type == typeof(Button))
            {
                g.AddComponent<Image>();
                Child(g, "Text", true).AddComponent<Text>();
            }
            if (type == typeof(Dropdown)) Child(g, "Canvas", true).AddComponent<Canvas>();
            return c;
        }

        internal static bool IsPlaceholderOf(object value, Component owner)
        {
            var g = value as GameObject ?? (value as Component)?.go;
            return Object.Alive(g) && g.hidden && g.transform.parentT == owner.transform;
        }
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                var o = original.ShallowCopy();
                o.name = original.name + "(Clone)";
                return o;
            }
            if (!Object.Alive(parent)) parent = null;
            bool asset = parent != null && parent.go.isAsset;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, null, asset, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component oc)
                    foreach (var f in Serialization.Fields(oc.GetType()))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(oc), map, 0));
            copy.name = src.name + "(Clone)";
            var t = copy.transform;
            if (parent != null) { t.parentT = parent; parent.kids.Add(t); }
            else if (!asset) Engine.roots.Add(t);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null || worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            if (!asset && !Engine.IsBuildingScene && copy.activeInHierarchy) Engine.Activate(copy);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyTree(GameObject src, GameObject parentCopy, bool asset, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, true) { isAsset = asset, hidden = src.hidden, layer = src.layer, tag = src.tag, activeFlag = src.activeFlag };
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            if (parentCopy != null) { g.transform.parentT = parentCopy.transform; parentCopy.transform.kids.Add(g.transform); }
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || !Object.Alive(c)) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                if (c is Behaviour b) ((Behaviour)n).EnabledField = b.EnabledField;
            }
            foreach (var k in src.transform.kids.ToArray())
                if (Object.Alive(k)) CopyTree(k.go, g, asset, map);
            return g;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate d)
                return d.Target is Object target ? Delegate.CreateDelegate(d.GetType(), map.TryGetValue(target, out var nt) ? nt : target, d.Method) : null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v)
                {
                    var ce = CopyValue(e, map, depth);
                    if (ce != null || !(e is Delegate)) nl.Add(ce);
                }
                return nl;
            }
            if (Serialization.IsSerializableClass(t) && depth < 10)
            {
                object n;
                try { n = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
                foreach (var f in Serialization.Fields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }
}
