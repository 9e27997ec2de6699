/*
 * An in-lobby admin panel that lets a tester change league and character grade, reset or grant
 * currency, buy every missing skin, revive or kill the entered character, wipe the account, and
 * clear the locally stored user number. Almost every action builds an HTTP request and sends it
 * through request<T>; each callback logs err.message and stops on error, or else updates the
 * shared Lobby.inst state and shows an alert. RequestData fills the skins and characters fields
 * before the view is used, and OnClickAllSkins and its coroutine read those fields. Awake builds
 * the league and grade combo boxes and selects the current values.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using BlackSurvival.Model;
using Valvador.Http;
using static RequestDelegate;

public class LobbyAdminView : BigPopUpView
{
    /// <summary>
    /// Filled by RequestData from the server's character list; OnClickAllSkins picks the purchased
    /// or free ones from it.
    /// </summary>
    private List<Character> characters;
    /// <summary>
    /// Filled by RequestData with the non-default skins only; AdminBuySkins filters these by
    /// character class and the owned flag.
    /// </summary>
    private List<CharacterSkin> skins;

    /// <summary>
    /// One entry per League value, built in Awake; choosing an entry calls OnClickLeague.
    /// </summary>
    public ArchComboBox leagueBox;
    public ArchComboBox gradeBox;

    private void Awake()
    {
        leagueBox.Init();
        leagueBox.SetMaxRow(5);
        // Since C# 5 each foreach iteration has its own league variable, so each item's lambda
        // sends its own league.
        foreach (League league in Enum.GetValues(typeof(League)))
        {
            leagueBox.tool.AddItem(league.GetLocalizationName(), () => { OnClickLeague(league); });
        }

        // The initial selection comes from the player's current league, matched by its localized
        // name.
        leagueBox.UpdateSelection(Lobby.inst.user.PlayUser.league.GetLocalizationName());

        gradeBox.Init();
        gradeBox.SetMaxRow(5);
        for( int i = 1 ; i <= 5; ++i )
        {
            var grade = i; // for closure
            gradeBox.AddItem(((CharacterGrade)i).ToString(), () =>
            {
                // The edit targets whichever character is entered at click time, not at Awake
                // time.
                var req = CharacterApi.CharacterEdit(grade, Lobby.inst.lobby.EnterCharacter.characterClass);
                request<CharacterApi.CharacterEditResult>(req, (err, res) =>
                {
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        return;
                    }

                    // The local owned-character entry is found by the class returned from the
                    // server, and only its grade is copied over.
                    var enterChar = MonoBehaviourInstance<Lobby_Product_Manager>.Instance.GetOwnCharacters.Find(x => x.characterClass == res.character.characterClass);

                    enterChar.characterGrade = res.character.characterGrade;

                    PopUpControl.inst.Alert(string.Format("{0}로 캐릭터 등급 변경 완료.", res.character.characterGrade), null);
                });
            });
        }

        gradeBox.UpdateSelection(Lobby.inst.lobby.EnterCharacter.characterGrade.ToString());
    }

    private void OnClickLeague(League selectedLeague)
    {
        // The endpoint receives the chosen league's rankPointUpperLimit as a rank-point value, not
        // the league itself; the league shown afterwards is whatever comes back in res.user.
        var rankPoint = GameDB.league.Find(selectedLeague).rankPointUpperLimit;

        // The path is /users/{userNum}/edit/{points}; for example, user 42 and a limit of 1000
        // give /users/42/edit/1000.
        var req = HttpRequestFactory.Get(ApiConstants.Url(string.Format("/users/{0}/edit/{1}",
            Lobby.inst.user.PlayUser.userNum, rankPoint)), null);

        request<OnClickAdminLeagueResult>(req, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            Lobby.inst.lobby.CarnivorousTenPlay = res.battleRecord.carnivBattle;
            Lobby.inst.user.Update(res.user);

            // The box is re-selected from the updated user, so it shows the league the server
            // returned even if that differs from the one clicked.
            leagueBox.UpdateSelection(Lobby.inst.user.PlayUser.league.GetLocalizationName());

            // Quests are refreshed after the league change, and the completion alert appears only
            // if that refresh succeeds; on failure nothing is shown.
            MonoBehaviourInstance<LobbyQuestManager>.inst.Refresh((success) =>
            {
                if (success == false) return;

                PopUpControl.inst.Alert(string.Format("{0}로 리그 변경 완료.", Lobby.inst.user.PlayUser.league.GetLocalizationName()), null);
            });
        });
    }

    /// <summary>
    /// Works like OnClickLeague, but it is bound to a UI button whose optionNumber is cast to
    /// League.
    /// </summary>
    public void OnClickQuickLeague(ButtonProperty property)
    {
        var rankPoint = GameDB.league.Find((League)property.optionNumber).rankPointUpperLimit;

        var req = HttpRequestFactory.Get(ApiConstants.Url(string.Format("/users/{0}/edit/{1}",
            Lobby.inst.user.PlayUser.userNum, rankPoint)), null);

        request<OnClickAdminLeagueResult>(req, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            Lobby.inst.lobby.CarnivorousTenPlay = res.battleRecord.carnivBattle;
            Lobby.inst.user.Update(res.user);

            leagueBox.UpdateSelection(Lobby.inst.user.PlayUser.league.GetLocalizationName());

            MonoBehaviourInstance<LobbyQuestManager>.inst.Refresh((success) =>
            {
                if (success == false) return;

                PopUpControl.inst.Alert(string.Format("{0}로 리그 변경 완료.", Lobby.inst.user.PlayUser.league.GetLocalizationName()), null);
            });
        });
    }

    public void OnClickResetAssets()
    {
        // DELETE on /users/assets; on success only the asset part of the local user is updated,
        // through UpdateAsset.
        var req = HttpRequestFactory.Delete(ApiConstants.Url("/users/assets"), null);
        request<OnClickAdminLeagueResult>(req, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            Lobby.inst.user.UpdateAsset(res.user);

            PopUpControl.inst.Alert("재화 초기화 완료", null);
        });
    }

    /// <summary>
    /// Three loaders go to ArchAsync.Parallel: non-default skins, characters and all products. Each
    /// one reports false on failure, and Excute hands the combined outcome to responsedCallback.
    /// </summary>
    public override void RequestData(Action<bool> responsedCallback)
    {
        ArchAsync.Parallel(new[] {
            // 스킨 보유 캐릭터 채워지기
            (Action<bool> cb) => {
                var req = CharacterApi.skins();
                request<CharacterApi.SkinsResult>(req, (err, res) => {
                    if (err != null) {
                        ArchLogger.Error(err.message);
                        cb(false);
                        return;
                    }

                    this.skins = res.skins.FindAll(x => !GameDB.character.IsDefaultSkin(x.characterSkinType));
                    cb(true);
                });
            },
            (Action<bool> cb) =>
            {
                var req = CharacterApi.characters();
                request<CharacterApi.CharactersResult>(req, (err, res) => {
                    // LoadingOff runs before the error check, so the loading indicator closes on
                    // both success and failure.
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                    if (err != null) {
                        ArchLogger.Error(err.message);
                        cb(false);
                        return;
                    }
                    this.characters = res.characters;
                    cb(true);
                });
            },
            (Action<bool> cb) => MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct((res) => cb(res != null))
        }).Excute(responsedCallback);
    }

    public void OnClickCurrency()
    {
        // Only works in debug builds. The same edit path is used with 0 in the value slot, and the
        // returned user replaces the local one.
        if (Debug.isDebugBuild == false) return;
        var req = HttpRequestFactory.Get(ApiConstants.Url(string.Format("/users/{0}/edit/0",
            Lobby.inst.user.PlayUser.userNum)), null);

        request<OnClickAdminResult>(req, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }
            Lobby.inst.user.Update(res.user);

            PopUpControl.inst.Alert("재화 충전 완료", null);
        });
    }

    // 모든 캐릭터가 입을 수 있는 보유 스킨과 판매중인 스킨 모두 획득
    public void OnClickAllSkins()
    {
        if (Debug.isDebugBuild == false) return;

        // Owned means a purchase type of PURCHASED or FREE; other purchase types are skipped.
        var haveCharacters = characters.FindAll(x => x.characterPurchaseType == CharacterPurchaseType.PURCHASED ||
                                                     x.characterPurchaseType == CharacterPurchaseType.FREE);

        if (haveCharacters == null || haveCharacters.Count <= 0) return;

        // A coroutine is used so that the purchases can wait on callbacks one at a time.
        StartCoroutine(AdminBuySkins(haveCharacters));
    }

    /// <summary>
    /// For each owned character, buys each of its unowned skins in turn, waiting for the purchase
    /// callback before starting the next one. The callback's result is ignored, so a failed
    /// purchase still moves on, and the final alert appears either way.
    /// </summary>
    IEnumerator AdminBuySkins(List<Character> haveCharacters)
    {
        if (Debug.isDebugBuild == false) yield break;

        ArchLogger.DebugHighlight("[어드민] 총 스킨 개수 : {0}", skins.Count);
        foreach (var character in haveCharacters)
        {
            // IsSameChracter matches a skin to the character class; only skins flagged owned ==
            // false are bought.
            var noHaveSkins = skins.FindAll(x => x.IsSameChracter(character.characterClass) && x.owned == false);
            ArchLogger.DebugHighlight("[어드민] : {0}  / 미보유 스킨 개수 = {1}", GameDB.character.GetCharacterName(character.characterClass), noHaveSkins.Count);
            if (noHaveSkins != null && noHaveSkins.Count > 0)
            {
                foreach (var skin in noHaveSkins)
                {
                    var isWaiting = true;
                    ArchLogger.DebugHighlight("[어드민] : 구매스킨 {0}", GameDB.character.GetSkinName(skin.characterSkinType));
                    // The store product is looked up from the skin type in GameDB.
                    var product = GameDB.product.FindCharacterSkin(skin.characterSkinType);
                    MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (result) => isWaiting = false);

                    // Polls once per frame; if the purchase callback never fires, the coroutine
                    // stays here.
                    while (isWaiting)
                    {
                        yield return null;
                    }
                }
            }
        }

        PopUpControl.inst.Alert("미보유 스킨 구매 완료", null);
    }

    // 출전 캐릭 부활
    public void OnClickEnterCharRevival()
    {
        // The class is read when the button is clicked, and the server returns the revived
        // character, which then replaces the entered one.
        var characterClass = Lobby.inst.lobby.EnterCharacter.characterClass;
        var req = CharacterApi.Recover(characterClass);
        request<CharacterApi.RecoverResult>(req, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
            Lobby.inst.lobby.UpdateEnterCharacter(res.character);

            PopUpControl.inst.Alert("출전 캐릭 부활 완료", null);
        });
    }

    // 출전 캐릭터 죽이기
    public void OnClickKillEnterCharacter()
    {
        // Hands two requests to ArchAsync.Parallel: marking the player's character dead and
        // fetching the active character to use as its replacement. The alert runs through
        // OnSuccess, and Excute is called with no callback.
        ArchAsync.Parallel(new[] {
            // 캐릭터 사망
            (Action<bool> cb) => {
                var req = CharacterApi.deadCharacter(Lobby.inst.user.PlayUser.userNum);
                request<string>(req, (err, res) => {
                    if (err != null) {
                        ArchLogger.Error(err.message);
                        cb(false);
                        return;
                    }
                    ArchLogger.DebugHighlight("[LobbyAdminView.OnCLickKillEnterCharacter] result = " + res);
                    cb(true);
                });
            },
            // 망했으니까 다른 캐릭터로 대체
            (Action<bool> cb) => {
                var req = CharacterApi.activeCharacter();
                request<CharacterApi.ActiveCharacterResult>(req, (err, res) => {
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                    if (err != null) {
                        ArchLogger.Error(err.message);
                        cb(false);
                        return;
                    }

                    cb(true);
                    Lobby.inst.lobby.UpdateEnterCharacter(res.activeCharacter);
                });
            }
        }).OnSuccess(() =>
        {
            PopUpControl.inst.Alert("출전 캐릭 사망 완료", null);
        }).Excute();
    }

    public void OnClickUserInit()
    {
        // Asks for confirmation first; RequestClearUser is passed in as the confirm action.
        PopUpControl.inst.Error(
            LocalizationDB.Dynamic("경고"),
            LocalizationDB.Dynamic("모든 데이터를\\n초기화 하시겠습니까?"),
           RequestClearUser);
    }

    private void RequestClearUser()
    {
        var req = UserApi.leave(Lobby.inst.user.PlayUser.userNum);
        // On success, once the alert closes: stop the BGM if a SoundManager exists, overwrite the
        // stored user number with an empty string, and load the Title scene. An error is only
        // logged.
        request<UserApi.ModifyResult>(req, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Error(err.message);
            }
            else
            {
                PopUpControl.inst.Alert("계정 초기화 완료.\n 타이틀로 돌아갑니다.", () =>
                {
                    if (SoundManager.Instance != null)
                        SoundManager.Instance.GetFx().StopSoundBGM();
                    GlobalData.SaveEncryptedUserNum(string.Empty);
                    GlobalData.LoadScene(SceneName.Title);
                });
            }
        });
    }

    public void OnClickHideLeague()
    {
        // Available to carnivore-league users only; herbivore-league users get an alert and no
        // request is sent.
        if (Lobby.inst.user.IsHerbivoreLeague)
        {
            PopUpControl.inst.Alert("육식만 사용 가능", null);
            return;
        }

        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0f);

        var req = HttpRequestFactory.Get(ApiConstants.Url(string.Format("/users/{0}/edit/hideLeague",
            Lobby.inst.user.PlayUser.userNum)), null);

        // The response carries only a battle record; the carnivore play count is taken from it,
        // and the existing PlayUser is passed back into Update to refresh the user.
        request<OnClickAdminHideLeagueResult>(req, (err, res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            Lobby.inst.lobby.CarnivorousTenPlay = res.battleRecord.carnivBattle;

            Lobby.inst.user.Update(Lobby.inst.user.PlayUser);

            PopUpControl.inst.Alert("배치 상태로 변경 완료.", null);
        });
    }

    /// <summary>
    /// Reloads the whole lobby context from LobbyApi.lobby(); the optional callback runs only when
    /// the request succeeds.
    /// </summary>
    void UpdateLobbyContext(Action callback = null)
    {
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
        var requestLobby = LobbyApi.lobby();
        request<LobbyApi.LobbyInitResult>(requestLobby, (err, res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }
            Lobby.inst.lobby.Update(res);
            if (callback != null) callback();
        });
    }


    // 어드민 계정 초기화시 FreeBox 막혀서 개발 테스트가 불가 할 때 사용할 함수
    public void OnClickRemoveUserNum()
    {
        // Nothing is removed when no encrypted user number is stored; otherwise it is removed, and
        // closing the alert loads the title scene.
        if (string.IsNullOrEmpty(GlobalData.GetEncryptedUserNum()))
        {
            PopUpControl.inst.Alert("로컬 유저 넘버가 존재하지 않습니다.", null);
            return;
        }

        GlobalData.RemoveEncryptedUserNum();
        PopUpControl.inst.Alert("로컬 유저 넘버가 제거 됐습니다.\n게임을 재시작 하겠습니다.", GlobalData.LoadTitleScene);
    }

    public void OnClickTestScene()
    {
        // Loads the in-game atlas before loading the Ingame_Effect scene by name.
        GlobalData.LoadAtlasIngame();
        SceneManager.LoadScene("Ingame_Effect");
    }

    /// <summary>
    /// Response shapes for request&lt;T&gt;; each holds only the fields its handler reads.
    /// </summary>
    private class OnClickAdminResult
    {
        public User user;
    }

    private class OnClickAdminLeagueResult
    {
        public User user;
        public BattleRecord battleRecord;
    }

    private class OnClickAdminHideLeagueResult
    {
        public BattleRecord battleRecord;
    }
}
