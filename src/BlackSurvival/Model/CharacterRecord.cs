/*
 * Builds two lists from a Character's record progress: completion flags per category, and
 * collected counts per category. Slot 0 of each list is a fixed entry that is always present. Both
 * lists stay null until createRecord runs, so it must be called before the properties or GetString
 * are used. GetString reads both lists at the same index and chooses between a localized
 * completion label and a progress string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class CharacterRecord
    {
        public Character character;

        [JsonIgnore]
        private List<bool> boolList;

        [JsonIgnore]
        private List<int> countList;

        public void createRecord()
        {
            // Counts are built first. Both builders add a slot only for a category whose
            // completion flag has a value, so the two lists keep matching indices.
            this.createCollectCounts();
            this.createRecordCompetions();
        }

        private void createRecordCompetions()
        {
            if (this.boolList == null)
                this.boolList = new List<bool>();
            if (this.character == null)
                return;
            this.boolList.Clear();
            // Slot 0 is always true, matching the 0 placed at slot 0 of the count list.
            this.boolList.Add(true);
            bool? patternCompletion = this.character.patternCompletion;
            if (patternCompletion.HasValue)
                this.boolList.Add(this.character.patternCompletion.Value);
            bool? weeknessCompletion = this.character.weeknessCompletion;
            if (weeknessCompletion.HasValue)
                this.boolList.Add(this.character.weeknessCompletion.Value);
            bool? likeCompletion = this.character.likeCompletion;
            if (likeCompletion.HasValue)
                this.boolList.Add(this.character.likeCompletion.Value);
            bool? interviewCompletion = this.character.interviewCompletion;
            if (!interviewCompletion.HasValue)
                return;
            this.boolList.Add(this.character.interviewCompletion.Value);
        }

        private void createCollectCounts()
        {
            // Unlike the completion builder, a null character leaves countList null, and GetString
            // then returns the plain record string.
            if (this.character == null)
                return;
            if (this.countList == null)
                this.countList = new List<int>();
            this.countList.Clear();
            this.countList.Add(0);
            bool? patternCompletion = this.character.patternCompletion;
            if (patternCompletion.HasValue)
                this.countList.Add(this.character.pattern);
            bool? weeknessCompletion = this.character.weeknessCompletion;
            if (weeknessCompletion.HasValue)
                this.countList.Add(this.character.weakness);
            bool? likeCompletion = this.character.likeCompletion;
            if (likeCompletion.HasValue)
                this.countList.Add(this.character.characterLike);
            bool? interviewCompletion = this.character.interviewCompletion;
            if (!interviewCompletion.HasValue)
                return;
            this.countList.Add(this.character.interview);
        }

        public List<bool> RecordCompletions
        {
            get
            {
                return this.boolList;
            }
        }

        public List<int> CollectCounts
        {
            get
            {
                return this.countList;
            }
        }

        public string GetString(int findNum, int factor, string recordString)
        {
            // Index 0 is the fixed slot, so it always shows the plain record string.
            if (findNum == 0)
                return recordString;
            if (this.countList == null || findNum >= this.CollectCounts.Count)
                return recordString;
            // Example: with counts [0, 3] and flags [true, true], findNum 1 and factor 3 return
            // the localized select_1 label. With factor 5 the call falls through to the progress
            // string.
            if (this.countList[findNum] >= factor && this.boolList[findNum])
                return LocalizationDB.Dynamic(string.Format("lobby_scenario/record/select_{0}", (object)findNum));
            // Produces the record text, then a new line holding count over target, such as (3/5).
            return string.Format("{2}\n({0}/{1})", (object)this.CollectCounts[findNum], (object)factor, (object)recordString);
        }
    }
}
