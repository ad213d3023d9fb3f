// Stand-in for the Unity engine (UnityEngine), which is not rebuilt here: objects, components, transforms,
// the life cycle (Awake, Start, Update, LateUpdate), coroutines, Invoke and SendMessage, as the scripts rely on them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name;
		internal bool destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		internal virtual bool isDestroyed { get { return destroyed; } }

		static bool IsNull(Object o) { return (object)o == null || o.isDestroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			if (original is GameObject) return Host.Clone((GameObject)original);
			Component c = original as Component;
			if (c != null)
			{
				GameObject copy = Host.Clone(c.gameObject);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			// Any other Object comes back as the same instance here, where Unity would return a
			// new copy of it.
			return original;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		/// <summary>
		/// Destruction takes effect at once in this stub, so the object compares equal to null
		/// straight after the call, while Unity defers it to the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject) Host.DestroyObject((GameObject)obj);
			else if (obj is Component) Host.DestroyComponent((Component)obj);
			else if ((object)obj != null) obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		readonly Transform m_transform;

		/// <summary>
		/// Any string is accepted as a tag here, while Unity rejects a tag that is not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			Host.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get { return activeFlag && !destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only Awake and the stopping of coroutines follow a change here: OnEnable and OnDisable,
		/// which Unity calls on activation and deactivation, are never called.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			bool now = activeInHierarchy;
			if (!was && now) Host.Wake(this);
			else if (was && !now) Host.Sleep(this);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (c is MonoBehaviour) Host.behaviours.Add((MonoBehaviour)c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.requiredComponent) == null) AddComponent(r.requiredComponent);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy && c is MonoBehaviour) Host.Awake((MonoBehaviour)c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components)
			{
				if (c is T) found.Add((T)(object)c);
			}
			foreach (Transform child in m_transform) child.gameObject.CollectInChildren(found);
		}

		/// <summary>
		/// Inactive objects still get the message here, and a missing receiver is silently ignored,
		/// while Unity skips inactive objects and logs an error when nothing handles the message.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.isDestroyed) Host.Call((MonoBehaviour)c, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		internal override bool isDestroyed { get { return destroyed || owner == null || owner.destroyed; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled only stores the flag in this stub, with no OnEnable or OnDisable call as
		/// in Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled { get { return enabled && !isDestroyed && gameObject.activeInHierarchy; } }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal string methodName;
		internal object waitingOn;
		internal float resumeAt;
		internal int steppedFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			IEnumerator routine = (IEnumerator)m.Invoke(this, value == null ? null : new object[] { value });
			return Host.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines) if (c.methodName == methodName) c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines) c.done = true;
		}

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;
		Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		/// <summary>
		/// The setter ignores its value here, whereas in Unity it turns the transform to face that
		/// direction.
		/// </summary>
		public Vector3 forward { get { return rotation * Vector3.forward; } set { } }

		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		static float Div(float a, float b) { return Math.Abs(b) < 1e-9f ? a : a / b; }

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent)
		{
			if (ReferenceEquals(newParent, m_parent)) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool was = gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = p;
			rotation = r;
			Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
			m_localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			bool now = gameObject.activeInHierarchy;
			if (!was && now) Host.Wake(gameObject);
			else if (was && !now) Host.Sleep(gameObject);
		}

		internal void AttachTo(Transform newParent)
		{
			m_parent = newParent;
			newParent.children.Add(this);
		}

		internal void Detach()
		{
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = null;
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void Rotate(Vector3 eulers) { m_localRotation = m_localRotation * Quaternion.Euler(eulers); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	/// The host's part: the object registry, waking, the frame loop and scene loading. Driven by the start (player/).
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// Builds the scene of that name; set by the start.
		public static Action<string> sceneBuilder;
		/// Exceptions thrown by scripts, as Unity logs them without stopping the game.
		public static readonly List<Exception> errors = new List<Exception>();

		public static IEnumerable<GameObject> allObjects { get { return objects.ToArray(); } }

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
				}
			}
			methods[key] = found;
			return found;
		}

		internal static void Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = FindMethod(b.GetType(), name, arg == null ? 0 : 1);
			if (m == null && arg != null) m = FindMethod(b.GetType(), name, 0);
			if (m == null) return;
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		internal static void Report(Exception e)
		{
			errors.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		internal static void Awake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void Wake(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour && !c.isDestroyed) Awake((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform)
			{
				if (go.activeInHierarchy && child.gameObject.activeInHierarchy) Wake(child.gameObject);
			}
		}

		internal static void Sleep(GameObject go)
		{
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			}
			foreach (Transform child in go.transform) Sleep(child.gameObject);
		}

		internal static void DestroyComponent(Component c)
		{
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			if (c is MonoBehaviour)
			{
				((MonoBehaviour)c).StopAllCoroutines();
				behaviours.Remove((MonoBehaviour)c);
			}
		}

		internal static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform) DestroyObject(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			go.transform.Detach();
			objects.Remove(go);
		}

		internal static GameObject Clone(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(original, null, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			if (copy.activeInHierarchy) Wake(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeFlag = false;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			if (parent != null) copy.transform.AttachTo(parent);
			foreach (Transform child in source.transform) CopyTree(child.gameObject, copy.transform, map);
			copy.activeFlag = source.activeFlag;
			return copy;
		}

		// Serialized fields as Unity copies them: public or [SerializeField] fields of the scripts, every field of the
		// engine's own components; references into the copied hierarchy point at the copies.
		static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
		{
			if (source is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)source).enabled;
			Assembly engine = typeof(Object).Assembly;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = t.Assembly == engine
						|| ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly);
					if (serialized) f.SetValue(copy, MapValue(f.GetValue(source), map));
				}
			}
		}

		static object MapValue(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value is Object && map.TryGetValue(value, out mapped)) return mapped;
			if (value is Array)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(source.GetType().GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(MapValue(source.GetValue(i), map), i);
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object o in (IList)value) copy.Add(MapValue(o, map));
				return copy;
			}
			return value;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.routine = routine;
			c.methodName = methodName;
			owner.coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.steppedFrame = Time.frameCount;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (!more) { c.done = true; return; }
			c.waitingOn = c.routine.Current;
			if (c.waitingOn is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)c.waitingOn).seconds;
		}

		static bool Ready(Coroutine c)
		{
			if (c.steppedFrame >= Time.frameCount) return false;
			if (c.waitingOn is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
			if (c.waitingOn is Coroutine) return ((Coroutine)c.waitingOn).done;
			return true;
		}

		static void RunCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in b.coroutines.ToArray())
			{
				if (!c.done && Ready(c)) Step(c);
			}
			b.coroutines.RemoveAll(c => c.done);
		}

		static void RunInvokes(MonoBehaviour b)
		{
			foreach (KeyValuePair<string, float> invoke in b.invokes.ToArray())
			{
				if (Time.time < invoke.Value - 1e-5f || b.isDestroyed) continue;
				b.invokes.Remove(invoke);
				Call(b, invoke.Key);
			}
		}

		static void ForEachActive(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && b.isActiveAndEnabled) Call(b, message);
			}
		}

		/// Runs one frame: a scene load if one was asked for (so its Start calls run before any input reaches it),
		/// Start where due, Update, coroutines and Invoke, LateUpdate.
		public static void RunFrame()
		{
			string level = Application.pendingLevel;
			if (level != null)
			{
				Application.pendingLevel = null;
				foreach (GameObject go in objects.ToArray())
				{
					if (go.transform.parent == null && !go.keepOnLoad) DestroyObject(go);
				}
				Application.loadedLevelName = level;
				sceneBuilder(level);
			}
			Input.BeginFrame();
			Time.frameCount++;
			Time.deltaTime = (1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30)) * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			}
			ForEachActive("Update");
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.isDestroyed) { RunCoroutines(b); RunInvokes(b); }
			}
			ForEachActive("LateUpdate");
			Input.EndFrame();
		}

		/// Forgets every object and the clock, as a fresh start of the program does.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyObject(go);
			errors.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			Application.pendingLevel = null;
		}
	}
}
