/*
 * Scrolls a texture sideways by moving its UV x offset by time multiplied by speed.
 */
using UnityEngine;

public class TexUVFlow : MonoBehaviour
{
	public float speed = 1;

	UITexture texture;

	void Start() {

		texture = GetComponent<UITexture>();
	}

	void Update() {

		texture.uvRect = new Rect(Time.time * speed, 0f, 4.12f, 1f);
	}
}
