// Stand-in for the Live2D Cubism SDK's Live2D.Cubism.Rendering.Masking: mask controllers and their mask texture.
using UnityEngine;

namespace Live2D.Cubism.Rendering.Masking
{
	public class CubismMaskTexture : Object
	{
		public const int Size = 1024;

		private Texture2D renderTexture;

		public CubismMaskTexture()
		{
			// Makes a Texture2D at once; the SDK renders masks into a RenderTexture.
			renderTexture = new Texture2D(Size, Size);
		}

		public void DeleteRenderTexture()
		{
			if (renderTexture != null)
			{
				Object.Destroy(renderTexture);
				renderTexture = null;
			}
		}
	}

	public class CubismMaskController : MonoBehaviour
	{
		private CubismMaskTexture maskTexture;

		public CubismMaskTexture MaskTexture
		{
			get
			{
				if (maskTexture == null)
				{
					maskTexture = new CubismMaskTexture();
				}
				return maskTexture;
			}
		}
	}
}
