/*
 * Opens the map popup for the clicked field. The popup instance is fetched once and cached, then
 * given the button's field number before it opens.
 */
using UnityEngine;

public class LobbyDictionaryViewMap : LobbyDictionaryView
{
    private LobbyMapView lobbyMapView;

    public void OnClick(ButtonProperty property)
    {
        if (lobbyMapView == null)
        {
            lobbyMapView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyMapView>();
        }
        lobbyMapView.setFieldData(property.optionNumber);
        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.MapView);
    }
}
