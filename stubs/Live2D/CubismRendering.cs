// Stand-in for the Live2D Cubism SDK's Live2D.Cubism.Rendering: a blank model's render settings and gray flag.
using UnityEngine;

namespace Live2D.Cubism.Rendering
{
	public enum CubismSortingMode
	{
		BackToFrontOrder
	}

	public class CubismRenderController : MonoBehaviour
	{
		private bool isGrayScale;

		public CubismSortingMode SortingMode { get; set; }

		public int SortingOrder { get; set; }

		public string SortingLayer { get; set; }

		public void GrayScale(bool gray)
		{
			isGrayScale = gray;
		}

		public bool IsGrayScale()
		{
			return isGrayScale;
		}
	}
}
