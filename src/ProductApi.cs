/*
 * Builds requests for shop purchases, promotions, new products, purchase history and in-app store
 * receipts. Plain purchases carry everything in the path and post no body. The store flow first
 * asks for a token with MakePayload, then posts a receipt whose keys depend on the platform. The
 * nested classes hold reply fields. ProductAllResult gathers in one reply what PromotionResult,
 * NewProductResult and PurchaseHistoryResult hold separately, and adds owned characters and skins.
 */
using Valvador.Http;
using System.Collections.Generic;
using BlackSurvival.Model;

public static partial class ProductApi
{
  /// <summary> プロダクト購入 </summary>
  public static HttpRequest purchase(string productId, string nickname = null)
  {
    string url = ApiConstants.Url("/products/purchase/normal/{0}", productId);
    // The body is null, so the product id in the path is the whole request.
    return HttpRequestFactory.Post(url, null);
  }
  /// <summary> プロモーション購入 </summary>
  public static HttpRequest purchasePromotion(string productId, int promotionType, int promotionId)
  {
    // promotionType and promotionId fill the second and third path segments, after the product id.
    string url = ApiConstants.Url("/products/purchase/promotion/{0}/{1}/{2}", productId, promotionType, promotionId.ToString());
    return HttpRequestFactory.Post(url, null);
  }

  /// <summary> 新着商品を取得 </summary>
  public static HttpRequest newProducts()
  {
    string url = ApiConstants.Url("/products/new");
    return HttpRequestFactory.Get(url);
  }

  /// <summary> ガシャ・ガチャ・プレゼント交換・同盟交換所購入履歴を取得 </summary>
  public static HttpRequest productsHistory()
  {
    string url = ApiConstants.Url("/products/purchase/history");
    return HttpRequestFactory.Get(url);
  }

  /// <summary> アイテム購入用token取得 </summary>
  public static HttpRequest MakePayload(string productId)
  {
    string url = ApiConstants.Url("/iap/token");
    // KeyValueList takes alternating keys and values; here its one pair, productId, becomes the
    // posted hashtable.
    var parameters = new KeyValueList("productId", productId).ToHashtable();
    return HttpRequestFactory.Post(url, parameters);
  }

  /// <summary> アイテム支払い用request </summary>
  public static HttpRequest InAppPurchase(InAppReceipt _Receipt, string _ProductId)
  {
    string url = ApiConstants.Url("/iap/receipt");
    // The receipt's signedData and signature are sent unchanged, next to the product id.
    var parameters = new KeyValueList("productId", _ProductId, "signedData", _Receipt.signedData, "signature", _Receipt.signature).ToHashtable();
    return HttpRequestFactory.Post(url, parameters);
  }

  /// <summary> アイテム支払い用request(IOS用) </summary>
  public static HttpRequest InAppReceiptIos(InAppReceiptIos _Receipt, string _ProductId)
  {
    // Uses the same endpoint as InAppPurchase, and only the body keys differ: receiptData here
    // instead of signedData and signature.
    string url = ApiConstants.Url("/iap/receipt");
    var parameters = new KeyValueList("productId", _ProductId, "receiptData", _Receipt.receiptData).ToHashtable();
    return HttpRequestFactory.Post(url, parameters);
  }

  // <summary> アイテム支払い用request(Steam用) </summary>
  public static HttpRequest InAppReceiptSteam(string orderId)
  {
    string url = ApiConstants.Url("/iap/receipt");
    // Steam receipts carry just an order id, with no product id.
    var parameters = new KeyValueList("orderId", orderId).ToHashtable();
    return HttpRequestFactory.Post(url, parameters);
  }

  /// <summary> アイテム支払い用request(Dmm用) </summary>
  public static HttpRequest InAppReceiptDmm(string productId, string viewerId, string onetimeToken)
  {
    string url = ApiConstants.Url("/iap/receipt");
    // The keys viewer_id and onetime_token use snake_case, unlike the camelCase productId beside
    // them.
    var parameters = new KeyValueList("viewer_id", viewerId, "onetime_token", onetimeToken, "productId", productId).ToHashtable();
    return HttpRequestFactory.Post(url, parameters);
  }

  /// <summary> プロモーション情報を取得 </summary>
  public static HttpRequest PromotionInfo()
  {
    string url = ApiConstants.Url("/products/promotions");
    return HttpRequestFactory.Get(url);
  }

  /// <summary> 購入情報を取得 </summary>
  public static HttpRequest ProductAll()
  {
    string url = ApiConstants.Url("/products/all");
    return HttpRequestFactory.Get(url);
  }
}

public static partial class ProductApi
{
  /// <summary>
  /// promotions are those on offer and userPromotions those already bought, as the comments in
  /// ProductAllResult label the same fields.
  /// </summary>
  public class PromotionResult
  {
    public List<Promotion> promotions;
    public List<Promotion> userPromotions;
  }
  public class PurchaseResult
  {
    public UserAsset userAsset;
    public ProvideResult provideResult;
  }
  public class PayloadResult
  {
    public string iapToken;
  }
  public class TxnInitResult
  {
    public string result; // Success or Error
    public int errorCode;
    public string errorMessage;
  }

  public class NewProductResult
  {
    public List<NewProduct> newProduct;
  }

  public class PurchaseHistoryResult
  {
    public List<PurchaseHistory> purchaseHistories; // 購入履歴
  }

  public class ProductAllResult
  {
    // 新商品
    public List<NewProduct> newProduct;
    // 購入可能なプロモーション
    public List<Promotion> promotions;
    // 購入したプロモーション
    public List<Promotion> userPromotions;
    // 購入履歴
    public List<PurchaseHistory> purchaseHistories;
    // 所持キャラ
    public List<Character> ownCharacters;
    // 所持スキン
    public List<CharacterSkin> ownSkins;
  }
}
