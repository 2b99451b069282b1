// Stand-in for UnityEngine.UI.Text: a label's string.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string m_Text = string.Empty;

		public virtual string text
		{
			get => m_Text;
			set => m_Text = value ?? string.Empty;
		}
	}
}
