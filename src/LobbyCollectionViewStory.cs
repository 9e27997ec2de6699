/// <summary>
/// Shows a list of background-story titles and, on a click, a detail page that mixes labels and
/// images. Title buttons are built once on the first enable. Open fills the detail table from
/// pooled UITexture and UILabel objects and creates new ones only when a story needs more than the
/// pool holds. Switch clears every pooled object before toggling between list and detail, and the
/// back key is bound to OnClickBack while a story is open.
/// </summary>
public class LobbyCollectionViewStory : LobbyCollectionView
{
	private UnityEngine.GameObject list;

	private UnityEngine.GameObject detail;

	private UnityEngine.GameObject buttonPrefab;

	private UnityEngine.GameObject imgPrefab;

	private UnityEngine.GameObject contentPrefab;

	private UIScrollView listScrollView;

	private UIScrollView detailScrollView;

	private UITable buttonList;

	private UITable detailList;

	private bool init;

	private System.Collections.Generic.List<string> titles;

	private const string IMAGE_CONTAIN_TEXT = "exp_background_";

	private System.Collections.Generic.List<UITexture> imageObjList;

	private System.Collections.Generic.List<UILabel> contentObjList;

	private const string NOT_USED = "999";

	/// <summary>
	/// Counts of the images and labels used by the current Open, compared with pool sizes to choose
	/// between creating and reusing.
	/// </summary>
	private int img_count;

	private int content_count;

	private void Awake()
	{
		init = false;
		titles = new System.Collections.Generic.List<string>();
		list = base.transform.Find("ListView").gameObject;
		detail = base.transform.Find("Detail").gameObject;
		buttonPrefab = UnityEngine.Resources.Load<UnityEngine.GameObject>("PoolPrefab/LobbyPrefab/Exp_Bg_Button");
		imgPrefab = UnityEngine.Resources.Load<UnityEngine.GameObject>("PoolPrefab/LobbyPrefab/BGStory_Image");
		contentPrefab = UnityEngine.Resources.Load<UnityEngine.GameObject>("PoolPrefab/LobbyPrefab/BGStory_Content");
		listScrollView = GameUtil.Bind<UIScrollView>(list.transform, "scrollView");
		detailScrollView = GameUtil.Bind<UIScrollView>(detail.transform, "Background_ScrollView");
		buttonList = GameUtil.Bind<UITable>(listScrollView.transform, "List");
		detailList = GameUtil.Bind<UITable>(detailScrollView.transform, "WrapContent");
		imageObjList = new System.Collections.Generic.List<UITexture>();
		contentObjList = new System.Collections.Generic.List<UILabel>();
	}

	private void OnDisable()
	{
		if (MonoBehaviourInstance<BackKeyControl>.inst != null)
		{
			MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
		}
	}

	private void OnEnable()
	{
		Initialize();
		updateList();
	}

	private void Initialize()
	{
		// The first call only loads the titles and leaves the panels as they are; later enables
		// clear any open story and return to the list.
		if (init)
		{
			Switch(isList: true);
		}
		else
		{
			titles = LocalizationDB.GetScenerioSelect("background");
		}
	}

	private void updateList()
	{
		if (!init)
		{
			for (int i = 0; i < titles.Count; i++)
			{
				UnityEngine.GameObject buttonObject = NGUITools.AddChild(buttonList.gameObject, buttonPrefab);
				LobbyGiudeButton guideButton = buttonObject.GetComponent<LobbyGiudeButton>();
				ButtonProperty buttonProperty = buttonObject.AddComponent<ButtonProperty>();
				// Carries the title index, which Open passes to GetBackGroundStoryText.
				buttonProperty.optionNumber = i;
				guideButton.CreateStoryButton(titles[i], Open, buttonProperty);
			}
			init = true;
		}
		Reposition();
	}

	private void Switch(bool isList)
	{
		ClearAll();
		detail.SetActive(!isList);
		list.SetActive(isList);
	}

