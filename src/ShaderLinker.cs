/*
 * On Awake, looks up each child renderer's shared-material shader again by name with Shader.Find,
 * including inactive children.
 */
using UnityEngine;

public class ShaderLinker : MonoBehaviour
{
	void Awake()
	{
		foreach (Renderer child in GetComponentsInChildren<Renderer>(true))
		{
			if (child.sharedMaterial == null)
			{
				continue;
			}

			child.sharedMaterial.shader = Shader.Find(child.sharedMaterial.shader.name);
		}
	}
}
