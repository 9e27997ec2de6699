/*
 * Holds process-wide client state in static members: player settings and daily markers kept in
 * PlayerPrefs, a notification list, and the shared atlas materials whose textures are bound and
 * cleared as scenes change. Scene switches go through LoadScene or LoadSceneAsync. These first
 * swap atlas textures (lobby set versus in-game set) and tear down the match objects or socket the
 * target scene does not need, then load the scene named after the enum value. The materials are
 * loaded once by the static constructor and only their mainTexture changes afterwards, so every UI
 * element using them sees each swap.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.GZip;

public static class GlobalData
{
  /// <summary>
  /// Runs once, before the first use of any member. It only loads the material assets; their
  /// textures stay unbound until LoadAtlasLobby or LoadAtlasIngame runs.
  /// </summary>
  static GlobalData()
  {
    ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Init");
    NotiMessage = new List<WebSocketMessage>() { };

    LobbyUI = Resources.Load("Atlas/LobbyUI", typeof(Material)) as Material;
    LobbyUI_3rd = Resources.Load("Atlas/LobbyUI_3rd", typeof(Material)) as Material;
    LobbyUI_4th = Resources.Load("Atlas/LobbyUI_4th", typeof(Material)) as Material;
    PotentialIcons = Resources.Load("Atlas/PotentialIcons", typeof(Material)) as Material;

    EffectTotal = Resources.Load("Atlas/EffectTotal", typeof(Material)) as Material;
    IngameUI_1st = Resources.Load("Atlas/IngameUI_1st", typeof(Material)) as Material;
    IngameUI_2nd = Resources.Load("Atlas/IngameUI_2nd", typeof(Material)) as Material;


    seasonTitle = Resources.Load("Atlas/SeasonTitle", typeof(Material)) as Material;

    Common = Resources.Load("Atlas/Common", typeof(Material)) as Material;
    StatusIcons = Resources.Load("Atlas/StatusIcons", typeof(Material)) as Material;
  }

  /// <summary>
  /// Appends to the end; together with DelNotiMessage the list behaves as a first-in, first-out
  /// queue.
  /// </summary>
  public static void AddNotiMessage(WebSocketMessage _SocketMessage)
  {
    NotiMessage.Add(_SocketMessage);
  }

  /// <summary>
  /// Drops the oldest message; on an empty list it does nothing instead of throwing.
  /// </summary>
  public static void DelNotiMessage()
  {
    if (NotiMessage.Count > 0)
      NotiMessage.RemoveAt(0);
  }

  public static void GoToWebHelpShift()
  {
    Application.OpenURL("https://brinovan.helpshift.com");
  }

  public static void NoAction() { }

  public static bool isFirstLobby = true;

  public static bool IsNewUser;
  public static int AndroidSDKVer = -1;
  public static GameMode ModeStatus;
  public static bool IsSDMode;
  public static bool isTutorial = false;
  public static bool IsBackKey;
  public static BackKeyStatus BackKeyStatusInScence;
  public static bool IsSearchEffectOn;
  public static bool isGameWin;
  public static bool isFirstGoogleAuthCode = true;
  public static string secretRoomKey = string.Empty;

  // 로비 리소스를 언로드합니다.
  public static void UnloadAtlasLobby()
  {
    // PotentialIcons, Common and StatusIcons are left bound here because the in-game loader binds
    // them too; UnloadUnusedAssets then lets Unity free what nothing references any more.
    ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Lobby");
    UnbindAtlasTexture(LobbyUI);
    UnbindAtlasTexture(LobbyUI_3rd);
    UnbindAtlasTexture(LobbyUI_4th);
    UnbindAtlasTexture(seasonTitle);
    Resources.UnloadUnusedAssets();
  }

  /// <summary>
  /// Binds only when the material has no texture, so calling a load routine twice, or binding an
  /// atlas shared by lobby and in-game, does not load it again.
  /// </summary>
  public static void BindAtlasTexture(Material targetMaterial, string textureName)
  {

    if (targetMaterial.mainTexture != null)
    {
      return;
    }

    targetMaterial.mainTexture = ModelEncoder.LoadAssetBundleAtlasTexture(textureName);
  }

  /// <summary>
  /// Clears the reference only; each unloader follows with Resources.UnloadUnusedAssets so textures
  /// no longer referenced can be freed.
  /// </summary>
  public static void UnbindAtlasTexture(Material targetMaterial)
  {

    if (targetMaterial == null)
    {
      return;
    }

    targetMaterial.mainTexture = null;
  }

  // 로비 리소스에 texture를 로드합니다.
  public static void LoadAtlasLobby()
  {
    ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Lobby");
    BindAtlasTexture(LobbyUI, "LobbyUI");
    BindAtlasTexture(LobbyUI_3rd, "LobbyUI_3rd");
    BindAtlasTexture(LobbyUI_4th, "LobbyUI_4th");
    BindAtlasTexture(PotentialIcons, "PotentialIcons");
    BindAtlasTexture(Common, "Common");
    BindAtlasTexture(StatusIcons, "StatusIcons");
    BindAtlasTexture(seasonTitle, "SeasonTitle");
  }

  public static void UnloadAtlasIngame()
  {
    ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Ingame");
    UnbindAtlasTexture(EffectTotal);
    UnbindAtlasTexture(IngameUI_1st);
    UnbindAtlasTexture(IngameUI_2nd);
    Resources.UnloadUnusedAssets();
  }

  /// <summary>
  /// Binds the in-game atlases plus the three shared with the lobby; because binding skips
  /// materials that already have a texture, shared ones still bound from the lobby are kept as they
  /// are.
  /// </summary>
  public static void LoadAtlasIngame()
  {
    ArchLogger.Log("<color=#FF8040>[Atlas Load]</color> Ingame");
    BindAtlasTexture(EffectTotal, "EffectTotal");
    BindAtlasTexture(IngameUI_1st, "IngameUI_1st");
    BindAtlasTexture(IngameUI_2nd, "IngameUI_2nd");
    BindAtlasTexture(Common, "Common");
    BindAtlasTexture(StatusIcons, "StatusIcons");
    BindAtlasTexture(PotentialIcons, "PotentialIcons");
  }

  /// <summary>
  /// Unloads the texture the widget showed before assigning the new one, so replaced textures do
  /// not pile up; the old texture must not still be needed elsewhere.
  /// </summary>
  public static void SetTexture(UITexture _Obj, Texture2D _Texture)
  {
    if (_Obj.mainTexture != null)
    {
      Resources.UnloadAsset(_Obj.mainTexture);
      _Obj.mainTexture = null;
    }
    _Obj.mainTexture = _Texture;

  }

  /// <summary>
  /// Swaps atlases up front even when the lobby is already active, in which case LoadScene itself
  /// does nothing further.
  /// </summary>
  public static void LoadLobbyScene()
  {
    UnloadAtlasIngame();
    LoadAtlasLobby();
    LoadScene(SceneName.Lobby);
  }

  public static void LoadTitleScene()
  {

    // An already active title scene is reinitialised in place rather than reloaded, and the
    // atlases are left as they are.
    if (IsLoadedScene(SceneName.Title) == true)
    {
      SceneTitle.Instance.InitApp();
      return;
    }

    // Clears both atlas sets, then LoadScene destroys any running match and its socket before
    // loading the title.
    UnloadAtlasIngame();
    UnloadAtlasLobby();
    LoadScene(SceneName.Title);
  }

  // 해당 scene을 로드합니다.
  public static void LoadScene(SceneName _sceneName)
  {
    // Everything is skipped when the target is already active, so the preparation below never
    // repeats for the same scene; only Title gets a reinitialise in that case.
    if (IsLoadedScene(_sceneName) == false)
    {
      switch (_sceneName)
      {
        // Leaving for the title tears down the running match and its socket when they exist.
        case SceneName.Title:
          if (Ingame.inst != null)
          {
            Ingame.inst.Destroy();
          }
          if (Ingame_Socket.Instance != null)
          {
            Ingame_Socket.Instance.DestroySocket(0.1f);
          }
          break;

        // The lobby gets its own atlases and the match socket is destroyed.
        case SceneName.Lobby:
          UnloadAtlasIngame();
          LoadAtlasLobby();
          if (Ingame_Socket.Instance != null)
          {
            Ingame_Socket.Instance.DestroySocket(0.1f);
          }
          break;

        // Match-type scenes swap the lobby atlases for the in-game ones and leave the socket
        // untouched.
        case SceneName.Ingame:
        case SceneName.Observer:
        case SceneName.Story:
          UnloadAtlasLobby();
          LoadAtlasIngame();
          break;
      }
      // The enum value's name is used as the scene name, so each SceneName member must match a
      // scene in the build by exact spelling.
      SceneManager.LoadScene(_sceneName.ToString());
    }
    else
    {
      if (_sceneName == SceneName.Title)
      {
        SceneTitle.Instance.InitApp();
      }
    }
  }
  /// <summary>
  /// Same preparation as LoadScene, but returns Unity's async operation so progress can be tracked.
  /// It returns null when the scene is already active, so callers must check for that; Title and
  /// Observer have no case here and load with no atlas or socket change.
  /// </summary>
  public static AsyncOperation LoadSceneAsync(SceneName _sceneName)
  {
    if (IsLoadedScene(_sceneName) == false)
    {
      switch (_sceneName)
      {
        case SceneName.Lobby:
          UnloadAtlasIngame();
          LoadAtlasLobby();
          if (Ingame_Socket.Instance != null)
          {
            Ingame_Socket.Instance.DestroySocket(0.1f);
          }
          break;

        case SceneName.Ingame:
        case SceneName.Story:
          UnloadAtlasLobby();
          LoadAtlasIngame();
          break;
      }
      return SceneManager.LoadSceneAsync(_sceneName.ToString());
    }

    return null;
  }

  /// <summary>
  /// 어플리케이션을 종료합니다.
  /// </summary>
  public static void Quit()
  {
    Application.Quit();
  }

  /// <summary>
  /// Any existing socket is destroyed first, with 0f where scene changes pass 0.1f, then a fresh
  /// instance is made from the prefab and given the caller's name.
  /// </summary>
  public static Ingame_Socket CreateSocket(string name)
  {
    if (Ingame_Socket.Instance != null)
    {
      Ingame_Socket.Instance.DestroySocket(0f);
    }

    GameObject socketPrefab = Resources.Load("PoolPrefab/Ingame_Socket") as GameObject;
    GameObject socketObj = UnityEngine.Object.Instantiate(socketPrefab) as GameObject;
    socketObj.name = name;

    return socketObj.GetComponent<Ingame_Socket>();
  }

  /// <summary>
  /// Compares only the active scene's name, so a scene loaded additively but not active counts as
  /// not loaded.
  /// </summary>
  public static bool IsLoadedScene(SceneName _sceneName)
  {
    return SceneManager.GetActiveScene().name == _sceneName.ToString();
  }
  public static bool IsLoadedScene(string _sceneName)
  {
    return SceneManager.GetActiveScene().name == _sceneName;
  }

  // user number
  public static int GetUserNum()
  {
    // Returns 0 when nothing is stored.
    return PlayerPrefs.GetInt("UserNum", 0);
  }

  /// <summary>
  /// Writes 0 instead of deleting the key, which GetUserNum reads the same as an absent value.
  /// </summary>
  public static void RemoveUserNum()
  {
    PlayerPrefs.SetInt("UserNum", 0);
  }

  private const string EncryptedUserNumKey = "EncryptedUserNum";
  public static void SaveEncryptedUserNum(string userNum)
  {
    PlayerPrefs.SetString(EncryptedUserNumKey, userNum);
  }
  public static string GetEncryptedUserNum()
  {
    return PlayerPrefs.GetString(EncryptedUserNumKey, string.Empty);
  }
  /// <summary>
  /// Stores an empty string, the same value GetEncryptedUserNum returns when the key is absent.
  /// </summary>
  public static void RemoveEncryptedUserNum()
  {
    PlayerPrefs.SetString(EncryptedUserNumKey, string.Empty);
  }

  // option
  /// <summary> 오버레이 옵션을 가져옵니다. </summary>
  public static bool GetOverlayOption()
  {
    // Options are stored as 1 or 0 with a default of 1, so an unset option reads as on and any
    // stored value other than 1 reads as off; the options below follow the same pattern.
    if (PlayerPrefs.GetInt("Overlay", 1) == 1)
      return true;
    return false;
  }
  /// <summary> 오버레이 옵션을 설정합니다. </summary>
  public static void SetOverlayOption(bool isOn)
  {
    if (isOn == true)
      PlayerPrefs.SetInt("Overlay", 1);
    else
      PlayerPrefs.SetInt("Overlay", 0);
  }

  /// <summary> 매칭 진동 옵션을 가져옵니다. </summary>
  public static bool GetMatchingVibration()
  {
    if (PlayerPrefs.GetInt("MatchingVibration", 1) == 1)
      return true;
    return false;
  }
  /// <summary> 매칭 진동 옵션을 설정합니다. </summary>
  public static void SetMatchingVibration(bool isOn)
  {
    if (isOn == true)
      PlayerPrefs.SetInt("MatchingVibration", 1);
    else
      PlayerPrefs.SetInt("MatchingVibration", 0);
  }

  /// <summary> 폰을 진동시킵니다. </summary>
  public static void Vibrate()
  {
    Handheld.Vibrate();
  }

  public static bool GetLive2DOption()
  {
    if (PlayerPrefs.GetInt("Live2D", 1) == 1)
      return true;
    return false;
  }
  public static void SetLive2DOption(bool isOn)
  {
    if (isOn == true)
      PlayerPrefs.SetInt("Live2D", 1);
    else
      PlayerPrefs.SetInt("Live2D", 0);
  }
  public static bool GetIngameEffectOption()
  {
    if (PlayerPrefs.GetInt("Effect", 1) == 1)
      return true;
    return false;

  }

  public static void SetIngameEffectOption(bool isOn)
  {
    if (isOn == true)
      PlayerPrefs.SetInt("Effect", 1);
    else
      PlayerPrefs.SetInt("Effect", 0);
  }

  /// <summary>
  /// Unlike the other options this one defaults to 0, so it stays off until the player turns it on.
  /// </summary>
  public static bool GetIngameButtonTrigger()
  {
    return PlayerPrefs.GetInt("ButtonTrigger", 0) == 1 ? true : false;
  }

  public static void SetIngameButtonTrigger(bool isOn)
  {
    if (isOn == true)
      PlayerPrefs.SetInt("ButtonTrigger", 1);
    else
      PlayerPrefs.SetInt("ButtonTrigger", 0);
  }

  public static bool GetSearchOption()
  {
    // Always true; no stored setting is read.
    return true;
  }

  /// <summary>
  /// Marking as read stores the current app version, so the shop shows as unread again once the
  /// version changes.
  /// </summary>
  public static void SaveNewShop(bool isRead)
  {
    if (isRead == true)
      PlayerPrefs.SetString("ReadNewShop", BsConstants.appVersion);
    else
      PlayerPrefs.SetString("ReadNewShop", string.Empty);
  }

  public static bool IsReadNewShop()
  {
    // True only when the stored version equals the running one; a mark saved under one version
    // reads false as soon as appVersion differs.
    if (PlayerPrefs.GetString("ReadNewShop").Equals(BsConstants.appVersion))
    {
      return true;
    }
    return false;
  }

  public static bool IsReadDailyItem()
  {
    // A missing key is first written as "false", so a fresh install reports the daily item as
    // unread.
    if (PlayerPrefs.HasKey("NewDailyItem") == false)
    {
      GlobalData.SaveNewDailyItem(false);
    }

    // Compared as a string, so only the exact text "true" counts as read.
    var isRead = PlayerPrefs.GetString("NewDailyItem").Equals("true") ? true : false;
    return isRead;
  }

  public static System.DateTime GetDailyDateTime()
  {
    // First use seeds the key with today's local midnight shifted by the offset hour; an offset of
    // 9, for example, stores today at 09:00.
    if (PlayerPrefs.HasKey("DailyDateTime") == false)
    {
      var today = DateTime.Today.AddHours(ApiConstants.GetTimeZoneOffsetHour());
      SetDailyDateTime(today);
    }

    System.DateTime returnValue = new System.DateTime();

    // The stored text is a DateTime.ToBinary value; if it is missing or does not parse, the
    // default DateTime is returned instead of throwing.
    var datetimeSerialized = PlayerPrefs.GetString("DailyDateTime");
    long binaryValue;
    if (!String.IsNullOrEmpty(datetimeSerialized) && long.TryParse(datetimeSerialized, NumberStyles.Integer, CultureInfo.InvariantCulture, out binaryValue))
    {
      returnValue = DateTime.FromBinary(binaryValue);
      return returnValue;
    }
    else
    {
      return returnValue;
    }
  }

  public static void SetDailyDateTime(DateTime dateTime)
  {
    // ToBinary keeps both the ticks and the DateTimeKind, and invariant culture keeps the text
    // parseable by GetDailyDateTime under any device locale.
    string serverTime = dateTime.ToBinary().ToString(CultureInfo.InvariantCulture);

    PlayerPrefs.SetString("DailyDateTime", serverTime);
  }

  public static void SaveNewDailyItem(bool isRead)
  {
    var saveString = isRead ? "true" : "false";
    PlayerPrefs.SetString("NewDailyItem", saveString);
  }

  public static void SaveVolumeBGM(float volume)
  {
    PlayerPrefs.SetFloat("VolumeBGM", volume);
  }

  public static float GetVolumeBGM()
  {
    // HasKey is checked so a first run gets full volume, 1, rather than GetFloat's fallback of 0.
    if (PlayerPrefs.HasKey("VolumeBGM") == false)
      return 1f;
    return PlayerPrefs.GetFloat("VolumeBGM");
  }
  public static void SaveVolumeFX(float volume)
  {
    PlayerPrefs.SetFloat("VolumeFX", volume);
  }

  public static float GetVolumeFX()
  {
    if (PlayerPrefs.HasKey("VolumeFX") == false)
      return 1f;
    return PlayerPrefs.GetFloat("VolumeFX");
  }

  public static bool IsFaieldGooglePlus()
  {
    if (PlayerPrefs.GetInt("IsFailedGooglePlus", 0) == 1)
      return true;
    return false;
  }

  public static void SetFaieldGooglePlus(bool isOn)
  {
    if (isOn == true)
      PlayerPrefs.SetInt("IsFailedGooglePlus", 1);
    else
      PlayerPrefs.SetInt("IsFailedGooglePlus", 0);
  }

  /// <summary>
  /// Pending notification messages in arrival order; created empty by the static constructor.
  /// </summary>
  public static List<WebSocketMessage> NotiMessage;
  public static bool isSigninSession;

  /// <summary>
  /// Shared atlas materials: the objects live for the whole session while their textures are bound
  /// and cleared by the load and unload atlas routines.
  /// </summary>
  public static Material LobbyUI;
  public static Material LobbyUI_3rd;
  public static Material LobbyUI_4th;
  public static Material PotentialIcons;
  public static Material Common;
  public static Material StatusIcons;

  public static Material EffectTotal;
  public static Material IngameUI_1st;
  public static Material IngameUI_2nd;

  public static Material seasonTitle;
}
