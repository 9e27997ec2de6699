/*
 * Fills a combo box with every SoundFXType, ten rows visible. Picking an entry stores its integer
 * value on the button property, and a click plays the sound with the stored number.
 */
using System;
using BlackSurvival;
using UnityEngine;

public class SoundTest : MonoBehaviour
{
	public ArchComboBox comboBox;
	public ButtonProperty property;

	void Start ()
	{
		comboBox.Init(); 

		int length = Enum.GetNames(typeof(SoundFXType)).Length;
		comboBox.SetMaxRow(10);
		foreach (SoundFXType type in Enum.GetValues(typeof(SoundFXType)))
		{
			comboBox.AddItem(type.ToString(), delegate {
				property.optionNumber = (int)type;
			});
		} 

	}	

	public void OnClick(ButtonProperty property)
	{
		SoundManager.Instance.GetFx().PlaySoundFX((SoundFXType)property.optionNumber);
	}
}
