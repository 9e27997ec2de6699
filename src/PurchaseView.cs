/*
 * Fills and drives the large purchase popup for character skins, Live2D skins and tickets,
 * furniture, backgrounds, announcers and lanterns. SetProduct and SetCharacterSkin are the entry
 * points. Each one binds the child widgets lazily through Init (SetProduct does this by way of
 * SetGoods), clears the labels, tags and buttons, and fills the texture, name and description. It
 * then checks ownership and purchase rules to pick a confirmation message and shows at most one of
 * the close, open-character or buy buttons. The buy button calls the lobby product manager's
 * PurchaseItem and sends the result through ProcessPurchaseResult, which closes the popup before
 * running the caller's callback.
 */
using System;
using UnityEngine;
using BlackSurvival.Model;

/// <summary>
/// 스킨, 데코 등 상품 구매 화면 팝업 뷰
/// </summary>
public class PurchaseView : BigPopUpView
{
	/// <summary>
	/// Sprite names for the price icon, picked in ShowBuyButton according to the product's purchase
	/// method.
	/// </summary>
	private const string GOLD_ICON = "Common_Icon_Gold";
	private const string GEM_ICON = "Common_Icon_Gem";
	private const string BP_ICON = "Common_Icon_BearPoint";
	private const string MG_ICON = "Common_Icon_Mileage";
	private const string CD_ICON = "Common_Icon_Credit";

	/// <summary>
	/// Situations the voice button picks from at random when a character voice is attached.
	/// </summary>
	private static readonly SoundTotalSituation[] voiceGroup =
	{
		SoundTotalSituation.ABILLITY,
		SoundTotalSituation.LOSE,
		SoundTotalSituation.MEET,
		SoundTotalSituation.SELECT,
		SoundTotalSituation.START,
		SoundTotalSituation.WIN,
	};

	// Left
	private UITexture uiTexture;

	// Right
	private UIGrid tagGrid;
	// Right > Tags
	private Transform live2D;
	/// <summary>
	/// SetVoice and SetAnnounce share this button. Each clears onClick before adding its own
	/// handler, so only the last one set is active.
	/// </summary>
	private ArchTweenButton voiceBtn;
	// Right > Buttons
	private ArchTweenButton purchaseBtn;
	private ArchTweenButton openCharacterBtn;
	private ArchTweenButton closeBtn;
	// Right > OtherComponent
	private UILabel nameLabel;
	// Right > SkinDesc
	private UILabel descLabel;
	// Right > ConfirmLabel
	private UILabel confirmLabel;
	// Right > Button > PurchaseProduct
	private UISprite purchaseIcon;
	private UILabel purchasePrice;

	// Global
	public static PurchaseView thisView;

	/// <summary>
	/// Bounds passed to Clamp in SetGoodsInfo. Furniture, backgrounds and lanterns may range from
	/// 80x50 to 450x450, while skin, ticket and announcer art is held at exactly 522x522.
	/// </summary>
	public Vector2 FURNITURE_MIN_SIZE
	{
		get { return new Vector2(80, 50); }
	}
	public Vector2 FURNITURE_MAX_SIZE
	{
		get { return new Vector2(450, 450); }
	}

	public Vector2 CHARACTERSKIN_SIZE
	{
		get { return new Vector2(522, 522); }
	}

	#region Function

	/// <summary>
	/// 별도의 데이터 요청 없이 바로 완료 처리
	/// </summary>
	/// <param name="responsedCallback"></param>
	public override void RequestData(Action<bool> responsedCallback)
	{
		// The popup needs no server data, so it reports success at once.
		responsedCallback(true);
	}

