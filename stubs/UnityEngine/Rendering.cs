// Stands in for Unity: rendering, text, camera, collider, audio and animation types. They are inert state
// holders: they keep what is set and draw or play nothing. Renderer.material is copied per copied object.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class RenderTexture : Texture
	{
		private bool m_bUseMipMap;

		public bool useMipMap
		{
			get { return m_bUseMipMap; }
			set { m_bUseMipMap = value; }
		}
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
		private Dictionary<string, Texture> m_dicTextures = new Dictionary<string, Texture>();
		private Dictionary<string, Color> m_dicColors = new Dictionary<string, Color>();

		public Material()
		{
		}

		internal Material(Material original)
		{
			m_strName = original.m_strName;
			m_dicTextures = new Dictionary<string, Texture>(original.m_dicTextures);
			m_dicColors = new Dictionary<string, Color>(original.m_dicColors);
		}

		public Color color
		{
			get
			{
				Color c;
				return m_dicColors.TryGetValue("_Color", out c) ? c : new Color(1f, 1f, 1f, 1f);
			}
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Texture GetTexture(string propertyName)
		{
			Texture tex;
			return m_dicTextures.TryGetValue(propertyName, out tex) ? tex : null;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_dicTextures[propertyName] = texture;
		}

		public void SetColor(string propertyName, Color color)
		{
			m_dicColors[propertyName] = color;
		}
	}

	public class Font : Object
	{
		private Material m_Material;

		public Material material
		{
			get { return m_Material; }
			set { m_Material = value; }
		}
	}

	public class Mesh : Object
	{
		private Vector3[] m_avVertices = new Vector3[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])m_avVertices.Clone(); }
			set { m_avVertices = (Vector3[])value.Clone(); }
		}
	}

	public class Renderer : Component
	{
		private bool m_bEnabled = true;
		internal Material m_Material;

		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] m_avPositions = new Vector3[0];
		private bool m_bUseWorldSpace = true;

		public bool useWorldSpace
		{
			get { return m_bUseWorldSpace; }
			set { m_bUseWorldSpace = value; }
		}

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref m_avPositions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_avPositions[index] = position;
		}
	}

	public class Collider : Component
	{
	}

	public class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
				{
					m_Mesh = new Mesh();
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	public class TextMesh : Component
	{
		private string m_strText = "";
		private Font m_Font;

		/// <summary>The engine keeps the text natively: null is stored as "".</summary>
		public string text
		{
			get { return m_strText; }
			set { m_strText = value ?? ""; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}
	}

	public class GUIText : Behaviour
	{
		private string m_strText = "";
		private Font m_Font;
		private Vector2 m_vPixelOffset;

		public string text
		{
			get { return m_strText; }
			set { m_strText = value; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public Vector2 pixelOffset
		{
			get { return m_vPixelOffset; }
			set { m_vPixelOffset = value; }
		}
	}

	public class Light : Behaviour
	{
	}

	/// <summary>Camera.current is the first camera of the scene (made on first use when there is none).</summary>
	public class Camera : Behaviour
	{
		public static Camera current
		{
			// Unity's Camera.current is the camera now rendering and is null outside rendering;
			// here it is the first camera found, or a new one.
			get
			{
				foreach (GameObject go in Scene.Objects())
				{
					Camera camera = (Camera)go.FindComponent(typeof(Camera));
					if (camera != null)
					{
						return camera;
					}
				}
				return new GameObject("Camera").AddComponent<Camera>();
			}
		}

		/// <summary>A ray from the screen point straight into the scene (the player picks what it hits).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			// The ray starts at the screen point itself and points along +z; Unity casts it
			// through the camera's projection.
			return new Ray(position, new Vector3(0f, 0f, 1f));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			// Returns the point unchanged, where Unity converts it with the camera.
			return position;
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public class AnimationState
	{
		private bool m_bEnabled;
		private float m_fSpeed = 1f;
		private float m_fWeight;
		private WrapMode m_WrapMode;

		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		public float speed
		{
			get { return m_fSpeed; }
			set { m_fSpeed = value; }
		}

		public float weight
		{
			get { return m_fWeight; }
			set { m_fWeight = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}
	}

	/// <summary>Inert: clips have no length here, so an animation is over as soon as it is played.</summary>
	public class Animation : Behaviour
	{
		private Dictionary<string, AnimationState> m_dicStates = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!m_dicStates.TryGetValue(name, out state))
				{
					state = new AnimationState();
					m_dicStates[name] = state;
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get { return false; }
		}

		public bool IsPlaying(string name)
		{
			return false;
		}

		public bool Play(string animation)
		{
			// Always reports success, while Unity returns false when no clip has that name;
			// isPlaying and IsPlaying stay false.
			return true;
		}

		public void Rewind(string name)
		{
		}

		public void CrossFade(string animation, float fadeLength)
		{
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			return this[animation];
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			return this[animation];
		}
	}
}
