// Stand-in for the Unity engine's player loop: scene loading, prefabs, Instantiate's copy of
// serialised fields, the messages (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable,
// OnDestroy, OnApplicationQuit), coroutines, Invoke and Destroy. The host calls Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int copying;

		/// <summary>While true, new GameObjects are prefabs: outside the scene, no messages.</summary>
		public static bool assetMode;
		/// <summary>While true, new scene objects wait for EndLoad before their Awake, as a scene file loads.</summary>
		public static bool loading;
		/// <summary>Counts Reset calls, one per start of the game.</summary>
		public static int starts;

		/// <summary>Destroys everything and starts over, as a new start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject o in objects.ToArray()) if (o.transform.parent == null && !o.isAsset) DestroyNow(o);
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			Time.frameCount = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			Input.EndFrame();
			assetMode = loading = false;
			starts++;
		}

		public static void BeginLoad() => loading = true;

		public static void EndLoad()
		{
			loading = false;
			foreach (GameObject o in objects.ToArray())
				if (!o.isAsset && o.transform.parent == null) RefreshActive(o);
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in Live()) Send(mb, "OnApplicationQuit");
		}

		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			bool found = true;
			while (found)
			{
				found = false;
				foreach (MonoBehaviour mb in Live().Where(m => !m.started))
				{
					if (!IsLive(mb)) continue;
					mb.started = found = true;
					Send(mb, "Start");
				}
			}
			Broadcast("Update");
			RunCoroutines(false);
			foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(inv);
				if (inv.owner) Send(inv.owner, inv.method);
			}
			Broadcast("LateUpdate");
			foreach (ParticleSystem ps in components.OfType<ParticleSystem>().Where(p => p.gameObject.live).ToList()) ps.Advance(deltaTime);
			GUI.labels.Clear();
			Broadcast("OnGUI");
			RunCoroutines(true);
			Application.WriteScreenshots();
			// Destruction waits until after OnGUI and the end-of-frame coroutines. Unity destroys
			// objects after the current Update loop and before rendering, so there an object
			// destroyed in Update gets no OnGUI call that frame.
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			Input.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Live() => components.OfType<MonoBehaviour>().Where(IsLive).ToList();
		static bool IsLive(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.gameObject.live && mb.enabled;

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.started && IsLive(mb)) Send(mb, message);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.gameObject = go;
			go.components.Add(c);
			components.Add(c);
			if (go.live) Awaken(c);
		}

		static void Awaken(Component c)
		{
			if (c.awoken || !(c is MonoBehaviour mb)) { c.awoken = true; return; }
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb.enabled && mb.gameObject.live && !mb.destroyed) Send(mb, "OnEnable");
		}

		/// <summary>Sends Awake/OnEnable or OnDisable where an object's activity in the scene changed.</summary>
		internal static void RefreshActive(GameObject go)
		{
			bool now = !go.isAsset && !loading && copying == 0 && !go.destroyed && go.activeInHierarchy;
			if (now != go.live)
			{
				go.live = now;
				foreach (Component c in go.components.ToList())
				{
					if (now) { if (!c.awoken) Awaken(c); else if (c is MonoBehaviour mb && mb.enabled) Send(mb, "OnEnable"); }
					else if (c is MonoBehaviour mb && mb.awoken)
					{
						if (mb.enabled) Send(mb, "OnDisable");
						StopCoroutines(mb);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToList()) RefreshActive(child.gameObject);
		}

		/// <summary>Calls the named method found first on the class or its bases, private ones too.</summary>
		public static void Send(MonoBehaviour target, string message, object arg = null)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message);
				methods[(type, message)] = m;
			}
			if (m == null) return;
			try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
		}

		static void Step(Coroutine co)
		{
			if (co.done) return;
			if (!co.routine.MoveNext()) { co.done = true; return; }
			object y = co.routine.Current;
			if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested);
			co.waitingFor = y;
			co.yieldFrame = Time.frameCount;
			if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed) { co.done = true; continue; }
				object y = co.waitingFor;
				// A coroutine resumes only after yielding null, WaitForSeconds, WaitForEndOfFrame
				// or a Coroutine; any other yielded value is never ready, so the coroutine stops
				// advancing. Unity treats such a value, as in yield return 0, like null and
				// resumes the coroutine the next frame.
				bool ready = endOfFrame ? y is WaitForEndOfFrame
					: y == null ? co.yieldFrame < Time.frameCount
					: y is WaitForSeconds ? Time.time >= co.resumeAt
					: y is Coroutine sub && sub.done;
				if (ready) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void QueueDestroy(Object o)
		{
			if (o != null && !destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyNow(c);
				go.transform.parent?.children.Remove(go.transform);
				go.destroyed = true;
				go.live = false;
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled && mb.gameObject.live) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
					StopCoroutines(mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				components.Remove(c);
			}
			else o.destroyed = true;
		}

		// ---- Instantiate: copies a tree with its serialised fields, inner references remapped ----

		internal static Object Copy(Object original, Vector3? position = null, Quaternion? rotation = null)
		{
			// Only a GameObject can be copied: a component throws an InvalidCastException here.
			// Unity's Instantiate copies that component's whole GameObject and returns the copied
			// component.
			var source = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			copying++;
			GameObject root = CloneTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			if (position != null) root.transform.position = position.Value;
			if (rotation != null) root.transform.rotation = rotation.Value;
			copying--;
			RefreshActive(root);
			return root;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			bool asset = assetMode;
			assetMode = false;
			var copy = new GameObject(source.name, source.transform is RectTransform) { layer = source.layer, activeFlag = source.activeFlag };
			assetMode = asset;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					var made = (Component)Activator.CreateInstance(c.GetType(), true);
					Attach(copy, made);
					map[c] = made;
				}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serialisable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
				}
		}

		static bool Serialisable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Nested containers such as int[][] or List<List<int>> pass this check through their
			// element type and get copied. Unity does not serialise nested arrays or lists, so its
			// clones do not copy them.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialisable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || (t.Namespace ?? "").StartsWith("System")) return false;
			// Every value type outside the System namespaces counts as copyable, with or without
			// [Serializable]. Unity copies its own structs such as Vector3 and only those custom
			// structs that carry [Serializable].
			return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
		{
			if (type.IsArray)
			{
				var from = (Array)v ?? Array.CreateInstance(type.GetElementType(), 0);
				Array to = Array.CreateInstance(type.GetElementType(), from.Length);
				for (int i = 0; i < from.Length; i++) to.SetValue(CopyValue(from.GetValue(i), type.GetElementType(), map), i);
				return to;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var to = (IList)Activator.CreateInstance(type);
				if (v != null) foreach (object item in (IList)v) to.Add(CopyValue(item, type.GetGenericArguments()[0], map));
				return to;
			}
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			// A null field of a [Serializable] class type stays null in the copy. Unity's
			// serializer has no null for custom classes and gives such a field a new default
			// instance.
			if (v == null || type.IsValueType || v is string) return v;
			object copy = Activator.CreateInstance(type, true);
			CopyFields(v, copy, map);
			return copy;
		}
	}
}