	/// <summary>
	/// 초기화 함수
	/// </summary>
	private void Init()
	{
		// Binds only the fields that are still null, so repeated calls just do null checks. It
		// must run before ResetView, which touches every one of these widgets.
		if (uiTexture == null)
		{
			uiTexture = GameUtil.Bind<UITexture>(transform, "Left/Character");
		}
		if (tagGrid == null)
		{
			tagGrid = GameUtil.Bind<UIGrid>(transform, "Right/Tags");
		}
		if (live2D == null)
		{
			live2D = GameUtil.Bind<Transform>(transform, "Right/Tags/Live2D");
		}
		if (voiceBtn == null)
		{
			voiceBtn = GameUtil.Bind<ArchTweenButton>(transform, "Right/Tags/VoiceBtn");
		}
		if (purchaseBtn == null)
		{
			purchaseBtn = GameUtil.Bind<ArchTweenButton>(transform, "Right/PurchaseButton");
		}
		if (purchaseIcon == null)
		{
			purchaseIcon = GameUtil.Bind<UISprite>(transform, "Right/PurchaseButton/PriceObj/Sprite");
		}
		if (purchasePrice == null)
		{
			purchasePrice = GameUtil.Bind<UILabel>(transform, "Right/PurchaseButton/PriceObj/Label");
		}
		if (openCharacterBtn == null)
		{
			openCharacterBtn = GameUtil.Bind<ArchTweenButton>(transform, "Right/OpenCharacterButton");
		}
		if (closeBtn == null)
		{
			closeBtn = GameUtil.Bind<ArchTweenButton>(transform, "Right/CloseButton");
		}
		if (nameLabel == null)
		{
			nameLabel = GameUtil.Bind<UILabel>(transform, "Right/SkinName");
		}
		if (descLabel == null)
		{
			descLabel = GameUtil.Bind<UILabel>(transform, "Right/SkinDesc");
		}
		if (confirmLabel == null)
		{
			confirmLabel = GameUtil.Bind<UILabel>(transform, "Right/ConfirmLabel");
		}
	}

