/*
 * Drop-down list built on NGUI: a clickable selected box shows the current text, and a container
 * panel lists pooled ComboBoxItem rows, laying out at most maxRow of them at once, starting from
 * currentIndex. Rows are reused rather than destroyed: a released row has empty label text, is
 * moved to the end of the list and is picked again by CreateComboBoxItem. Choosing a row runs its
 * click delegate, which calls the caller's callback only when the text changes, updates the label
 * and hides the list. Scroll and Update move or close the open list, and every layout change goes
 * through UpdateComboList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArchComboBox : MonoBehaviour, ComboBoxInterface {
	/// <summary>
	/// Accumulated scroll amount that must be exceeded before the view moves one row.
	/// </summary>
	private const float scrollThreshold = 1f;

	private UIPanel uiPanel;
	private UISprite comboxBg;
	private UISprite listBg;
	private UIButton listDownBtn;
	private UILabel selectedLabel;
	private UISprite scrollbar;
	private Transform container;

	private int maxRow = 3;
	private int fontSize;
	/// <summary>
	/// Index in comboBoxItemList of the first visible row; UpdateComboList clamps it into range.
	/// </summary>
	private int currentIndex;
	/// <summary>
	/// Running scroll total in one direction; it resets after each row step or when the direction
	/// flips.
	/// </summary>
	private float scrollDelta;
	private List<ComboBoxItem> comboBoxItemList = new List<ComboBoxItem>();

	public ComboBoxInterface tool { get { return this; } }
	private bool isShowing { get { return container.gameObject.activeSelf; } }

	/// <summary>
	/// Colliders under this combo box, rebuilt in AddItem; Update keeps the list open while one of
	/// them is the selected object.
	/// </summary>
	private BoxCollider2D[] childEventObject = new BoxCollider2D[0];

	#region Unity Event
	protected void Awake() {
		Init ();
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Can be called more than once: each reference is bound only while still null, and pooled
	/// items are cleared only on the call that first binds the container. SetFontSize comes last
	/// because it lays out the list through UpdateComboList, which needs listBg, comboxBg and
	/// scrollbar.
	/// </summary>
	public void Init() {
		if (uiPanel == null)
			uiPanel = GetComponent<UIPanel> ();

		bool clearItems = false;
		if (container == null) {
			container = transform.Bind<Transform> ("Container");
			container.localPosition = Vector3.zero;
			clearItems = true;
		}

		if (comboxBg == null)
			comboxBg = transform.Bind<UISprite> ("SeletedBox");

		if (listDownBtn == null) {
			listDownBtn = transform.Bind<UIButton> ("SeletedBox");
			listDownBtn.onClick.Clear ();
			listDownBtn.onClick.Add(new EventDelegate(OnClickComboBox));
		}

		if (listBg == null)
			listBg = container.GetComponent<UISprite> ();

		if (selectedLabel == null)
			selectedLabel = transform.Bind<UILabel> ("SeletedBox/Label");

		if (scrollbar == null)
			scrollbar = transform.Bind<UISprite> ("Container/Scrollbar");

		if (clearItems)
			ClearAllItem ();

		SetFontSize (selectedLabel.fontSize);
	}

	/// <summary>
	/// Sets the displayed text only and runs no callback, unlike SelectItem; an unknown name blanks
	/// the label.
	/// </summary>
	public void UpdateSelection(string name) {
		ComboBoxItem item = comboBoxItemList.Find (x => x.GetText() == name);
		if (item != null)
			UpdateSelection (item);
		else
			selectedLabel.text = string.Empty;
	}
	/// <summary>
	/// -1 blanks the label; any other out-of-range index leaves it unchanged.
	/// </summary>
	public void UpdateSelection(int index) {
		if (index == -1)
			selectedLabel.text = string.Empty;
		if (index >= 0 && comboBoxItemList.Count > index)
			UpdateSelection (comboBoxItemList [index]);
	}
	/// <summary>
	/// Runs the row's click delegates, the same path as a user click, so the callback fires only if
	/// the name differs from the current selection, and the list is hidden.
	/// </summary>
	public void SelectItem(string name) {
		ComboBoxItem item = comboBoxItemList.Find (x => x.GetText() == name);
		if (item != null)
			item.Excute ();
		else
			selectedLabel.text = string.Empty;;
	}
	public void SelectItem(int index) {
		if (index == -1)
			selectedLabel.text = string.Empty;

		if (index >= 0 && comboBoxItemList.Count > index)
			comboBoxItemList [index].Excute ();
	}

	public string SelectedItem {
		get {
			// An empty label is reported as null, so callers see no difference between no
			// selection and a blank one.
			return selectedLabel == null || string.IsNullOrEmpty(selectedLabel.text)? null: selectedLabel.text;
		}
	}

	/// <summary>
	/// Index into the whole list, released rows included; -1 when no row has this text.
	/// </summary>
	public int GetIndexOfItem(string name) {
		return comboBoxItemList.FindIndex (x => x.GetText () == name);
	}
	public List<string> GetItemNames() {
		List<string> itemNames = new List<string> ();
		foreach (var item in comboBoxItemList) {
			if(item.IsUsing())
				itemNames.Add(item.GetText ());
		}
		return itemNames;
	}
	public int Count {
		get {
			return comboBoxItemList.FindAll (x => x.IsUsing ()).Count;
		}
	}
	/// <summary>
	/// A row already carrying this name gets its callback replaced and is made visible again
	/// instead of being duplicated; otherwise a released row is reused or a new one instantiated.
	/// </summary>
	public void AddItem(string name, System.Action callback) {
		if (comboBoxItemList.Exists (x => x.GetText () == name)) {
			ComboBoxItem item = comboBoxItemList.Find (x => x.GetText () == name);
			item.SetText (name);
			AttachEvent (item, callback);
			item.SetActive (true);
		} else {
			ComboBoxItem item = CreateComboBoxItem();
			item.SetText (name);
			AttachEvent (item, callback);

			// A reused row is already in the list, so only a freshly created one is appended.
			if (!comboBoxItemList.Contains (item))
				comboBoxItemList.Add (item);
		}

		UpdateChildEventObjectList ();

		if (isShowing)
			UpdateComboList ();
	}
	public void RemoveItem(string name) {
		if (comboBoxItemList.Exists (x => x.GetText () == name)) {
			ComboBoxItem item = comboBoxItemList.Find (x => x.GetText () == name);
			item.Release ();

			// Moving the released row to the end keeps it in the pool while the other rows keep
			// their order.
			comboBoxItemList.Remove (item);
			comboBoxItemList.Add (item);
		}

		if (isShowing)
			UpdateComboList ();
	}
	public void ClearAllItem() {
		// FindAll returns a separate list, so removing and re-adding entries of comboBoxItemList
		// inside ForEach does not change the list being iterated.
		comboBoxItemList.FindAll (x => x.IsUsing ()).ForEach (x => {
			x.Release();
			comboBoxItemList.Remove(x);
			comboBoxItemList.Add(x);
		});

		if (isShowing)
			UpdateComboList ();
	}
	/// <summary>
	/// Zero or negative values are ignored, but the list is still redrawn.
	/// </summary>
	public void SetMaxRow(int row) {
		if(row > 0)
			maxRow = row;
		UpdateComboList ();
	}
	public void SetSize(Vector2 size) {
		// Keeps the clip region's centre and replaces only its width and height.
		Vector4 regions = new Vector4 (uiPanel.baseClipRegion.x, uiPanel.baseClipRegion.y, size.x, size.y);
		uiPanel.baseClipRegion = regions;
	}
	public void SetFontSize(int fontSize) {
		this.fontSize = fontSize;
		UpdateComboList ();
	}
	public void Show() {
		currentIndex = 0;
		UpdateComboList ();
		container.gameObject.SetActive (true);
	}
	public void Hide() {
		container.gameObject.SetActive (false);
	}

	void OnClickComboBox() {
		if (isShowing)
			Hide ();
		else
			Show ();
	}

	void Update() {
		// While the list is open and no UI interaction is in progress, it stays open only if the
		// selected object is one of its own colliders; a click anywhere else closes it.
		if (container.gameObject.activeSelf && UICamera.interactingWithUI == false) {
			for (int i = 0; i < childEventObject.Length; ++i) {
				if (UICamera.selectedObject == childEventObject [i].gameObject) {
					return;
				}
			}
			Hide ();
		}
	}

	/// <summary>
	/// Deltas accumulate until their sum passes scrollThreshold, then the view moves one row and
	/// the sum resets. Example: two calls of 0.6 give 1.2, so currentIndex rises by one; a
	/// following -0.3 first resets the sum because the sign changed. Forward movement is capped at
	/// Count - maxRow, so 5 items with 3 rows stop at index 2.
	/// </summary>
	public void Scroll(float delta) {
		if (Mathf.Sign (scrollDelta) != Mathf.Sign (delta))
			scrollDelta = 0f;

		scrollDelta += delta;
		if (Mathf.Abs (scrollDelta) > scrollThreshold) {
			if (Mathf.Sign (scrollDelta) == 1f)
				currentIndex = Mathf.Min (currentIndex + 1, Mathf.Max (comboBoxItemList.Count - maxRow, 0));
			else
				currentIndex = Mathf.Max (currentIndex - 1, 0);

			scrollDelta = 0f;
			UpdateComboList ();
		}
	}
	#endregion

	#region Private Methods
	void UpdateChildEventObjectList(){
		childEventObject = transform.GetComponentsInChildren<BoxCollider2D> (true);
	}

	void UpdateComboList() {
		// Base depth level for row 0; SetDepthLevel doubles it, so row r puts its sprite at
		// 2*(listBg.depth+1+r) and its label one higher.
		int depth = listBg.depth + 1;

		//최대 row수 및 현재 인덱스 범위를 초과하는 예외상황 보정
		if (currentIndex + maxRow > comboBoxItemList.Count)
			currentIndex = Mathf.Max (comboBoxItemList.Count - maxRow, 0);
		else if (currentIndex < 0)
			currentIndex = 0;

		//모든 아이템 가리기
		comboBoxItemList.ForEach (x => x.SetActive (false));

		//사이즈 및 콤보아이템 위치 표시
		int row = 0;
		Vector2 size = new Vector2((float)comboxBg.width, (float)comboxBg.height);
		// currentIndex is already clamped here: 4 items, 3 rows and index 3 become index 1, so the
		// loop covers indices 1 to 3. Each row takes the selected box's size and is placed one box
		// height below the previous row.
		for(int i = currentIndex; i < currentIndex + maxRow; i++){
			if(i < comboBoxItemList.Count) {
				comboBoxItemList [i].SetPosition (new Vector3 (0f, -row * size.y));
				comboBoxItemList [i].SetSize (size);
				comboBoxItemList [i].SetFontSize (fontSize);
				comboBoxItemList [i].SetDepthLevel (depth + row);
				comboBoxItemList [i].SetActive (true);
				row++;
			}
		}

		//스크롤바 표시
		if (maxRow < comboBoxItemList.Count) {
			scrollbar.alpha = 1f;
			// Thumb length scales the visible track of maxRow*height by the visible fraction
			// maxRow/Count: 3 rows of 40 with 6 items give 3*40*3/6 = 60.
			int height = Mathf.RoundToInt(maxRow * size.y * maxRow / comboBoxItemList.Count);
			scrollbar.SetDimensions (5, height);
			// Placed at the right edge and moved down the track in proportion to
			// currentIndex/Count; with that 120-unit track, index 3 of 6 puts it at -60.
			scrollbar.transform.localPosition = new Vector3 (size.x, Mathf.Lerp (0, -(maxRow * size.y), (float)currentIndex / (float)comboBoxItemList.Count));
		} else {
			scrollbar.alpha = 0f;
		}

		//배경 사이즈 조정
		row = Mathf.Max (1, row);
		// The background is at least one row tall, so an empty list still shows a one-row
		// background.
		listBg.SetDimensions ((int)size.x, (int)(row * size.y));
	}
	void AttachEvent(ComboBoxItem item, Action callBack) {
		// The closure captures this row and compares its text at click time, so the callback runs
		// only when the choice changes, while the list closes on every click.
		item.SetOnClickEvent(new EventDelegate(() => {
			if(item.GetText() != SelectedItem){
				callBack();
				UpdateSelection(item);
			}

			Hide();
		}));
	}
	void UpdateSelection(ComboBoxItem item) {
		selectedLabel.text = item.GetText ();
	}
	ComboBoxItem CreateComboBoxItem() {
		// Reuses the first row whose label is empty before instantiating a new one under the
		// container.
		ComboBoxItem item = comboBoxItemList.Find (x => !x.IsUsing ());
		if (item != null)
			return item;

		item = ComboBoxItem.Create (container);
		item.Bind (this);
		return item;
	}
	#endregion

	#region Internal Class
	class ComboBoxItem {
		GameObject obj;
		UIWidget uiWidget;
		UILabel uiLabel;
		UIButton uiButton;
		UISprite uiSprite;

		/// <summary>
		/// Loaded once from Resources and shared by every row.
		/// </summary>
		static GameObject prefab = Resources.Load ("PoolPrefab/LobbyPrefab/ComboBoxItem") as GameObject;

		private ComboBoxItem(GameObject obj) {
			this.obj = obj;
			uiWidget = obj.GetComponent<UIWidget> ();
			uiLabel = obj.transform.Bind<UILabel> ("Label");
			uiButton = obj.transform.Bind<UIButton> ("Bg");
			uiSprite = obj.transform.Bind<UISprite> ("Bg");
		}

		public static ComboBoxItem Create(Transform parent) {
			GameObject tempObj = GameObject.Instantiate (prefab);
			if (tempObj == null) {
				ArchLogger.Error ("[ArchCombobox.ComboBoxItem.Create] Prefab can not found ({0})", prefab);
				return null;
			}
			tempObj.transform.parent = parent;
			tempObj.transform.localScale = Vector3.one;
			return new ComboBoxItem (tempObj);
		}

		public void Bind(ArchComboBox owner) {
			uiSprite.GetComponent<UIDragComboBox> ().Bind (owner);
		}

		#region Public Method
		public bool IsActive() {
			return obj.activeSelf;
		}
		public bool IsUsing() {
			// Empty label text is what marks a row as free in the pool.
			return uiLabel.text != string.Empty;
		}
		public void Release() {
			obj.SetActive (false);
			obj.name = string.Empty;
			if (uiLabel != null)
				uiLabel.text = string.Empty;
		}
		public void SetActive(bool active) {
			// Only alpha changes; the GameObject's active state is left as it is.
			uiWidget.alpha = active ? 1 : 0;
		}
		/// <summary>
		/// Replaces all click handlers; null leaves the button with none.
		/// </summary>
		public void SetOnClickEvent(EventDelegate ed) {
			if (uiButton != null) {
				uiButton.onClick.Clear ();
				if(ed != null)
					uiButton.onClick.Add (ed);
			}
		}
		public void Excute() {
			// Runs every click handler directly, so code can select a row without a real click.
			uiButton.onClick.ForEach (x => x.Execute ());
		}
		public string GetText() {
			if (uiLabel != null)
				return uiLabel.text;
			else
				return string.Empty;
		}
		public void SetText(string text) {
			if (uiLabel != null) {
				uiLabel.text = text;
				obj.name = text;
				// Setting text also reactivates a row that Release had deactivated.
				obj.SetActive (true);
			}
		}
		public void SetFontSize(int fontSize) {
			if (uiLabel != null)
				uiLabel.fontSize = fontSize;
		}
		public void SetSize(Vector2 size) {
			uiSprite.width = (int)size.x;
			uiSprite.height = (int)size.y;

			NGUITools.UpdateWidgetCollider (uiButton.gameObject);
		}
		public void SetPosition(Vector3 pos) {
			obj.transform.localPosition = pos;
		}
		public void SetDepthLevel(int i) {
			if (uiSprite != null)
				uiSprite.depth = i * 2;
			if (uiLabel != null)
				uiLabel.depth = i * 2 + 1;
		}
		#endregion
	}
	#endregion
}
