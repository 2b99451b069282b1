using System;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// One row of the guild hall: a member (name, position, level, last login) from the member query,
/// or a join request (name, level, power, last login) from the application query. A member row
/// can be promoted, demoted or removed, a join request accepted or refused; the server decides
/// whether the player's position allows it.
/// </summary>
public class Member_OneSlot : MonoBehaviour
{
	public Text name_text;
	public Text position_text;
	public Text level_text;
	public Text power_text;
	public Text loginTime_text;
	public GameObject promote_btn;
	public GameObject demote_btn;
	public GameObject kick_btn;
	public GameObject accept_btn;
	public GameObject refuse_btn;

	private int position;
	private string uid;

	void Start()
	{
		Utility.GetComponent<Text>(promote_btn, "Btn_Text").text = Localization.GetString("guild_member_promote");
		Utility.GetComponent<Text>(demote_btn, "Btn_Text").text = Localization.GetString("guild_member_demote");
		Utility.GetComponent<Text>(kick_btn, "Btn_Text").text = Localization.GetString("guild_member_kick");
		Utility.GetComponent<Text>(accept_btn, "Btn_Text").text = Localization.GetString("guild_applicant_accept");
		Utility.GetComponent<Text>(refuse_btn, "Btn_Text").text = Localization.GetString("guild_applicant_refuse");
		foreach (GameObject btn in new GameObject[] { promote_btn, demote_btn, kick_btn, accept_btn, refuse_btn })
		{
			EventListener.Get(btn).onClick = OnClickFunction;
		}
	}

	public void SetInfo(bool isMember, string uid)
	{
		this.uid = uid;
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
			promote_btn.SetActive(false);
			demote_btn.SetActive(false);
		}
		position_text.gameObject.SetActive(isMember);
		power_text.gameObject.SetActive(!isMember);
		kick_btn.SetActive(isMember);
		accept_btn.SetActive(!isMember);
		refuse_btn.SetActive(!isMember);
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
		promote_btn.SetActive(newPosition > 1);
		demote_btn.SetActive(newPosition < 4);
	}

	public void SetSelect(GameObject selectEffect)
	{
		selectEffect.transform.SetParent(transform);
		selectEffect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
		selectEffect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		selectEffect.transform.SetSiblingIndex(0);
	}

	/// <summary>
	/// The hall names each row by its index in its list, which its methods take. Promoting to 1
	/// hands the lead over.
	/// </summary>
	void OnClickFunction(GameObject btn)
	{
		AudioManager.Instance.PlayEffect("sys_ui_con02");
		int index = int.Parse(gameObject.name);
		Popup_GuildLobby guildLobby = PanelManager.Instance.GetPopPanelScript<Popup_GuildLobby>(ENUM.PopPanelType.GuildLobby);
		if (btn == promote_btn || btn == demote_btn)
		{
			int newPosition = position + (btn == promote_btn ? -1 : 1);
			GameAPI.Instance.System_Corps_Edit_Position(uid, newPosition, delegate (bool isSuccess, int errorCode, object userData)
			{
				if (isSuccess)
				{
					guildLobby.SetPosition(index, newPosition);
				}
			});
		}
		else if (btn == kick_btn)
		{
			GameAPI.Instance.System_Corps_Kick_Member(uid, delegate (bool isSuccess, int errorCode, object userData)
			{
				if (isSuccess)
				{
					guildLobby.RemoveMember(index);
					guildLobby.UpdateMemberCount(-1);
				}
			});
		}
		else
		{
			// 2 accepts and 3 refuses, as in the hall's approve-all; an accepted player joins the
			// member list, which is fetched again.
			bool isAccept = btn == accept_btn;
			GameAPI.Instance.System_Corps_Approved(uid, isAccept ? 2 : 3, delegate (bool isSuccess, int errorCode, object userData)
			{
				if (isSuccess)
				{
					guildLobby.RemoveWaitingPlayer(index);
					if (isAccept)
					{
						guildLobby.UpdateMemberCount(1);
						GameAPI.Instance.System_Corps_Query_Member(delegate (bool isQueried, int queryErrorCode, object queryUserData)
						{
							if (isQueried)
							{
								guildLobby.SetMemberList();
							}
						});
					}
				}
			});
		}
	}

	private string GetLoginTimeText(long loginAt)
	{
		DateTime time = Utility.ReturnTimestamp(loginAt);
		return time.ToString("yyyy/MM/dd HH:mm");
	}
}
