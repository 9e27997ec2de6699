/*
 * Connects lobby purchase buttons to Unibill and the game server. Start registers the Unibill
 * callbacks and initialises it, and onBillerReady caches the store item list that later lookups
 * and price labels use. A purchase runs PurchaseItem, then RequestPayLoad, then a server request
 * for a token, then Unibill's purchase with that token. Unibill reports completion, deferral or
 * failure through callbacks, each of which first hides the loading indicator shown when the
 * request began. A completed purchase's receipt goes to Lobby_InAppPurchaseResult so the reward
 * can be granted.
 */
using UnityEngine;

using Unibill;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Valvador.Http;
using BlackSurvival.Model;


using Steamworks;

using System;
using System.Text;

public class Lobby_InAppPurchase : MonoBehaviourInstance<Lobby_InAppPurchase> {
	/// <summary>
	/// Null until onBillerReady runs without a critical error, and every item lookup depends on it.
	/// </summary>
	private PurchasableItem[] items;

	/// <summary>
	/// Optional hooks; every use is null-checked, so a purchase still works when they are unset,
	/// just without the loading overlay.
	/// </summary>
	private Action loadingOn;
	private Action loadingOff;

	private Callback<MicroTxnAuthorizationResponse_t> microTxnAuthorizationResponse;

	// Steam/DMM 결제 동안 현재 선택 구매한 상품을 기억해야 하는 곳
	private string iapProductIdCache;

	public void SetLoadingOnEvent( Action loadingOn ) {
		this.loadingOn = loadingOn;
	}

	public void SetLoadingOffEvent( Action loadingOff ) {
		this.loadingOff = loadingOff;
	}

	void Start() {
		// Unibill needs an inventory file in Resources; without it the component disables itself
		// and no callbacks are registered.
		if (Resources.Load("unibillInventory.json") == null) {
			ArchLogger.Error("You must define your purchasable inventory within the inventory editor!");
			gameObject.SetActive(false);
			return;
		}
        
		// The callbacks are assigned before Initialise so they are in place when Unibill reports
		// back.
		Unibiller.onBillerReady = onBillerReady;
		Unibiller.onTransactionsRestored = onTransactionsRestored;

		Unibiller.onPurchaseFailed = onFailed;
		Unibiller.onPurchaseCompleteEvent = onPurchased;
		Unibiller.onPurchaseDeferred = onDeferred;

		Unibiller.Initialise();
	}

	//얻을수 있는 아이템에 대한 정보가 초기화되면 불리는 함수
	private void onBillerReady(UnibillState state) {
		ArchLogger.Log("onBillerReady:" + state);

		StringBuilder errorSB = new StringBuilder ();

		// On success the item list is cached and the available items are logged. On a critical
		// error the Unibill errors are joined with ", ". Either way the event log receives the
		// state and that text, which is empty when there was no error.
		if (state != UnibillState.CRITICAL_ERROR) {
			items = Unibiller.AllPurchasableItems;
			ArchLogger.Log("Available items:" + items.Length);

			foreach(PurchasableItem item in Unibiller.AllPurchasableItems) {
				if(item.AvailableToPurchase) {				
					ArchLogger.Log(string.Join(" - ",
					                           new string[] {
						item.Id,
						item.localizedTitle,
						item.localizedDescription,
						item.isoCurrencySymbol,
						item.priceInLocalCurrency.ToString(),
						item.localizedPriceString
					}));
				}
			}
		
		} else {
			ArchLogger.Error("[Lobby_InAppPurchase.onBillerReady] state = {0}", state.ToString());

			UnibillError[] errors = Unibiller.Errors;

			if(errors != null) {
				foreach(UnibillError error in errors) {
					errorSB.Append (error.ToString ());
					errorSB.Append (", ");
				}
			}
		}

		Singleton<EventLogger>.inst.LogUnibillInitialize (state.ToString (), errorSB.ToString ());
	}

	public void Initialise( Action callback = null ) {
		Unibiller.Initialise();
		// The callback runs as soon as Initialise returns and does not wait for onBillerReady.
		if(callback != null) callback();
	}

	public bool IsInitialise() {
		return Unibiller.Initialised;
	}

	//이전의 트랜젝션들의 복원이 완료되면 호출되는 함수
	private void onTransactionsRestored(bool isSuccess) {
		ArchLogger.Log("Transactions restored. callback isSuccess = {0}", isSuccess);
	}

	public void ResotreTransaction() {
		ArchLogger.Log("request ResotreTransaction()");
		Unibiller.restoreTransactions();
	}

