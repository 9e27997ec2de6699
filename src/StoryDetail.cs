/*
 * Switches the detail pane between three story panels. ViewStory shows the main story and hides
 * the return button. ViewRecord shows the interview panel for INTERVIEW, or the record panel with
 * the given type otherwise, shows the return button, and hides the others.
 */
using UnityEngine;

public class StoryDetail : MonoBehaviour
{
    public StoryType story;
    public StoryType record;
    public StoryType interview;
    public ArchTweenButton returnButton;

    public void ViewStory(int charCode)
    {
        gameObject.SetActive(true);
        returnButton.gameObject.SetActive(false);
        story.SetStory(charCode);
        record.Close();
        interview.Close();
    }

    public void ViewRecord(int charCode, RecordType recordType)
    {
        gameObject.SetActive(true);
        returnButton.gameObject.SetActive(true);
        if (recordType == RecordType.INTERVIEW)
        {
            record.Close();
            interview.SetStory(charCode);
        }
        else
        {
            interview.Close();
            record.SetStory(charCode, recordType);
        }
        story.Close();
    }

    public void OnClickReturn()
    {
        // Only the pane is hidden. Bringing the record list back is handled by the story view.
        gameObject.SetActive(false);
    }

}
