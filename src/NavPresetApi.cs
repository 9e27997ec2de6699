/*
 * Builds requests for the navigation preset endpoints: listing groups, adding, resetting and
 * renaming a group, and changing a preset's items. Each method composes a path with
 * ApiConstants.Url and returns the GET or POST request from HttpRequestFactory. The nested classes
 * hold the fields of the list, add and reset replies.
 */
using System.Collections.Generic;
using Valvador.Http;

public static class NavPresetApi
{
  /// <summary>  プリセット一覧の取得  /// </summary>
  public static HttpRequest list()
  {
    string url = ApiConstants.Url("/navpreset");
    return Valvador.Http.HttpRequestFactory.Get(url);
  }
  /// <summary>  ナビプリセットアイテムの変更  /// </summary>
  public static HttpRequest changePresetItem(NavPreset navPreset)
  {
    string url = ApiConstants.Url("/navpreset/preset");
    return Valvador.Http.HttpRequestFactory.Post(url, navPreset);
  }
  /// <summary>  プリセットグループの追加  /// </summary>
  public static HttpRequest addGroup(string groupName)
  {
    // The new group's name travels in the path itself, so this GET carries no body.
    string url = ApiConstants.Url("/navpreset/group/add/" + System.Uri.EscapeDataString(groupName));
    return Valvador.Http.HttpRequestFactory.Get(url);
  }
  /// <summary>  プリセットグループのリセット  /// </summary>
  public static HttpRequest resetGroup(NavPresetGroup navPresetGroup)
  {
    // Only groupId is read from the group; the rest of the object is not sent.
    string url = ApiConstants.Url("/navpreset/group/reset/" + navPresetGroup.groupId);
    return Valvador.Http.HttpRequestFactory.Get(url);
  }
  /// <summary>  グループ名の変更  /// </summary>
  public static HttpRequest changeGroupName(NavPresetGroup navPresetGroup)
  {
    string url = ApiConstants.Url("/navpreset/group");
    return Valvador.Http.HttpRequestFactory.Post(url, navPresetGroup);
  }

  public class listResult
  {
    public List<NavPresetGroup> navPresetGroups;
  }
  public class AddGroupResult
  {
    public NavPresetGroup navPresetGroup;
  }
  public class ResetGroupResult
  {
    public NavPresetGroup navPresetGroup;
  }
}
