/*
 * One monster class row read from JSON keys "mc", "atk", "dfn" and "hp", with helpers that fetch
 * its localized texts and its textures by class number.
 */
using Newtonsoft.Json;
using UnityEngine;

public class MonsterClassData
{
    [JsonProperty("mc")]
    public readonly int monsterClass;

    [JsonProperty("atk")]
    public readonly float attack;

    [JsonProperty("dfn")]
    public readonly float defence;

    [JsonProperty("hp")]
    public readonly float health;

    public string GetName()
    {
        return GameDB.monster.GetName(monsterClass);
    }

    public string GetDesc()
    {
        // LocalizationDB.Dynamic returns the key itself when no text exists, so a missing
        // description shows "monster_desc/" followed by the class number.
        return LocalizationDB.Dynamic(string.Format("monster_desc/{0}", monsterClass));
    }

    public string GetWatchword()
    {
        return LocalizationDB.Dynamic(string.Format("monster_watchword/{0}", monsterClass));
    }

    public Texture2D GetFullTexture()
    {
        return GameDB.monster.GetFullTexture(monsterClass);
    }

    public Texture2D GetProfileTexture()
    {
        // The class is zero-padded to three digits, e.g. class 7 loads "MobProfile_007" from the
        // "Monster" bundle.
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Monster", string.Format("MobProfile_{0:000}", monsterClass));
    }
}
