/*
 * One row of the strong-enemy popup. SetEnemyInfo stores the stage and shows the first enemy of
 * that stage's first enemy group, the group's battle value and the stage's last_fight_count.
 * Update then counts down to the stage's expiry every frame and despawns the row when time runs
 * out. The start button asks GameAPI to begin a special cave fight and, on success, records the
 * stage and loads the Gameplay scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ElneRo;

public class StrongEnemyControl : MonoBehaviour, IReset
{
    private Dictionary<string, MasterClass.Enemy_Group_Data> master_Enemygroup;
    private Dictionary<string, MasterClass.Stage_Data> master_Stage;
    public GameObject enemy_Obj;
    public Text name_Text;
    public Text power_Text;
    public Text time_Text;
    public Text tip_Text;
    public GameObject start_Btn;
    string m_stage;

    // Use this for initialization
    void Start ()
    {
        EventListener.Get(start_Btn).onClick = Onclick;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Skipped until SetEnemyInfo has stored a stage.
        if (Utility.StringCheck(m_stage))
        {
            CLASS.TimeLeftInfo timeLeftInfo = GameManager.Instance.CheckTimeLeft(GameAPI.Instance.GetCave_Current().enemy_list[m_stage].expired_at, true);
            time_Text.text = Localization.GetString("001000043") + ":" + timeLeftInfo.displayString;
            if (timeLeftInfo.timeOut)
            {
                // Returns this row to the same "strongEnemy_Obj" pool tag the popup spawned it
                // under.
                PoolManager.Instance.Despawn("strongEnemy_Obj", this.gameObject);
            }
            else
            {
                time_Text.text = Localization.GetString("001000043") + ":" + timeLeftInfo.displayString;
            }
        }
    }

    public void Reset()
    {
        enemy_Obj.GetComponent<SimpleEnemy>().Reset();
    }

    public void SetEnemyInfo(string stage)
    {
        master_Stage = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data);
        master_Enemygroup = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Enemy_Group_Data>>(ENUM.MasterData.enemy_group_data);
        m_stage = stage;
        // The stage master key is "cave_" plus the stage, so stage "3" reads "cave_3"; only its
        // first group and that group's first enemy are shown.
        enemy_Obj.GetComponent<SimpleEnemy>().SetEnemyInfo(master_Enemygroup[master_Stage["cave_"+stage].ene_group[0]].enemy_list[0].id, master_Enemygroup[master_Stage["cave_" + stage].ene_group[0]].enemy_list[0].lv);
        name_Text.text = DataManager.Instance.GetCharacterName(master_Enemygroup[master_Stage["cave_" + stage].ene_group[0]].enemy_list[0].id);
        power_Text.text = Localization.GetString("036000119") + master_Enemygroup[master_Stage["cave_" + stage].ene_group[0]].battle_value;
        tip_Text.text = Localization.GetString("031000039") + GameAPI.Instance.GetCave_Current().enemy_list[stage].last_fight_count;
        Utility.GetComponent<Text>(start_Btn, "Btn_Text").text = Localization.GetString("026000052");
    }

    private void Onclick(GameObject btn)
    {
        AudioManager.Instance.PlayEffect("sys_ui_con02");
        // The stage string is converted with Utility.LoadInt before being sent.
        GameAPI.Instance.Cave_Special_Fight_Start(Utility.LoadInt(m_stage), OnSpecialFightStart);
    }

    private void OnSpecialFightStart(bool isSuccess, int errorCode, object userData)
    {
        // On failure nothing happens here, and the row stays as it is.
        if (isSuccess)
        {
            DataManager.Instance.SetStageID("cave_"+ m_stage);
            DataManager.Instance.SetLastEnteredStageInfo("cave_" + m_stage, ENUM.StageType.Cave);
            GameManager.Instance.SetSceneAction(null, ENUM.GamePanelType.Cave);
            StartCoroutine(LoadScene());
        }
    }

    IEnumerator LoadScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Gameplay");
        // Checks once per frame until the async load reports done.
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
