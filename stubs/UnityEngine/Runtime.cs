// Engine stand-in: the player loop (Awake, Start, FixedUpdate, Update, coroutines, LateUpdate,
// OnGUI for the Layout and then the Repaint event, end-of-frame destroys and scene loads), private
// methods called by name as the engine does, Instantiate, and the serializer's filling of public
// fields. No rendering, physics or audio.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static string pendingScene;
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) DestroyNow(g);
            objects.Clear(); toDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            pendingScene = null; fixedTime = 0;
        }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && g.InScene).ToArray(); }

        static List<MonoBehaviour> Behaviours(bool started)
        {
            return LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => b.started == started && b.isActiveAndEnabled && !b.destroyed).ToList();
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        // Calls a method by name; an exception is logged and the frame goes on, as in the engine.
        internal static object Call(object target, string name, object[] args)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length && args != null && i < args.Length; i++)
                values[i] = args[i] is IConvertible && ps[i].ParameterType.IsPrimitive ? Convert.ChangeType(args[i], ps[i].ParameterType) : args[i];
            try { return m.Invoke(target, values); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Host.Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static bool NeedsRect(Type t)
        {
            return t.Namespace == "UnityEngine.UI" || t == typeof(Canvas);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awakened) { b.awakened = true; Call(b, "Awake", null); }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Awake(c);
            foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static void StopCoroutinesIn(GameObject go)
        {
            foreach (Coroutine c in coroutines) if (c.owner.transform == go.transform || IsChildOf(c.owner.transform, go.transform)) c.done = true;
        }

        static bool IsChildOf(Transform t, Transform ancestor)
        {
            for (Transform p = t.parent; p != null; p = p.parent) if (p == ancestor) return true;
            return false;
        }

        /// <summary>
        /// Unity refuses with an error to start a coroutine on an inactive object. This stub starts
        /// it anyway and runs it to its first yield, and RunCoroutines ends it on the next frame.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
            if (routine == null) { c.done = true; return c; }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            c.frame = Time.frameCount;
            // Only WaitForSeconds and Coroutine are waited on, and any other yielded value resumes
            // on the next frame. Unity instead waits for a yielded IEnumerator or
            // CustomYieldInstruction to finish.
            c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : -1;
            c.waitingOn = y as Coroutine;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready = c.waitingOn != null ? c.waitingOn.done : c.resumeAt >= 0 ? Time.time >= c.resumeAt : Time.frameCount > c.frame;
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = Host.frameTime;
            Time.deltaTime = Host.frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Host.frameTime;
            Input.BeginFrame();

            foreach (MonoBehaviour b in Behaviours(false))
                if (!b.started && b.isActiveAndEnabled) { b.started = true; object r = Call(b, "Start", null); if (r is IEnumerator e) b.StartCoroutine(e); }
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Behaviours(true)) if (b.isActiveAndEnabled) Call(b, "FixedUpdate", null);
            }
            foreach (MonoBehaviour b in Behaviours(true)) if (b.isActiveAndEnabled) Call(b, "Update", null);
            foreach (Invocation i in invokes.Where(i => Time.time >= i.at).ToArray())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, i.method, null);
            }
            RunCoroutines();
            foreach (MonoBehaviour b in Behaviours(true)) if (b.isActiveAndEnabled) Call(b, "LateUpdate", null);
            GUI.BeginFrame();
            foreach (EventType e in new[] { EventType.Layout, EventType.Repaint })
            {
                Event.current.type = e;
                foreach (MonoBehaviour b in Behaviours(true)) if (b.isActiveAndEnabled) Call(b, "OnGUI", null);
            }
            EndOfFrame();
            Input.EndFrame();
        }

        static void EndOfFrame()
        {
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (pendingScene == null) return;
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(g);
            SceneManager.Activate(scene);
            foreach (MonoBehaviour b in Behaviours(false).Concat(Behaviours(true)).ToArray())
                if (b.isActiveAndEnabled) Call(b, "OnLevelWasLoaded", new object[] { SceneManager.GetActiveScene().buildIndex });
        }

        /// <summary>
        /// Destroyed behaviours get no OnDisable or OnDestroy here, unlike Unity.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        // The serializer gives every public field of a serializable type a value: empty strings,
        // lists and arrays, and a new instance of each [Serializable] class (UnityEvents among them).
        internal static void FillSerializedFields(object target)
        {
            // Only public fields are filled here. Unity's serializer also fills private fields
            // marked SerializeField and skips public ones marked NonSerialized.
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (!typeof(Object).IsAssignableFrom(t) && (t.IsSerializable || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, Activator.CreateInstance(t));
            }
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CloneTree(src, null, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            AwakeTree(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelf_ = src.activeSelf_;
            if (src.transform is RectTransform r)
            {
                RectTransform rt = (RectTransform)go.AddComponent(typeof(RectTransform));
                rt.anchorMin = r.anchorMin; rt.anchorMax = r.anchorMax; rt.sizeDelta = r.sizeDelta; rt.pivot = r.pivot;
            }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) go.transform.SetParent(parent, false);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Every field declared below MonoBehaviour is copied, including private and
            // non-serialized ones, whereas Unity copies only serialized fields. For a
            // MonoBehaviour the walk stops before Behaviour, so enabled is not copied and a
            // disabled behaviour comes out enabled, unlike Unity.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
            FillSerializedFields(to);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            // UnityEvents come out empty, because FillSerializedFields then gives a fresh one,
            // whereas Unity copies their persistent listeners.
            if (v is Events.UnityEventBase) return null;
            if (v is Material m) return new Material(m);
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) copy.Add(CopyValue(e, map));
                return copy;
            }
            // An instance of a [Serializable] class is shared with the original here, whereas
            // Unity gives the copy its own instance.
            return v;
        }
    }
}
