// Stand-in for what Unity's renderer, animator, mixer and physics would do (UnityEngine): plain placeholders that
// keep the values the scripts set and record what they play, so a run can be followed without a screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are ignored in this stub, while Unity makes a texture of that size.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }

		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		internal MeshFilter owner;
		public Vector3[] vertices = new Vector3[0];

		public void Clear() { vertices = new Vector3[0]; }

		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> all = new List<Vector3>();
			foreach (CombineInstance ci in combine)
			{
				foreach (Vector3 v in ci.mesh.vertices) all.Add(ci.transform.MultiplyPoint3x4(v));
			}
			vertices = all.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;

		/// As in Unity, the first read gives this filter a mesh of its own.
		public Mesh mesh
		{
			get
			{
				if (m_mesh == null || m_mesh.owner != this)
				{
					Mesh own = new Mesh();
					if (m_mesh != null) own.vertices = (Vector3[])m_mesh.vertices.Clone();
					own.owner = this;
					m_mesh = own;
				}
				return m_mesh;
			}
			set { m_mesh = value; }
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }

	public class ParticleSystem : Component
	{
		public int emitted { get; private set; }
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Only adds to a count in this stub, where Unity spawns the particles.
		/// </summary>
		public void Emit(int count) { emitted += count; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public float speed { get; set; } = 1f;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// The clip playing now, or null.
		public string playing { get; private set; }

		public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }

		/// <summary>
		/// The clip is ignored in this stub: only a state under newName is made, while Unity adds
		/// the clip itself.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { name = newName }; }

		public bool Play(string animation)
		{
			if (!states.ContainsKey(animation)) return false;
			playing = animation;
			return true;
		}

		public void Stop() { playing = null; }
	}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }
		public int plays { get; private set; }
		public bool isPlaying { get; private set; }

		public void Play() { plays++; isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		/// The first active camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.allObjects)
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && go.tag == "MainCamera" && c.isActiveAndEnabled) return c;
				}
				return null;
			}
		}
	}

	/// Reads a local file (a path or a file:// address).
	public class WWW : YieldInstruction
	{
		public readonly byte[] bytes;
		public readonly string error;

		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "Couldn't open " + url;
		}

		public Texture2D texture
		{
			// Decodes no image in this stub: each read gives a new 1x1 texture named after the
			// byte count, while Unity loads the bytes as an image.
			get
			{
				Texture2D t = new Texture2D(1, 1);
				t.name = error == null ? "image " + bytes.Length + " bytes" : "error";
				return t;
			}
		}
	}
}
