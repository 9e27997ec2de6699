/*
 * Drives a skill cut-in: SetCharacter picks the character's skin texture, its crop and its facing,
 * the skill name is shown in bold NGUI markup, and the Animation restarts from the beginning on
 * each Play. Init must be called before any other method, since nothing else binds the fields.
 */
using UnityEngine;

public class SkillEffectManager : MonoBehaviour
{
	private Animation effect;
	private UILabel skillLabel;
	private UITexture charRenderer;

	public void Init()
	{
		effect = gameObject.GetComponent<Animation>();

		skillLabel = GameUtil.Bind<UILabel>(effect.transform, "border/Label");
		charRenderer = GameUtil.Bind<UITexture>(effect.transform, "cutscene/render");
	}

	public void OnDestroy() {

		charRenderer.mainTexture = null;
	}

	public void SetCharacter(int skinType)
	{
		float scaleX = GameDB.character.FindSkinData(skinType).ingameScaleX;
		// A negative ingame X scale means the skin is mirrored, so the render turns 180 degrees
		// about Y to match it.
		float rot = scaleX < 0 ? 180 : 0;

		Texture2D charTexture = GameDB.character.GetSkinTexture(skinType);
		charRenderer.mainTexture = charTexture;
		charRenderer.uvRect = GameDB.character.GetSkillEffectPosition(skinType);
		charRenderer.transform.localRotation = Quaternion.Euler(0f, rot, 0f);
	}

	public void Play(string skillName) {

		skillLabel.text = string.Format("[b]{0}[/b]", skillName);
		PlayAnimation();
	}

	public void Play(int skinType, string skillName)
	{
		SetCharacter(skinType);
		skillLabel.text = string.Format("[b]{0}[/b]", skillName);
		PlayAnimation();
	}

	private void PlayAnimation()
	{
		if(!effect.gameObject.activeSelf)
			effect.gameObject.SetActive(true);

		if(effect.isPlaying)
			effect.Stop();

		effect.Play();
	}
}
