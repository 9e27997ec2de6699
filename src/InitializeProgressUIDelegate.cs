/// <summary>
/// Bundles the three callbacks that initialization steps use to report a progress value, a subtitle
/// and debug text. The parameterless constructor fills them with handlers that only write
/// highlighted log lines, so steps can run without a progress screen. The other constructor stores
/// the caller's handlers as given, nulls included.
/// </summary>
public class InitializeProgressUIDelegate
{
	public delegate void SetProgressValueDelegate(float value);
	public delegate void SetSubTitleDelegate(string subTitle);
	public delegate void SetDebugMsgDelegate(string msg);

	public SetProgressValueDelegate SetProgressValue;
	public SetSubTitleDelegate SetSubTitle;
	public SetDebugMsgDelegate SetDebugMsg;

	public InitializeProgressUIDelegate() {
		SetProgressValue = current => {
			ArchLogger.DebugHighlight("InitializeProgressUIDelegate Stab: {0}", current);
		};
		SetSubTitle = subTitle => {
			ArchLogger.DebugHighlight("InitializeProgressUIDelegate Stab: subTitle{0}", subTitle);
		};
		SetDebugMsg = msg => {
			ArchLogger.DebugHighlight("InitializeProgressUIDelegate Stab: {0}", msg);
		};
	}

	public InitializeProgressUIDelegate(SetProgressValueDelegate SetProgressValue, SetSubTitleDelegate SetSubTitle, SetDebugMsgDelegate SetDebugMsg) {
		this.SetProgressValue = SetProgressValue;
		this.SetSubTitle = SetSubTitle;
		this.SetDebugMsg = SetDebugMsg;
	}
}
