/*
 * Shows an enemy's status effects as a row of pooled icons laid out by UIGrid. SetStatus creates
 * icons from the prefab given to Init only when there are more statuses than icons, reuses the
 * icons in order, hides the surplus and then calls Reposition; icons are never destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

using BlackSurvival.Model;

public class EnemyStatusGrid : UIGrid
{
    GameObject prefabStatus;
    List<EnemyStatusIcon> icons;

    void Awake()
    {
        icons = new List<EnemyStatusIcon>();
    }

    public void Init(GameObject prefab)
    {
        prefabStatus = prefab;
    }

    public void SetStatus(List<EnemyStatus> status)
    {
        #region Settingオブジェクトの数を調整
        // For example, 3 pooled icons and 5 statuses create 2 more; a later call with 2 statuses
        // creates none and hides the icons at indices 2 to 4.
        int createCount = 0;
        // 表示オブジェクト数が足りなければ追加分の数を計算
        if(status.Count > icons.Count)
            createCount = status.Count - icons.Count;

        // 不足ならオブジェクトを生成
        for(int i = 0; i < createCount; ++i)
        {
            GameObject obj = NGUITools.AddChild(gameObject, prefabStatus);
            // If AddChild returns null no icon is pooled, so there can be fewer icons than
            // statuses, and the extra statuses go unshown.
            if(obj != null)
            {
                EnemyStatusIcon icon = obj.GetComponent<EnemyStatusIcon>();
                icons.Add(icon);
            }        
        }
        #endregion

        #region Settingオブジェクトのセット
        for(int i = 0; i < icons.Count; ++i)
        {
            var icon = icons[i];

            if (status.Count > i)
            {
                var type = status[i].statusType;
                // Only Wound sets an image; other status types are still shown, with whatever
                // sprite the icon already held.
                switch(type)
                {
                    case EnemyStatusType.Wound:
                        icon.SetImage(WoundTypeExtension.GetIconSprite(status[i].GetWoundType()));
                        icon.sprite.SetDimensions(58, 58);
                        break;
                }

                icon.gameObject.SetActive(true);
            }
            else
            {
                icon.gameObject.SetActive(false);
            }
        }
        #endregion

        // Runs after the active flags are set, so the layout reflects which icons are visible.
        Reposition();
    }

    public void Reset()
    {
        for(int i = 0; i < icons.Count; ++i)
        {
            icons[i].gameObject.SetActive(false);
        }
    }
}

public class EnemyStatus
{
    public EnemyStatusType statusType;
    public int value;

    public WoundType GetWoundType()
    {
        // For wound statuses, value holds the WoundType's numeric value.
        return (WoundType)value;
    }

}
