/*
 * Keeps the scenario list behind a singleton that is created on first access through Instance.
 * AddScenario clears the list before adding, so after any add the list holds just that one
 * scenario. Callers read it through a copy or a count.
 */
using Scenario;
using System.Collections.Generic;
using BlackSurvival.Model;

namespace Scenario
{
    public class ScenarioLoader
    {

        private static ScenarioLoader instance;

        private List<ScenarioInfo> scenarioData = new List<ScenarioInfo>();

        public ScenarioLoader()
        {
        }

        public static ScenarioLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ScenarioLoader();
                }
                return instance;
            }
        }
        
        /// <summary>
        /// Clear runs first, so the id check that follows always finds no match and the list ends
        /// holding only info.
        /// </summary>
        public void AddScenario(ScenarioInfo info)
        {
            Clear();
            if (scenarioData.FindIndex(x => x.id == info.id) < 0)
            {
                scenarioData.Add(info);
            }
        }

        public void AddScenario(int id)
        {
            // Takes the scenario definition from GameDB by id, then goes through the same
            // clear-and-add path.
            var scenarioInfo = GameDB.scenario.GetScenario(id);
            AddScenario(scenarioInfo);
        }

        /// <summary>
        /// Removes the first entry with a matching id; an unknown id is ignored.
        /// </summary>
        public void SubScenario(ScenarioInfo info)
        {
            int index = scenarioData.FindIndex(x => x.id == info.id);
            if (index >= 0)
            {
                scenarioData.RemoveAt(index);
            }
        }

        public void Clear()
        {
            scenarioData.Clear();
        }

        /// <summary>
        /// Returns a new list, so callers can reorder or shrink it without touching the stored one;
        /// the items themselves are shared.
        /// </summary>
        public List<ScenarioInfo> GetScenarioData()
        {
            return new List<ScenarioInfo>(scenarioData);
        }

        public int GetScenarioCount()
        {
            return scenarioData.Count;
        }
    }
}
