/*
 * Shows a list of guide and rule-book title buttons and, when one is clicked, swaps to a detail
 * pane filled with reusable GuideSet entries. On the first open, both title lists are read from
 * LocalizationDB and the buttons are built once into two tables; the init flag keeps later opens
 * from adding duplicate buttons. A guide click fills one entry, while a rule click fills one entry
 * per page, reusing the children in childList and creating more only when needed. Switch flips
 * between the two panes and registers OnClickBack with BackKeyControl while the detail pane is up;
 * the handler is cleared on back or on disable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class LobbyDictionaryViewGuide : LobbyDictionaryView
{
    GameObject objSet;
    UITable table;
    private List<Transform> childList;
    UITable guideList;
    UITable ruleList;

    UIScrollView scrollView;
    private GameObject buttonPrefab;
    private const string rule_title_key = "faq";
    private const string giude_title_key = "beginner";
    private List<string> ruleTitleList;
    private List<string> guideTitleList;
    GameObject detail;
    GameObject list;

    bool init;

    /// <summary>
    /// Clears the back-key handler that Switch(false) registered, so it does not remain set after
    /// this view is gone.
    /// </summary>
    private void OnDisable()
    {
        if (BackKeyControl.inst != null)
        {
            BackKeyControl.inst.ClearReurnAction();
        }
    }

    void GuideOpen(ButtonProperty property)
    {
        Switch(false);

        // Guide text always fits in one GuideSet: the first child is reused and shown, and any
        // extra children left over from a rule book are hidden. If there are no children yet, one
        // is created.
        GuideSet guideSet = null;
        if (childList.Count > 0)
        {
            for (int i = 0; i < childList.Count; i++)
            {
                if (i > 0)
                    childList[i].gameObject.SetActive(false);
                else
                {
                    childList[i].gameObject.SetActive(true);
                    guideSet = childList[i].GetComponent<GuideSet>();
                }
            }
        }
        else
        {
            guideSet = CreateItem();
        }
        if (guideSet != null)
        {
            // optionNumber is the guide's index in guideTitleList, assigned in updateGuide.
            guideSet.Set(property.optionText, LocalizationDB.GetGuideText(property.optionNumber));
        }
        Reposition();
    }
    void RuleOpen(ButtonProperty property)
    {
        Switch(false);
        GuideSet guideSet = null;
        List<string> titleList = LocalizationDB.GetRuleBookTitles(property.optionNumber);
        List<string> imgList = LocalizationDB.GetRuleBookImages(property.optionNumber);
        List<string> pageList = LocalizationDB.GetRuleBookPages(property.optionNumber);
        // Page i reuses childList[i] when it exists and creates a new child otherwise. For
        // example, 3 pages with 5 existing children fills children 0 to 2, and the loop below
        // hides children 3 and 4. imgList and pageList are indexed alongside titleList, so they
        // need at least as many entries.
        for (int i = 0; i < titleList.Count; ++i)
        {
            if (i >= childList.Count)
            {
                guideSet = CreateItem();
            }
            else
            {
                childList[i].gameObject.SetActive(true);
                guideSet = childList[i].GetComponent<GuideSet>();
            }
            // A texture is loaded through the AssetBundleManager only when the page names an
            // image.
            if (string.IsNullOrEmpty(imgList[i]))
                guideSet.Set(titleList[i], pageList[i]);
            else
                guideSet.Set(titleList[i], pageList[i], SingletonMonoBehaviour<AssetBundleManager>.Instance.DynamicLoadForm<Texture2D>(imgList[i]));
        }
        for (int i = titleList.Count; i < childList.Count; ++i)
        {
            childList[i].gameObject.SetActive(false);
        }
        Reposition();
    }

    void Reposition()
    {
        StartCoroutine(_Reposition());
    }

    /// <summary>
    /// Waits for two end-of-frame points so that newly activated or created entries are laid out
    /// before the table measures them. The scroll view is then reset to the top.
    /// </summary>
    IEnumerator _Reposition()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        table.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Instantiates the GuideSet prefab under the table and records it, so later opens reuse it
    /// instead of creating another.
    /// </summary>
    GuideSet CreateItem()
    {
        GameObject obj = NGUITools.AddChild(table.gameObject, objSet);
        childList.Add(obj.transform);
        return obj.GetComponent<GuideSet>();
    }
    /// <summary>
    /// true shows the title list; false shows the detail pane and registers the back-key handler.
    /// </summary>
    void Switch(bool isList)
    {
        if (!isList && BackKeyControl.inst != null)
        {
            BackKeyControl.inst.SetReturnAction(OnClickBack);
        }
        detail.SetActive(!isList);
        list.SetActive(isList);
    }
    public void OnClickBack()
    {
        if (BackKeyControl.inst != null)
        {
            BackKeyControl.inst.ClearReurnAction();
        }
        Switch(true);
    }
    /// <summary>
    /// Finds both panes and binds the tables by child path, and loads the button and GuideSet
    /// prefabs once for reuse.
    /// </summary>
    void Awake()
    {
        detail = transform.Find("Guide_Detail").gameObject;
        list = transform.Find("Guide_List").gameObject;

        guideList = GameUtil.Bind<UITable>(list.transform, "Giude_List");
        ruleList = GameUtil.Bind<UITable>(list.transform, "Rule_List");

        buttonPrefab = Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/Exp_Bg_Button");

        ruleTitleList = new List<string>();
        guideTitleList = new List<string>();
        init = false;
        objSet = Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/GuideSet");
        scrollView = GameUtil.Bind<UIScrollView>(detail.transform, "Guide_ScrollView");
        table = GameUtil.Bind<UITable>(detail.transform, "Guide_ScrollView/WrapContent");
        childList = new List<Transform>();
    }

    protected override void _OnOpen()
    {
        Initialize();
        updateList();
    }

    /// <summary>
    /// Every open returns to the list pane. The title lists are fetched only while init is still
    /// false, which means before the buttons are first built.
    /// </summary>
    private void Initialize()
    {
        Switch(true);

        if (init)
            return;

        //목록업데이트
        ruleTitleList = LocalizationDB.GetScenerioSelect(rule_title_key);
        guideTitleList = LocalizationDB.GetScenerioSelect(giude_title_key);
    }

    /// <summary>
    /// init is set only after both button sets exist, so Initialize reads the title lists on the
    /// first open and skips that step afterwards.
    /// </summary>
    void updateList()
    {
        if (init)
            return;

        updateGuide();
        updateRule();
        init = true;
    }

    void updateGuide()
    {
        GameObject obj;
        LobbyGiudeButton guideButton;
        ButtonProperty property;
        for (int i = 0; i < guideTitleList.Count; ++i)
        {
            obj = NGUITools.AddChild(guideList.gameObject, buttonPrefab);
            guideButton = obj.GetComponent<LobbyGiudeButton>();
            property = obj.AddComponent<ButtonProperty>();
            // The detail header uses the title with each literal "\n" sequence replaced by a
            // space; the button itself receives the raw title.
            property.optionText = guideTitleList[i].Replace("\\n", " ");
            property.optionNumber = i;

            guideButton.CreateGuideButton(guideTitleList[i], GuideOpen, property);
        }
    }

    void updateRule()
    {
        GameObject obj;
        LobbyGiudeButton ruleButton;
        ButtonProperty property;

        for (int i = 0; i < ruleTitleList.Count; ++i)
        {
            obj = NGUITools.AddChild(ruleList.gameObject, buttonPrefab);
            ruleButton = obj.GetComponent<LobbyGiudeButton>();
            property = obj.AddComponent<ButtonProperty>();
            property.optionNumber = i;

            ruleButton.CreateGuideButton(ruleTitleList[i], RuleOpen, property);
        }
    }
}