	// 구매 성공 했을때.
	private void onPurchased(PurchaseEvent e) {
		if(loadingOff != null) loadingOff();

		ArchLogger.Log("[Lobby_InAppPurchase.onPurchased] Purchase OK / id = {0}", e.PurchasedItem.Id);
		ArchLogger.Log("[Lobby_InAppPurchase.onPurchased] Receipt length = {0} ", e.Receipt != null ? e.Receipt.Length : 0);
		ArchLogger.Log(string.Format ("[Lobby_InAppPurchase.onPurchased] {0} has now been purchased {1} times.",  e.PurchasedItem.name, Unibiller.GetPurchaseCount (e.PurchasedItem)));

		// This lookup only feeds the purchase log; a missing item is logged and the reward request
		// still goes ahead.
		PurchasableItem item = GetPurchasableItem (e.PurchasedItem.Id);

		// 인앱 결제 완료에 대한 로그 남기기.
		if (item != null) {
			Singleton<EventLogger>.inst.LogPurchase (item, e.TransactionId);
		} else {
			ArchLogger.Error ("[Lobby_InAppPurchase.onPurchased] PurchasableItem is null");
		}

		// Every completed purchase takes the Android receipt path.
		onPurchasedAndroid (e);
	}

	// 안드로이드의 구매 성공
	private void onPurchasedAndroid(PurchaseEvent e) {
		// The receipt is expected to be a JSON object whose "json" entry is the signed purchase
		// data as a string; it is deserialized into InAppReceipt and also kept verbatim as
		// signedData, alongside the signature and the developer payload.
		var parse = JObject.Parse (e.Receipt);
		var ret = JsonConvert.DeserializeObject<InAppReceipt>(parse["json"].ToString());
		ret.developerPayload = parse["developerPayload"].ToString();
		ret.signature = parse["signature"].ToString();
		ret.signedData = parse["json"].ToString();
		ret.productId = e.PurchasedItem.Id;
		
		Lobby_InAppPurchaseResult.Instance.RequestIAPReward_Android(ret);
	}

	// IOS의 구매 성공
	private void onPurchasedIos(PurchaseEvent e) {
		InAppReceiptIos param = new InAppReceiptIos();
		param.productId = e.PurchasedItem.Id;
		param.transactionId = e.TransactionId;
		param.receiptData = e.Receipt;
		
		Lobby_InAppPurchaseResult.Instance.RequestIAPReward_Ios(param);
	}

	// 구매 보류 중.
	private void onDeferred(PurchasableItem item) {
		if(loadingOff != null) loadingOff();

		Singleton<EventLogger>.inst.LogPurchaseOnDeferred (item);
		ArchLogger.Log("[Lobby_InAppPurchase.onDeferred] Purchase deferred blud: " + item.Id);
	}

	// 구매 실패.
	private void onFailed(PurchaseFailedEvent e) {
		if (loadingOff != null)
			loadingOff ();

		ArchLogger.Log ("[Lobby_InAppPurchase.onFailed] called");
		Singleton<EventLogger>.inst.LogPurchaseOnFailed (e);
		ArchLogger.Log ("[Lobby_InAppPurchase.onFailed] Purchase failed: id = {0}  / reason = {1}", e.PurchasedItem.Id, e.Reason.ToString ());
		ArchLogger.Log (e.Reason.ToString ());

		// Every failure triggers a transaction restore, whose outcome arrives in
		// onTransactionsRestored.
		ResotreTransaction ();
	}

	/// <summary>
	/// True means the token request was sent or the waiting-match popup was shown, not that
	/// anything was bought; false only when RequestPayLoad threw, as it does for a product id
	/// missing from the cached list.
	/// </summary>
	public bool PurchaseItem( string productId ) {
		try {
			RequestPayLoad(productId);

		} catch  {
			return false;
		}

		return true;
	}

	/// <summary>
	/// 아이템을 id로 찾기
	/// </summary>
	/// <returns>The by identifier.</returns>
	/// <param name="productId">Product identifier.</param>
	private PurchasableItem GetPurchasableItem(string productId) {
		ArchLogger.Log ("[Lobby_InAppPurchase.GetItemById] {0}", productId);

		int index = -1;

		if(items == null || items.Length == 0) {
			ArchLogger.Error ("[Lobby_InAppPurchase.GetItemById] items is null {0}", productId);
			return null;
		}

		// The scan does not stop at a match, so if an id appeared twice the last entry would be
		// returned.
		for(int i = 0; i < items.Length; ++i) {
			if(items[i].Id.Equals(productId)) {
				index = i;
			}
		}

		if(index == -1) {
			ArchLogger.Error ("[Lobby_InAppPurchase.GetItemById] item is not found {0}", productId);
			return null;
		}

		return items[index];
	}

