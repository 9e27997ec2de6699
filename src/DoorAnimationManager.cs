/*
 * Controls an NGUI door transition panel: it fires Animator states for closing, idling and
 * opening, plays a named state after a delay, and hides its object.
 */
using UnityEngine;
using System.Collections;

public class DoorAnimationManager : MonoBehaviour {
	static DoorAnimationManager instance = null;
	public static DoorAnimationManager inst { get{ return instance; } set{ instance = value; } }
	[SerializeField]
	Animator animator; 
	[SerializeField]
	UIWidget animPanel;

	public UILabel doorLabel;
	public UILabel doorEffectLabel;
	
	/// <summary>
	/// Clears child UITextures' textures when destroyed.
	/// </summary>
	void OnDestroy() {
		UITexture[] uiTex = GetComponentsInChildren<UITexture>();
		for (int i = 0; uiTex != null && i < uiTex.Length; i++) {
			if( uiTex[i].mainTexture != null) {
				uiTex[i].mainTexture = null;
			}
		}
	}

	public void ChangeLabel(string text) {

		doorLabel.text = text;
		doorEffectLabel.text = text;
	}

	/// <summary>
	/// Only acts in the Lobby scene; without an animator, the object is hidden instead.
	/// </summary>
	public void PlayStart() {
		if (!GlobalData.IsLoadedScene(SceneName.Lobby))	{
			return;
		}
		if (animator == null) {
			Delete();
			return;
		}
		animator.SetTrigger("Close");
		animPanel.alpha = 1f;
	}

	public void PlayIdle()
	{
		animator.SetTrigger("Idle");
		animPanel.alpha = 1f;
	}
	
	/// <summary>
	/// Skipped in the Lobby or Title scene.
	/// </summary>
	public void PlayEnd() {
		if (GlobalData.IsLoadedScene(SceneName.Lobby) || GlobalData.IsLoadedScene(SceneName.Title)) {
			return;
		}
		if (animator == null) {
			Delete();
			return;
		}
		animator.Play("open");
	}

	/// <summary>
	/// The delay is in milliseconds, so 500 waits 0.5 s.
	/// </summary>
	public void PlayAnimation(string key, float ms) {
		this.StartCoroutine (playAnimation(key, ms * 0.001f));
	}

	IEnumerator playAnimation(string key, float ms) {
		yield return new WaitForSeconds(ms);
		animPanel.alpha = 1f;
		animator.Play(key);
	}

	public void Delete () {
		this.gameObject.SetActive(false);
	}
}
