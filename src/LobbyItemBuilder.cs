/*
 * Holds protected display settings for subclasses: background type, fade flag, texture or sprite
 * name, and an optional frame color with its on flag. No member in this class reads them.
 */
using UnityEngine;

public class LobbyItemBuilder
{
    protected LobbyItem.BackgroundType bgType;
    protected bool isFade;

    protected Texture2D obj_texture;
    protected string obj_sprite;
    protected bool add_frame_on;
    protected Color32 add_frame_color;
}
