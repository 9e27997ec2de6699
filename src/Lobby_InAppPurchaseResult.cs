/*
 * Sends a store receipt to the server to claim its reward and applies the result. Each platform
 * method builds its own request and passes it to RequestIAPReward. That method records the product
 * id, logs the outcome, updates the user's assets and inventory on success, and raises
 * onPurchased.
 */
using System;
using BlackSurvival.Model;
using Valvador.Http;

public class Lobby_InAppPurchaseResult : MonoBehaviourInstance<Lobby_InAppPurchaseResult>
{
	public event Action<ProductApi.PurchaseResult> onPurchased;

	private string inAppProductId;

	/// <summary>
	/// The product id of the latest request, set before the server replies.
	/// </summary>
	public string GetInAppProductId()
	{
		return inAppProductId;
	}

	public void RequestIAPReward_Android(InAppReceipt receipt)
	{
		RequestIAPReward(receipt.productId, ProductApi.InAppPurchase(receipt, receipt.productId));
	}

	public void RequestIAPReward_Ios(InAppReceiptIos receipt)
	{
		RequestIAPReward(receipt.productId, ProductApi.InAppReceiptIos(receipt, receipt.productId));
	}

	public void RequestIAPReward_Steam(string productId, string orderId)
	{
		RequestIAPReward(productId, ProductApi.InAppReceiptSteam(orderId));
	}

	public void RequestIAPReward_Dmm(string productId, string viewerId, string onetimeToken)
	{
		RequestIAPReward(productId, ProductApi.InAppReceiptDmm(productId, viewerId, onetimeToken));
	}

	private void RequestIAPReward(string productId, HttpRequest request)
	{
		inAppProductId = productId;
		RequestDelegate.request<ProductApi.PurchaseResult>(request, (err, res) =>
		{
			if (err != null)
			{
				// Errors go to the generic popup unless they are failed server responses that
				// ApiErrorHandler handled; only the popup case is logged as a failed purchase.
				if (err.type != RequestDelegateErrorType.FAILED_RESPONSE || !ApiErrorHandler.OnServerError(err.errorType, err.errorAction, err.message))
				{
					EventLogger.inst.LogPurchaseResult(false, productId, err.message);
					PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), err.message);
				}
				return;
			}

			EventLogger.inst.LogPurchaseResult(true, productId, string.Empty);
			Lobby.inst.user.UpdateAsset(res.userAsset);
			// Inventory is updated only when the response carries provided goods, and onPurchased
			// fires only on success.
			if (res.provideResult != null)
			{
				Lobby.inst.inven.Update(res.provideResult.invenGoods);
			}
			if (onPurchased != null)
			{
				onPurchased(res);
			}
		});
	}
}
