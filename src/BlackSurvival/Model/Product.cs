/*
 * Shop records read from the server: a product pairs its store and in-app IDs with a purchase
 * method, price and goods, and a history row records who bought which product and when.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;
using System;


namespace BlackSurvival.Model
{	
	public class Product
	{
		[JsonProperty("pid")]
		public string productId;
		
		[JsonProperty("iap")]
		public string iapProductId;

		[JsonProperty("pm")]
		public PurchaseMethod purchaseMethod;

		[JsonProperty("pri")]
		public float price;

		[JsonProperty("gs")]
		public Goods goods;
	}
}

public class PurchaseHistory
{
	[JsonProperty("usn")]
	public long userNum;
	
	[JsonProperty("pid")]
	public string productId;

	[JsonProperty("ldt")]
	[JsonConverter(typeof(MicrosecondEpochConverter))]
	public DateTime logDtm;
}
