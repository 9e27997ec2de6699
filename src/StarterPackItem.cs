/*
 * Binds a starter pack entry's sprite and label, and maps a product ID to a localized display
 * name.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;
using System;
using System.Linq;
using UnityEngine;

public class StarterPackItem : MonoBehaviour
{
    private UISprite img;
    private UILabel name_price;

    private void Awake()
    {
        this.img = GetComponent<UISprite>();
        name_price = this.transform.Bind<UILabel>("Label");
    }

    private string ConvertProductName(string productId)
    {
        // Checked in order: IDs containing GDGM use the gold key, IDs containing GMIP use the
        // jewel key, and any other ID is appended to the shop item name key path.
        if (productId.Contains("GDGM"))
        {
            return LocalizationDB.Dynamic("Lobby_RUI/Record_Recent/Gold");
        }
        else if (productId.Contains("GMIP"))
        {
            return LocalizationDB.Dynamic("Lobby_RUI/Record_Recent/Jewel");
        }
        else
        {
            return LocalizationDB.Dynamic($"Lobby_LUI/Shop_Item_Name/{productId}");
        }
    }
}
