// Stand-in for the engine (UnityEngine): components the scripts only set or read, and input, screen, application, prefs, debug, gizmos.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// One id per name, shared by Shader.PropertyToID and Animator.StringToHash, stable for the process.
	static class NameIds
	{
		static readonly Dictionary<string, int> __ids = new Dictionary<string, int>();

		internal static int Of(string pName)
		{
			int _id;
			if (!__ids.TryGetValue(pName, out _id))
				__ids[pName] = _id = __ids.Count + 1;
			return _id;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material __material;

		public Material sharedMaterial { get { return __material; } set { __material = value; } }

		// The first read gives this renderer its own copy of the shared material, as the engine does.
		public Material material
		{
			get
			{
				if (__material == null || !ReferenceEquals(__material.__owner, this))
				{
					__material = __material == null ? new Material() : new Material(__material);
					__material.__owner = this;
				}
				return __material;
			}
			set { __material = value; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 _s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(_s.x), Mathf.Abs(_s.y), Mathf.Abs(_s.z)));
			}
		}
	}

	public class Material : Object
	{
		internal Renderer __owner;
		readonly Dictionary<int, float> __floats = new Dictionary<int, float>();
		readonly Dictionary<int, Vector2> __textureScales = new Dictionary<int, Vector2>();

		public Material() { name = "Material"; }
		public Material(Material pSource)
		{
			name = pSource.name + " (Instance)";
			__floats = new Dictionary<int, float>(pSource.__floats);
			__textureScales = new Dictionary<int, Vector2>(pSource.__textureScales);
		}

		public void SetFloat(string pName, float pValue) { SetFloat(Shader.PropertyToID(pName), pValue); }
		public void SetFloat(int pId, float pValue) { __floats[pId] = pValue; }
		public float GetFloat(string pName) { return GetFloat(Shader.PropertyToID(pName)); }
		public float GetFloat(int pId) { float _v; return __floats.TryGetValue(pId, out _v) ? _v : 0f; }

		public void SetTextureScale(string pName, Vector2 pScale) { __textureScales[Shader.PropertyToID(pName)] = pScale; }
		public Vector2 GetTextureScale(string pName)
		{
			Vector2 _v;
			return __textureScales.TryGetValue(Shader.PropertyToID(pName), out _v) ? _v : new Vector2(1f, 1f);
		}
	}

	public static class Shader
	{
		public static int PropertyToID(string pName) { return NameIds.Of(pName); }
	}

	// Parameters are only kept: there are no states or transitions, so a trigger stays set until
	// ResetTrigger, and reads as a bool.
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public string currentState { get; private set; }
		readonly Dictionary<int, bool> __bools = new Dictionary<int, bool>();
		readonly Dictionary<int, float> __floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> __ints = new Dictionary<int, int>();

		public static int StringToHash(string pName) { return NameIds.Of(pName); }

		public void SetBool(string pName, bool pValue) { SetBool(StringToHash(pName), pValue); }
		public void SetBool(int pId, bool pValue) { __bools[pId] = pValue; }
		public bool GetBool(string pName) { return GetBool(StringToHash(pName)); }
		public bool GetBool(int pId) { bool _v; return __bools.TryGetValue(pId, out _v) && _v; }

		public void SetFloat(string pName, float pValue) { SetFloat(StringToHash(pName), pValue); }
		public void SetFloat(int pId, float pValue) { __floats[pId] = pValue; }
		public float GetFloat(string pName) { return GetFloat(StringToHash(pName)); }
		public float GetFloat(int pId) { float _v; return __floats.TryGetValue(pId, out _v) ? _v : 0f; }

		public void SetInteger(string pName, int pValue) { SetInteger(StringToHash(pName), pValue); }
		public void SetInteger(int pId, int pValue) { __ints[pId] = pValue; }
		public int GetInteger(string pName) { return GetInteger(StringToHash(pName)); }
		public int GetInteger(int pId) { int _v; return __ints.TryGetValue(pId, out _v) ? _v : 0; }

		public void SetTrigger(string pName) { SetTrigger(StringToHash(pName)); }
		public void SetTrigger(int pId) { __bools[pId] = true; }
		public void ResetTrigger(string pName) { ResetTrigger(StringToHash(pName)); }
		public void ResetTrigger(int pId) { __bools[pId] = false; }

		public void Play(string pState) { currentState = pState; }
	}

	public class RuntimeAnimatorController : Object { }

	public class AnimationClip : Object
	{
		public float length;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> __states = new Dictionary<string, AnimationState>();
		AnimationClip __clip;

		public AnimationClip clip
		{
			get { return __clip; }
			set
			{
				__clip = value;
				if (value != null && !__states.ContainsKey(value.name ?? ""))
					AddClip(value, value.name ?? "");
			}
		}

		public void AddClip(AnimationClip pClip, string pName) { __states[pName] = new AnimationState { clip = pClip, name = pName }; }

		public AnimationState this[string pName] { get { AnimationState _s; return __states.TryGetValue(pName, out _s) ? _s : null; } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState _s in __states.Values)
					if (_s.__Running())
						return true;
				return false;
			}
		}

		public bool Play() { return __clip != null && Play(__clip.name ?? ""); }

		public bool Play(string pName)
		{
			AnimationState _state = this[pName];
			if (_state == null)
			{
				Debug.LogWarning("The animation state " + pName + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState _s in __states.Values)
				if (_s != _state)
					_s.__Stop();
			_state.__Play();
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState _s in __states.Values)
				_s.__Stop();
		}
	}

	// Plays once: its time runs with scaled time at its speed from Play, and at the clip's end it
	// stops and rewinds, as the engine's default wrap mode does.
	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		bool __playing;
		float __time, __speed = 1f, __clock;

		public float length { get { return clip != null ? clip.length : 0f; } }

		public float time
		{
			get { __Sync(); return __Now(); }
			set { __time = value; __clock = Time.time; }
		}

		public float speed
		{
			get { return __speed; }
			set { __Sync(); __time = __Now(); __clock = Time.time; __speed = value; }
		}

		float __Now() { return __playing ? __time + (Time.time - __clock) * __speed : __time; }

		void __Sync()
		{
			float _t = __Now();
			if (__playing && (__speed >= 0f ? _t >= length : _t <= 0f))
				__Stop();
		}

		internal bool __Running() { __Sync(); return __playing; }

		internal void __Play()
		{
			__Sync();
			if (__playing)
				return;
			__playing = true;
			__clock = Time.time;
		}

		internal void __Stop() { __playing = false; __time = 0f; }
	}

	public class ParticleSystem : Component
	{
		bool __playing;

		public bool isPlaying { get { return __playing; } }

		// As in the engine, the particle systems of the children play and stop with it.
		public void Play()
		{
			__playing = true;
			foreach (ParticleSystem _p in GetComponentsInChildren<ParticleSystem>())
				_p.__playing = true;
		}

		public void Stop()
		{
			__playing = false;
			foreach (ParticleSystem _p in GetComponentsInChildren<ParticleSystem>())
				_p.__playing = false;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		float? __aspect;

		public float aspect
		{
			get { return __aspect ?? (float)Screen.width / Screen.height; }
			set { __aspect = value; }
		}

		public static Camera main
		{
			get
			{
				foreach (Camera _c in FindObjectsOfType<Camera>())
					if (_c.enabled && _c.CompareTag("MainCamera"))
						return _c;
				return null;
			}
		}

		// From the camera's position through the pixel on a view plane at depth 1.
		public Ray ScreenPointToRay(Vector3 pPosition)
		{
			float _tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float _x = (2f * pPosition.x / Screen.width - 1f) * _tan * aspect;
			float _y = (2f * pPosition.y / Screen.height - 1f) * _tan;
			return new Ray(transform.position, transform.rotation * new Vector3(_x, _y, 1f));
		}
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		public Vector3[] positions = new Vector3[0];
		public float startWidth = 1f, endWidth = 1f;

		public void SetVertexCount(int pCount) { Array.Resize(ref positions, pCount); }

		public void SetPosition(int pIndex, Vector3 pPosition)
		{
			if (pIndex < 0 || pIndex >= positions.Length)
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
			else
				positions[pIndex] = pPosition;
		}

		public void SetWidth(float pStart, float pEnd) { startWidth = pStart; endWidth = pEnd; }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
		JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	// The host holds keys, buttons and mouse buttons and sets axes; the Down and Up reads compare
	// with the state at the end of the previous frame. Axes keep their value until set again.
	public static class Input
	{
		static readonly Dictionary<string, float> __axes = new Dictionary<string, float>();
		static HashSet<string> __buttons = new HashSet<string>(), __buttonsBefore = new HashSet<string>();
		static HashSet<KeyCode> __keys = new HashSet<KeyCode>(), __keysBefore = new HashSet<KeyCode>();
		static HashSet<int> __mouse = new HashSet<int>(), __mouseBefore = new HashSet<int>();

		public static Vector3 mousePosition { get; set; }

		public static void SetAxis(string pName, float pValue) { __axes[pName] = pValue; }
		public static void SetButton(string pName, bool pHeld) { Hold(__buttons, pName, pHeld); }
		public static void SetKey(KeyCode pKey, bool pHeld) { Hold(__keys, pKey, pHeld); }
		public static void SetMouseButton(int pButton, bool pHeld) { Hold(__mouse, pButton, pHeld); }

		static void Hold<T>(HashSet<T> pSet, T pItem, bool pHeld)
		{
			if (pHeld)
				pSet.Add(pItem);
			else
				pSet.Remove(pItem);
		}

		static bool Down<T>(HashSet<T> pNow, HashSet<T> pBefore, T pItem) { return pNow.Contains(pItem) && !pBefore.Contains(pItem); }

		static bool AnyDown<T>(HashSet<T> pNow, HashSet<T> pBefore)
		{
			foreach (T _item in pNow)
				if (!pBefore.Contains(_item))
					return true;
			return false;
		}

		public static float GetAxis(string pName) { float _v; return __axes.TryGetValue(pName, out _v) ? _v : 0f; }
		public static bool GetButton(string pName) { return __buttons.Contains(pName); }
		public static bool GetButtonDown(string pName) { return Down(__buttons, __buttonsBefore, pName); }
		public static bool GetKeyDown(KeyCode pKey) { return Down(__keys, __keysBefore, pKey); }
		public static bool GetKeyDown(string pName) { return GetKeyDown(Key(pName)); }
		public static bool GetKeyUp(KeyCode pKey) { return Down(__keysBefore, __keys, pKey); }
		public static bool GetMouseButton(int pButton) { return __mouse.Contains(pButton); }
		public static bool GetMouseButtonDown(int pButton) { return Down(__mouse, __mouseBefore, pButton); }
		public static bool GetMouseButtonUp(int pButton) { return Down(__mouseBefore, __mouse, pButton); }

		public static bool anyKeyDown
		{
			get { return AnyDown(__keys, __keysBefore) || AnyDown(__buttons, __buttonsBefore) || AnyDown(__mouse, __mouseBefore); }
		}

		// The engine's key names: "a", "1", "up", "page up", "left shift", "escape", "joystick button 7"...
		static KeyCode Key(string pName)
		{
			string _n = pName.Trim().ToLowerInvariant();
			if (_n.StartsWith("joystick button "))
				_n = "joystickbutton" + _n.Substring(16);
			else if (_n == "up" || _n == "down" || _n == "left" || _n == "right")
				_n += "arrow";
			else if (_n.Length == 1 && char.IsDigit(_n[0]))
				_n = "alpha" + _n;
			_n = _n.Replace(" ", "");
			KeyCode _key;
			if (_n.Length > 0 && char.IsLetter(_n[0]) && Enum.TryParse(_n, true, out _key))
				return _key;
			throw new ArgumentException("Input Key named: " + pName + " is unknown");
		}

		internal static void EndFrame()
		{
			__buttonsBefore = new HashSet<string>(__buttons);
			__keysBefore = new HashSet<KeyCode>(__keys);
			__mouseBefore = new HashSet<int>(__mouse);
		}

		internal static void __Reset()
		{
			__axes.Clear();
			__buttons.Clear();
			__buttonsBefore.Clear();
			__keys.Clear();
			__keysBefore.Clear();
			__mouse.Clear();
			__mouseBefore.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static bool showCursor = true;
		public static int width = 1280, height = 720;
	}

	// No scenes exist here: the level asked for is kept and printed, and so is a quit request.
	public static class Application
	{
		public static int loadedLevel { get; private set; } = -1;
		public static string loadedLevelName { get; private set; } = "";
		public static bool isQuitRequested { get; private set; }

		public static void LoadLevel(int pIndex)
		{
			loadedLevel = pIndex;
			loadedLevelName = "";
			Console.WriteLine("Application.LoadLevel(" + pIndex + ")");
		}

		public static void LoadLevel(string pName)
		{
			loadedLevel = -1;
			loadedLevelName = pName;
			Console.WriteLine("Application.LoadLevel(\"" + pName + "\")");
		}

		public static AsyncOperation LoadLevelAsync(string pName)
		{
			loadedLevel = -1;
			loadedLevelName = pName;
			Console.WriteLine("Application.LoadLevelAsync(\"" + pName + "\")");
			return new AsyncOperation { isDone = true };
		}

		public static void Quit()
		{
			isQuitRequested = true;
			Console.WriteLine("Application.Quit()");
		}

		internal static void __Reset()
		{
			loadedLevel = -1;
			loadedLevelName = "";
			isQuitRequested = false;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> __values = new Dictionary<string, object>();

		public static bool HasKey(string pKey) { return __values.ContainsKey(pKey); }
		public static void SetInt(string pKey, int pValue) { __values[pKey] = pValue; }
		public static void SetString(string pKey, string pValue) { __values[pKey] = pValue; }

		public static int GetInt(string pKey, int pDefault = 0)
		{
			object _v;
			return __values.TryGetValue(pKey, out _v) && _v is int ? (int)_v : pDefault;
		}

		public static string GetString(string pKey, string pDefault = "")
		{
			object _v;
			return __values.TryGetValue(pKey, out _v) && _v is string ? (string)_v : pDefault;
		}

		internal static void __Reset() { __values.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object pMessage) { Console.WriteLine(pMessage); }
		public static void LogWarning(object pMessage) { Console.WriteLine("Warning: " + pMessage); }
		public static void LogError(object pMessage) { Console.WriteLine("Error: " + pMessage); }
	}

	// Editor drawing: nothing is drawn here.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 pFrom, Vector3 pTo) { }
		public static void DrawRay(Ray pRay) { }
		public static void DrawSphere(Vector3 pCenter, float pRadius) { }
		public static void DrawWireSphere(Vector3 pCenter, float pRadius) { }
	}
}
