/*
 * Fills a corpse panel with the dead character's picture, a caption naming the victim and the
 * killer, and up to twelve inventory slots, then shows it by setting the panel alpha to 1.
 * ClearCorpseItem empties the slots and hides the panel again.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class ObserverCorpse : MonoBehaviourInstance<ObserverCorpse>
{
    /// <summary>
    /// The number of slots filled or cleared; the items list must hold at least this many entries.
    /// </summary>
    private const int MAX_INVEN_FORM = 12;

    public List<ObserverCorpseItem> items;
    public UITexture tex;
    public UILabel corpseLabel;
    public UIPanel panel;
    
    public void SetCorpse_Player(int skinType, string nickname, string killer, List<FieldItem> _ItemList)
    {
        tex.mainTexture = GameDB.character.GetSkinTexture(skinType);
        SetupCorpse(nickname, killer, _ItemList);
    }

    /// <summary>
    /// Overload for a player killed by a monster: the killer is a monster id that is turned into
    /// its name.
    /// </summary>
    public void SetCorpse_Player(int skinType, string nickname, int killer_mob, List<FieldItem> _ItemList)
    {
        tex.mainTexture = GameDB.character.GetSkinTexture(skinType);
        SetupCorpse(nickname, GameDB.monster.GetName(killer_mob), _ItemList);
    }

    public void SetCorpse_Monster(int monsterClass, string killer, List<FieldItem> _ItemList)
    {
        MonsterClassData monsterClassData = GameDB.monster.FindClass(monsterClass);
        tex.mainTexture = monsterClassData.GetFullTexture();

        SetupCorpse(monsterClassData.GetName(), killer, _ItemList);
    }

    private void SetupCorpse(string nickname, string killer, List<FieldItem> _ItemList)
    {
        // An empty killer selects the caption that names only the victim. The other caption uses
        // {0} for the victim and {1} for the killer.
        if (string.IsNullOrEmpty(killer))
        {
            corpseLabel.text = LocalizationDB.StringFormat("삶을 포기한 {0}의 시체", nickname, killer);
        }
        else
        {
            corpseLabel.text = LocalizationDB.StringFormat("{1}(이)가 죽인 {0}의 시체", nickname, killer);
        }
        
        // With a null list the caption is set, but the slots and the alpha are left untouched, so
        // the panel is not shown.
        if (_ItemList == null)
        {
            return;
        }

        // Items beyond twelve are not shown. With 5 items, slots 0 to 4 get them and slots 5 to 11
        // are cleared.
        for (int i = 0; i < MAX_INVEN_FORM; i++)
        {
            if (i < _ItemList.Count)
            {
                items[i].SetInven(_ItemList[i]);
            }
            else
            {
                items[i].SetInven(null);
            }
        }

        panel.alpha = 1f;
    }

    public void ClearCorpseItem()
    {
        // Alpha 0 is taken to mean the panel is already cleared, so repeated calls do nothing.
        if (panel.alpha == 0)
        {
            return;
        }

        for (int i = 0; i < MAX_INVEN_FORM; i++)
        {
            items[i].SetInven(null);
            items[i].UnloadAllAssests();
        }

        panel.alpha = 0f;
    }
}
