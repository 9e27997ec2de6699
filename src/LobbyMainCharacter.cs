/*
 * Displays the user's active lobby character and whether it is temporarily dead. On enable it
 * requests the active character, stores it in the lobby model and subscribes to the
 * enter-character event, which redraws the skin and dead state. When the dead countdown ends, the
 * character is set to normal locally, the user record is saved to the server, and the status is
 * redrawn. Init binds the renderer and dead mark by child name and must run before OnDisable,
 * which calls the renderer directly.
 */
using BlackSurvival.Model;
using Live2D.Cubism.Rendering;
using Valvador.Http;
using System;

using UnityEngine;

public class LobbyMainCharacter : MonoBehaviour
{
    private SkinRenderer character_tex;

    private GameObject objectDeadMark;
    private CharacterDeadMark deadMark;

    private DateTime toNormalRemainAtTheTime;

    public void Init()
    {
        character_tex = GameUtil.Bind<SkinRenderer>(transform, "SkinRenderer");
        deadMark = GameUtil.Bind<CharacterDeadMark>(transform, "Dead_Mark");

        objectDeadMark = deadMark.gameObject;
    }

    private void OnEnable()
    {
        HttpRequest request = CharacterApi.activeCharacter();
        RequestDelegate.request(request, (RequestDelegateError err, CharacterApi.ActiveCharacterResult res) =>
        {
            if (err != null)
            {
                // On error, only the message is logged and the lobby model keeps its previous
                // character.
                ArchLogger.Error(err.message);

                return;
            }

            Lobby.inst.lobby.UpdateEnterCharacter(res.activeCharacter);
        });

        // Subscribing here and unsubscribing in OnDisable keeps the handler attached only while
        // the object is active.
        if(Lobby.inst != null)
            Lobby.inst.eventManager.OnUpdateEnterCharacter += UpdateEnterCharacter;
    }

    private void OnDisable()
    {
        if(Lobby.inst != null)
            Lobby.inst.eventManager.OnUpdateEnterCharacter -= UpdateEnterCharacter;

        character_tex.ClearSkin();
    }

    public void UpdateEnterCharacter()
    {
        if (Lobby.inst == null || Lobby.inst.lobby.EnterCharacter == null)
            return;

        if (character_tex == null)
        {
            ArchLogger.Error("[LobbyMainCharacter.update] character texture is null");
            return;
        }

        // The skin is drawn as Live2D only when the product manager reports Live2D as active for
        // that skin type.
        character_tex.SetSkin(Lobby.inst.lobby.EnterCharacter.activeCharacterSkinType, Lobby_Product_Manager.inst.IsActiveLive2D(Lobby.inst.lobby.EnterCharacter.activeCharacterSkinType));
        
        SetCharacterStatus();
    }

    private void SetCharacterStatus()
    {
        // Any positive toNormalRemainSeconds counts as dead; zero or a negative value counts as
        // normal.
        bool isDead = (0L < Lobby.inst.lobby.EnterCharacter.toNormalRemainSeconds) ? true : false;

        character_tex.GrayScale(isDead);
        objectDeadMark.SetActive(isDead);

        if (isDead)
        {
            // When the countdown finishes, the callback sets the user's active character to this
            // one and saves the user. After the server replies, the recursive SetCharacterStatus
            // call sees 0 seconds and shows the character as alive.
            deadMark.StartDeadMark(Lobby.inst.lobby.EnterCharacter.toNormalRemainSeconds, () =>
            {
                Lobby.inst.lobby.EnterCharacter.characterStatus = CharacterStatus.NORMAL;
                Lobby.inst.lobby.EnterCharacter.toNormalRemainSeconds = 0;

                Lobby.inst.user.PlayUser.activeCharacterNum = Lobby.inst.lobby.EnterCharacter.characterNum;

                HttpRequest request = UserApi.modify(Lobby.inst.user.PlayUser.userNum, new UserModifyModel(Lobby.inst.user.PlayUser));
                RequestDelegate.request(request, (RequestDelegateError err, UserApi.ModifyResult res) =>
                {
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);

                        return;
                    }

                    Lobby.inst.user.Update(res.user);

                    SetCharacterStatus();
                });
            });
        }
    }

    public void OnclickButton(ButtonProperty property)
    {
        // Only "MainCharacter" is handled: it closes the main menu and its containers, opens the
        // character detail once its data is set, and plays the selection voice.
        switch (property.optionText)
        {
            case "MainCharacter":
                LobbyPanelManager.inst.closePanel(Lobby_MainMenu.inst);
                Lobby_MainMenu.inst.CloseContainers();
                LobbyCharacterDetail.inst.SetCharacterData(Lobby.inst.lobby.EnterCharacter.characterClass, true, () => { LobbyCharacterDetail.inst.open(); });

                SoundManager.Instance.GetVoice().PlaySoundVoice_Character(Lobby.inst.lobby.EnterCharacter.characterClass, SoundTotalSituation.SELECT);
                break;
        }
    }
}
