// Stand-in for Unity's device-facing classes, kept plain: renderer, material, texture, camera, animation, audio,
// particles, colliders, physics, input, screen, system info, gizmos, GUI, WWW, asset bundles, profiler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool instanced;
		public bool enabled = true, castShadows = true, receiveShadows = true;
		public int sortingOrder;
		public bool isVisible { get { return enabled && go.activeInHierarchy; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new Material[] { value }; instanced = false; } }
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; } }
		void Instance()
		{
			if (mats.Length == 0) mats = new Material[] { new Material(Shader.Find("Diffuse")) };
			if (instanced) return;
			for (int i = 0; i < mats.Length; i++)
				if (mats[i] != null) { mats[i] = new Material(mats[i]); mats[i].name += " (Instance)"; }
			instanced = true;
		}
		internal override void OnCloned() { instanced = false; }
		public Material material { get { Instance(); return mats[0]; } set { sharedMaterial = value; instanced = true; } }
		public Material[] materials { get { Instance(); return (Material[])mats.Clone(); } set { sharedMaterials = value; instanced = true; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gets a shader, created on first request and cached, unlike Unity, which returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
		public bool isSupported { get { return true; } }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); name = source.name; }
		internal override Object CloneAsset() { Material m = (Material)base.CloneAsset(); m.props = new Dictionary<string, object>(props); return m; }
		T Get<T>(string p, T def) { object v; return props.TryGetValue(p, out v) && v is T ? (T)v : def; }
		public bool HasProperty(string p) { return props.ContainsKey(p); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_O", Vector2.zero); } set { props["_MainTex_ST_O"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST_S", Vector2.one); } set { props["_MainTex_ST_S"] = value; } }
		public void SetColor(string p, Color c) { props[p] = c; }
		public Color GetColor(string p) { return Get(p, Color.white); }
		public void SetFloat(string p, float v) { props[p] = v; }
		public float GetFloat(string p) { return Get(p, 0f); }
		public void SetInt(string p, int v) { props[p] = (float)v; }
		public void SetVector(string p, Vector4 v) { props[p] = v; }
		public Vector4 GetVector(string p) { return Get(p, Vector4.zero); }
		public void SetTexture(string p, Texture t) { props[p] = t; }
		public Texture GetTexture(string p) { return Get<Texture>(p, null); }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object
	{
		internal int w = 2, h = 2;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D() { }
		public Texture2D(int width, int height) { w = width; h = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		internal override Object CloneAsset() { Texture2D t = (Texture2D)base.CloneAsset(); if (pixels != null) t.pixels = (Color[])pixels.Clone(); return t; }
		Color[] Pixels { get { if (pixels == null || pixels.Length != w * h) pixels = new Color[w * h]; return pixels; } }
		/// <summary>
		/// Does nothing, unlike Unity, which copies pixels from the active render target into the
		/// texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { w = width; h = height; pixels = null; return true; }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
		/// <summary>
		/// Out-of-range coordinates are always clamped here, unlike Unity, which repeats them when
		/// wrapMode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { return Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) Pixels[y * w + x] = c; }
		public byte[] EncodeToJPG() { return EncodeToJPG(75); }
		/// <summary>
		/// Returns the same short fixed byte array for any quality and any pixels, unlike Unity,
		/// which encodes the texture's pixels.
		/// </summary>
		public byte[] EncodeToJPG(int quality) { return new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0, 0xFF, 0xD9 }; }
		/// <summary>
		/// Returns a fixed short byte array whatever the pixels, unlike Unity, which encodes the
		/// texture into a full PNG.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }; }
		/// <summary>
		/// Always fails and leaves size and pixels unchanged, unlike Unity, which decodes PNG or
		/// JPG data into the texture and returns true on success.
		/// </summary>
		public bool LoadImage(byte[] data) { return false; }
	}

	public class TextAsset : Object
	{
		string t = "";
		public TextAsset() { }
		public TextAsset(string text) { t = text ?? ""; }
		public string text { get { return t; } set { t = value ?? ""; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(t); } }
		public override string ToString() { return t; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	// --- animation ---
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		float len = 1f;
		public float length { get { return len; } set { len = value; } }
		public float frameRate = 30f;
		public WrapMode wrapMode;
	}

	public sealed class AnimationState : TrackedReference
	{
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time, speed = 1f, weight = 1f;
		public int layer;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		List<string> queue = new List<string>();
		public AnimationClip clip;
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;

		internal override void OnCloned()
		{
			List<AnimationState> l = states;
			states = new List<AnimationState>();
			foreach (AnimationState s in l) states.Add(new AnimationState { clip = s.clip, name = s.name, speed = s.speed, wrapMode = s.wrapMode, layer = s.layer });
			queue = new List<string>();
		}

		void Awake() { if (playAutomatically && clip != null) Play(); }

		/// <summary>
		/// An unknown name gets a new state with an empty clip, so the indexer and Play succeed,
		/// unlike Unity, where the indexer gives null and Play returns false.
		/// </summary>
		AnimationState State(string name)
		{
			if (name == null) return null;
			AnimationState s = states.Find(x => x.name == name);
			if (s == null)
			{
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				states.Add(s = new AnimationState { clip = c, name = name, wrapMode = c.wrapMode });
			}
			return s;
		}

		public AnimationState this[string name] { get { return State(name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = states.Find(x => x.name == name); return s != null && s.enabled; }
		public int GetClipCount() { return states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = states.Find(x => x.name == name); return s == null ? null : s.clip; }
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(x => x.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}
		public void RemoveClip(string clipName) { states.RemoveAll(x => x.name == clipName); }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode)
		{
			string n = clip != null ? clip.name : states.Count > 0 ? states[0].name : null;
			return n != null && Play(n, mode);
		}
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = State(animation);
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0f; }
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// The fade length is ignored and the clip starts at once, unlike Unity, which blends
		/// weights over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }
		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string animation, QueueMode queueMode)
		{
			if (queueMode == QueueMode.PlayNow || !isPlaying) Play(animation);
			else queue.Add(animation);
			return State(animation);
		}
		public void Stop() { queue.Clear(); foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = states.Find(x => x.name == name); if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = states.Find(x => x.name == name); if (s != null) s.time = 0f; }
		public void Sample() { }

		internal override void Tick(float dt)
		{
			if (!enabledField) return;
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode m = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever) continue;
				if (s.time >= s.length || s.time < 0f) { s.enabled = false; s.time = 0f; }
			}
			if (queue.Count > 0 && !isPlaying) { string n = queue[0]; queue.RemoveAt(0); Play(n); }
		}
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public int length { get { return keys.Length; } }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time, t = dt == 0f ? 0f : (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	// --- audio ---
	public class AudioClip : Object
	{
		float len = 1f;
		public float length { get { return len; } set { len = value; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool mute, loop, playOnAwake = true;
		bool playing;
		float elapsed, delay;
		public bool isPlaying { get { return playing; } }
		public float time { get { return elapsed; } set { elapsed = value; } }
		internal override void OnCloned() { playing = false; }
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { playing = false; }
		public void Play() { playing = clip != null; elapsed = 0f; delay = 0f; }
		public void Play(ulong delaySamples) { Play(); delay = delaySamples / 44100f; }
		public void PlayDelayed(float delay) { Play(); this.delay = delay; }
		/// <summary>
		/// Plays nothing and leaves isPlaying unchanged, unlike Unity, which plays the clip once
		/// over the source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { playing = false; elapsed = 0f; }
		public void Pause() { playing = false; }
		internal override void Tick(float dt)
		{
			if (!playing || !enabledField) return;
			dt = Time.unscaledDeltaTime;
			if (delay > 0f) { delay -= dt; return; }
			elapsed += dt;
			float len = clip != null ? clip.length : 0f;
			if (elapsed < len) return;
			if (loop && len > 0f) elapsed %= len;
			else { playing = false; elapsed = 0f; }
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	// --- particles ---
	public class ParticleSystem : Component
	{
		bool playing;
		float elapsed;
		public float duration = 5f, startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, emissionRate = 10f, playbackSpeed = 1f;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public Color startColor = Color.white;
		/// <summary>
		/// Always zero, as this stub never emits particles, unlike Unity, which counts live
		/// particles.
		/// </summary>
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public float time { get { return elapsed; } }
		internal override void OnCloned() { playing = false; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { Each(withChildren, p => { p.playing = true; p.elapsed = 0f; }); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Each(withChildren, p => p.playing = false); }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			if (!withChildren) return playing;
			foreach (ParticleSystem p in go.GetComponentsInChildren<ParticleSystem>(true)) if (p.playing) return true;
			return false;
		}
		void Each(bool withChildren, Action<ParticleSystem> a)
		{
			if (!withChildren) { a(this); return; }
			foreach (ParticleSystem p in go.GetComponentsInChildren<ParticleSystem>(true)) a(p);
		}
		internal override void Tick(float dt)
		{
			if (!playing) return;
			elapsed += dt * playbackSpeed;
			if (!loop && elapsed >= startDelay + duration) playing = false;
		}
	}

	// --- camera ---
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		/// <summary>
		/// Always uses the fixed screen size and ignores rect, unlike Unity, where a camera's
		/// aspect follows its viewport.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.scene)
					if (g.Live && g.tag == "MainCamera")
						foreach (Component c in g.comps) if (c is Camera && ((Camera)c).enabledField && !c.destroyed) return (Camera)c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o); } }

		float HalfH(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfH(v.z), hw = hh * aspect;
			if (hh == 0f) return new Vector3(0f, 0f, v.z);
			return new Vector3((v.x / hw + 1f) * 0.5f * Screen.width, (v.y / hh + 1f) * 0.5f * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hh = HalfH(position.z), hw = hh * aspect;
			Vector3 v = new Vector3((position.x / Screen.width * 2f - 1f) * hw, (position.y / Screen.height * 2f - 1f) * hh, position.z);
			return transform.position + transform.rotation * v;
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(p, orthographic ? transform.forward : p - transform.position);
		}
	}

	// --- physics ---
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		/// <summary>The collider under the finger (Host.Touched): only the main camera's ray through the mouse position hits it.</summary>
		internal static Collider touched;
		static bool Hit(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Camera cam = Camera.main;
			if (touched == null || !touched.enabled || !touched.gameObject.activeInHierarchy || cam == null) return false;
			Ray r = cam.ScreenPointToRay(Input.mousePosition);
			if (r.origin != ray.origin || r.direction != ray.direction) return false;
			hit.collider = touched;
			hit.point = touched.transform.position;
			hit.distance = Vector3.Distance(ray.origin, hit.point);
			return true;
		}
		public static bool Raycast(Ray ray) { RaycastHit h; return Hit(ray, out h); }
		/// <summary>
		/// Every overload that takes a distance, a layer mask or an origin and direction always
		/// misses here, unlike Unity, which casts against the scene's colliders.
		/// </summary>
		public static bool Raycast(Ray ray, float distance) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Hit(ray, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		/// <summary>
		/// Always empty, unlike Unity, which returns every collider the ray hits.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string layerName)
		{
			lock (names)
			{
				int i = names.IndexOf(layerName);
				if (i >= 0 || string.IsNullOrEmpty(layerName)) return string.IsNullOrEmpty(layerName) ? -1 : i;
				if (names.Count >= 32) return -1;
				names.Add(layerName);
				return names.Count - 1;
			}
		}
		public static string LayerToName(int layer) { lock (names) return layer >= 0 && layer < names.Count ? names[layer] : ""; }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	// --- device ---
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, unlike Unity, which reports the real window or display size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 160f; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool fullScreen = true;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(),
			nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		internal static void Set(KeyCode k, bool d)
		{
			if (d) { if (held.Add(k)) nextDown.Add(k); }
			else if (held.Remove(k)) nextUp.Add(k);
		}
		internal static void BeginFrame() { down.UnionWith(nextDown); up.UnionWith(nextUp); nextDown.Clear(); nextUp.Clear(); }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Clear() { held.Clear(); EndFrame(); nextDown.Clear(); nextUp.Clear(); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		/// <summary>
		/// Always the origin, unlike Unity, which reports the pointer position in pixels.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		/// <summary>
		/// Always zero, unlike Unity, which counts the current touches.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static bool multiTouchEnabled = true;
		public static void ResetInputAxes() { down.Clear(); up.Clear(); }
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class SystemInfo
	{
		internal static string id, idPath;
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device_id.txt");
				lock (typeof(SystemInfo))
				{
					if (id != null && idPath == file) return id;
					string v = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
					if (v.Length == 0) { v = Guid.NewGuid().ToString("N"); File.WriteAllText(file, v); }
					idPath = file;
					return id = v;
				}
			}
		}
		/// <summary>
		/// These device values are fixed text and numbers, unlike Unity, which reads them from the
		/// hardware.
		/// </summary>
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string deviceName { get { return "stand-in"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS (stand-in on " + Environment.OSVersion + ")"; } }
		public static string processorType { get { return "stand-in CPU"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "stand-in GPU"; } }
		public static string graphicsDeviceVendor { get { return "stand-in"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0 (stand-in)"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int maxTextureSize { get { return 4096; } }
		public static bool supportsVibration { get { return false; } }
	}

	public static class Caching
	{
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool CleanCache() { return true; }
		public static bool ready { get { return true; } }
	}

	public sealed class WWW : IDisposable
	{
		/// <summary>
		/// No request is ever made: the result is done at once with an error, empty text and no
		/// bytes, unlike Unity, which downloads the URL.
		/// </summary>
		public WWW(string url) { this.url = url; }
		public string url { get; private set; }
		public float progress { get { return 1f; } }
		public bool isDone { get { return true; } }
		public string error { get { return "no network in the engine stand-in"; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public AssetBundle assetBundle { get { return null; } }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		public bool Contains(string name) { return false; }
		/// <summary>
		/// Loads nothing and gives null, unlike Unity, which returns the named asset from the
		/// bundle.
		/// </summary>
		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Profiler
	{
		public static bool enabled;
		/// <summary>
		/// All memory figures are zero here, unlike Unity, which reports the real heap and
		/// allocation sizes.
		/// </summary>
		public static uint GetMonoHeapSize() { return 0; }
		public static uint GetMonoUsedSize() { return 0; }
		public static uint GetTotalAllocatedMemory() { return 0; }
		public static uint GetTotalReservedMemory() { return 0; }
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}

	// --- editor/immediate-mode drawing: no-ops ---
	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public static Color color = Color.white, contentColor = Color.white, backgroundColor = Color.white;
		public static void Label(Rect position, string text) { }
		/// <summary>
		/// Draws nothing and never reports a click, unlike Unity, which draws the button and
		/// returns true when it is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Space(float pixels) { }
	}
}
