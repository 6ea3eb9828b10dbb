// Stand-in for the engine (UnityEngine): objects, components, messages, coroutines, transforms,
// time, attributes, and the frame loop that the host (the example, the tests) drives by Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameTime = 0.02f;
		public static int frameCount;
		internal static readonly List<GameObject> __objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> __behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> __coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> __doomed = new List<KeyValuePair<Object, double>>();
		static double __fixedAccumulator;

		internal static IEnumerable<GameObject> SceneObjects() { return __objects.Where(o => !o.__destroyed).ToList(); }

		public static void Frame()
		{
			frameCount++;
			RunStarts();
			float _scaled = frameTime * Time.timeScale;
			__fixedAccumulator += _scaled;
			while (Time.timeScale > 0 && __fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				__fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.__time += Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Resume(c => c.__wait is WaitForFixedUpdate);
			}
			if (Time.timeScale <= 0)
				__fixedAccumulator = 0;
			Time.deltaTime = _scaled;
			Time.__time = Time.__frameStart + _scaled;
			Time.__frameStart = Time.__time;
			Call("Update");
			Resume(c => c.__wait == null || c.__wait is WaitForSeconds || c.__wait is Coroutine);
			Call("LateUpdate");
			DestroyDoomed();
			Input.EndFrame();
		}

		public static void Clear()
		{
			foreach (GameObject _o in __objects.ToList())
				_o.__destroyed = true;
			foreach (MonoBehaviour _b in __behaviours)
				_b.__destroyed = true;
			__objects.Clear();
			__behaviours.Clear();
			__coroutines.Clear();
			__doomed.Clear();
			__fixedAccumulator = 0;
			frameCount = 0;
			frameTime = 0.02f;
			Time.__Reset();
			Input.__Reset();
			PlayerPrefs.__Reset();
			Application.__Reset();
			Physics.__Reset();
			LayerMask.__Reset();
			Localization.__Reset();
			XInputDotNetPure.GamePad.__Reset();
			Random.__Reset();
		}

		/// Takes an object and its children out of the scene, as a prefab asset is.
		public static GameObject Prefab(GameObject pObject)
		{
			foreach (Transform _t in pObject.transform.__Hierarchy())
			{
				_t.gameObject.__prefab = true;
				__objects.Remove(_t.gameObject);
				foreach (Component _c in _t.gameObject.__components)
					if (_c is MonoBehaviour)
						__behaviours.Remove((MonoBehaviour)_c);
			}
			return pObject;
		}

		static void RunStarts()
		{
			for (int _pass = 0; _pass < 100; _pass++)
			{
				List<MonoBehaviour> _todo = __behaviours.Where(b => !b.__started && b.__Live()).ToList();
				if (_todo.Count == 0)
					return;
				foreach (MonoBehaviour _b in _todo)
				{
					if (_b.__started || !_b.__Live())
						continue;
					_b.__started = true;
					object _r = _b.__Call("Start");
					if (_r is IEnumerator)
						_b.StartCoroutine((IEnumerator)_r);
				}
			}
		}

		static void Call(string pMessage)
		{
			foreach (MonoBehaviour _b in __behaviours.ToList())
				if (_b.__started && _b.__Live())
					_b.__Call(pMessage);
		}

		static void Resume(Func<Coroutine, bool> pReady)
		{
			foreach (Coroutine _c in __coroutines.ToList())
			{
				if (_c.__done || !__coroutines.Contains(_c))
					continue;
				if (_c.__owner.__destroyed || !_c.__owner.gameObject.activeInHierarchy)
				{
					_c.__Finish();
					continue;
				}
				if (!pReady(_c) || _c.__frame == frameCount && !(_c.__wait is WaitForFixedUpdate))
					continue;
				WaitForSeconds _w = _c.__wait as WaitForSeconds;
				if (_w != null && Time.__time < _w.__until - 1e-6)
					continue;
				Coroutine _inner = _c.__wait as Coroutine;
				if (_inner != null && !_inner.__done)
					continue;
				_c.__Step();
			}
		}

		internal static void Doom(Object pObject, float pDelay)
		{
			__doomed.Add(new KeyValuePair<Object, double>(pObject, Time.__time + pDelay));
		}

		static void DestroyDoomed()
		{
			List<KeyValuePair<Object, double>> _due = __doomed.Where(d => d.Value <= Time.__time + 1e-6).ToList();
			foreach (KeyValuePair<Object, double> _d in _due)
				__doomed.Remove(_d);
			foreach (KeyValuePair<Object, double> _d in _due)
				DestroyNow(_d.Key);
		}

		static void DestroyNow(Object pObject)
		{
			if (pObject.__destroyed)
				return;
			GameObject _go = pObject as GameObject;
			if (_go != null)
			{
				List<Transform> _all = _go.transform.__Hierarchy().ToList();
				foreach (Transform _t in _all)
					foreach (Component _c in _t.gameObject.__components.ToList())
						DestroyComponent(_c);
				foreach (Transform _t in _all)
				{
					_t.gameObject.__destroyed = true;
					__objects.Remove(_t.gameObject);
				}
				if (_go.transform.__parent != null)
					_go.transform.__parent.__children.Remove(_go.transform);
				return;
			}
			Component _comp = (Component)pObject;
			DestroyComponent(_comp);
			_comp.gameObject.__components.Remove(_comp);
		}

		static void DestroyComponent(Component pComponent)
		{
			MonoBehaviour _b = pComponent as MonoBehaviour;
			if (_b != null && !_b.__destroyed)
			{
				if (_b.__awoken && _b.enabled && _b.gameObject.activeInHierarchy)
					_b.__Call("OnDisable");
				if (_b.__awoken)
					_b.__Call("OnDestroy");
				__behaviours.Remove(_b);
				foreach (Coroutine _c in __coroutines.Where(c => c.__owner == _b).ToList())
					_c.__Finish();
			}
			pComponent.__destroyed = true;
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		internal static double __time;
		internal static double __frameStart;
		public static float time { get { return (float)__time; } }

		internal static void __Reset()
		{
			deltaTime = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			__time = 0;
			__frameStart = 0;
		}
	}

	public class Object
	{
		static int __nextId;
		readonly int __id = ++__nextId;
		internal bool __destroyed;
		string __name;
		public virtual string name { get { return __name; } set { __name = value; } }

		public int GetInstanceID() { return __id; }
		/// <summary>
		/// Only the name is returned here; Unity's Object.ToString adds the type in parentheses
		/// after the name.
		/// </summary>
		public override string ToString() { return name; }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return __id; }

		public static bool operator ==(Object a, Object b)
		{
			bool _aNull = (object)a == null || a.__destroyed;
			bool _bNull = (object)b == null || b.__destroyed;
			if (_aNull || _bNull)
				return _aNull && _bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static void Destroy(Object pObject) { Destroy(pObject, 0f); }
		public static void Destroy(Object pObject, float t)
		{
			if (pObject != null)
				Engine.Doom(pObject, t);
		}

		public static Object Instantiate(Object original)
		{
			GameObject _go = original as GameObject;
			Transform _t = _go != null ? _go.transform : ((Component)original).transform;
			return Instantiate(original, _t.position, _t.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject _source = original as GameObject ?? ((Component)original).gameObject;
			GameObject _clone = Cloner.Clone(_source, position, rotation);
			if (original is GameObject)
				return _clone;
			int _index = _source.__components.IndexOf((Component)original);
			return _clone.__components[_index];
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.__components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> __components = new List<Component>();
		internal bool __prefab;
		bool __activeSelf = true;
		/// <summary>
		/// Any string is taken as a tag and any int as a layer in this stub; Unity throws when a
		/// tag not defined in the project is set, and logs an error for a layer outside 0 to 31.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string pName)
		{
			name = pName;
			transform = new Transform();
			transform.__Attach(this);
			__components.Add(transform);
			Engine.__objects.Add(this);
		}

		public bool activeSelf { get { return __activeSelf; } }
		public bool activeInHierarchy
		{
			get { return __activeSelf && (transform.__parent == null || transform.__parent.gameObject.activeInHierarchy); }
		}
		internal bool __inScene { get { return !__prefab && !__destroyed; } }

		public void SetActive(bool pValue)
		{
			if (pValue == __activeSelf)
				return;
			bool _was = activeInHierarchy;
			List<GameObject> _affected = transform.__Hierarchy().Select(t => t.gameObject).Where(o => o.activeInHierarchy).ToList();
			__activeSelf = pValue;
			if (!__inScene)
				return;
			if (!_was && activeInHierarchy)
				__Activated();
			else if (_was && !activeInHierarchy)
				foreach (GameObject _o in _affected)
				{
					foreach (MonoBehaviour _b in _o.__components.OfType<MonoBehaviour>().ToList())
						if (_b.enabled && _b.__awoken)
							_b.__Call("OnDisable");
					foreach (Coroutine _c in Engine.__coroutines.Where(c => c.__owner.gameObject == _o).ToList())
						_c.__Finish();
				}
		}

		// Awake then OnEnable for each script of each object that just became active, parents first.
		internal void __Activated()
		{
			foreach (Transform _t in transform.__Hierarchy().Where(t => t.gameObject.activeInHierarchy).ToList())
				foreach (MonoBehaviour _b in _t.gameObject.__components.OfType<MonoBehaviour>().ToList())
					_b.__Wake();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type pType)
		{
			foreach (RequireComponent _r in pType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type _needed in new[] { _r.m_Type0, _r.m_Type1 })
					if (_needed != null && !_needed.IsAbstract && __components.All(c => !_needed.IsInstanceOfType(c)))
						AddComponent(_needed);
			Component _c = (Component)System.Activator.CreateInstance(pType, true);
			__Add(_c);
			if (_c is MonoBehaviour && __inScene && activeInHierarchy)
				((MonoBehaviour)_c).__Wake();
			return _c;
		}

		internal void __Add(Component pComponent)
		{
			pComponent.__Attach(this);
			__components.Add(pComponent);
			if (pComponent is MonoBehaviour && __inScene)
				Engine.__behaviours.Add((MonoBehaviour)pComponent);
		}

		public T GetComponent<T>() { return __components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return __components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>()
		{
			return transform.__Hierarchy().Where(t => t == transform || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.__components.OfType<T>()).ToArray();
		}

		public bool CompareTag(string pTag) { return tag == pTag; }

		public void SendMessage(string pMethod) { SendMessage(pMethod, null); }
		public void SendMessage(string pMethod, object pValue)
		{
			if (!__Send(pMethod, pValue))
				Debug.LogError("SendMessage " + pMethod + " has no receiver!");
		}

		// Calls the method, of any access, on every script of this object; true when one had it.
		internal bool __Send(string pMethod, object pArgument)
		{
			bool _found = false;
			foreach (MonoBehaviour _b in __components.OfType<MonoBehaviour>().ToList())
				if (!_b.__destroyed && _b.__Has(pMethod))
				{
					_found = true;
					_b.__Call(pMethod, pArgument);
				}
			return _found;
		}

		public static GameObject FindGameObjectWithTag(string pTag) { return FindGameObjectsWithTag(pTag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined simply matches nothing and gives an empty array in this stub,
		/// unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string pTag)
		{
			return Engine.SceneObjects().Where(o => o.activeInHierarchy && o.tag == pTag).ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Component : Object
	{
		GameObject __gameObject;
		internal void __Attach(GameObject pObject) { __gameObject = pObject; }
		public override string name { get { return __gameObject.name; } set { __gameObject.name = value; } }

		public GameObject gameObject { get { return __gameObject; } }
		public Transform transform { get { return __gameObject.transform; } }
		public string tag { get { return __gameObject.tag; } set { __gameObject.tag = value; } }
		public bool CompareTag(string pTag) { return __gameObject.CompareTag(pTag); }
		public T GetComponent<T>() { return __gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return __gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return __gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return __gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string pMethod) { __gameObject.SendMessage(pMethod); }
		public void SendMessage(string pMethod, object pValue) { __gameObject.SendMessage(pMethod, pValue); }

		public Renderer renderer { get { return __gameObject.renderer; } }
		public Collider collider { get { return __gameObject.collider; } }
		public Rigidbody rigidbody { get { return __gameObject.rigidbody; } }
		public Camera camera { get { return __gameObject.camera; } }
		public Animation animation { get { return __gameObject.animation; } }
	}

	public class Behaviour : Component
	{
		bool __enabled = true;
		public bool enabled
		{
			get { return __enabled; }
			set
			{
				if (value == __enabled)
					return;
				__enabled = value;
				MonoBehaviour _b = this as MonoBehaviour;
				if (_b != null && _b.__awoken && gameObject.__inScene && gameObject.activeInHierarchy)
					_b.__Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<string, MethodInfo> __methods = new Dictionary<string, MethodInfo>();
		internal bool __awoken;
		internal bool __started;

		internal bool __Live() { return enabled && !__destroyed && __awoken && gameObject.__inScene && gameObject.activeInHierarchy; }

		internal void __Wake()
		{
			if (!__awoken)
			{
				__awoken = true;
				__Call("Awake");
			}
			if (enabled && !__destroyed && gameObject.activeInHierarchy)
				__Call("OnEnable");
		}

		internal static MethodInfo __Find(Type pType, string pMethod)
		{
			string _key = pType.FullName + "." + pMethod;
			MethodInfo _m;
			if (__methods.TryGetValue(_key, out _m))
				return _m;
			for (Type _t = pType; _m == null && _t != null && _t != typeof(MonoBehaviour); _t = _t.BaseType)
				_m = _t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == pMethod && m.GetParameters().Length <= 1);
			__methods[_key] = _m;
			return _m;
		}

		internal bool __Has(string pMethod) { return __Find(GetType(), pMethod) != null; }

		// Calls a message by name; an exception is logged and the frame goes on, as in the engine.
		internal object __Call(string pMethod, object pArgument = null)
		{
			MethodInfo _m = __Find(GetType(), pMethod);
			if (_m == null)
				return null;
			try
			{
				return _m.Invoke(this, _m.GetParameters().Length == 0 ? null : new[] { pArgument });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator pRoutine) { return StartCoroutine(pRoutine, null); }
		public Coroutine StartCoroutine(string pMethod) { return StartCoroutine((IEnumerator)__Call(pMethod), pMethod); }

		Coroutine StartCoroutine(IEnumerator pRoutine, string pMethod)
		{
			Coroutine _c = new Coroutine(this, pRoutine, pMethod);
			Engine.__coroutines.Add(_c);
			_c.__Step();
			return _c;
		}

		public void StopCoroutine(string pMethod)
		{
			foreach (Coroutine _c in Engine.__coroutines.Where(c => c.__owner == this && c.__method == pMethod).ToList())
				_c.__Finish();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine _c in Engine.__coroutines.Where(c => c.__owner == this).ToList())
				_c.__Finish();
		}

		public static void print(object pMessage) { Debug.Log(pMessage); }
	}

	public class YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly double __until;
		/// <summary>
		/// The deadline is fixed when the object is built, not when it is yielded, so a cached
		/// instance yielded again is already due; in Unity the wait counts from each yield, so
		/// cached instances can be reused.
		/// </summary>
		public WaitForSeconds(float pSeconds) { __until = Time.__time + pSeconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour __owner;
		internal readonly string __method;
		readonly IEnumerator __routine;
		internal object __wait;
		internal int __frame;
		internal bool __done;

		internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethod)
		{
			__owner = pOwner;
			__routine = pRoutine;
			__method = pMethod;
		}

		internal void __Step()
		{
			bool _more;
			try
			{
				_more = __routine != null && __routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				_more = false;
			}
			if (!_more)
			{
				__Finish();
				return;
			}
			__wait = __routine.Current;
			__frame = Engine.frameCount;
			if (__wait is IEnumerator)
				__wait = __owner.StartCoroutine((IEnumerator)__wait);
		}

		internal void __Finish()
		{
			__done = true;
			Engine.__coroutines.Remove(this);
		}
	}

	public sealed class Transform : Component
	{
		internal Transform __parent;
		internal readonly List<Transform> __children = new List<Transform>();
		Vector3 __localPosition;
		Quaternion __localRotation = Quaternion.identity;
		Vector3 __localScale = Vector3.one;

		internal Transform() { }

		internal IEnumerable<Transform> __Hierarchy()
		{
			yield return this;
			foreach (Transform _c in __children.ToList())
				foreach (Transform _t in _c.__Hierarchy())
					yield return _t;
		}

		public Transform parent
		{
			get { return __parent; }
			set
			{
				Vector3 _position = position;
				Quaternion _rotation = rotation;
				bool _wasActive = gameObject.activeInHierarchy;
				if (__parent != null)
					__parent.__children.Remove(this);
				__parent = value;
				if (value != null)
				{
					value.__children.Add(this);
					if (value.gameObject.__prefab && !gameObject.__prefab)
						Engine.Prefab(gameObject);
				}
				// Only world position and rotation are kept across the reparenting; Unity's parent
				// setter also adjusts the local scale so that the world scale stays the same,
				// which this stub leaves unchanged.
				position = _position;
				rotation = _rotation;
				if (!_wasActive && gameObject.__inScene && gameObject.activeInHierarchy)
					gameObject.__Activated();
			}
		}

		public int childCount { get { return __children.Count; } }
		public Transform GetChild(int pIndex) { return __children[pIndex]; }

		public Vector3 localPosition { get { return __localPosition; } set { __localPosition = value; } }
		public Quaternion localRotation { get { return __localRotation; } set { __localRotation = value; } }
		public Vector3 localScale { get { return __localScale; } set { __localScale = value; } }
		public Vector3 lossyScale
		{
			get { return __parent == null ? __localScale : Vector3.Scale(__parent.lossyScale, __localScale); }
		}

		public Vector3 position
		{
			get { return __parent == null ? __localPosition : __parent.TransformPoint(__localPosition); }
			set { __localPosition = __parent == null ? value : __parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return __parent == null ? __localRotation : __parent.rotation * __localRotation; }
			set { __localRotation = __parent == null ? value : Quaternion.Inverse(__parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return __localRotation.eulerAngles; } set { __localRotation = Quaternion.Euler(value); } }

		/// <summary>
		/// These setters turn from the current axis and keep the rest of the present rotation;
		/// Unity's forward setter uses LookRotation with the world up, and its right and up setters
		/// rotate from the identity axis, so the roll about the new axis can differ from Unity's.
		/// </summary>
		public Vector3 forward { get { return rotation * Vector3.forward; } set { Turn(Vector3.forward, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { Turn(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { Turn(Vector3.up, value); } }

		// Turns the local axis onto the direction; the exact opposite turns about the up axis.
		void Turn(Vector3 pAxis, Vector3 pDirection)
		{
			Vector3 _current = rotation * pAxis;
			Vector3 _target = pDirection.normalized;
			if (Vector3.Dot(_current, _target) < -0.99999f)
				rotation = Quaternion.AngleAxis(180f, pAxis == Vector3.up ? rotation * Vector3.forward : rotation * Vector3.up) * rotation;
			else
				rotation = Quaternion.FromToRotation(_current, _target) * rotation;
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(p, lossyScale); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 _s = lossyScale;
			Vector3 _l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(_s.x == 0 ? 0 : _l.x / _s.x, _s.y == 0 ? 0 : _l.y / _s.y, _s.z == 0 ? 0 : _l.z / _s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 pTranslation) { Translate(pTranslation, Space.Self); }
		public void Translate(Vector3 pTranslation, Space pSpace)
		{
			position += pSpace == Space.Self ? rotation * pTranslation : pTranslation;
		}

		public void Rotate(Vector3 pEulers) { __localRotation = __localRotation * Quaternion.Euler(pEulers); }
		public void Rotate(Vector3 pAxis, float pAngle) { Rotate(pAxis, pAngle, Space.Self); }
		public void Rotate(Vector3 pAxis, float pAngle, Space pSpace)
		{
			if (pSpace == Space.Self)
				__localRotation = __localRotation * Quaternion.AngleAxis(pAngle, pAxis);
			else
				rotation = Quaternion.AngleAxis(pAngle, pAxis) * rotation;
		}

		public void RotateAround(Vector3 pPoint, Vector3 pAxis, float pAngle)
		{
			Quaternion _q = Quaternion.AngleAxis(pAngle, pAxis);
			position = pPoint + _q * (position - pPoint);
			rotation = _q * rotation;
		}

		public void LookAt(Vector3 pPoint)
		{
			Vector3 _direction = pPoint - position;
			if (_direction.sqrMagnitude > 0)
				rotation = Quaternion.LookRotation(_direction, Vector3.up);
		}
		public void LookAt(Transform pTarget) { LookAt(pTarget.position); }
	}

	public enum Space { World, Self }

	// Copies a hierarchy as the engine's Instantiate does: serialized fields copied, references into
	// the copied hierarchy pointed at the copies, then Awake/OnEnable as for any new object.
	static class Cloner
	{
		internal static GameObject Clone(GameObject pSource, Vector3 pPosition, Quaternion pRotation)
		{
			Dictionary<Object, Object> _map = new Dictionary<Object, Object>();
			GameObject _root = CloneObject(pSource, null, _map);
			_root.name = pSource.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> _pair in _map.ToList())
				if (_pair.Key is Component && !(_pair.Key is Transform))
					CopyFields(_pair.Key, _pair.Value, _map);
			_root.transform.position = pPosition;
			_root.transform.rotation = pRotation;
			if (_root.activeInHierarchy)
				_root.__Activated();
			return _root;
		}

		static GameObject CloneObject(GameObject pSource, Transform pParent, Dictionary<Object, Object> pMap)
		{
			GameObject _o = new GameObject(pSource.name);
			_o.tag = pSource.tag;
			_o.layer = pSource.layer;
			if (!pSource.activeSelf)
				_o.SetActive(false);
			pMap[pSource] = _o;
			pMap[pSource.transform] = _o.transform;
			if (pParent != null)
			{
				_o.transform.__parent = pParent;
				pParent.__children.Add(_o.transform);
			}
			_o.transform.localPosition = pSource.transform.localPosition;
			_o.transform.localRotation = pSource.transform.localRotation;
			_o.transform.localScale = pSource.transform.localScale;
			foreach (Component _c in pSource.__components)
				if (!(_c is Transform))
				{
					Component _copy = (Component)System.Activator.CreateInstance(_c.GetType(), true);
					_o.__Add(_copy);
					pMap[_c] = _copy;
				}
			foreach (Transform _child in pSource.transform.__children)
				CloneObject(_child.gameObject, _o.transform, pMap);
			return _o;
		}

		static bool IsStandIn(Type pType) { return pType.Assembly == typeof(Object).Assembly; }

		static IEnumerable<FieldInfo> Fields(Type pType)
		{
			for (Type _t = pType; _t != null && _t != typeof(Component) && _t != typeof(object); _t = _t.BaseType)
				foreach (FieldInfo _f in _t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsStandIn(_t) ? _t != typeof(MonoBehaviour) : (_f.IsPublic || _f.IsDefined(typeof(SerializeField), false)) && !_f.IsNotSerialized)
						yield return _f;
		}

		static void CopyFields(object pSource, object pTarget, Dictionary<Object, Object> pMap)
		{
			foreach (FieldInfo _f in Fields(pSource.GetType()))
			{
				if (!IsStandIn(_f.DeclaringType) && !Serialized(_f.FieldType))
					continue;
				_f.SetValue(pTarget, Copy(_f.GetValue(pSource), pMap));
			}
			if (pSource is Behaviour)
				((Behaviour)pTarget).enabled = ((Behaviour)pSource).enabled;
		}

		static bool Serialized(Type pType)
		{
			return pType.IsValueType || pType == typeof(string) || typeof(Object).IsAssignableFrom(pType) || pType.IsArray
				|| pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>) || pType.IsSerializable && !(pType.Namespace ?? "").StartsWith("System") || IsStandIn(pType);
		}

		static object Copy(object pValue, Dictionary<Object, Object> pMap)
		{
			if (pValue == null || pValue is string || pValue is Delegate || pValue.GetType().IsPrimitive || pValue.GetType().IsEnum)
				return pValue;
			Object _o = pValue as Object;
			if (_o != null)
			{
				Object _mapped;
				return pMap.TryGetValue(_o, out _mapped) ? _mapped : pValue;
			}
			Array _array = pValue as Array;
			if (_array != null)
			{
				Array _copy = Array.CreateInstance(_array.GetType().GetElementType(), _array.Length);
				for (int i = 0; i < _array.Length; i++)
					_copy.SetValue(Copy(_array.GetValue(i), pMap), i);
				return _copy;
			}
			Type _type = pValue.GetType();
			if (_type.IsGenericType && (_type.GetGenericTypeDefinition() == typeof(List<>) || _type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				if (_type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				{
					IDictionary _source = (IDictionary)pValue, _dict = (IDictionary)System.Activator.CreateInstance(_type);
					foreach (DictionaryEntry _e in _source)
						_dict[Copy(_e.Key, pMap)] = Copy(_e.Value, pMap);
					return _dict;
				}
				IList _list = (IList)System.Activator.CreateInstance(_type);
				foreach (object _item in (IList)pValue)
					_list.Add(Copy(_item, pMap));
				return _list;
			}
			if (_type.IsValueType || !(_type.IsSerializable || IsStandIn(_type)) || typeof(IEnumerable).IsAssignableFrom(_type))
				return pValue;
			object _clone = _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? System.Activator.CreateInstance(_type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(_type);
			CopyFields(pValue, _clone, pMap);
			return _clone;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// The bounds are dropped in this stub; Unity's RangeAttribute keeps them in its min and max
	/// fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	/// <summary>
	/// The text is dropped in this stub; Unity's HeaderAttribute keeps it in its header field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// At most two required types are held in this stub; Unity's RequireComponent also has a
		/// constructor taking a third.
		/// </summary>
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}
