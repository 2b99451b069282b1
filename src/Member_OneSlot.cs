using System;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// One row of the guild hall: a member (name, position, level, last login) from the member query,
/// or a join request (name, level, power, last login) from the application query.
/// </summary>
public class Member_OneSlot : MonoBehaviour
{
	public Text name_text;
	public Text position_text;
	public Text level_text;
	public Text power_text;
	public Text loginTime_text;

	private int position;

	public void SetInfo(bool isMember, string uid)
	{
		if (isMember)
		{
			APIClass.System_Corps_Query_Member.Corps_Member member = GameAPI.Instance.GetSystem_Corps_Query_Member().corps_member[uid];
			name_text.text = DataManager.Instance.GetNickName(member.nickname);
			level_text.text = member.lv.ToString();
			loginTime_text.text = GetLoginTimeText(member.login_at);
			UpdatePosition(member.position);
		}
		else
		{
			APIClass.System_Corps_Application_Query.Application_Data applicant = GameAPI.Instance.GetSystem_Corps_Application_Query().corps_application_query[uid];
			name_text.text = DataManager.Instance.GetNickName(applicant.nickname);
			level_text.text = applicant.lv.ToString();
			power_text.text = applicant.power.ToString();
			loginTime_text.text = GetLoginTimeText(applicant.login_at);
			position = 0;
		}
		position_text.gameObject.SetActive(isMember);
		power_text.gameObject.SetActive(!isMember);
	}

	/// <summary>
	/// 1 leader, 2 senior officer, 3 officer, 4 member; 0 for a join request.
	/// </summary>
	public int GetPosition()
	{
		return position;
	}

	public void UpdatePosition(int newPosition)
	{
		position = newPosition;
		position_text.text = Localization.GetString("guild_position_" + newPosition);
	}

	public void SetSelect(GameObject selectEffect)
	{
		selectEffect.transform.SetParent(transform);
		selectEffect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
		selectEffect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		selectEffect.transform.SetSiblingIndex(0);
	}

	private string GetLoginTimeText(long loginAt)
	{
		DateTime time = Utility.ReturnTimestamp(loginAt);
		return time.ToString("yyyy/MM/dd HH:mm");
	}
}
