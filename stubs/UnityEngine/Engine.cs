// Stand-in for the Unity engine (UnityEngine): a plain stand-in, not Unity. It keeps the live objects of
// the loaded scene, runs their scripts a frame at a time (Awake, Start once, Update, then coroutines),
// destroys objects at the end of the frame and swaps scenes for what their builders make.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity, where Awake runs as an object is made or instantiated, a script's Awake here
	/// waits for the next RunFrame and runs just before Start. Also unlike Unity, a coroutine here
	/// goes on after its object is deactivated and stops only once its owner is destroyed.
	/// </summary>
	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Unlike Unity, only this object is copied, not its children. Each component is a shallow
		/// copy whose fields still point where the original's did, so references into the original
		/// are not redirected to the copy.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.SetActive(original.activeSelf);
			copy.transform.localScale = original.transform.localScale;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component component in original.components.Where(c => !(c is Transform))) {
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			return copy;
		}

		/// <summary>
		/// Unlike Unity, which can destroy a single component, anything but a GameObject fails this
		/// cast.
		/// </summary>
		public static void Destroy(Object obj) {
			Host.doomed.Add((GameObject)obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
		}

		// as in Unity, a destroyed object equals null
		public static bool operator ==(Object a, Object b) {
			return (a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public static GameObject FindWithTag(string tag) {
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		// as in Unity, only active objects are found
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Host.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }

		public int childCount {
			get { return children.Count; }
		}

		Vector3 lossyScale {
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set {
				if (parent == null) {
					localPosition = value;
				} else {
					Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position);
					Vector3 scale = parent.lossyScale;
					localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
				}
			}
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		// only as Unity does with worldPositionStays false: the local values are kept
		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (parent != null)
				parent.children.Remove(this);
			parent = newParent;
			// A null newParent throws here, while Unity takes null to mean moving the object to
			// the scene root.
			newParent.children.Add(this);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public class MonoBehaviour : Component {
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) {
			Host.resume(new Host.Routine { owner = this, routine = routine });
		}

		public void StopCoroutine(IEnumerator routine) {
			Host.coroutines.RemoveAll(c => c.routine == routine);
		}

		public void StopAllCoroutines() {
			Host.coroutines.RemoveAll(c => c.owner == this);
		}

		// Awake, Start and Update are found by name, as Unity does
		internal void send(string message) {
			(Type, string) key = (GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo method))
				messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	// What the host (the example) calls to play Unity's part: scenes, frames and keys.
	public static class Host {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public int frame;
			public float until;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static readonly List<Routine> coroutines = new List<Routine>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string nextScene;
		internal static AsyncOperation loading;

		public static void AddScene(string name, Action builder) {
			builders[name] = builder;
		}

		public static void PressKey(KeyCode key) {
			keys.Add(key);
		}

		// a GameObject kept out of the scene, to be instantiated
		public static GameObject Prefab(string name) {
			GameObject prefab = new GameObject(name);
			objects.Remove(prefab);
			return prefab;
		}

		public static void RunFrame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>();
			foreach (MonoBehaviour script in scripts.Where(s => !s.awoken)) {
				script.awoken = true;
				script.send("Awake");
			}
			foreach (MonoBehaviour script in scripts.Where(s => !s.started)) {
				script.started = true;
				script.send("Start");
			}
			foreach (MonoBehaviour script in scripts.Where(s => !s.destroyed && !doomed.Contains(s.gameObject)))
				script.send("Update");
			foreach (Routine c in coroutines.ToArray()) {
				if (c.frame >= Time.frameCount || Time.time < c.until)
					continue;
				coroutines.Remove(c);
				if (!c.owner.destroyed)
					resume(c);
			}
			foreach (GameObject gameObject in doomed)
				destroy(gameObject);
			doomed.Clear();
			keys.Clear();
			if (nextScene != null) {
				foreach (GameObject gameObject in objects.Where(o => o.transform.parent == null && !o.kept).ToArray())
					destroy(gameObject);
				string scene = nextScene;
				nextScene = null;
				builders[scene]();
				loading.isDone = true;
			}
		}

		internal static void resume(Routine c) {
			if (!c.routine.MoveNext())
				return;
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.until = wait == null ? 0 : Time.time + wait.seconds;
			c.frame = Time.frameCount;
			coroutines.Add(c);
		}

		static void destroy(GameObject gameObject) {
			gameObject.destroyed = true;
			foreach (Component component in gameObject.components)
				component.destroyed = true;
			objects.Remove(gameObject);
			foreach (Transform child in gameObject.transform.children.ToArray())
				destroy(child.gameObject);
			gameObject.transform.parent?.children.Remove(gameObject.transform);
		}
	}
}
