/*
 * Sets up a fixed-size record button with a label, a "new" marker and a click callback; Check
 * clears only the marker, and DisableButton wipes the label and callback before hiding the whole
 * object.
 */
using UnityEngine;

public class LobbyRecordButton : MonoBehaviour {
    public UIWidget widget;
    public UILabel label;
    public GameObject newIcon;

    public ArchTweenButton button;
	private readonly Vector2 recordSize = new Vector2(400, 120);

    public void CreateRecordButton(bool isComplete, bool isNew, string label, EventDelegate callback) {

		// The size is reapplied on every call, always 400 by 120.
		widget.SetDimensions((int) recordSize.x, (int) recordSize.y);

        this.label.text = label;
        newIcon.SetActive(isNew);
        // An incomplete record gets a disabled button but still receives its callback.
        button.isEnable(isComplete);
        button.SetClickCallback(callback);
    }

    public void EnableButton() {
        button.isEnable(true);
    }

    public void Check() {

        // 클릭하면 아이콘만 꺼진다.
        if(newIcon.activeSelf) {
            newIcon.SetActive(false);
        }
    }

    public void DisableButton() {
        reset();
        this.gameObject.SetActive(false);
    }

    void reset() {
        label.text = string.Empty;
        // Dropping the callback keeps a hidden button from running an old handler if it is shown
        // again.
        button.SetClickCallback(null);
    }
}
