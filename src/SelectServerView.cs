/*
 * Builds a server picker at runtime from NGUI widgets: one button per ServerType, laid out in
 * columns of up to seven, plus an AWS/CDN toggle pair for the file server. Clicking a server
 * button sets the API server URL from that type and hides the other server buttons. It also stores
 * whether AWS is toggled, runs the callback given to Init and updates the version label on
 * SceneTitle. Init must run before any click, because OnClickServer reads the callback and the
 * button list that Init stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectServerView : MonoBehaviour
{
    /// <summary>
    /// Number of buttons placed so far; MakeServerList uses it to decide when a new column starts.
    /// </summary>
    private int count;

    /// <summary>
    /// Bottom-left corner of the current column. MakeServerList moves its x one button width to the
    /// right each time a column fills.
    /// </summary>
    private Vector2 startPosition = new Vector2(-640, -360);
    private int buttonSizeX = 200;
    private int buttonSizeY = 100;
    private int fontSize = 33;
    private int maxRow = 7;

    private Action callback;
    private List<ServerType> serverTypes;
    private List<GameObject> serverButtons;

    private UIToggle selectedAWS;

    /// <summary>
    /// Replaces any earlier callback and starts a fresh button list before building the buttons.
    /// </summary>
    public void Init(List<ServerType> types, Action callback)
    {
        if (this.callback != null)
            this.callback = null;

        this.callback = callback;

        serverTypes = types;
        serverButtons = new List<GameObject>();

        MakeServerList(serverButtons, serverTypes);
    }

    private void MakeServerList(List<GameObject> buttons, List<ServerType> types)
    {
        // Buttons stack upward by buttonSizeY from the column's bottom. With maxRow 7, the eighth
        // button (count 8, and (8 - 1) % 7 == 0) resets y to -360 and moves the column 200 to the
        // right. Each button is centred half a button in from the corner, so the first one sits at
        // (-540, -310).
        float y = startPosition.y;

        foreach(var type in types)
        {
            count += 1;

            // Buttons are parented under the main camera's child named Panel, so that object must
            // exist when the list is built.
            GameObject go = NGUITools.AddChild(Camera.main.transform.Find("Panel").gameObject);
            go.name = "ServerButton";
            buttons.Add(go);

            if (count > 1 && (count - 1) % maxRow == 0)
            {
                y = startPosition.y;
                startPosition = new Vector2(startPosition.x + buttonSizeX, y);
            }
            MakeButton(go, type, new Vector3(buttonSizeX * 0.5f + startPosition.x, buttonSizeY * 0.5f + y));

            y += buttonSizeY;
        }

        // The file-server toggles sit in one container at a fixed (530, -250), however many server
        // buttons there are.
        GameObject fileServer = NGUITools.AddChild(Camera.main.transform.Find("Panel").gameObject);
        fileServer.name = "CDN_SERVER";
        MakeFileServerUI(fileServer);
        fileServer.transform.localPosition = new Vector3(530f, -250f, 0f);
    }

    /// <summary>
    /// Builds one clickable button: a sliced sprite, a box collider of the same size for hits, a
    /// click message, the ServerType stored as property, and a centred label showing the type's
    /// server text.
    /// </summary>
    private void MakeButton(GameObject go, ServerType title, Vector3 position)
    {
        go.transform.localScale = Vector3.one;
        SetSprite(go, position);
        SetBoxCollider(go);
        SetButton(go);
        SetProperty(go, title);
        SetLabel(go, title.GetServerText());
    }

    private void SetSprite(GameObject go, Vector3 position)
    {
        go.AddComponent<UISprite>();
        go.GetComponent<UISprite>().atlas = Resources.Load("Atlas/Title", typeof(UIAtlas)) as UIAtlas;
        go.GetComponent<UISprite>().spriteName = "Lobby_Shop_box_checkbox";
        go.GetComponent<UISprite>().pivot = UIWidget.Pivot.Center;
        go.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
        go.GetComponent<UISprite>().SetDimensions(buttonSizeX, buttonSizeY);
        go.GetComponent<UISprite>().depth = 101;
        go.transform.localPosition = position;
    }

    private void SetBoxCollider(GameObject go)
    {
        go.AddComponent<BoxCollider>();
        go.GetComponent<BoxCollider>().center = Vector3.zero;
        go.GetComponent<BoxCollider>().size = new Vector3(buttonSizeX, buttonSizeY, 0);
    }

    private void SetButton(GameObject go)
    {
        go.AddComponent<UIButtonMessage>();
        go.GetComponent<UIButtonMessage>().target = gameObject;
        // UIButtonMessage calls OnClickServer by name on this object and passes the clicked
        // GameObject, so the method name here must match.
        go.GetComponent<UIButtonMessage>().functionName = "OnClickServer";
    }

    private void SetProperty(GameObject go, object property)
    {
        go.AddComponent<ButtonProperty>();
        go.GetComponent<ButtonProperty>().property = property;
    }

    private void SetLabel(GameObject go, string text)
    {
        GameObject labelObject = NGUITools.AddChild(go);
        labelObject.name = "ServerLabel";

        labelObject.AddComponent<UILabel>();
        labelObject.GetComponent<UILabel>().trueTypeFont = (Font)Resources.Load("NanumGothicBold");
        labelObject.GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
        labelObject.GetComponent<UILabel>().text = text;
        labelObject.GetComponent<UILabel>().fontSize = fontSize;
        // Depth 110 is above the button sprite's 101, so the label draws on top of its button.
        labelObject.GetComponent<UILabel>().depth = 110;
        labelObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Both toggles share group 1, so turning one on turns the other off. CDN starts checked and
    /// AWS unchecked. Only the AWS toggle is kept in a field, because OnClickServer reads only its
    /// value.
    /// </summary>
    private void MakeFileServerUI(GameObject go)
    {
        GameObject awsObject = NGUITools.AddChild(go);
        awsObject.name = "AWS";
        selectedAWS = SetFileServerToggle(awsObject);

        GameObject cdnObject = NGUITools.AddChild(go);
        cdnObject.name = "CDN";
        var selectedCDN = SetFileServerToggle(cdnObject);
        cdnObject.transform.localPosition = new Vector3(0f, -35f, 0f);

        selectedAWS.value = false;
        selectedCDN.value = true;
    }

    /// <summary>
    /// Builds a 28x28 box with a widget collider, a label showing the object's own name (AWS or
    /// CDN), and a check sprite that UIToggle shows while the toggle is on.
    /// </summary>
    private UIToggle SetFileServerToggle(GameObject go)
    {
        UISprite back = go.AddComponent<UISprite>();
        back.atlas = Resources.Load("Atlas/Title", typeof(UIAtlas)) as UIAtlas;
        back.spriteName = "Lobby_Shop_box_checkbox";
        back.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
        back.depth = 102;
        back.SetDimensions(28, 28);
        NGUITools.AddWidgetCollider(go);

        GameObject labelObject = NGUITools.AddChild(go);
        labelObject.name = "Label";
        UILabel label = labelObject.AddComponent<UILabel>();
        label.fontSize = 24;
        label.depth = 103;
        label.text = go.name;
        label.pivot = UIWidget.Pivot.Left;
        label.transform.localPosition = new Vector3(26f, 0f, 0f);

        GameObject checkObject = NGUITools.AddChild(go);
        checkObject.name = "CheckMark";
        UISprite check = checkObject.AddComponent<UISprite>();
        check.atlas = back.atlas;
        check.spriteName = "Check";
        check.MakePixelPerfect();
        check.transform.localPosition = new Vector3(0f, 9f, 0f);
        check.depth = 104;

        UIToggle toggle = go.AddComponent<UIToggle>();
        toggle.activeSprite = check;
        toggle.group = 1;

        return toggle;
    }

    public void OnClickServer(GameObject go)
    {
        // Clicks on objects without ButtonProperty are logged and ignored.
        if (!go.GetComponent<ButtonProperty>())
        {
            ArchLogger.DebugHighlight("[SelectServerVeiw] OnClickServer : is not atteched ButtonProperty");
            return;
        }

        ArchLogger.Debug("server ======= " + go.GetComponent<ButtonProperty>().property.ToString());
        // The cast back to ServerType holds because MakeButton stored the ServerType as the
        // property.
        ServerType type = (ServerType)go.GetComponent<ButtonProperty>().property;
        ApiConstants.SetServerUrl(type.GetServerURL());

        // Every other server button is hidden so only the chosen one stays visible; the
        // file-server toggles stay.
        foreach(var button in serverButtons)
        {
            if (go != button)
                button.SetActive(false);
        }

        // The AWS flag is saved before the callback runs, so the callback already sees the choice.
        ApiConstants.isSelectedAWS = selectedAWS.value;

        if (this.callback != null)
        {
            this.callback();
        }
        
        // The label shows the type's ToString, not the GetServerText used on the button.
        SceneTitle.Instance.ChangeServerLabel(type.ToString());
    }
}
