// Stand-in for Unity's plain components: Animator, AudioSource, renderers and materials, LineRenderer, AnimationCurve, Texture2D, NavMeshAgent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public string state = "";
		public void Play(string stateName) { state = stateName; }
		/// <summary>
		/// The layer is ignored, and Play shows at once. Unity shows the new state only after the
		/// animator's next update.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { name = state };
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public bool IsName(string n) => name == n;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, isPlaying;
		public AudioClip lastOneShot;
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; isPlaying |= c != null; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
	}

	public class Material : Object
	{
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string prop, Color c) { colors[prop] = c; }
		public Color GetColor(string prop) { Color c; return colors.TryGetValue(prop, out c) ? c : Color.white; }
	}

	public class Renderer : Component
	{
		Material _material;
		public bool enabled = true;
		public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public float startWidth, endWidth;
		public Color startColor, endColor;
		public Vector3[] points = new Vector3[0];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public int numPositions { get { return points.Length; } set { Array.Resize(ref points, value); } }
		public void SetPosition(int i, Vector3 p) { points[i] = p; }
	}

	/// A curve of (time, value) keys evaluated by linear interpolation.
	[Serializable]
	public class AnimationCurve
	{
		public Vector2[] keys = new Vector2[0];
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].x) return keys[0].y;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].x)
					return Mathf.Lerp(keys[i - 1].y, keys[i].y, (t - keys[i - 1].x) / (keys[i].x - keys[i - 1].x));
			return keys[keys.Length - 1].y;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public byte[] data = new byte[0];
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The bytes are stored undecoded, the size is kept and true is returned. Unity decodes the
		/// image, resizes the texture and returns false on bad data.
		/// </summary>
		public bool LoadImage(byte[] bytes) { data = bytes ?? new byte[0]; return true; }
		public byte[] EncodeToPNG() => data;
		public byte[] EncodeToJPG() => data;
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public bool isStopped;
		public Vector3 destination;
		bool hasPath;

		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }
		static Vector3 flat(Vector3 v) => new Vector3(v.x, 0, v.z);

		/// <summary>
		/// The agent walks straight at speed over x and z. Unity steers along a navmesh path with
		/// acceleration.
		/// </summary>
		void Update()
		{
			if (isStopped || !hasPath)
				return;
			Vector3 to = flat(destination) - flat(transform.position);
			if (to.magnitude <= 1e-3f)
				return;
			transform.rotation = Quaternion.LookRotation(to);
			transform.position += Vector3.ClampMagnitude(to, speed * Time.deltaTime);
		}
	}
}
