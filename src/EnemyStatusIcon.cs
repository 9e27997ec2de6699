/*
 * Wraps one status sprite so the grid can swap its image by name.
 */
using UnityEngine;

public class EnemyStatusIcon : MonoBehaviour
{
    public UISprite sprite;

    void Awake()
    {               
    }

    public void SetImage(string spriteName)
    {
        sprite.spriteName = spriteName;
    }
}
