// Stand-in for the Live2D Cubism SDK's Live2D.Cubism.Framework: the eye-blink controller's eye opening.
using UnityEngine;

namespace Live2D.Cubism.Framework
{
	public class CubismEyeBlinkController : MonoBehaviour
	{
		public float EyeOpening = 1f;
	}
}
