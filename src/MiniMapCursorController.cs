/*
 * Builds the cursor graph for the minimap from twenty-three nodes bound to numbered children of
 * Map. The nodes are joined with the single-argument LinkNode overload, which names a neighbour
 * but no direction. Each map node is registered under a tag equal to its variable name, so it can
 * be looked up by that name. GetDefaultNode always returns the invisible root node, which gets no
 * links in this file.
 */
using UnityEngine;

public class MiniMapCursorController : BaseCursorController
{
    private CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform);
    protected override void InitNodes()
    {
        defaultNode.invisibleCursor = true;

        // Variable names and tags do not follow the child numbers; for example, A3 binds Map/2 and
        // B2 binds Map/4. If a child is renumbered, edit the Bind path, not the tag.
        CursorNode A1 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/1"));
        CursorNode A3 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/2"));
        CursorNode A4 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/3"));

        CursorNode B2 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/4"));
        CursorNode B3 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/5"));
        CursorNode B5 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/6"));

        CursorNode B6 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/7"));
        CursorNode B8 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/8"));

        CursorNode C1 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/9"));
        CursorNode C2 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/10"));

        CursorNode C4 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/11"));
        CursorNode C6 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/12"));
        CursorNode C7 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/13"));

        CursorNode D1 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/14"));
        CursorNode D3 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/15"));

        CursorNode D5 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/16"));

        CursorNode E2 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/17"));
        CursorNode E3 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/18"));

        CursorNode E5 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/19"));
        CursorNode E7 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/20"));

        CursorNode F4 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/21"));

        CursorNode F8 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/22"));

        CursorNode S1 = new CursorNode(Ingame_Panel<Ingame_MiniMap>.inst.transform.Bind("Map/11"));

        // Every link between lettered nodes is added from both ends by separate calls, such as A1
        // to A3 here and A3 to A1 below. Removing a connection therefore means deleting both
        // calls. Each node's calls are followed by its SetTag.
        A1.LinkNode(A3);
        A1.LinkNode(B2);
        A1.LinkNode(C1);

        SetTag("A1", A1);

        A3.LinkNode(A1);
        A3.LinkNode(B2);
        A3.LinkNode(B3);
        A3.LinkNode(A4);

        SetTag("A3", A3);

        A4.LinkNode(A3);
        A4.LinkNode(B3);
        A4.LinkNode(B8);
        A4.LinkNode(B5);

        SetTag("A4", A4);

        B2.LinkNode(A1);
        B2.LinkNode(A3);
        B2.LinkNode(B3);
        B2.LinkNode(C2);
        B2.LinkNode(C1);

        SetTag("B2", B2);

        // B3, C2 and C6 have the most neighbours, seven each, while D3 has six.
        B3.LinkNode(B2);
        B3.LinkNode(A3);
        B3.LinkNode(A4);
        B3.LinkNode(B5);
        B3.LinkNode(C4);
        B3.LinkNode(D3);
        B3.LinkNode(C2);

        SetTag("B3", B3);

        B5.LinkNode(A4);
        B5.LinkNode(B3);
        B5.LinkNode(C4);
        B5.LinkNode(C6);
        B5.LinkNode(B8);

        SetTag("B5", B5);

        // B6 has only two neighbours, B8 and C7, and F8 likewise has only C7 and E7.
        B6.LinkNode(B8);
        B6.LinkNode(C7);

        SetTag("B6", B6);

        B8.LinkNode(A4);
        B8.LinkNode(B5);
        B8.LinkNode(C6);
        B8.LinkNode(C7);
        B8.LinkNode(B6);

        SetTag("B8", B8);

        C1.LinkNode(A1);
        C1.LinkNode(B2);
        C1.LinkNode(C2);
        C1.LinkNode(D1);

        SetTag("C1", C1);

        C2.LinkNode(B2);
        C2.LinkNode(B3);
        C2.LinkNode(C1);
        C2.LinkNode(D1);
        C2.LinkNode(E2);
        C2.LinkNode(E3);
        C2.LinkNode(D3);

        SetTag("C2", C2);

        C4.LinkNode(B3);
        C4.LinkNode(B5);
        C4.LinkNode(D5);
        C4.LinkNode(C6);
        C4.LinkNode(D3);

        SetTag("C4", C4);

        C6.LinkNode(B5);
        C6.LinkNode(B8);
        C6.LinkNode(C4);
        C6.LinkNode(C7);
        C6.LinkNode(D5);
        C6.LinkNode(E5);
        C6.LinkNode(E7);

        SetTag("C6", C6);

        C7.LinkNode(B8);
        C7.LinkNode(B6);
        C7.LinkNode(C6);
        C7.LinkNode(E7);
        C7.LinkNode(F8);

        SetTag("C7", C7);

        D1.LinkNode(C1);
        D1.LinkNode(C2);
        D1.LinkNode(E2);

        SetTag("D1", D1);

        D3.LinkNode(B3);
        D3.LinkNode(C2);
        D3.LinkNode(C4);
        D3.LinkNode(E3);
        D3.LinkNode(D5);
        D3.LinkNode(F4);

        SetTag("D3", D3);

        D5.LinkNode(C4);
        D5.LinkNode(C6);
        D5.LinkNode(D3);
        D5.LinkNode(E5);
        D5.LinkNode(F4);


        SetTag("D5", D5);

        E2.LinkNode(D1);
        E2.LinkNode(C2);
        E2.LinkNode(E3);

        SetTag("E2", E2);

        E3.LinkNode(C2);
        E3.LinkNode(D3);
        E3.LinkNode(E2);
        E3.LinkNode(F4);

        SetTag("E3", E3);

        E5.LinkNode(C6);
        E5.LinkNode(D5);
        E5.LinkNode(E7);
        E5.LinkNode(F4);

        SetTag("E5", E5);

        E7.LinkNode(C6);
        E7.LinkNode(C7);
        E7.LinkNode(E5);
        E7.LinkNode(F8);

        SetTag("E7", E7);

        F4.LinkNode(E3);
        F4.LinkNode(D3);
        F4.LinkNode(D5);
        F4.LinkNode(E5);

        SetTag("F4", F4);

        F8.LinkNode(C7);
        F8.LinkNode(E7);

        SetTag("F8", F8);

        // S1's five links go outward only, because no other node links back to S1. Through these
        // links it can only be left, not entered, so its tag is the one way onto it set up here.
        S1.LinkNode(B3);
        S1.LinkNode(B5);
        S1.LinkNode(D5);
        S1.LinkNode(C6);
        S1.LinkNode(D3);

        SetTag("S1", S1);


    }

    protected override CursorNode GetDefaultNode()
    {
            // Returns the same root node in every case. Since no LinkNode call involves it, no
            // move out of it is defined by the links in this file.
            return defaultNode;
    }
}
