/*
 * Popup tooltip whose text label is shown or hidden each time the tooltip is clicked.
 */
using UnityEngine;

public class Popup_Tooltip : MonoBehaviour 
{
	public GameObject contents;
	private UILabel contentsLabel;

	void Awake ()
	{
		contentsLabel = contents.GetComponent<UILabel> ();
	}

	public void SetContents (string contents)
	{
		contentsLabel.text = contents;
	}

	public void OnClickTooltip ()
	{
		contents.SetActive (!contents.activeSelf);
	}
}
