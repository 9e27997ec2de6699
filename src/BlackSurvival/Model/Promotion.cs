/*
 * Describes a discount promotion on one product. It is identified by id, type and product id. The
 * optional start and end times are read through the microsecond epoch converter, so a JSON null
 * leaves them empty.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
    public class Promotion
    {
        [JsonProperty("pmi")]
        public int promotionId;

        [JsonProperty("pmt")]
        public int promotionType;

        [JsonProperty("pid")]
        public string productId;

        [JsonProperty("dp")]
        public int discountPercent;

        [JsonProperty("sd"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime? startDtm;

        [JsonProperty("ed"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime? endDtm;

        /// <summary>
        /// Multiplies the price by the remaining percentage, divides by 100 as a float and rounds
        /// down. With a price of 1999 and a discount of 15: 1999 * 85 / 100 = 1699.15, giving 1699.
        /// A discount of 0 returns the price unchanged.
        /// </summary>
        public int getSalePrice(Product product)
        {
            return Mathf.FloorToInt(product.price * (100 - discountPercent) / 100f);
        }
    }
}
