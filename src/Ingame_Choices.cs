/*
 * Drives a choice panel with three option buttons bound from the children Select_01 to Select_03.
 * SetupClueQuestion fills a slot's text and records its ClueType in the parallel Clues array.
 * ExcuteSelect later reads that clue back, runs its action and closes the panel. Slots are 0-based
 * when set up but 1-based when selected.
 */
using UnityEngine;

public class Ingame_Choices : Ingame_Panel<Ingame_Choices>
{
	private GameObject objSelect;
	
	protected override void _Awake()
	{
		// Clues and arrSelecBtn share indices, so both are sized to the three buttons.
		Clues = new ClueType[3];
		
		arrSelecBtn = new ScenarioSelectBtn[3];
		
		arrSelecBtn[0] = new Ingame_Choices.ScenarioSelectBtn(transform.Find("Select_01"));
		arrSelecBtn[1] = new Ingame_Choices.ScenarioSelectBtn(transform.Find("Select_02"));
		arrSelecBtn[2] = new Ingame_Choices.ScenarioSelectBtn(transform.Find("Select_03"));
	}
	
	private ClueType[] Clues;
	private Ingame_Choices.ScenarioSelectBtn[] arrSelecBtn;
	
	/// <summary>
	/// _Select is a 0-based slot index; an empty question hides that slot's button.
	/// </summary>
	public void SetupClueQuestion(int _Select, string _Question = "", ClueType _Clue = ClueType.NONE)
	{
		ArchLogger.Log(string.Format("CLUE SETUP {0} :: {1} || {2}", _Select, _Question, _Clue));
		arrSelecBtn[_Select].SetTextMsg(_Question);
		Clues[_Select] = _Clue;
	}
	
	public void SelectQuestion(ButtonProperty property)
	{
		ExcuteSelect(property.optionNumber);
	}
	
	public void ExcuteSelect(int _nSelect)
	{
		ArchLogger.Log("ExcuteSelect::" + _nSelect);
		// Option numbers arrive 1-based, so option 1 reads Clues[0]. Clue types with no case only
		// close the panel.
		switch (Clues[_nSelect - 1])
		{
		case ClueType.PASSCODE:
			ArchLogger.Log("USE PASSCODE");
			// Skipped when no socket instance exists or when the game is already in passcode mode.
			if(Ingame_Socket.Instance != null && GlobalData.ModeStatus != GameMode.PASSCODE)
			{
				Ingame_Socket.Instance.ShowPassCodeEnter();
			}
			break;
		case ClueType.NONE:
			ArchLogger.Log("NOTHING HAPPEN");
			break;
		}
		
		close();
	}
	
	public struct ScenarioSelectBtn
	{
		// Fields
		private GameObject Parent;
		private UILabel Text;
		public ScenarioSelectBtn(Transform _Target)
		{
			this.Parent = _Target.gameObject;
			this.Text = _Target.transform.Find("Label_Name").GetComponent<UILabel>();
		}
		public ScenarioSelectBtn(GameObject _Target)
		{
			this.Parent = _Target;
			this.Text = _Target.transform.Find("Label_Name").GetComponent<UILabel>();
		}
		public void SetActive(bool _flag)
		{
			this.Parent.SetActive(_flag);
		}
		public void SetTextMsg(string _szText)
		{
			// Empty text hides the button. Other text re-shows it only if it is inactive, and the
			// label is updated in both cases.
			if(_szText == string.Empty)
			{
				SetActive(false);
			}
			else if(!this.Parent.activeSelf)
			{
				SetActive(true);
			}
			
			this.Text.text = _szText;
		}
	}
}
