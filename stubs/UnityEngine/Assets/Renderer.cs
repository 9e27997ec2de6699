// Stand-in for UnityEngine's Renderer family, Sprite and Rendering.SortingGroup: materials and sorting kept as values, nothing drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material sharedMaterialValue;
		private bool materialIsInstance;

		public bool enabled { get; set; } = true;

		public int sortingOrder { get; set; }

		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get { return sharedMaterialValue; }
			set
			{
				sharedMaterialValue = value;
				materialIsInstance = false;
			}
		}

		public Material material
		{
			get
			{
				if (sharedMaterialValue != null && !materialIsInstance)
				{
					sharedMaterialValue = new Material(sharedMaterialValue) { name = sharedMaterialValue.name + " (Instance)" };
					materialIsInstance = true;
				}
				return sharedMaterialValue;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public SpriteRenderer()
		{
			sharedMaterial = new Material(Shader.Find("Sprites/Default"));
		}

		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		public ParticleSystemRenderer()
		{
			sharedMaterial = new Material(Shader.Find("Particles/Standard Unlit"));
		}
	}

	public sealed class Sprite : Object
	{
		private readonly Rect rect;
		private readonly Vector2 pivot;
		private readonly float pixelsPerUnit;

		private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			this.rect = rect;
			this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			this.pixelsPerUnit = pixelsPerUnit;
			// Only the texture's name is kept here, while Unity's Sprite keeps the texture itself
			// and exposes it through its texture property.
			if (texture != null)
				name = texture.name;
		}

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				Vector3 center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite(texture, rect, pivot, 100f);
		}
	}
}

namespace UnityEngine.Rendering
{
	public sealed class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }

		public string sortingLayerName { get; set; } = "Default";
	}
}
