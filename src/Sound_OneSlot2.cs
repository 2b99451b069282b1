using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// One voice line of the bond popup's voice tab: its title, the bond grade that unlocks it, and a
/// lock while the unit's grade is lower (then there is no voice to play).
/// </summary>
public class Sound_OneSlot2 : MonoBehaviour
{
	public delegate void SoundClickDelegate(string voiceName, string wordName);

	public Text title_Text;
	public Text grade_Text;
	public GameObject lock_Obj;

	/// <summary> Called with the line's voice and word when an unlocked row is tapped </summary>
	public SoundClickDelegate OnSoundClick;

	private string m_Key;
	private string m_VoiceName;
	private string m_WordName;

	private void Awake()
	{
		EventListener.Get(gameObject).onClick = OnClickFunction;
	}

	/// <summary>
	/// A null voice field means the line is locked above the unit's current grade.
	/// </summary>
	public void SetInfo(string key, string voiceTitle, string grade, string gradeName, string voiceFieldName, string wordFieldText)
	{
		m_Key = key;
		m_VoiceName = voiceFieldName;
		m_WordName = wordFieldText;
		title_Text.text = Localization.GetString(voiceTitle);
		grade_Text.text = Localization.GetString(gradeName);
		lock_Obj.SetActive(voiceFieldName == null);
	}

	private void OnClickFunction(GameObject clickedObj)
	{
		if (m_VoiceName != null && OnSoundClick != null)
		{
			OnSoundClick(m_VoiceName, m_WordName);
		}
	}
}
