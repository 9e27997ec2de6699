/*
 * A Goods subtype that adds grade data and a season-limit flag, read from the keys rgg and sl.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class RouletteGoods : Goods
    {
        [JsonProperty("rgg")]
        public RouletteGoodsGradeData rouletteGoodsGrade;

        [JsonProperty("sl")]
        public bool seasonLimit;
    }
}
