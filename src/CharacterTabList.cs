/*
 * Shows this object only while the Character tab is active and hides it for any other tab.
 */
using UnityEngine;

public class CharacterTabList : MonoBehaviour {

    public void activeTab(ContainerTab tab)
    {
        if (tab == ContainerTab.Character)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
