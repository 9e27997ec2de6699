/*
 * Fills a shop skin tile: Init sets either one texture or a two-texture pack image plus name and
 * price, and the chained setters then add the new mark, the sale state and the click callback.
 * Each setter returns the same object so calls can be chained. setCallback uses the button that
 * DefaultInit fetches, so an Init call must come first.
 */
using UnityEngine;

public class ShopHomeSkinObject : MonoBehaviour {
	public UITexture			tex;
	public UITexture			pack_tex;
	public UITexture			pack_tex2;
	public UILabel				objName;
	public UILabel				price;
	public UILabel				salePrice;
	public UISprite				priceType;
	public GameObject			saleMark;
	public UILabel				salePer;
	public GameObject			newMark;
    private UIButton            button;

    public ShopHomeSkinObject Init(Texture2D tex, string name, string price, bool isOwned)
    {
        this.tex.mainTexture = tex;
        DefaultInit(name, price, isOwned);
        return this;
    }
    public ShopHomeSkinObject Init(Texture2D tex, Texture2D tex2, string name, string price, bool isOwned)
    {
        // Pack tiles clear the single texture and show both pack textures instead.
        this.tex.mainTexture = null;

        if(!pack_tex.gameObject.activeSelf)
            pack_tex.gameObject.SetActive(true);
        pack_tex.mainTexture = tex;

        if (!pack_tex2.gameObject.activeSelf)
            pack_tex2.gameObject.SetActive(true);
        pack_tex2.mainTexture = tex2;

        DefaultInit(name, price, isOwned);
        return this;
    }

    /// <summary>
    /// 해당 스킨의 구매상태에 따라 달라지는 UI처리.
    /// </summary>
    private void DefaultInit(string name, string price,  bool isOwned)
    {
        /*
         *  초기화 
         */
        objName.text = name;
        this.price.text = price;
        // Puts the price back at its default height, undoing the lower position that
        // setSaleProduct applies.
        this.price.transform.localPosition = new Vector3(this.price.transform.localPosition.x, -93f);
        salePrice.text = string.Empty;
        button = GetComponent<UIButton>();


        //초기에 NEW 는 비활성화.
        setNewProduct(false);

        //이미 구매했을 경우, 아이템의 Active처리
        if (isOwned)
        {
            //금색 재화 이미지 Disable
            this.price.pivot = UIWidget.Pivot.Center;
            // Owned skins center the price at x 0 and hide the currency icon; unowned ones are
            // left-aligned at x -3 with the icon shown.
            this.price.transform.localPosition = new Vector3(0, this.price.transform.localPosition.y);
            priceType.gameObject.SetActive(false);
        }
        else
        {
            //재화 이미지 Enable
            this.price.pivot = UIWidget.Pivot.Left;
            this.price.transform.localPosition = new Vector3(-3, this.price.transform.localPosition.y);
            priceType.gameObject.SetActive(true);
        }
    }

    public ShopHomeSkinObject setNewProduct(bool isNew)
    {
        if(newMark.activeSelf != isNew)
            newMark.SetActive(isNew);

        return this;
    }

    /// <summary>
    /// 판매 아이템일 경우, Sale 처리.
    /// </summary>
    public ShopHomeSkinObject setSaleProduct(bool isPromotion, float salePrice, float per, bool isOwned)
    {
        // The sale mark follows isPromotion, and the percentage is set even for owned skins,
        // floored, so 33.7 shows as -33%.
        if (saleMark.activeSelf != isPromotion)
            saleMark.SetActive(isPromotion);

        //세일 퍼센트 세팅
        this.salePer.text = string.Format("-{0}%", Mathf.Floor(per));

        //구매한 아이템일 경우, 액션 하지 않음.
        if (isOwned)
            return this;

        //원가 (취소선) 표기 처리
        this.salePrice.gameObject.SetActive(true);
        // The original price moves down to -102 and is wrapped in NGUI strikethrough tags, while
        // salePrice shows the discounted amount.
        this.price.transform.localPosition = new Vector3(this.price.transform.localPosition.x, -102f);
        this.price.text = string.Format("[s]{0}[/s]", this.price.text);
        this.salePrice.text = salePrice.ToString();

        return this;
    }

    public ShopHomeSkinObject setCallback(EventDelegate.Callback callback)
    {
        // EventDelegate.Set replaces any earlier click handlers with this one.
        EventDelegate.Set(button.onClick, callback);

        return this;
    }
}
