/*
 * Carries kill-feed data: a wrapper with the number of users left, a death reason and a list of
 * per-death entries. Each entry reads its fields from short JSON keys through JsonProperty, so the
 * payload names differ from the C# names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
    public class DeathInfoClass
    {
        public int leftUserCount;

        public DeadReasonResult deadReasonResult;

        public List<DeathInformation> deathInformations;
    }

    public class DeathInformation
    {
        [JsonProperty("drr")]
        public DeadReasonResult deadReasonResult;

        [JsonProperty("nnm")]
        public string nickname;

        [JsonProperty("knn")]
        public string killerNickname;

        [JsonProperty("mcs")]
        public int monsterClass;

        //스킨 타입
        [JsonProperty("cst")]
        public int characterSkinType;
    }
}
