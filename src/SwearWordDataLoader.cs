/*
 * Holds inspector references to a word-list text asset and its SwearWordData target.
 */
using UnityEngine;

public class SwearWordDataLoader : MonoBehaviour {

    public TextAsset swearWordText;
    public SwearWordData swearWordData;
}