	private void Open(ButtonProperty property)
	{
		System.Collections.Generic.List<string> backGroundStoryText = LocalizationDB.GetBackGroundStoryText(property.optionNumber);
		// Switch runs ClearAll first, so every pooled object is inactive before the reuse loops
		// below.
		Switch(isList: false);
		img_count = 0;
		content_count = 0;
		// Entries "A", "", "exp_background_x", "B" on a first Open: the empty one is skipped, and
		// label 0, texture 2 and label 3 are created, leaving pools of one image and two labels.
		for (int i = 0; i < backGroundStoryText.Count; i++)
		{
			if (string.IsNullOrEmpty(backGroundStoryText[i]))
			{
				continue;
			}
			// An entry containing IMAGE_CONTAIN_TEXT is loaded as an asset name; anything else
			// becomes label text.
			if (backGroundStoryText[i].Contains(IMAGE_CONTAIN_TEXT))
			{
				UnityEngine.Texture2D img = SingletonMonoBehaviour<AssetBundleManager>.Instance.DynamicLoadForm<UnityEngine.Texture2D>(backGroundStoryText[i]);
				if (img_count >= imageObjList.Count)
				{
					CreateImage(img, i);
				}
				else
				{
					UpdateImage(img, i);
				}
				img_count++;
			}
			else
			{
				if (content_count >= contentObjList.Count)
				{
					CreateContent(backGroundStoryText[i], i);
				}
				else
				{
					UpdateContent(backGroundStoryText[i], i);
				}
				content_count++;
			}
		}
		Reposition();
		if (MonoBehaviourInstance<BackKeyControl>.inst != null)
		{
			// Lets the back key close the story; OnClickBack and the list's OnDisable clear it.
			MonoBehaviourInstance<BackKeyControl>.inst.SetReturnAction(OnClickBack);
		}
	}

	private void CreateImage(UnityEngine.Texture2D img, int count)
	{
		UnityEngine.GameObject imageObject = NGUITools.AddChild(detailList.gameObject, imgPrefab);
		// Named after the entry index; ClearAll renames unused objects to NOT_USED.
		imageObject.name = count.ToString();
		UITexture texture = imageObject.GetComponent<UITexture>();
		imageObjList.Add(texture);
		texture.mainTexture = img;
	}

	private void UpdateImage(UnityEngine.Texture2D img, int count)
	{
		foreach (UITexture imageObj in imageObjList)
		{
			// Because ClearAll ran first and img_count is below the pool size, an inactive texture
			// exists here.
			if (!imageObj.gameObject.activeSelf)
			{
				imageObj.gameObject.SetActive(value: true);
				imageObj.gameObject.name = count.ToString();
				imageObj.mainTexture = img;
				break;
			}
		}
	}

	private void CreateContent(string text, int count)
	{
		UnityEngine.GameObject contentObject = NGUITools.AddChild(detailList.gameObject, contentPrefab);
		contentObject.name = count.ToString();
		UILabel label = contentObject.GetComponent<UILabel>();
		contentObjList.Add(label);
		label.text = text;
		// The collider is 1.5 times the label, so a 400x120 label gets 600x180.
		label.transform.GetComponent<UnityEngine.BoxCollider2D>().size = label.localSize * 1.5f;
	}

	private void UpdateContent(string text, int count)
	{
		foreach (UILabel contentObj in contentObjList)
		{
			if (!contentObj.gameObject.activeSelf)
			{
				contentObj.gameObject.SetActive(value: true);
				contentObj.gameObject.name = count.ToString();
				contentObj.text = text;
				contentObj.transform.GetComponent<UnityEngine.BoxCollider2D>().size = contentObj.localSize * 1.5f;
				break;
			}
		}
	}

	private void ClearAll()
	{
		// Objects are hidden and emptied but kept in the pools for later Opens.
		if (imageObjList != null && imageObjList.Count > 0)
		{
			foreach (UITexture imageObj in imageObjList)
			{
				imageObj.mainTexture = null;
				imageObj.gameObject.name = NOT_USED;
				imageObj.gameObject.SetActive(value: false);
			}
		}
		if (contentObjList == null || contentObjList.Count <= 0)
		{
			return;
		}
		foreach (UILabel contentObj in contentObjList)
		{
			contentObj.text = string.Empty;
			contentObj.gameObject.name = NOT_USED;
			contentObj.gameObject.SetActive(value: false);
		}
	}

	private void Reposition()
	{
		// Both tables are laid out and both scroll views reset, whichever panel shows.
		buttonList.Reposition();
		listScrollView.ResetPosition();
		detailList.Reposition();
		detailScrollView.ResetPosition();
	}

	public void OnClickBack()
	{
		if (MonoBehaviourInstance<BackKeyControl>.inst != null)
		{
			MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
		}
		Switch(isList: true);
	}
}
