using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// A unit's bond reaching a new grade (Popup_Relationship.CheckState): the unit, its bond level,
/// the new grade's name on its background and the bond bonus now. Once it is closed the bond
/// popup shows power gains again (Popup_Relationship.SetIsInGrade).
/// </summary>
public class Popup_RelationshipGradeUp : GamePanel
{
	public Text name_text;
	public Text level_text;
	public Text grade_text;
	public Image grade_image;
	public Text state_text;
	public GameObject ok_btn;

	/// <summary> The popup type this class is shown as </summary>
	protected virtual ENUM.PopPanelType PopType
	{
		get { return ENUM.PopPanelType.RelationshipGradeUp; }
	}

	void Start()
	{
		EventListener.Get(ok_btn).onClick = OnClickFunction;
	}

	/// <summary>
	/// _data: unit id, bond level, grade background sprite, bonus names (string[]) and their
	/// values (string[]).
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		string unitId = Utility.LoadString(_data[0]);
		int level = Utility.LoadInt(_data[1]);
		string[] typeName = (string[])_data[3];
		string[] typeNameValue = (string[])_data[4];
		Dictionary<string, MasterClass.Intimacy_Lv_Data> intimacyLvData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Intimacy_Lv_Data>>(ENUM.MasterData.intimacy_lv_data);
		name_text.text = DataManager.Instance.GetCharacterName(unitId);
		level_text.text = level.ToString();
		grade_text.text = Localization.GetString(intimacyLvData[level.ToString()].grade_name);
		grade_image.sprite = SpriteManager.Instance.LoadSprite(Utility.LoadString(_data[2]));
		state_text.text = null;
		for (int i = 0; i < typeName.Length; i++)
		{
			state_text.text = state_text.text + typeName[i] + "+" + typeNameValue[i] + " ";
		}
	}

	protected override void OnOut()
	{
		PanelManager.Instance.GetPopPanelScript<Popup_Relationship>(ENUM.PopPanelType.Relationship).SetIsInGrade();
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == ok_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_clo");
			PanelManager.Instance.ClosePopPanel(PopType);
		}
	}
}
