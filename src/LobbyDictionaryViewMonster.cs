/*
 * Builds a grid of monster cards from GameDB on the first open and only repositions the grid on
 * later opens. Clicking a card sends its monsterClass to the monster popup and opens it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyDictionaryViewMonster : LobbyDictionaryView
{
    private UIScrollView scrollView;
    private UIGrid wrapContent;

    private GameObject prefab;

    private bool initialized;

    void Awake()
    {
        scrollView = GameUtil.Bind<UIScrollView>(transform, "ScrollView");
        wrapContent = GameUtil.Bind<UIGrid>(scrollView.transform, "Grid");

        prefab = Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/LobbyItemCard");
    }

    protected override void _OnOpen()
    {
        if (initialized)
        {
            Reposition();
            return;
        }

        List<MonsterClassData> monsterClassList = GameDB.monster.FindClassAll();
        // A null list logs an error and hides this page; initialized stays false, so the next open
        // tries again.
        if (monsterClassList == null)
        {
            ArchLogger.Error("MonsterClassData List is null");
            gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < monsterClassList.Count; ++i)
        {
            // Entries whose monsterClass is 0 get no card.
            if (monsterClassList[i].monsterClass == 0)
                continue;

            LobbyItem item = null;
            GameObject child = NGUITools.AddChild(wrapContent.gameObject, prefab);
            // Cards are named by their index in the full list, so the names can skip numbers where
            // entries were passed over.
            child.name = i.ToString();
            item = child.GetComponent<LobbyItem>();

            item.CreateMonsterCard(monsterClassList[i].GetName(), monsterClassList[i].GetFullTexture());
            item.SetOnClickEvent(OnClick, string.Empty ,monsterClassList[i].monsterClass);
        }
        Reposition();

        initialized = true;
    }

    private void Reposition()
    {
        // Repositions the grid and then resets the scroll view, so its bounds reflect the current
        // set of cards.
        wrapContent.Reposition();
        scrollView.ResetPosition();
    }

    public void OnClick(ButtonProperty property)
    {
        Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyMonsterView>().SelectDetailMonster(property.optionNumber);
        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.MonsterView);
    }
}
