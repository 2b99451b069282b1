using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// The server picker of the title screen (Title_Main's Server button): a row for each server of
/// the Server_List reply. The one tapped becomes the title's server, then the popup closes.
/// </summary>
public class Popup_ChoiceServer : GamePanel
{
	public GameObject server_obj;

	private readonly string SERVER_TAG = "SERVER";

	private List<GameObject> serverList = new List<GameObject>();

	public override void In()
	{
		PoolManager.Instance.DespawnList(SERVER_TAG, serverList);
		server_obj.SetActive(false);
		foreach (KeyValuePair<string, APIClass.Server_List.Server_List_Data> server in GameAPI.Instance.GetServer_List().server_list_data)
		{
			string serverNum = server.Key;
			string serverName = Localization.GetString(server.Value.server_name);
			GameObject row = PoolManager.Instance.SpawnInList(SERVER_TAG, server_obj, serverList);
			Utility.GetComponent<Text>(row, "Server_Text").text = serverNum + " " + serverName;
			EventListener.Get(row).onClick = delegate (GameObject btn)
			{
				AudioManager.Instance.PlayEffect("sys_ui_con02");
				PanelManager.Instance.GetPanelScript<Title_Main>(ENUM.GamePanelType.Title).UpdateServerInfo(serverNum, serverName);
				PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.ChoiceServer);
			};
			row.SetActive(true);
		}
		base.In();
	}
}
