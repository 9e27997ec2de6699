/*
 * Builds the cursor graph for the character window. A hidden root leads into six equipment slots
 * laid out in two columns of three: weapon, arm and trinket on the left, head, cloth and leg on
 * the right. Each node is tagged so other code can jump to it by name. A hidden popup node is also
 * tagged; it has no links.
 */
using UnityEngine;

public class CharacterCursorController : BaseCursorController
{
    // 캐릭터 창에서 기본 루트 노드.
    private CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_CharInfo>.inst.transform);

    public CharacterCursorController()
        : base()
    {
    }

    protected override void InitNodes()
    {
        // defaultNode already exists here because field initializers run before the base
        // constructor calls InitNodes.
        this.defaultNode.invisibleCursor = true;

        // 캐릭터 창에서 사용될 다른 커서 노드들 목록.
        //	장비 슬롯 노드들
        Transform tfObj = GameUtil.Bind<Transform>(Ingame_Panel<Ingame_CharInfo>.inst.transform, "Info");
        // Equip_1 to Equip_6 are bound under the panel's Info child.
        CursorNode weapon = new CursorNode(GameUtil.Bind<Transform>(tfObj, "Equip_1"));
        CursorNode arm = new CursorNode(GameUtil.Bind<Transform>(tfObj, "Equip_2"));
        CursorNode trinket = new CursorNode(GameUtil.Bind<Transform>(tfObj, "Equip_3"));
        CursorNode head = new CursorNode(GameUtil.Bind<Transform>(tfObj, "Equip_4"));
        CursorNode cloth = new CursorNode(GameUtil.Bind<Transform>(tfObj, "Equip_5"));
        CursorNode leg = new CursorNode(GameUtil.Bind<Transform>(tfObj, "Equip_6"));

        //각 노드간 이동 관계
        this.defaultNode.LinkNode(CursorMover.UP, weapon);
        // UP, DOWN and RIGHT from the hidden root all land on weapon; LEFT has no link, so the
        // root returns itself.
        this.defaultNode.LinkNode(CursorMover.DOWN, weapon);
        this.defaultNode.LinkNode(CursorMover.RIGHT, weapon);

        weapon.LinkNode(CursorMover.DOWN, arm);
        weapon.LinkNode(CursorMover.RIGHT, head);

        arm.LinkNode(CursorMover.UP, weapon);
        arm.LinkNode(CursorMover.DOWN, trinket);
        arm.LinkNode(CursorMover.RIGHT, cloth);

        trinket.LinkNode(CursorMover.UP, arm);
        trinket.LinkNode(CursorMover.RIGHT, leg);

        head.LinkNode(CursorMover.DOWN, cloth);
        head.LinkNode(CursorMover.LEFT, weapon);
        
        cloth.LinkNode(CursorMover.UP, head);
        cloth.LinkNode(CursorMover.DOWN, leg);
        cloth.LinkNode(CursorMover.LEFT, arm);

        leg.LinkNode(CursorMover.UP, cloth);
        leg.LinkNode(CursorMover.LEFT, trinket);

        //	리스트에 각 노드 지정된 태그명 넣기.
        SetTag("defaultNode", defaultNode);
        // SetNode jumps to a slot by these names and CheckNode compares against them; SetTag
        // overwrites a name that is already taken.
        SetTag("weapon", weapon);
        SetTag("arm", arm);
        SetTag("trinket", trinket);
        SetTag("head", head);
        SetTag("cloth", cloth);
        SetTag("leg", leg);

        // popup 안에 들어간 노드들.
        Transform itemPopup = GameUtil.Bind<Transform>(Ingame_Panel<Ingame_CharInfo>.inst.transform, "ItemPopup");
        // With no links, a directional move returns the popup node itself and a vector move finds
        // no neighbour, so the cursor stays here and stays hidden.
        CursorNode popupNode = new CursorNode(itemPopup);
        popupNode.invisibleCursor = true;
        SetTag("itemPopup", popupNode);
    }

    protected override CursorNode GetDefaultNode()
    {
        return this.defaultNode;
    }
}
