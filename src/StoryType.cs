/*
 * Base for story panels. Close hides the object, and the two-argument SetStory falls back to the
 * one-argument form.
 */
using UnityEngine;

public class StoryType : MonoBehaviour
{
    public virtual void SetStory(int charCode)
    {

    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    public virtual void SetStory(int charCode, RecordType recordType)
    {
        SetStory(charCode);
    }

}
