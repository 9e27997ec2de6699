/*
 * Shows at most one extra marker on a card: grade stars, a free-trial badge or a dead mark. Each
 * setter calls reset first, which hides all three, so switching markers never leaves the previous
 * one visible.
 */
using UnityEngine;

public class LobbyItemAdd : MonoBehaviour
{
	public LobbyItemGrade grade;
    public GameObject freetrial;
    public CharacterDeadMark deadMark;

    public void setFreetrial()
    {
        reset();
        freetrial.SetActive(true);
    }
	
	public void setGrade(int count)
    {
		reset();
		grade.gameObject.SetActive(true);
		grade.set(count);
	}
	
	public void setDeadMark(long time, System.Action expireCallback = null)
    {
        reset();
        deadMark.gameObject.SetActive(true);
        deadMark.StartDeadMark(time, expireCallback);
	}

    public void reset()
    {
        grade.gameObject.SetActive(false);
        freetrial.gameObject.SetActive(false);
        deadMark.gameObject.SetActive(false);
    }
}
