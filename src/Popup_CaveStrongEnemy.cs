/*
 * Popup listing the cave's current strong enemies. Opening it sets isAlreadySeeEnemy on the main
 * cave panel and spawns one pooled StrongEnemyControl entry per stage key in the current cave's
 * enemy_list. Closing it returns those entries to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ElneRo;

public class Popup_CaveStrongEnemy : GamePanel
{
    public Text title_Text;
    public GameObject strongEnemy_Obj;
    public GameObject close_Btn;
    //-----------------------------
    const string STRONGENEMY = "strongEnemy_Obj";
    List<GameObject> strongenemyList = new List<GameObject>();

    // Use this for initialization
	void Start ()
    {
        EventListener.Get(close_Btn).onClick = OnClickFunction;
	}

    // Update is called once per frame
    void Update()
    {

    }

    public override void In()
    {
        title_Text.text = Localization.GetString("031000004");
        PanelManager.Instance.GetPanelScript<Cave_Main>(ENUM.GamePanelType.Cave, ENUM.PanelType.Main).isAlreadySeeEnemy = true;
        PopulateEnemy();
        base.In();
    }

    protected override void OnOut()
    {
        PoolManager.Instance.DespawnList(STRONGENEMY, strongenemyList);
    }

    private void PopulateEnemy()
    {
        foreach (string stage in GameAPI.Instance.GetCave_Current().enemy_list.Keys)
        {
            // Pooled under the "strongEnemy_Obj" tag; StrongEnemyControl despawns itself under
            // that same tag once its timer runs out.
            GameObject newObj = PoolManager.Instance.SpawnInList(STRONGENEMY, strongEnemy_Obj, strongenemyList);
            newObj.GetComponent<StrongEnemyControl>().SetEnemyInfo(stage);
            newObj.SetActive(true);
        }

    }

    private void OnClickFunction(GameObject btn)
     {
        AudioManager.Instance.PlayEffect("sys_ui_clo");
        PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.CaveStrongEnemy);
    }
}
