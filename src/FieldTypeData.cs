/*
 * Describes one field read from short JSON keys: its code, map code, feature flags, and fixed
 * items as item code to quantity. Names come from localization keys built from the code. Day and
 * night backgrounds load from the "Background" bundle under names built from the map code.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class FieldTypeData
{
    [JsonProperty("cod")]
    public readonly int code;

    [JsonProperty("mcd")]
    public readonly string MapCode;

    [JsonProperty("efs")]
    public readonly bool EnableFishing;

    [JsonProperty("ihn")]
    public readonly bool IsHavingNight;

    [JsonProperty("hmm")]
    public readonly bool haveMinimap;

    /// <summary>
    /// Starts empty, so a record whose JSON omits this key still has a usable map.
    /// </summary>
    [JsonProperty("fxi")]
    public readonly Dictionary<int, int> fixedItems = new Dictionary<int, int>();

    [JsonIgnore]
    public string Name
    {
        get { return LocalizationDB.Dynamic(string.Format("field_name/{0}", code)); }
    }

    [JsonIgnore]
    public string NaviName
    {
        get { return LocalizationDB.Dynamic(string.Format("field_navi_name/{0}", code)); }
    }

    [JsonIgnore]
    public Texture2D Background
    {
        get { return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Background", string.Format("Field_{0}", MapCode)); }
    }

    [JsonIgnore]
    public Texture2D NightBackground
    {
        get { return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Background", string.Format("Field_{0}_Night", MapCode)); }
    }
}
