// Stand-in for the Live2D Cubism SDK's Live2D.Cubism.Core: drawables of a blank model, which has no vertices.
using UnityEngine;

namespace Live2D.Cubism.Core
{
	public class CubismDrawable : MonoBehaviour
	{
		private Vector3[] vertexPositions = new Vector3[0];

		public Vector3[] VertexPositions
		{
			get { return vertexPositions; }
		}
	}
}
