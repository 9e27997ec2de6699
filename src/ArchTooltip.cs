using UnityEngine;

public class ArchTooltip : MonoBehaviour {

    private const string BACKGROUND_SPRITE_NAME = "Lobby_Main_common";
    private const string ATLAS_NAME = "LobbyUI";

    private static readonly Vector2 LABEL_OFFSET = new Vector2(0.5f, 0.5f);
    //tooltip에 collider를 부착하느냐 안하느냐. 부착시 tooltip에 마우스가 닿으면 tooltip이 사라지며,
    //	재생성될때 다시 마우스모션이 닿아있으면 다시 tooltip이 생기고, 다시 사라지고를 반복함.
    private static readonly bool TOOLTIP_HAVE_COLLIDER = false;

    private static UIAtlas atlasCache = null;
    private UILabel uiLabel = null;
    private UISprite uiSprite = null;

    private enum OpenType
    {
        OnClick,
        Show
    }
    private OpenType openType;
    private int? depth = null;

    //tooltip 의 pivot위치
    public UIWidget.Pivot pivot;

    //한번 OnClick이 발생하면 tooltip이 오픈되고, OnClick이 발생해야 사라진다. false면 바로 사라짐.
    private bool isOpen = false;

    [SerializeField]
    private Vector2 size = new Vector2(100, 60);
    private Vector2 padding = new Vector2(20.0f, 20.0f);
    private Vector3 opendPosition = Vector3.zero;

    public bool autoSize = false;

    public bool localization = false;