	/// <summary>
	/// Falls back to the plain server price when the store item is missing. In Korean it always
	/// shows the server price with 원 instead of the store string, so 1200 becomes "1200원". A
	/// missing item returns just "1200", because that check comes first.
	/// </summary>
	public string GetLocalizedPrice(string productId, int originalPrice) {
		PurchasableItem item = GetPurchasableItem(productId);

		if(item == null) {
			if(Lobby.inst != null) {
				Singleton<ArchFabric>.inst.logCustomException("UnibillItemIsNull", string.Format ("nickName = {0}, userNum = {1}, currentTime = {2}, reason: PurchasableItem is null.", Lobby.inst.user.PlayUser.nickname, Lobby.inst.user.PlayUser.userNum, System.DateTime.Now.ToString()));
			}

			return originalPrice.ToString();
		}

		if(LocalizationDB.language == SupportLanguage.Korean)
		{
			return string.Format ("{0}{1}", originalPrice, "원");
		}

		return item.localizedPriceString;
	}

	/// <summary>
	/// 구매 토큰 요청
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	private void RequestPayLoad(string productId) {
		// 대기 중일때에는 구매 불가. 메시지 뜸.
		if(Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting()) {
			Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
			return;
		}
	
		// 로딩 중 UI 처리
		if(loadingOn != null) loadingOn();
		
		// DMM - Steam에서 쓰는 캐시
		this.iapProductIdCache = productId;
		
		PurchasableItem item = null;
		item = GetPurchasableItem (productId);

		// 구매 상품 아이템을 못 찾았을 때
		if(item == null) {
			// The loading indicator is already showing, so it is hidden before the throw, which
			// PurchaseItem turns into false.
			ArchLogger.Error ("[Lobby_InAppPurchase.PurchaseItem] item is null");

			if(loadingOff != null) loadingOff();

			throw new System.NullReferenceException();
		}

		ArchLogger.Log ("[Lobby_InAppPurchase.PurchaseItem] id: {0}, name: {1}", item.Id, item.name);

		// 구매 토큰 요청
		HttpRequest req = ProductApi.MakePayload(productId);
		// The response handler runs later; on success the loading indicator stays on until one of
		// Unibill's purchase callbacks hides it.
		RequestDelegate.request<ProductApi.PayloadResult>(req, delegate(RequestDelegateError err, ProductApi.PayloadResult res) {
			if(err != null) {
				if(loadingOff != null) loadingOff();

				ArchLogger.Log ("[Lobby_InAppPurchase.MakePayload] Failed");
				ArchLogger.Error(err.message);

				// 구매 토큰 요청 실패 이벤트
				Singleton<EventLogger>.inst.LogPurchaseMakeTokenFailed (item);

				PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), err.message, null);
				return;
			}
	
			ArchLogger.Log ("[Lobby_InAppPurchase.MakePayload] Success");

			// 구매 토큰 요청 성공 이벤트
			Singleton<EventLogger>.inst.LogPurchaseMakeToken (item, res.iapToken);

			// 개발자가 구매한 상품을 확인하기 위한 구매토큰
			Unibiller.initiatePurchase (item, res.iapToken);
		});
	}

	/// <summary>
	/// 스팀 인앱 결제
	/// </summary>
	/// <param name="callback">Callback.</param>
	private void CallBackSteamTxn (MicroTxnAuthorizationResponse_t callback) {
		if(loadingOff != null) loadingOff();

		ArchLogger.DebugHighlight("스팀 결제 승인 결과 : {0}", callback.m_bAuthorized > 0);
		Lobby_InAppPurchaseResult.Instance.RequestIAPReward_Steam(iapProductIdCache, callback.m_ulOrderID.ToString());
	}

	/// <summary>
	/// DMM 인앱 결제 시작
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	private void StartDmmTxn(string productId) {
		if(loadingOn != null) loadingOn();

		SingletonMonoBehaviour<DmmManager>.Instance.LoginCheck (delegate () {
			if(loadingOff != null) loadingOff();

			Lobby_InAppPurchaseResult.Instance.RequestIAPReward_Dmm(iapProductIdCache, SingletonMonoBehaviour<DmmManager>.Instance.GetViewerId(), SingletonMonoBehaviour<DmmManager>.Instance.GetOnetimeToken());
		});
	}
}
