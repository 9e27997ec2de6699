/*
 * Holds the monster and monster class tables read from JSON under "monster" and "monsterClass".
 * Besides lookups by class number, it provides the name and full-texture helpers that
 * MonsterClassData also calls.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class MonsterDB
{
    public readonly List<MonsterData> monsterData;

    public readonly List<MonsterClassData> monsterClassData;

    public MonsterDB()
    {
        monsterData = new List<MonsterData>();
        monsterClassData = new List<MonsterClassData>();
    }

    public MonsterDB(Model model)
    {
        // Missing lists become empty, so lookups return null rather than throwing.
        monsterData = model.monsterData ?? new List<MonsterData>();
        monsterClassData = model.monsterClassData ?? new List<MonsterClassData>();
    }

    public MonsterData Find(int monsterClass)
    {
        // Returns the first entry whose class matches, or null when none does.
        return monsterData.Find(data => data.monsterClass == monsterClass);
    }

    public List<MonsterData> FindAll()
    {
        // Returns the stored list itself, so changes made by the caller affect this table.
        return monsterData;
    }

    public MonsterClassData FindClass(int monsterClass)
    {
        return monsterClassData.Find(data => data.monsterClass == monsterClass);
    }

    public List<MonsterClassData> FindClassAll()
    {
        return monsterClassData;
    }

    public string GetName(int monsterClass)
    {
        return LocalizationDB.Dynamic(string.Format("monster_name/{0}", monsterClass));
    }

    public Texture2D GetFullTexture(int monsterClass)
    {
        // Same zero-padded naming as the profile texture, e.g. class 12 loads "MobFull_012".
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Monster", string.Format("MobFull_{0:000}", monsterClass));
    }

    public int GetInitialIntervalCount(int monsterClass)
    {
        MonsterData data = Find(monsterClass);
        // A class with no data counts as 0 initial intervals.
        return data == null ? 0 : data.initialIntervalCount;
    }

    public class Model
    {
        [JsonProperty("monster")]
        public List<MonsterData> monsterData;

        [JsonProperty("monsterClass")]
        public List<MonsterClassData> monsterClassData;
    }
}
