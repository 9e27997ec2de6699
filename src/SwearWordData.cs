/*
 * An inspector-filled holder for a list of filter words and a count.
 */
using UnityEngine;

public class SwearWordData : MonoBehaviour {

    public string[] swearWords;
    public int count;
}
