/*
 * Pairs a monster's fixed drop item list with a count of random drops. The constructor stores the
 * list reference it is given.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class DropItemInfo
    {
        public List<FieldItem> monsterDropItems;
        public int monsterRandomDropCount;

        public DropItemInfo(List<FieldItem> monsterDropItems,int monsterRandomDropCount)
        {
            this.monsterDropItems = monsterDropItems;
            this.monsterRandomDropCount = monsterRandomDropCount;
        }
    }
}
