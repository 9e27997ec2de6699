/*
 * Lists the player's inventory goods in a grid, shows details for one selected item, and offers a
 * button that makes it the active goods of its type. RequestData loads the inventory into
 * Lobby.inst.inven. setInven, subscribed while enabled, rebuilds the grid from it and picks the
 * selection, and setSelect fills the icon, texts and button. OnChange saves the new active item
 * and sets currentSelectedItem so the next rebuild reselects it.
 */
using BlackSurvival.Model;
public class LobbyCollectionViewInven : LobbyCollectionView
{
	private UnityEngine.Transform gridParent;
	/// <summary>
	/// The item highlighted and shown in the detail panel; null means the empty state.
	/// </summary>
	private CollectionInvenItem preSelectedItem;
	private ArchTweenButton button;
	private UILabel buttonLabel;
	private UISprite spriteIcon;
	/// <summary>
	/// Scene-authored icon box, read in Awake before anything resizes the icon; SpriteSetDimensions
	/// fits each sprite inside it.
	/// </summary>
	private UnityEngine.Vector2 spriteIconOriginalSize;
	private UITexture textureIcon;
	private UnityEngine.Vector2 textureIconOriginalSize;
	private UILabel type;
	private UILabel name;
	private UILabel desc;
	private UILabel amount;

	private UIGrid grid;

	/// <summary>
	/// Set only by a successful OnChange and cleared at the end of every setInven, so it steers
	/// exactly one rebuild.
	/// </summary>
	private CollectionInvenItem currentSelectedItem;

	protected override void RequestData(System.Action<bool> responsedCallback)
	{
		MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
		RequestDelegate.request<InvenApi.InvenResult>(InvenApi.Inven(), delegate(RequestDelegateError err, InvenApi.InvenResult res)
		{
			// The overlay is switched off before checking the error, so it clears on both paths;
			// the callback gets false on error and true after the local inventory is replaced.
			MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
			if (err != null)
			{
				ArchLogger.Error(err.message);
				responsedCallback.Invoke(false);
				return;
			}
			Lobby.inst.inven.Replace(res.invenGoodsList);
			responsedCallback.Invoke(true);
		});
	}

	private void Awake()
	{
		gridParent = GameUtil.Bind<UnityEngine.Transform>(base.transform, "ItemList/Inventory/Grid");
		button = GameUtil.Bind<ArchTweenButton>(base.transform, "ItemDesc/button");
		buttonLabel = GameUtil.Bind<UILabel>(base.transform, "ItemDesc/button/Label");
		spriteIcon = GameUtil.Bind<UISprite>(base.transform, "ItemDesc/SpriteIcon");
		textureIcon = GameUtil.Bind<UITexture>(base.transform, "ItemDesc/TextureIcon");
		spriteIconOriginalSize = spriteIcon.localSize;
		textureIconOriginalSize = textureIcon.localSize;
		type = GameUtil.Bind<UILabel>(base.transform, "ItemDesc/type");
		name = GameUtil.Bind<UILabel>(base.transform, "ItemDesc/name");
		desc = GameUtil.Bind<UILabel>(base.transform, "ItemDesc/desc");
		amount = GameUtil.Bind<UILabel>(base.transform, "ItemDesc/amount");
		grid = GameUtil.Bind<UIGrid>(base.transform, "ItemList/Inventory/Grid");
		setSelect(null);
	}