    public Vector2 Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
            if (isOpen)
            {
                UpdateUI();
            }
        }
    }

    [SerializeField]
    private NGUIText.Alignment alignment;

    [SerializeField]
    private int spacingX = 0;

    [SerializeField]
    private int spacingY = 0;

    [SerializeField]
    private Color panelColor = Color.black;

    [SerializeField]
    [Range(0.0f, 1.0f)]
    private float panelAlpha = 0.8f;

    [SerializeField]
    private int fontSize = 20;

    [SerializeField]
    private Color fontColor = Color.white;

    /// <summary>
    /// tooltip  FontSize
    /// </summary>
    public string FontSize
    {
        get
        {
            return this.fontSize.ToString();
        }
        set
        {
            this.fontSize = int.Parse(value);
            if (this.isOpen)
                UpdateUI();
        }
    }

    [SerializeField]
    private string text = "tooltip";


    /// <summary>
    /// tooltip 텍스트 
    /// </summary>
    public string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
            if (this.isOpen)
                UpdateUI();
        }
    }

    /// <summary>
    /// tooltip의 sprite와 label에 설정할 depth를 지정합니다.
    /// SetDepth를 호출하지 않으면, 조상 중에 UIWidget을 가지는 가장 가까운 객체의 depth값보다 + 1의 값으로 depth값을 가집니다.
    /// 위치에 따른 설정값은 적용되지 않습니다. 위치에 따른 설정값을 원하시면 자동계산된 depth값이나 노출되는 클래스의 depth프로퍼티를 사용해
    ///     tooltip을 제외한 다른 sprite나 widget들을 tooltip보다 깊이를 조절해주시면 됩니다.
    /// </summary>
    /// <param name="depth">깊이</param>
    public void SetDepth(int depth)
    {
        this.depth = depth;
        if (this.isOpen)
            UpdateUI();
    }

    void Update()
    {
        if (this.uiSprite != null && this.uiSprite.gameObject.activeSelf)
        {
            // 클릭된 경우 사라지지 않도록한다.
            if (this.openType == OpenType.OnClick)
            {
                if (UICamera.selectedObject == this.gameObject)
                {
                    return;
                }
                this.Hide();
            }
        }
    }

    protected void OnClick()
    {
        this.Init();

        if (this.isOpen)
        {
            this.Hide();
        }
        else
        {
            if (string.IsNullOrEmpty(this.text))
                return;

            this.opendPosition = UICamera.lastWorldPosition;
            this.openType = OpenType.OnClick;

            this.ShowInternal();
        }
    }

    /// <summary>
    /// 노출되는 메서드로 tooltip을 화면에 보여짐 시킨다.
    /// </summary>
    public void Show()
    {
        this.Init();

        this.opendPosition = this.transform.position;
        this.openType = OpenType.Show;

        this.ShowInternal();
    }

    private void ShowInternal()
    {
        UpdateUI();

        this.uiSprite.gameObject.SetActive(true);
        this.isOpen = true;
    }

    /// <summary>
    /// 화면에 보여져 있는 tooltip을 숨긴다.
    /// </summary>
    public void Hide()
    {
        this.isOpen = false;
        if (this.uiSprite != null)
        {
            this.uiSprite.gameObject.SetActive(false);
        }
    }

    private void Init()
    {
        // child로 panel을 생성
        if (ArchTooltip.atlasCache == null)
            ArchTooltip.atlasCache = Resources.Load<UIAtlas>(string.Format("Atlas/{0}", ArchTooltip.ATLAS_NAME));

        if (this.uiSprite == null)
        {
            this.uiSprite = NGUITools.AddSprite(this.gameObject, ArchTooltip.atlasCache, ArchTooltip.BACKGROUND_SPRITE_NAME);
            this.uiSprite.name = "ToolTip";
            this.uiSprite.color = this.panelColor;
            this.uiSprite.alpha = this.panelAlpha;
            this.uiSprite.type = UIBasicSprite.Type.Sliced;
            if(TOOLTIP_HAVE_COLLIDER)
                NGUITools.AddWidgetCollider(this.uiSprite.gameObject);
        }

        // sprite의 child로 label을 생성
        if (this.uiLabel == null)
        {
            this.uiLabel = NGUITools.AddWidget<UILabel>(this.uiSprite.gameObject);
            this.uiLabel.name = "text";
            this.uiLabel.color = this.fontColor;
            this.uiLabel.alignment = this.alignment;
            this.uiLabel.spacingX = this.spacingX;
            this.uiLabel.spacingY = this.spacingY;
            this.uiLabel.overflowMethod = UILabel.Overflow.ClampContent;
            this.uiLabel.pivot = UIWidget.Pivot.Center;
        }

        this.uiSprite.gameObject.SetActive(false);
    }

    private void UpdateUI()
    {
        if (this.autoSize)
        {
            if (this.uiLabel != null)
            {
                this.uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                this.uiLabel.fontSize = this.fontSize;
                this.uiLabel.text = this.localization ? LocalizationDB.Dynamic(this.text) : this.text;
                this.size = this.uiLabel.printedSize + this.padding;
            }
        }

        if (this.uiSprite != null)
        {
            int depth = this.depth.HasValue ? this.depth.Value : NGUITools.CalculateNextDepth(NGUITools.FindInParents<UIWidget>(this.gameObject).gameObject);
            this.uiSprite.SetDimensions((int)this.size.x, (int)this.size.y);
            this.uiSprite.depth = depth;
            this.uiSprite.pivot = this.pivot;
            this.uiSprite.transform.position = this.opendPosition;

            // 라벨 설정에 의해서 tooltip이 변경되는 경우를 위해 연결된 collider도 업데이트함.
            if (TOOLTIP_HAVE_COLLIDER)
                NGUITools.UpdateWidgetCollider(this.uiSprite.gameObject);
        }

        if (this.uiLabel != null)
        {
            this.uiLabel.SetDimensions((int)this.size.x - (int)this.padding.x, (int)this.size.y - (int)this.padding.y);

            // pivotoffset은 center기준으로 (왼쪽끝:-0.5, 중심:0, 오른쪽끝:0.5) 이런식으로 동작하므로, 오른쪽 상단기준이 되려면
            //	우측의 0.5f에서 상단기준 0.5만큼 빼줘야한다. 따라서 -1 곱해야함.  y값도 동일.
            Vector2 pivotOffset = -NGUIMath.GetPivotOffset(this.pivot) + ArchTooltip.LABEL_OFFSET;
            this.uiLabel.transform.localPosition = new Vector2(this.size.x * pivotOffset.x, this.size.y * pivotOffset.y);
            this.uiLabel.fontSize = this.fontSize;
            this.uiLabel.text = this.localization ? LocalizationDB.Dynamic(this.text) : this.text;
            this.uiLabel.depth = this.uiSprite.depth + 1;
        }
    }
}