	protected override void OnOpen()
	{
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_OPEN);
	}

	protected override void OnClose()
	{
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_CLOSE);
	}

	/// <summary>
	/// 상점에서 구매할 굿즈를 채우기위한 함수
	/// 굿즈가 있을경우 굿즈를 우선적으로 채운다
	/// </summary>
	/// <param name="product"></param>
	/// <param name="callback"></param>
	public void SetProduct(Product product, System.Action<ProductApi.PurchaseResult> callback = null)
	{
		// SetGoods resets the view, fills the visuals and already shows the close button. Every
		// early return below therefore leaves a visible close button, unless a later step replaces
		// it.
		SetGoods(product.goods);

		var goodsName = product.goods.GetName();

		int skinType = 0;

		switch (product.goods.goodsType)
		{
			case GoodsType.CHARACTER_SKIN:
			case GoodsType.LIVE2D_SKIN:
			case GoodsType.LIVE2D_SKIN_TICKET:
				// A non-numeric subType logs a message and returns, keeping whatever SetGoods
				// displayed.
				if (!int.TryParse(product.goods.subType, out skinType))
				{
					ArchLogger.DebugHighlight("subType '{0}' is not skin type", product.goods.subType);
					return;
				}

				var skinData = GameDB.character.FindSkinData(skinType);

				// Null when the user does not own the skin; the checks below branch on that.
				var userSkin = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Find(x => x.characterSkinType == skinType);

				//스킨의 캐릭터 보유해야 함
				bool hasSkinCharacter = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnCharacters.Exists(x => x.characterClass == skinData.characterClass && x.characterPurchaseType != CharacterPurchaseType.TRIAL);

				var isTicket = product.goods.goodsType == GoodsType.LIVE2D_SKIN_TICKET;
				// LIVE2D_SKIN_TICKET is an active skin only, CHARACTER_SKIN is a common skin only,
				// and LIVE2D_SKIN is both. That is why the order of the checks below decides which
				// message wins.
				var isActiveSkin = product.goods.goodsType == GoodsType.LIVE2D_SKIN_TICKET ||
								   product.goods.goodsType == GoodsType.LIVE2D_SKIN;
				var isCommonSkin = product.goods.goodsType == GoodsType.LIVE2D_SKIN ||
								   product.goods.goodsType == GoodsType.CHARACTER_SKIN;


				var isNotPurchaseType = product.purchaseMethod == PurchaseMethod.NONE;

				var isNeedParent = (skinData.parentSkin != 0);

				//이미 보유한 스킨상품
				if (isActiveSkin &&
					userSkin != null &&
					userSkin.activeLive2D
					)
				{
					if (isTicket)
					{
						confirmLabel.text = Korean.ReplaceJosa(LocalizationDB.Dynamic("이미 Live2D가 적용된 스킨입니다."));
					}
					else
					{
						confirmLabel.text = LocalizationDB.Dynamic("이미 보유중인 스킨입니다.");
					}
					
					ShowCloseButton();
					return;
				}

				//이미 보유한 스킨상품
				if (isCommonSkin &&
					userSkin != null
					)
				{
					confirmLabel.text = LocalizationDB.Dynamic("이미 보유중인 스킨입니다.");
					ShowCloseButton();
					return;
				}

				//구매가 불가능한 상품
				if (isNotPurchaseType)
				{
					confirmLabel.text = StringUtil.Coloring(new Color32(255, 0, 0, 255), LocalizationDB.StringFormat("구매 불가 스킨입니다."));
					ShowCloseButton();
					return;
				}

				//캐릭터 미보유 상태
				if (hasSkinCharacter == false)
				{
					var characterData = GameDB.character.Find(skinData.characterClass);
					if (characterData != null)
					{
						confirmLabel.text = StringUtil.Coloring(new Color32(255, 0, 0, 255), Korean.ReplaceJosa(LocalizationDB.StringFormat("{0} 보유하고 있지 않아요.", characterData.Name)));
						ShowCharacterButton(skinData.characterClass);
						return;
					}
				}
				else
				{
					//티켓을 보유하지않은 상태
					if (isTicket && userSkin == null)
					{
						// {0} 보유한 상태에서만 구매 가능
						var skinName = GameDB.character.GetSkinName(skinType);
						confirmLabel.text = StringUtil.Coloring(new Color32(255, 0, 0, 255), Korean.ReplaceJosa(LocalizationDB.StringFormat("{0} 보유한 상태에서만 구매 가능", skinName)));
						ShowCloseButton();
						return;
					}
					else if (isCommonSkin && isNeedParent &&
						MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Exists(x => x.characterSkinType == skinData.parentSkin) == false)
					{
						//보유하지않은 부모스킨일 경우
						var parentName = GameDB.character.GetSkinName(skinData.parentSkin);
						var childName = GameDB.character.GetSkinName(skinType);
						confirmLabel.text = StringUtil.Coloring(new Color32(255, 0, 0, 255), Korean.ReplaceJosa(LocalizationDB.StringFormat("{0} {1} 보유한 상태에서만 구매 가능", childName, parentName)));
						ShowCloseButton();
						return;
					}
				}

				break;
			case GoodsType.FURNITURE:
			case GoodsType.BACKGROUND:
			case GoodsType.ANNOUNCE:
			case GoodsType.LANTERN:
				var curInvenGoods = Lobby.inst.inven.GetInvenGoods(product.goods.goodsType, product.goods.subType);
				// Owned inventory goods stop here. Only backgrounds and furniture get a message;
				// announcers and lanterns return with an empty confirmation label and the close
				// button from SetGoods.
				if (curInvenGoods != null)
				{
					if (curInvenGoods.goodsType == GoodsType.BACKGROUND)
					{
						confirmLabel.text = Korean.ReplaceJosa(LocalizationDB.StringFormat("이미 보유중인 테마입니다.", goodsName));
					}
					else if (curInvenGoods.goodsType == GoodsType.FURNITURE)
					{
						confirmLabel.text = Korean.ReplaceJosa(LocalizationDB.StringFormat("이미 보유중인 데코입니다.", goodsName));
					}
					return;
				}
				break;
			case GoodsType.CHARACTER:
				break;
			default:
				break;
		}

		// Reached only when no rule above returned. The generic prompt and buy button replace the
		// close button.
		confirmLabel.text = Korean.ReplaceJosa(LocalizationDB.StringFormat("{0} 구매하시겠습니까?", goodsName));
		ShowBuyButton(product, callback);
	}

	/// <summary>
	/// Goods 데이터로 뷰 세팅
	/// </summary>
	/// <param name="goods"></param>
	public void SetGoods(Goods goods)
	{
		// Init must come before ResetView, because ResetView uses the bound widgets.
		Init();
		ResetView();
		switch (goods.goodsType)
		{
			case GoodsType.CHARACTER_SKIN:
			case GoodsType.LIVE2D_SKIN:
				var skinType = 0;
				if (!int.TryParse(goods.subType, out skinType))
				{
					ArchLogger.DebugHighlight("subType '{0}' is not skin type", goods.subType);
					return;
				}

				var skinData = GameDB.character.FindSkinData(skinType);

				// The description key pads the skin number to five digits, e.g. 42 gives
				// "skinDesc_00042".
				SetGoodsInfo(GameDB.character.GetSkinTexture(skinType), CHARACTERSKIN_SIZE, CHARACTERSKIN_SIZE,
					LocalizationDB.CharacterSkinName(skinType),
					LocalizationDB.Dynamic(string.Format("skinDesc_{0}", skinType.ToString().PadLeft(5, '0')))
				);

				// The Live2D tag appears only when the skin data says the skin has Live2D.
				SetLive2DTag(skinData.existLive2D);
				SetVoice(skinData.characterClass);
				break;
			case GoodsType.ANNOUNCE:
				{
					BlackSurvival.Resource.AnnounceGoodsResource announceGoodsResource = goods.ResourceMeta<BlackSurvival.Resource.AnnounceGoodsResource>();

					SetGoodsInfo(announceGoodsResource.GetTexture(), CHARACTERSKIN_SIZE, CHARACTERSKIN_SIZE, goods.GetName(), goods.GetDesc());

					AnnounceGoodsType announceType = GameDB.product.FindAnnounce(goods.subType);

					// The announcer's texture string is what SetAnnounce later passes to the lobby
					// announce player.
					SetAnnounce(announceType.texture);
				}
				break;
			case GoodsType.LANTERN:
				{
					BlackSurvival.Resource.ThumbnailGoodsResource thumbnail = goods.ResourceMeta<BlackSurvival.Resource.ThumbnailGoodsResource>();

					SetGoodsInfo(thumbnail.GetTexture(), FURNITURE_MIN_SIZE, FURNITURE_MAX_SIZE,
						goods.GetName(), goods.GetDesc());
				}
				break;
			case GoodsType.LIVE2D_SKIN_TICKET:
				{
					// Tickets use the non-generic resource lookup rather than
					// ThumbnailGoodsResource.
					var thumbnail = goods.ResourceMeta();

					SetGoodsInfo(thumbnail.GetTexture(), CHARACTERSKIN_SIZE, CHARACTERSKIN_SIZE,
						goods.GetName(), goods.GetDesc());
				}
				break;
			case GoodsType.FURNITURE:
				{
					BlackSurvival.Resource.ThumbnailGoodsResource thumbnail = goods.ResourceMeta<BlackSurvival.Resource.ThumbnailGoodsResource>();

					SetGoodsInfo(thumbnail.GetTexture(), FURNITURE_MIN_SIZE, FURNITURE_MAX_SIZE,
						goods.GetName(), goods.GetDesc());
				}
				break;
			case GoodsType.BACKGROUND:
				{
					BlackSurvival.Resource.ThumbnailGoodsResource thumbnail = goods.ResourceMeta<BlackSurvival.Resource.ThumbnailGoodsResource>();

					// Backgrounds use the thumbnail texture, while furniture and lanterns use the
					// full texture.
					SetGoodsInfo(thumbnail.GetThumTexture(), FURNITURE_MIN_SIZE, FURNITURE_MAX_SIZE,
						goods.GetName(), goods.GetDesc());
				}
				break;
			case GoodsType.CHARACTER:
				break;
			default:
				break;
		}
		// Default button for a bare goods display; SetProduct may replace it with another.
		ShowCloseButton();
	}

	private void SetGoodsInfo(Texture texture, Vector2 minSize, Vector2 maxSize, string name, string desc)
	{
		uiTexture.mainTexture = null;
		uiTexture.mainTexture = texture;
		// The texture is first sized to its native pixels, then Clamp keeps it within the given
		// min and max.
		uiTexture.MakePixelPerfect();
		uiTexture.Clamp(minSize, maxSize);
		nameLabel.text = name;
		descLabel.text = desc;
	}

	/// <summary>
	/// 캐릭터 교체 스킨 정보를 채우기 위한 함수
	/// </summary>
	/// <param name="skinType"></param>
	public void SetCharacterSkin(int skinType, System.Action<ProductApi.PurchaseResult> callback = null)
	{
		// This path skips SetGoods, so the Live2D tag is never shown and the texture setup is
		// repeated inline.
		Init();
		ResetView();

		var product = GameDB.product.FindCharacterSkin(skinType);

		var skinData = GameDB.character.FindSkinData(skinType);

		nameLabel.text = LocalizationDB.CharacterSkinName(skinType);
		descLabel.text = LocalizationDB.Dynamic(string.Format("skinDesc_{0}", skinType.ToString().PadLeft(5, '0')));
		uiTexture.mainTexture = null;
		uiTexture.mainTexture = GameDB.character.GetSkinTexture(skinType);
		uiTexture.MakePixelPerfect();
		uiTexture.Clamp(CHARACTERSKIN_SIZE, CHARACTERSKIN_SIZE);

		//이미 스킨을 보유중
		bool hasSkin = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Exists(x => x.characterSkinType == skinType);

		//스킨의 캐릭터 보유해야 함
		bool hasSkinCharacter = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnCharacters.Exists(x => x.characterClass == skinData.characterClass && x.characterPurchaseType != CharacterPurchaseType.TRIAL);

		var isNotPurchaseType = (product.purchaseMethod == PurchaseMethod.NONE);

		var isNeedParent = (skinData.parentSkin != 0);

		//이미 보유한 스킨상품
		if (hasSkin)
		{
			confirmLabel.text = LocalizationDB.Dynamic("이미 보유중인 스킨입니다.");
			ShowCloseButton();
		}
		else if (isNotPurchaseType)
		{
			//구매가 불가능한 상품
			confirmLabel.text = StringUtil.Coloring(new Color32(255, 0, 0, 255), LocalizationDB.StringFormat("구매 불가 스킨입니다."));
			ShowCloseButton();
		}
		else if (product.purchaseMethod == PurchaseMethod.MILEAGE)
		{
			//마일리지 샵에서 구매가능한 스킨
			confirmLabel.text = StringUtil.Coloring(new Color32(255, 0, 0, 255), LocalizationDB.StringFormat("마일리지샵에서 구매 가능한 스킨입니다."));
			ShowCloseButton();
		}
		else if (product.purchaseMethod == PurchaseMethod.CREDIT)
		{
			//크래딧 샵에서 구매가능한 스킨
			confirmLabel.text = StringUtil.Coloring(new Color32(255, 0, 0, 255), LocalizationDB.StringFormat("크래딧샵에서 구매 가능한 스킨입니다."));
			ShowCloseButton();
		}
		else if (hasSkinCharacter == false)
		{
			//캐릭터 미보유 상태
			var characterData = GameDB.character.Find(skinData.characterClass);
			// If the character data is missing, no message and no button are shown, because
			// ResetView hid all of them.
			if (characterData != null)
			{
				confirmLabel.text = StringUtil.Coloring(new Color32(255, 0, 0, 255), Korean.ReplaceJosa(LocalizationDB.StringFormat("{0} 보유하고 있지 않아요.", characterData.Name)));
				ShowCharacterButton(skinData.characterClass);
			}
		}
		else if (isNeedParent && MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Exists(x => x.characterSkinType == skinData.parentSkin) == false)
		{
			//보유하지않은 부모스킨일 경우
			var parentName = GameDB.character.GetSkinName(skinData.parentSkin);
			var childName = GameDB.character.GetSkinName(skinType);
			confirmLabel.text = StringUtil.Coloring(new Color32(255, 0, 0, 255), Korean.ReplaceJosa(LocalizationDB.StringFormat("{0} {1} 보유한 상태에서만 구매 가능", childName, parentName)));
			ShowCloseButton();
		}
		else
		{
			//구매하기전 메세지
			var skinName = GameDB.character.GetSkinName(skinType);
			confirmLabel.text = Korean.ReplaceJosa(LocalizationDB.StringFormat("{0} 구매하시겠습니까?", skinName));
			ShowBuyButton(product, callback);
		}

		// The voice button is set up whichever branch ran.
		SetVoice(skinData.characterClass);
	}




	private void ResetView()
	{
		ResetButton();
		ResetTag();
		nameLabel.text = string.Empty;
		descLabel.text = string.Empty;
		confirmLabel.text = string.Empty;
	}

	private void ResetTag()
	{
		voiceBtn.gameObject.SetActive(false);
		live2D.gameObject.SetActive(false);
	}

	private void ResetButton()
	{
		purchaseBtn.gameObject.SetActive(false);
		openCharacterBtn.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the index covers 0 to 5 for the
    /// six entries.
    /// </summary>
    private void SetVoice(int characterclass)
	{
		if (GameDB.character.Find(characterclass) != null)
		{
			voiceBtn.gameObject.SetActive(true);
			voiceBtn.onClick.Clear();
			voiceBtn.onClick.Add(new EventDelegate(() =>
			{
				var sound = voiceGroup[UnityEngine.Random.Range(0, voiceGroup.Length)];
				SoundManager.Instance.GetVoice().PlaySoundVoice_Character(characterclass, sound);
				return;
			}));
		}

		// The tag grid is laid out again because a tag's visibility may have changed.
		tagGrid.Reposition();
	}

	private void SetAnnounce(string announceCharacer)
	{
		// An empty announcer name leaves the voice button hidden after ResetTag.
		if (string.IsNullOrEmpty(announceCharacer) == false)
		{
			voiceBtn.gameObject.SetActive(true);
			voiceBtn.onClick.Clear();
			voiceBtn.onClick.Add(new EventDelegate(() =>
			{
				// Stopping before playing means repeated clicks restart the announcement instead
				// of layering it.
				SoundManager.Instance.GetAnnounce().StopAnnounceSoundLobby();
				SoundManager.Instance.GetAnnounce().PlayAnnounceSoundLobby(announceCharacer);
			}));
		}

		tagGrid.Reposition();
	}

	private void SetLive2DTag(bool active)
	{
		live2D.gameObject.SetActive(active);
		tagGrid.Reposition();
	}

	private void ShowBuyButton(Product product, System.Action<ProductApi.PurchaseResult> callback)
	{
		ResetButton();
		purchaseBtn.gameObject.SetActive(true);

		// A promotion price takes precedence. Both prices are floored, e.g. 99.9 is shown as "99".
		if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsExistPromotion(product.productId))
		{
			var promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId);
			purchasePrice.text = Mathf.FloorToInt(promotion.getSalePrice(product)).ToString();
		}
		else
		{
			purchasePrice.text = Mathf.FloorToInt(product.price).ToString();
		}

		switch (product.purchaseMethod)
		{
			// With no purchase method the buy button is hidden again. After ResetButton this
			// leaves no button visible at all.
			case PurchaseMethod.NONE:
				purchaseIcon.spriteName = string.Empty;
				purchaseBtn.gameObject.SetActive(false);
				break;
			case PurchaseMethod.GEM:
				purchaseIcon.spriteName = GEM_ICON;
				// Every currency case binds the same purchase call; only the icon differs.
				SetButtonEvent(purchaseBtn, () =>
				{
					MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (res) => { ProcessPurchaseResult(res, callback); }, true);
				});
				break;
			case PurchaseMethod.GOLD:
				purchaseIcon.spriteName = GOLD_ICON;
				SetButtonEvent(purchaseBtn, () =>
				{
					MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (res) => { ProcessPurchaseResult(res, callback); }, true);
				});
				break;
			case PurchaseMethod.BEARPOINT:
				purchaseIcon.spriteName = BP_ICON;
				SetButtonEvent(purchaseBtn, () =>
				{
					MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (res) => { ProcessPurchaseResult(res, callback); }, true);
				});
				break;
			case PurchaseMethod.MILEAGE:
				purchaseIcon.spriteName = MG_ICON;
				SetButtonEvent(purchaseBtn, () =>
				{
					MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (res) => { ProcessPurchaseResult(res, callback); }, true);
				});
				break;
			case PurchaseMethod.CREDIT:
				purchaseIcon.spriteName = CD_ICON;
				SetButtonEvent(purchaseBtn, () =>
				{
					MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (res) => { ProcessPurchaseResult(res, callback); }, true);
				});
				break;
			default:
				break;
		}
	}

	private void ShowCharacterButton(int characterClass)
	{
		ResetButton();
		openCharacterBtn.gameObject.SetActive(true);

		// Closes the popup and the main menu and its containers, then loads the character detail
		// and opens it in the load callback, and plays the character's select voice.
		SetButtonEvent(openCharacterBtn, () =>
		{
			Lobby_Panel<BigPopupControl>.inst.OnClickClose();
			Singleton<LobbyPanelManager>.inst.closePanel(Lobby_Panel<Lobby_MainMenu>.inst);
			Lobby_Panel<Lobby_MainMenu>.inst.CloseContainers();
			Lobby_Panel<LobbyCharacterDetail>.inst.SetCharacterData(characterClass, true, () =>
			{
				Lobby_Panel<LobbyCharacterDetail>.inst.open();
			});
			SoundManager.Instance.GetVoice().PlaySoundVoice_Character(characterClass, SoundTotalSituation.SELECT);
		});
	}

	private void ShowCloseButton()
	{
		ResetButton();
		closeBtn.gameObject.SetActive(true);

		SetButtonEvent(closeBtn, () =>
		{
			Lobby_Panel<BigPopupControl>.inst.OnClickClose();
		});
	}

	private void SetButtonEvent(ArchTweenButton button, Action action)
	{
		// Clearing first keeps repeated fills of the same popup from stacking click handlers.
		button.onClick.Clear();
		button.onClick.Add(new EventDelegate(() =>
		   {
			   action();
		   }));
	}

	#region ON_PURCHASE

	/// <summary>
	/// 상품 구매 결과 처리
	/// </summary>
	/// <param name="purchaseResult"></param>
	private void ProcessPurchaseResult(ProductApi.PurchaseResult purchaseResult, System.Action<ProductApi.PurchaseResult> callback)
	{
		// The popup closes before the optional callback runs, whatever the result.
		Lobby_Panel<BigPopupControl>.inst.OnClickClose();
		if (callback != null)
		{
			callback(purchaseResult);
		}
	}

	#endregion ON_PURCHASE

	#endregion Function

	public void Awake()
	{
		thisView = this;
	}
}
