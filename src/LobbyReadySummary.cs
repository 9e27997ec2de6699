/*
 * Builds the multi-line text shown in the match-ready summary label from game data, active
 * boosters in the inventory, and the checked cards of the supply and booster lists. SetDesc is the
 * entry point: it sizes the widget for the play mode, rebuilds the shared StringBuilder from
 * empty, and writes the result to the label in a single assignment. Clear empties the label.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using BlackSurvival.Model;

public class LobbyReadySummary : MonoBehaviour
{
    public UIWidget widget;
    public UIScrollView scrollView;
    public UILabel desc;

    private const string path = "MatchingReadyView/";
    private const int waterCode = 32004;
    private const int breadCode = 31007;
    private const int hidenHeight = 128;            // 히든 모드일때 높이값
    private const int basicHeight = 148;            // 히든 모드 아닐때 높이값
    /// <summary>
    /// Reused across SetDesc calls. Its length is reset to zero at the start of each rebuild, so
    /// text from an earlier call never carries over.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    public void Init()
    {
    }

    public void Clear()
    {
        desc.text = string.Empty;
    }

    public void SetDesc(List<LobbyReadyCard> supplyList, List<LobbyReadyCard> boosterList)
    {
        widget.height = (Lobby.inst.lobby.PlayMode == PlayMode.HIDDEN) ? hidenHeight : basicHeight;
        scrollView.ResetPosition();
        sb.Length = 0;
        // This line is always present, in {4} {0} {1}, {2} {3} order: the localized prefix, then
        // the water item's name and initial bundle count, then the bread item's name and count.
        sb.AppendLine(string.Format("{4} {0} {1}, {2} {3}"
            , GameDB.item.GetItemName(waterCode)
            , LocalizationDB.StringFormat("{0}개", GameDB.item.Find(waterCode).initialBundleQty)
            , GameDB.item.GetItemName(breadCode)
            , LocalizationDB.StringFormat("{0}개", GameDB.item.Find(breadCode).initialBundleQty)
            , LocalizationDB.Dynamic("기본 제공")));     // "기본 제공"
        InvenGoods goldExpInvenGoods = Lobby.inst.inven.GetInvenGoods(GoodsType.BOOSTER_DURATION, BoosterType.GOLD.ToString());
        if (goldExpInvenGoods != null && !goldExpInvenGoods.isExpired())
        {
            sb.Append(LocalizationDB.Dynamic(path + "GBGM003"));
            sb.Append("\n");
        }
        InvenGoods rankPointInvenGoods = Lobby.inst.inven.GetInvenGoods(GoodsType.BOOSTER_DURATION, BoosterType.RANKPOINT.ToString());
        // The rank-point booster line needs both an unexpired booster and a herbivore league. The
        // gold line only needs an unexpired booster.
        if (rankPointInvenGoods != null && !rankPointInvenGoods.isExpired()
            && Lobby.inst.user.PlayUser.league.IsHerbivoreLeague())
        {
            sb.Append(LocalizationDB.Dynamic(path + "EBGM003"));
            sb.Append("\n");
        }
        if (supplyList != null)
        {
            foreach (LobbyReadyCard card in supplyList)
            {
                if (card.GetCheck())
                {
                    // Each checked card adds one line whose localization key is the view path
                    // prefix joined to the card's productId. Unchecked cards and null lists add
                    // nothing.
                    sb.Append(LocalizationDB.Dynamic(path + card.productId));
                    sb.Append("\n");
                }
            }
        }
        if (boosterList != null)
        {
            foreach (LobbyReadyCard card in boosterList)
            {
                if (card.GetCheck())
                {
                    sb.Append(LocalizationDB.Dynamic(path + card.productId));
                    sb.Append("\n");
                }
            }
        }
        desc.text = sb.ToString();
    }
}