	private CollectionInvenItem addInvenItem(BlackSurvival.Model.InvenGoods invenGoods)
	{
		UnityEngine.GameObject itemObject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("PoolPrefab/LobbyPrefab/InvenItem"));
		itemObject.transform.SetParent(gridParent.transform);
		// SetParent keeps world placement, so scale and position are reset; grid.Reposition lays
		// the items out afterwards.
		itemObject.transform.localScale = UnityEngine.Vector3.one;
		itemObject.transform.localPosition = UnityEngine.Vector3.zero;
		CollectionInvenItem invenItem = itemObject.GetComponent<CollectionInvenItem>();
		invenItem.Init(this, invenGoods);
		return invenItem;
	}

	private void OnEnable()
	{
		if (Lobby.inst != null)
		{
			// Paired with the removal in OnDisable so repeated enabling never stacks handlers.
			Lobby.inst.eventManager.OnUpdateInven += setInven;
		}
	}

	private void OnDisable()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.GetAnnounce().StopAnnounceSoundLobby();
		}
		if (Lobby.inst != null)
		{
			Lobby.inst.eventManager.OnUpdateInven -= setInven;
		}
		if (MonoBehaviourInstance<BackKeyControl>.inst != null)
		{
			MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
		}
	}

	public void OnClickBack()
	{
		if (MonoBehaviourInstance<BackKeyControl>.inst != null)
		{
			MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
		}
	}

	public void onClickItem(CollectionInvenItem item)
	{
		setSelect(item);
		// The preview plays even when the item was already selected, because only setSelect
		// returns early.
		PlayAnnounceSound(item.InvenGoods.goodsType, item.InvenGoods.subType);
	}

	public void setInven()
	{
		NGUITools.DestroyChildren(gridParent);
		// Cleared right after the old items are destroyed, so setSelect never calls setSelected on
		// one of them.
		preSelectedItem = null;
		foreach (BlackSurvival.Model.InvenGoods invenGoods in Lobby.inst.inven.GetInvenGoodsList())
		{
			if (invenGoods.isExpired())
			{
				continue;
			}
			if (invenGoods.goodsType == BlackSurvival.Model.GoodsType.BOOSTER || invenGoods.goodsType == BlackSurvival.Model.GoodsType.BOOSTER_DURATION)
			{
				// Rank-point boosters are hidden unless IsHerbivoreLeague is true.
				if (!Lobby.inst.user.IsHerbivoreLeague && invenGoods.subType == BlackSurvival.Model.BoosterType.RANKPOINT.ToString())
				{
					continue;
				}
			}
			if (invenGoods.isShowedInInven())
			{
				CollectionInvenItem collectionInvenItem = addInvenItem(invenGoods);
				// Normally the first listed item is selected; after OnChange currentSelectedItem
				// is set, so this is skipped and the next check selects the item with the saved
				// subType.
				if (currentSelectedItem == null && preSelectedItem == null)
				{
					setSelect(collectionInvenItem);
					PlayAnnounceSound(invenGoods.goodsType, invenGoods.subType);
				}
				if (currentSelectedItem != null && currentSelectedItem.InvenGoods.subType.Equals(invenGoods.subType))
				{
					setSelect(collectionInvenItem);
				}
			}
		}
		// An empty or fully filtered list leaves nothing selected and shows the empty-bag text.
		if (preSelectedItem == null)
		{
			setSelect(null);
		}
		currentSelectedItem = null;
		grid.Reposition();
	}

	[UnityEngine.ContextMenu("pixelPerfect")]
	public void pixelPerfect()
	{
		SpriteSetDimensions();
		TextureSetDimensions();
	}

	/// <summary>
	/// null resets every field and hides the button; reselecting the shown item returns early;
	/// otherwise the highlight moves before the icon and texts are filled.
	/// </summary>
	private void setSelect(CollectionInvenItem item)
	{
		if (item == null)
		{
			preSelectedItem = null;
			spriteIcon.spriteName = string.Empty;
			textureIcon.mainTexture = null;
			name.text = LocalizationDB.Dynamic("가방이 비어있습니다.");
			type.text = string.Empty;
			desc.text = string.Empty;
			amount.text = string.Empty;
			currentSelectedItem = null;
			button.gameObject.SetActive(false);
			return;
		}
		if (preSelectedItem != null && preSelectedItem == item)
		{
			return;
		}
		if (preSelectedItem != null)
		{
			preSelectedItem.setSelected(selected: false);
		}
		preSelectedItem = item;
		preSelectedItem.setSelected(selected: true);
		// ANNOUNCE and LANTERN goods use a texture and blank the sprite; every other type uses an
		// atlas sprite and drops the texture, so only one icon shows.
		switch (item.InvenGoods.goodsType)
		{
		case BlackSurvival.Model.GoodsType.ANNOUNCE:
		{
			spriteIcon.spriteName = string.Empty;
			BlackSurvival.Resource.AnnounceGoodsResource announceGoodsResource = item.InvenGoods.ResourceMeta<BlackSurvival.Resource.AnnounceGoodsResource>();
			textureIcon.mainTexture = announceGoodsResource.GetThumTexture();
			TextureSetDimensions();
			break;
		}
		case BlackSurvival.Model.GoodsType.LANTERN:
		{
			spriteIcon.spriteName = string.Empty;
			BlackSurvival.Resource.ThumbnailGoodsResource thumbnailGoodsResource = item.InvenGoods.ResourceMeta<BlackSurvival.Resource.ThumbnailGoodsResource>();
			textureIcon.mainTexture = thumbnailGoodsResource.GetTexture();
			TextureSetDimensions();
			break;
		}
		default:
			textureIcon.mainTexture = null;
			spriteIcon.atlas = item.InvenGoods.GetSpriteAtlas();
			spriteIcon.spriteName = item.InvenGoods.GetSpriteName();
			SpriteSetDimensions();
			break;
		}
		name.text = item.InvenGoods.GetName();
		// This subtype's description is a format string that needs the available gem count and the
		// time left until reset; desc keeps its old text until the reply arrives.
		if (item.InvenGoods.subType == BlackSurvival.Model.MembershipType.EXPERT_RESEARCH_SUPPORT.ToString())
		{
			MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
			RequestDelegate.request<MembershipApi.ResultAvailableGem>(MembershipApi.GetAvailableGem(), delegate(RequestDelegateError err, MembershipApi.ResultAvailableGem res)
			{
				MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
				if (err != null)
				{
					ArchLogger.Error(err.message);
				}
				else
				{
					// Subtraction ignores DateTimeKind: with offset 9 and UtcNow reading 20:30 on
					// Today's date, the target is 33:00 past Today's midnight and the span is
					// 12h30m, giving 12:30; minutes are not padded, so 5 minutes prints as 5.
					System.DateTime dateTime = System.DateTime.Today.AddDays(1.0).AddHours(ApiConstants.GetTimeZoneOffsetHour());
					System.TimeSpan timeSpan = dateTime - System.DateTime.UtcNow;
					System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
					stringBuilder.Append(timeSpan.Hours);
					stringBuilder.Append(":");
					stringBuilder.Append(timeSpan.Minutes);
					desc.text = string.Format(item.InvenGoods.GetDesc(), res.availableGem, stringBuilder);
				}
			});
		}
		else
		{
			desc.text = item.InvenGoods.GetDesc();
		}
		type.text = item.InvenGoods.goodsType.GetName();
		// PERSIST shows nothing, COUNT shows the count, and any other type shows the expiry with
		// two-digit month, day, hour and minute.
		if (item.InvenGoods.goodsType.GetAmountType() == BlackSurvival.Model.AmountType.PERSIST)
		{
			amount.text = string.Empty;
		}
		else if (item.InvenGoods.goodsType.GetAmountType() == BlackSurvival.Model.AmountType.COUNT)
		{
			amount.text = item.InvenGoods.GetAmountText();
		}
		else
		{
			System.DateTime expireDtm = item.InvenGoods.expireDtm;
			string text = $"{expireDtm.Year}-{expireDtm.Month:00}-{expireDtm.Day:00} {expireDtm.Hour:00}:{expireDtm.Minute:00}";
			amount.text = $"{LocalizationDB.Dynamic("만료일")}: {text}";
		}
		// Shown only for switchable goods, and disabled while this one is already active.
		button.gameObject.SetActive(item.InvenGoods.isAvailableChange());
		button.isEnable(!item.InvenGoods.isActivated);
		buttonLabel.text = (item.InvenGoods.isActivated ? LocalizationDB.Dynamic("적용중") : LocalizationDB.Dynamic("적용하기"));
		// Without the button the description takes its space: 186 high instead of 100, and 460
		// wide either way.
		int height = ((!item.InvenGoods.isAvailableChange()) ? 186 : 100);
		desc.SetDimensions(460, height);
	}

	private void PlayAnnounceSound(BlackSurvival.Model.GoodsType goodsType, string subType)
	{
		// The earlier preview is always stopped, so selecting a non-announce item silences it.
		SoundManager.Instance.GetAnnounce().StopAnnounceSoundLobby();
		if (goodsType != BlackSurvival.Model.GoodsType.ANNOUNCE)
		{
			return;
		}
		AnnounceGoodsType announceGoodsType = GameDB.product.FindAnnounce(subType);
		SoundManager.Instance.GetAnnounce().PlayAnnounceSoundLobby(announceGoodsType.texture);
	}

	public void OnChange()
	{
		// Requires a selected item, because preSelectedItem is dereferenced directly.
		System.Collections.Generic.List<BlackSurvival.Model.InvenGoods> invenGoodsList = Lobby.inst.inven.GetInvenGoodsList(preSelectedItem.InvenGoods.goodsType);
		if (invenGoodsList == null)
		{
			ArchLogger.Error("[LobbyCollectionViewInven.OnChange] invenGoods is null");
			return;
		}
		BlackSurvival.Model.InvenGoods invenGoods = invenGoodsList.Find((BlackSurvival.Model.InvenGoods find) => find.subType == preSelectedItem.InvenGoods.subType);
		if (invenGoods == null)
		{
			ArchLogger.Error("[LobbyCollectionViewInven.OnChange] not founded goods (subType : {0})", preSelectedItem.InvenGoods.subType);
			return;
		}
		// The flags are snapshotted by index so a failed save can restore them; the loop then
		// makes the selected subType the only activated goods of its type.
		System.Collections.Generic.List<bool> previousActivated = invenGoodsList.ConvertAll((BlackSurvival.Model.InvenGoods x) => x.isActivated);
		invenGoodsList.ForEach(delegate(BlackSurvival.Model.InvenGoods x)
		{
			x.isActivated = x.subType == preSelectedItem.InvenGoods.subType;
		});
		MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
		Valvador.Http.HttpRequest request = InvenApi.SaveInven(invenGoodsList);
		RequestDelegate.request<InvenApi.InvenResult>(request, delegate(RequestDelegateError err, InvenApi.InvenResult res)
		{
			MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
			if (err != null)
			{
				ArchLogger.Error(err.message);
				for (int i = 0; i < invenGoodsList.Count; i++)
				{
					invenGoodsList[i].isActivated = previousActivated[i];
				}
				PopUpControl.inst.AlertNoCallback(err.message);
			}
			else
			{
				// Set before Replace so it is already in place whenever setInven next rebuilds.
				currentSelectedItem = preSelectedItem;
				PopUpControl.inst.AlertNoCallback(Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(이)가 {1}(으)로 변경되었습니다.", currentSelectedItem.InvenGoods.goodsType.GetName(), currentSelectedItem.InvenGoods.GetName())));
				Lobby.inst.inven.Replace(res.invenGoodsList);
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_EQUIP);
			}
		});
	}

	private void SpriteSetDimensions()
	{
		spriteIcon.MakePixelPerfect();
		// Fits the native-size sprite by its longer side: box 200x200 and native 400x100 give
		// scale 0.5, so 200x50; square or taller sprites scale by height, and the result is
		// floored.
		float scale = ((!(spriteIcon.localSize.x > spriteIcon.localSize.y)) ? (spriteIconOriginalSize.y / spriteIcon.localSize.y) : (spriteIconOriginalSize.x / spriteIcon.localSize.x));
		spriteIcon.SetDimensions(UnityEngine.Mathf.FloorToInt(spriteIcon.localSize.x * scale), UnityEngine.Mathf.FloorToInt(spriteIcon.localSize.y * scale));
	}

	private void TextureSetDimensions()
	{
		textureIcon.MakePixelPerfect();
		float scale = ((!(textureIcon.localSize.x > textureIcon.localSize.y)) ? (textureIconOriginalSize.y / textureIcon.localSize.y) : (textureIconOriginalSize.x / textureIcon.localSize.x));
		textureIcon.SetDimensions(UnityEngine.Mathf.FloorToInt(textureIcon.localSize.x * scale), UnityEngine.Mathf.FloorToInt(textureIcon.localSize.y * scale));
	}
}
