// Stand-in for the Unity player loop. It keeps the one world of scene objects, runs the lifecycle
// in Unity's order (Awake and OnEnable on activation, Start before the first Update, Update,
// coroutines, animation, LateUpdate, OnGUI, FixedUpdate and physics on a fixed step, Destroy at the
// end of the frame), delivers SendMessage/BroadcastMessage, copies hierarchies for Instantiate and
// loads the scenes the host registered. The public members here are the host-facing part that
// the start (example/) and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Animation> _animations = new List<Animation>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly List<CoroutineRun> _coroutines = new List<CoroutineRun>();
		static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<string> _errors = new List<string>();
		static bool _loading;
		static int _cloneDepth;
		static int _pendingLevel = -1;
		static AsyncOperation _pendingOperation;
		static float _fixedAccumulator;
		static bool _paused;
		static readonly List<KeyValuePair<float, Action>> _scheduled = new List<KeyValuePair<float, Action>>();

		// Stand-ins of outside services answer later through this, and forget their state on Reset.
		internal static event Action resetting;

		internal static void Schedule(float delaySeconds, Action action)
		{
			_scheduled.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + delaySeconds, action));
		}

		static void RunScheduled()
		{
			foreach (KeyValuePair<float, Action> item in _scheduled.ToArray())
			{
				if (item.Key > Time.realtimeSinceStartup)
					continue;
				_scheduled.Remove(item);
				try
				{
					item.Value();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		public const float FrameTime = 1f / 30f;

		public static string loadedLevelName { get; private set; }
		public static bool quitRequested { get; internal set; }

		// Errors and exceptions logged through Debug since the last Reset.
		public static IList<string> errors { get { return _errors; } }

		public static IEnumerable<GameObject> sceneObjects { get { return _objects.ToArray(); } }

		// A fresh world: no objects, scenes, assets or input; time at zero; PlayerPrefs re-read.
		public static void Reset()
		{
			foreach (GameObject go in _objects.ToArray())
				if (go.transform.parent == null)
					DestroyGameObject(go);
			_objects.Clear();
			_behaviours.Clear();
			_animations.Clear();
			_destroyQueue.Clear();
			_coroutines.Clear();
			_scenes.Clear();
			_errors.Clear();
			_pendingLevel = -1;
			_pendingOperation = null;
			_scheduled.Clear();
			_fixedAccumulator = 0f;
			_paused = false;
			if (resetting != null)
				resetting();
			loadedLevelName = null;
			quitRequested = false;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Resources.Reset();
			PlayerPrefs.Reload();
			Physics.Reset();
		}

		internal static void LogError(string message) { _errors.Add(message); }

		// ---------------------------------------------------------------- scenes

		public static void RegisterScene(string name, Action build) { _scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		internal static int SceneIndex(string name) { return _scenes.FindIndex(s => s.Key == name); }

		internal static void RequestLoad(int index, AsyncOperation op)
		{
			if (index < 0 || index >= _scenes.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			_pendingLevel = index;
			_pendingOperation = op;
		}

		// Loads a registered scene at once: objects not kept by DontDestroyOnLoad go, the scene is
		// built, then its objects wake in creation order.
		public static void LoadScene(int index)
		{
			foreach (GameObject go in _objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed)
					DestroyGameObject(go);
			int first = _objects.Count;
			_loading = true;
			try
			{
				_scenes[index].Value();
			}
			finally
			{
				_loading = false;
			}
			// No OnLevelWasLoaded message is sent to the objects once the scene is built, unlike
			// Unity's legacy level loading, which sends one to every object after a load.
			loadedLevelName = _scenes[index].Key;
			List<GameObject> built = _objects.GetRange(first, _objects.Count - first);
			foreach (GameObject go in built)
			{
				if (go.destroyed || go.isAsset || go.lifecycleActive || !go.activeInHierarchy)
					continue;
				go.lifecycleActive = true;
				Activate(go);
			}
		}

		// Host-facing: objects built for a scene that are assets (prefabs): they never wake and are
		// not found by FindObjectOfType; Instantiate copies them into the scene.
		public static GameObject MakeAsset(GameObject go)
		{
			go.isAsset = true;
			go.lifecycleActive = false;
			_objects.Remove(go);
			foreach (Component c in go.components)
				Unlist(c);
			foreach (Transform child in go.transform.ChildList())
				MakeAsset(child.gameObject);
			return go;
		}

		// ---------------------------------------------------------------- objects and lifecycle

		internal static void Register(GameObject go)
		{
			_objects.Add(go);
			go.lifecycleActive = !_loading && _cloneDepth == 0;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && go.GetComponent(rc.m_Type0) == null)
					AddComponent(go, rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			if (_loading || go.isAsset)
				Serializer.ApplyDefaults(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.lifecycleActive)
			{
				mb.awoken = true;
				Invoke(mb, "Awake");
				if (mb.enabled && go.lifecycleActive && !mb.destroyed)
				{
					mb.enableCalled = true;
					Invoke(mb, "OnEnable");
				}
			}
			return c;
		}

		static void Attach(GameObject go, Component c)
		{
			c.Attach(go);
			go.components.Add(c);
			if (go.isAsset)
				return;
			if (c is MonoBehaviour)
				_behaviours.Add((MonoBehaviour)c);
			if (c is Animation)
				_animations.Add((Animation)c);
			if (c is Collider)
				Physics.Add((Collider)c);
		}

		static void Unlist(Component c)
		{
			if (c is MonoBehaviour)
			{
				_behaviours.Remove((MonoBehaviour)c);
				_coroutines.RemoveAll(r => r.owner == c);
			}
			if (c is Animation)
				_animations.Remove((Animation)c);
			if (c is Collider)
				Physics.Remove((Collider)c);
		}

		internal static void ParentChanged(GameObject go, Transform newParent)
		{
			if (newParent != null && newParent.gameObject.isAsset && !go.isAsset)
				MakeAsset(go);
			if (_cloneDepth == 0 && !go.isAsset)
				RefreshActive(go);
		}

		// Brings the lifecycle of go and its children in line with their active state.
		internal static void RefreshActive(GameObject root)
		{
			if (_loading || _cloneDepth > 0)
				return;
			List<KeyValuePair<GameObject, bool>> changes = new List<KeyValuePair<GameObject, bool>>();
			Collect(root.transform, changes);
			foreach (KeyValuePair<GameObject, bool> change in changes)
			{
				GameObject go = change.Key;
				if (go.destroyed || go.lifecycleActive != change.Value)
					continue;
				if (change.Value)
					Activate(go);
				else
					Deactivate(go);
			}
		}

		static void Collect(Transform t, List<KeyValuePair<GameObject, bool>> changes)
		{
			GameObject go = t.gameObject;
			if (go.isAsset || go.destroyed)
				return;
			bool now = go.activeInHierarchy;
			if (now != go.lifecycleActive)
			{
				go.lifecycleActive = now;
				changes.Add(new KeyValuePair<GameObject, bool>(go, now));
			}
			foreach (Transform child in t.ChildList())
				Collect(child, changes);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (!go.lifecycleActive)
					return;
				if (!mb.awoken)
				{
					mb.awoken = true;
					Invoke(mb, "Awake");
				}
				if (mb.enabled && !mb.enableCalled && go.lifecycleActive && !mb.destroyed)
				{
					mb.enableCalled = true;
					Invoke(mb, "OnEnable");
				}
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				if (mb.enableCalled)
				{
					mb.enableCalled = false;
					Invoke(mb, "OnDisable");
				}
				_coroutines.RemoveAll(r => r.owner == mb);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.awoken || !mb.gameObject.lifecycleActive)
				return;
			if (mb.enabled && !mb.enableCalled)
			{
				mb.enableCalled = true;
				Invoke(mb, "OnEnable");
			}
			else if (!mb.enabled && mb.enableCalled)
			{
				mb.enableCalled = false;
				Invoke(mb, "OnDisable");
			}
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in _objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c))
						return c;
			}
			return null;
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target is GameObject ? (GameObject)target : (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		// ---------------------------------------------------------------- destruction

		internal static void DestroyLater(Object obj)
		{
			if (obj != null && !_destroyQueue.Contains(obj))
				_destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			if (obj is GameObject)
				DestroyGameObject((GameObject)obj);
			else if (obj is Component)
				DestroyComponent((Component)obj);
			else
				obj.destroyed = true;
		}

		static void DestroyGameObject(GameObject root)
		{
			if (root.destroyed)
				return;
			List<GameObject> subtree = new List<GameObject>();
			Gather(root.transform, subtree);
			foreach (GameObject go in subtree)
			{
				if (go.lifecycleActive)
				{
					go.lifecycleActive = false;
					Deactivate(go);
				}
			}
			foreach (GameObject go in subtree)
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && !mb.destroyed)
						Invoke(mb, "OnDestroy");
					Unlist(c);
					c.destroyed = true;
				}
				go.destroyed = true;
				_objects.Remove(go);
			}
			root.transform.DetachFromParent();
		}

		static void Gather(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform child in t.ChildList())
				Gather(child, list);
		}

		static void DestroyComponent(Component c)
		{
			// A Transform is destroyed here like any other component, while Unity refuses to
			// destroy a Transform and logs an error instead.
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.enableCalled)
				{
					mb.enableCalled = false;
					Invoke(mb, "OnDisable");
				}
				if (mb.awoken)
					Invoke(mb, "OnDestroy");
			}
			Unlist(c);
			c.gameObject.components.Remove(c);
			c.destroyed = true;
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Clone(Object original)
		{
			if (ReferenceEquals(original, null))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is GameObject ? (GameObject)original : (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
				return Serializer.CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			_cloneDepth++;
			try
			{
				root = CopyObject(source, null, map, pairs);
				root.name = source.name + "(Clone)";
				foreach (KeyValuePair<Component, Component> pair in pairs)
					Serializer.CopyFields(pair.Key, pair.Value, map);
			}
			finally
			{
				_cloneDepth--;
			}
			RefreshActive(root);
			return map[original];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfField = src.activeSelfField;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null)
				go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(go, copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.ChildList())
				CopyObject(child.gameObject, go.transform, map, pairs);
			return go;
		}

		// ---------------------------------------------------------------- messages

		const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, MethodInfo[]> _methodCache = new Dictionary<string, MethodInfo[]>();

		// The methods of that name on the most derived class that declares one, as Unity finds them.
		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (_methodCache.TryGetValue(key, out found))
				return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(AllInstance))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
						list.Add(m);
				if (list.Count > 0)
				{
					found = list.ToArray();
					break;
				}
			}
			_methodCache[key] = found;
			return found;
		}

		static MethodInfo Pick(MethodInfo[] methods, bool hasValue, object value)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
					none = m;
				else if (!hasValue || value == null || ps[0].ParameterType.IsInstanceOfType(value))
					one = m;
			}
			return hasValue ? (one ?? none) : (none ?? one);
		}

		internal static bool Invoke(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = Pick(Methods(mb.GetType(), name), hasArg, arg);
			if (m == null)
				return false;
			Call(mb, m, arg);
			return true;
		}

		static void Call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object result = m.Invoke(mb, args);
				// Only the IEnumerator that Start returns is run as a coroutine. Unity also runs
				// other event functions that return one, such as OnTriggerEnter, as coroutines;
				// here their enumerator is dropped without a single step.
				if (result is IEnumerator && m.Name == "Start")
					StartCoroutine(mb, (IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		internal static void SendTrigger(GameObject go, Collider other)
		{
			if (go.destroyed || !go.lifecycleActive)
				return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Invoke((MonoBehaviour)c, "OnTriggerEnter", other, true);
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (go.destroyed || !go.activeInHierarchy || go.isAsset)
				return;
			if (!Deliver(go, name, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void BroadcastMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (go.destroyed || !go.activeInHierarchy || go.isAsset)
				return;
			List<GameObject> targets = new List<GameObject>();
			Gather(go.transform, targets);
			bool received = false;
			foreach (GameObject target in targets)
				if (!target.destroyed && target.activeInHierarchy)
					received |= Deliver(target, name, value, hasValue);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		static bool Deliver(GameObject go, string name, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && Invoke(mb, name, value, hasValue))
					received = true;
			}
			return received;
		}

		// ---------------------------------------------------------------- coroutines

		class CoroutineRun
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public object wait;
			public float resumeAt;
			public int frame;
			public Coroutine handle;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			CoroutineRun run = new CoroutineRun { owner = owner, routine = routine, handle = new Coroutine() };
			if (Advance(run))
				_coroutines.Add(run);
			return run.handle;
		}

		static bool Advance(CoroutineRun run)
		{
			bool more;
			try
			{
				more = run.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				run.handle.done = true;
				return false;
			}
			run.wait = run.routine.Current;
			run.frame = Time.frameCount;
			if (run.wait is WaitForSeconds)
				run.resumeAt = Time.time + ((WaitForSeconds)run.wait).seconds;
			return true;
		}

		static bool Ready(CoroutineRun run)
		{
			if (run.wait is WaitForSeconds)
				return Time.time >= run.resumeAt;
			if (run.wait is AsyncOperation)
				return ((AsyncOperation)run.wait).isDone;
			if (run.wait is WWW)
				return ((WWW)run.wait).isDone;
			if (run.wait is Coroutine)
				return ((Coroutine)run.wait).done;
			// Any other yielded value waits for the next frame. Unity resumes a yielded
			// WaitForEndOfFrame at the end of the same frame, and WaitForFixedUpdate after the
			// next fixed step.
			return run.frame < Time.frameCount;
		}

		static void RunCoroutines()
		{
			foreach (CoroutineRun run in _coroutines.ToArray())
			{
				if (!_coroutines.Contains(run))
					continue;
				if (!run.owner || !run.owner.gameObject.lifecycleActive)
				{
					_coroutines.Remove(run);
					continue;
				}
				if (Ready(run) && !Advance(run))
					_coroutines.Remove(run);
			}
		}

		// ---------------------------------------------------------------- the frame

		static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.enableCalled && mb.gameObject.lifecycleActive; }

		static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (Running(mb) && mb.started)
					Invoke(mb, name);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in _behaviours.ToArray())
				{
					if (mb.started || !Running(mb))
						continue;
					mb.started = true;
					any = true;
					Invoke(mb, "Start");
				}
				if (!any)
					return;
			}
		}

		// One frame of 1/30 s.
		public static void Step()
		{
			if (_paused)
				return;
			// Every frame advances time by exactly FrameTime, 1/30 s, while Unity's deltaTime is
			// the measured length of the last frame and varies.
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			_fixedAccumulator += Time.deltaTime;
			while (_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				_fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				CallAll("FixedUpdate");
				Physics.Simulate();
				Time.inFixedStep = false;
			}
			RunStarts();
			CallAll("Update");
			RunScheduled();
			RunCoroutines();
			foreach (Animation a in _animations.ToArray())
				if (!a.destroyed && a.enabled && a.gameObject.lifecycleActive)
					a.Tick(Time.deltaTime);
			CallAll("LateUpdate");
			GUI.BeginFrame();
			CallAll("OnGUI");
			GUI.EndFrame();
			// Delayed destroys happen only here, after OnGUI, so an object destroyed during Update
			// still gets OnGUI this frame. Unity finishes such destruction before rendering, so
			// the object would miss it there.
			foreach (Object obj in _destroyQueue.ToArray())
				DestroyNow(obj);
			_destroyQueue.Clear();
			if (_pendingLevel >= 0)
			{
				int level = _pendingLevel;
				AsyncOperation op = _pendingOperation;
				_pendingLevel = -1;
				_pendingOperation = null;
				LoadScene(level);
				if (op != null)
					op.done = true;
			}
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames; i++)
				Step();
		}

		// The app goes to the background (true) or comes back (false); no frames run meanwhile.
		public static void SetPaused(bool paused)
		{
			if (_paused == paused)
				return;
			_paused = paused;
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (Running(mb))
					Invoke(mb, "OnApplicationPause", paused, true);
			if (paused)
				PlayerPrefs.Save();
		}

		public static bool paused { get { return _paused; } }
	}
}
