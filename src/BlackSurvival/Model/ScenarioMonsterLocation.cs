/*
 * Holds scenario monster locations as a dictionary of integer keys to integer values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class ScenarioMonsterLocation
    {
        public Dictionary<int, int> monsterLocation;
    }
}
