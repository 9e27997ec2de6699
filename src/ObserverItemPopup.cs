/*
 * Shows the items a watched player found, in one basic panel for a single item or in a set of
 * slots for several, and hides itself by setting the panel alpha to zero.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class ObserverItemPopup : MonoBehaviourInstance<ObserverItemPopup>
{
    public ObserverItemInfoBasic infoBasic;
    public GameObject infosObj;

    public ObserverItemInfos[] infos;
    public UIPanel panel;

    protected override void _Awake()
    {
        panel = GetComponent<UIPanel>();
    }

    public void SetInfo(List<FieldItem> items)
    {
        if (items == null || items.Count <= 0)
        {
            panel.alpha = 0.0f;
            return;
        }

        if (items.Count > 1)
        {
            infoBasic.gameObject.SetActive(false);
            infosObj.SetActive(true);
            // Each slot i shows items[i], and slots past the end of the list are emptied; for
            // example, 2 items in 4 slots leave slots 2 and 3 empty.
            for (var i = 0; i < infos.Length; i++)
                if (items.Count <= i)
                    infos[i].Empty();
                else
                    infos[i].UpdateInfo(items[i]);
        }
        else
        {
            infoBasic.gameObject.SetActive(true);
            infosObj.gameObject.SetActive(false);
            infoBasic.UpdateInfo(items[0]);
        }

        panel.alpha = 1.0f;
    }

    public void Close()
    {
        panel.alpha = 0.0f;
    }
}
