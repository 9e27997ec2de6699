/*
 * Shows the lobby character in its current skin, greyed out when dead, and redraws only when the
 * skin code or dead flag differs from the cached pair.
 */
using UnityEngine;
using BlackSurvival.Model;

public class LobbyRoomCharacter : MonoBehaviour
{   
    public SkinRenderer characterRenderer;
    public UIPanel widget;
    
    private int currentSkinCode = 0;
    private bool isDead = false;

    private void Init(Character character)
    {
        // E.g. cached (5, false) and incoming (5, true) differ, so the character is redrawn greyed
        // out.
        if (IsSameSkin(character.activeCharacterSkinType, character.characterStatus == CharacterStatus.DEAD))
        {   //서버에서 가져온 데이터와, 클라이언트에서 가지고 있는 데이터가 일치할 경우
            return;
        }
        SetCharacter();
    }

    /// <summary>
    /// Not a pure check: on a mismatch it overwrites the cache with the new values before returning
    /// false, so SetCharacter then reads the new ones.
    /// </summary>
    private bool IsSameSkin(int skincode, bool isDead)
    {
        if (currentSkinCode != skincode || this.isDead != isDead)
        {
            currentSkinCode = skincode;
            this.isDead = isDead;
            return false;
        }

        return true;
    }

    public void Clear()
    {
        // Forces a redraw on the next Show unless the incoming skin code is also 0 and the dead
        // flag is unchanged.
        this.currentSkinCode = 0;
    }
    
    private void SetCharacter()
    {
        this.characterRenderer.SetSkin(this.currentSkinCode,MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsActiveLive2D(this.currentSkinCode));
        this.characterRenderer.GrayScale(isDead);
    }

    public void Show(bool isShow)
    {
        // Init runs even when hiding, so the cache stays current either way.
        Init(Lobby.inst.lobby.EnterCharacter);
        if (isShow)
        {
            this.widget.gameObject.SetActive(true);
        }
        else
        {
            this.widget.gameObject.SetActive(false);
        }
    }
}
