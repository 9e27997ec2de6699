/*
 * Models store purchase receipts. InAppReceipt binds six fields to JSON keys of the same names.
 * The fields marked JsonIgnore are skipped by both serialization and deserialization, so code must
 * fill them directly. InAppReceiptIos holds a product id, receipt data and a transaction id.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
    public class InAppReceipt
    {
        [JsonProperty("orderId")]
        public string orderId;

        [JsonProperty("packageName")]
        public string packageName;

        [JsonProperty("productId")]
        public string productId;

        [JsonProperty("purchaseTime")]
        public long purchaseTime;

        [JsonProperty("purchaseState")]
        public int purchaseState;

        [JsonProperty("purchaseToken")]
        public string purchaseToken;

        /// <summary>
        /// JsonIgnore keeps this and the next two fields out of any JSON written or read for the
        /// receipt.
        /// </summary>
        [JsonIgnore]
        public string developerPayload;

        [JsonIgnore]
        public string signature;

        [JsonIgnore]
        public string signedData;
    }

    public class InAppReceiptIos
    {
        public string productId;
        public string receiptData;

        public string transactionId;
    }
}
