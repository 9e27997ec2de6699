/*
 * Plays the reveal of one prize. This object's texture fills from 0 to 1 at 1 per second. The
 * image texture then fades in at 3 alpha per second. After a 0.5 s pause, onOpenFinished runs.
 * Enabling the object starts the reveal by itself. Skip either sets up the finished look in
 * advance while the object is inactive, or ends a running reveal. SetProductImage fits both
 * textures to one clamped size.
 */
using UnityEngine;
using System.Collections;

public class GachaShowEffect : MonoBehaviour {
	const int PRODUCT_MIN_SIZE = 100;
	const int PRODUCT_MAX_SIZE = 460;

	const float FILL_SPEED = 1.0f;
	const float APPEAR_SPEED = 3.0f;

	UITexture whiteTex;
	UITexture mainTex;
	UILabel productName;

	Coroutine coroutine;

	public System.Action onOpenFinished;

	Animator animator;

	bool skipFlag;

	public void Init() {
		if(this.animator == null) {
			animator = NGUITools.FindInParents<Animator>(transform);
		}

		if (whiteTex == null) {
			whiteTex = GetComponent<UITexture>();
		}

		if (mainTex == null) {
			mainTex = GameUtil.Bind<UITexture>(transform, "Texture_Image");
		}

		if(productName == null) {
			// The name label is found under the gacha manager's root, not under this object.
			productName = GameUtil.Bind<UILabel>(LobbyGachaManager.inst.transform, "GachaRoot/MainContent/Product/NameBox/Label");
		}
	}

	public void OnEnable() {
		// After a skip made while inactive, the next enable uses up the flag and does not replay,
		// keeping the finished look Skip set.
		if(skipFlag) {
			skipFlag = false;
			return;
		}

		Init();
		Reset();
		Play();
	}

	public void Play() {
		Init();
		whiteTex.fillAmount = 0.0f;
		whiteTex.alpha = 1.0f;
		coroutine = StartCoroutine(Sequence());
	}

	public void Skip() {
		// Inactive: set the finished look and play the skip animation. This branch does not call
		// onOpenFinished.
		if(!gameObject.activeSelf) {
			if(!skipFlag) {
				skipFlag = true;
				whiteTex.fillAmount = 1.0f;
				whiteTex.alpha = 1.0f;
				mainTex.alpha = 1.0f;

				animator.Play("Gacha_Skip");
			}
		}
		else {
			// Active: this acts only on a running reveal. It removes the white fill, shows the
			// image fully and reports the reveal as finished.
			if(coroutine != null) {
				StopCoroutine(coroutine);
				coroutine = null;
				whiteTex.fillAmount = 0;
				mainTex.alpha = 1.0f;

				if(onOpenFinished != null) {
					onOpenFinished();
				}
			}
		}
	}

	public void Reset() {
		Init();
		whiteTex.alpha = 0.0f;
		mainTex.alpha = 0.0f;

		if(coroutine != null) {
			StopCoroutine(coroutine);
			coroutine = null;
		}
	}

	public void SetProductImage(Texture texture) {
		Init();
		if(texture == null) {
			// A missing texture falls back to a bundled icon.
			texture = Resources.Load<Texture>("Icon/rainbow");
		}

		whiteTex.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		mainTex.keepAspectRatio = UIWidget.AspectRatioSource.Free;

		whiteTex.mainTexture = null;
		whiteTex.mainTexture = texture;
		whiteTex.MakePixelPerfect();

		mainTex.mainTexture = null;
		mainTex.mainTexture = texture;
		mainTex.MakePixelPerfect();

		int maxSize = 0;

		// Wider images are sized by width; square or taller ones by height. The size is clamped to
		// 100..460, so a 600-pixel side becomes 460 and an 80-pixel side becomes 100.
		if(mainTex.width > mainTex.height) {
			whiteTex.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			mainTex.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;

			maxSize = Mathf.Clamp(whiteTex.width, PRODUCT_MIN_SIZE, PRODUCT_MAX_SIZE);
		}
		else {
			whiteTex.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			mainTex.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;

			maxSize = Mathf.Clamp(whiteTex.height, PRODUCT_MIN_SIZE, PRODUCT_MAX_SIZE);
		}

		whiteTex.SetDimensions(maxSize, maxSize);
		mainTex.SetDimensions(maxSize, maxSize);
	}

	public void MakeBorder()
	{
		// The white texture is made 10 larger than the image in each dimension, so it shows as a
		// frame around it.
		whiteTex.SetDimensions(mainTex.width + 10, mainTex.height + 10);
	}

	public void SetProductName(string name, Color32 nameColor) {
		Init();
		productName.color = nameColor;
		productName.text = name;
	}

	IEnumerator Sequence() {
		while(whiteTex.fillAmount < 1.0f) {
			whiteTex.fillAmount += FILL_SPEED * Time.deltaTime;

			yield return null;
		}

		// Fading from 0 to 1 takes about a third of a second.
		while(mainTex.alpha < 1.0f) {
			mainTex.alpha += APPEAR_SPEED * Time.deltaTime;

			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		// The finish callback runs only if the coroutine handle is still set.
		if(coroutine != null) {
			coroutine = null;

			if(onOpenFinished != null) {
				onOpenFinished();
			}
		}
	}
}
