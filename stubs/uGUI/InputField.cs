// Stand-in for uGUI's UnityEngine.UI.InputField: a component holding its text.
namespace UnityEngine.UI
{
	public class InputField : MonoBehaviour
	{
		public string text { get; set; }
	}
}
