// Plain stand-in for the Unity engine, written from this game's calls: audio, particles, renderers, materials, GUITexture, GUIText.
// They only hold their state: no sound, no pixels.
namespace UnityEngine
{
	public class AudioClip : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Color color = Color.white;
		internal Material Copy() { return new Material { name = name, color = color }; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		bool instanced;
		public bool enabled = true;
		/// <summary>As in Unity, the first use makes this renderer's own copy of its material.</summary>
		public Material material
		{
			get
			{
				if (!instanced) { m_Material = m_Material == null ? new Material() : m_Material.Copy(); instanced = true; }
				return m_Material;
			}
			set { m_Material = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }

	public class GUIElement : Behaviour { }

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public class GUIText : GUIElement
	{
		public string text = "";
	}
}
