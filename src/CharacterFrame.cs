/*
 * Shows one character slot: a quality frame sprite and a head image, or an empty placeholder when
 * the ID is blank or "0". SetInfo stores the ID first, so later UnitData reads and click callbacks
 * use it. It then picks the frame from the quality level, hands the head RawImage to
 * AssetBundleManager, and lets any optional info components on the same GameObject fill in their
 * own details.
 */
using UnityEngine;
using UnityEngine.UI;
using APIClass;
using ElneRo;

public class CharacterFrame : MonoBehaviour, IReset
{
    #region Inspector
    public UnityEngine.UI.RawImage char_RawImage;
    public Image frame_Image;
    public GameObject character_Obj;
    public GameObject empty_Obj;
    #endregion

    public delegate void ActionDelegate(string id, GameObject obj);

    /// <summary>
    /// Set by the owner; it receives the frame's current ID and the clicked GameObject, and may
    /// stay null.
    /// </summary>
    public ActionDelegate onClick;

    public string ID { get { return m_ID; } }
    /// <summary>
    /// Not cached for readers: each read calls GetUnitData, which looks the ID up in DataManager
    /// again and yields null for an invalid ID.
    /// </summary>
    public Player_Unit.Unit_Data UnitData { get { return GetUnitData(); } }

    Player_Unit.Unit_Data m_UnitData;
    string m_ID;

    #region Virtual Events
    protected virtual void OnSetInfo()
    {

    }
    #endregion

    #region Public Hooks

    /// <summary>
    /// 設置角色物件資訊。
    /// </summary>
    /// <param name="id">角色物件 ID。</param>
    public virtual void SetInfo(string id)
    {
        // Stored before the validity check, so an empty frame still reports the ID it was given,
        // such as "0", through ID and onClick.
        m_ID = id;

        if (!IsValidID(id))
        {
            OnEmpty();
            return;
        }

        SetCharacterActive(true);
        char_RawImage.gameObject.SetActive(false);
        // Quality falls back to 1 when DataManager returns no unit data for this ID; the sprite
        // name is the base name joined with that quality's equip_frame value.
        frame_Image.sprite = SpriteManager.Instance.LoadSprite(CONST.CHARACTER_FRAME_BASE_SPRITE_NAME + DataManager.Instance.GetQualityDispData(UnitData != null ? UnitData.quality_lv : 1).equip_frame);
        AssetBundleManager.Instance.LoadCharacterHead(id, char_RawImage);


        // 設置其他需要的資料，文字，圖形等等
        if (GetComponent<IStarQuality>() != null)
        {
            // Each optional component is looked up on this GameObject and called only when
            // present, so the frame prefab decides which extra details appear.
            GetComponent<IStarQuality>().SetAdditionalInfo();
        }

        if (GetComponent<ILevelRarity>() != null)
        {
            GetComponent<ILevelRarity>().SetAdditionalInfo();
        }

        if (GetComponent<ISoulRarity>() != null)
        {
            GetComponent<ISoulRarity>().SetAdditionalInfo();
        }

        if (GetComponent<IBattle>() != null)
        {
            GetComponent<IBattle>().SetAdditionalInfo();
        }

        if (GetComponent<ISupport>() != null)
        {
            GetComponent<ISupport>().SetAdditionalInfo();
        }
    }


    /// <summary>
    /// Same flow as SetInfo(string), but level, star and quality come from the caller instead of
    /// DataManager and are forwarded to the star and level components.
    /// </summary>
    public void SetInfo(string id, int level, int star_lv, int quality_lv)
    {
        
        m_ID = id;

        if (!IsValidID(id))
        {
            OnEmpty();
            return;
        }

        SetCharacterActive(true);
        char_RawImage.gameObject.SetActive(false);

        frame_Image.sprite = SpriteManager.Instance.LoadSprite(CONST.CHARACTER_FRAME_BASE_SPRITE_NAME + DataManager.Instance.GetQualityDispData(quality_lv).equip_frame);
        AssetBundleManager.Instance.LoadCharacterHead(id, char_RawImage);

        // 設置其他需要的資料，文字，圖形等等
        if (GetComponent<IStarQuality>() != null)
        {
            GetComponent<IStarQuality>().SetAdditionalInfo(star_lv, quality_lv);
        }

        if (GetComponent<ILevelRarity>() != null)
        {
            GetComponent<ILevelRarity>().SetAdditionalInfo(level, star_lv, quality_lv);
        }

        if (GetComponent<IBattle>() != null)
        {
            GetComponent<IBattle>().SetAdditionalInfo();
        }

        if (GetComponent<ISoulRarity>() != null)
        {
            GetComponent<ISoulRarity>().SetAdditionalInfo();
        }

        if (GetComponent<ISupport>() != null)
        {
            GetComponent<ISupport>().SetAdditionalInfo();
        }
        
    }
    

    /// <summary>
    /// 角色物件設置為無項目可呈現時呼叫。
    /// </summary>
    public virtual void OnEmpty()
    {
        SetCharacterActive(false);
    }

    #region Utility
    public Player_Unit.Unit_Data GetUnitData()
    {
        if (!IsValidID(m_ID))
        {
            return null;
        }

        m_UnitData = DataManager.Instance.GetUnitData(m_ID);
        return m_UnitData;
    }

    public void ClearUnitData()
    {
        m_UnitData = null;
    }

    #endregion

    #endregion

    #region Private Hooks
    void SetCharacterActive(bool isActive)
    {
        character_Obj.SetActive(isActive);
        empty_Obj.SetActive(!isActive);
    }

    bool IsValidID(string id)
    {
        // An ID counts as empty both when Utility.StringCheck rejects it and when it is the
        // literal "0".
        return Utility.StringCheck(id) && id != "0";
    }
    #endregion

    #region Event Listener
    void Awake()
    {
        EventListener.Get(gameObject).onClick = OnClicked;
    }

    void OnClicked(GameObject obj)
    {
        if (obj == gameObject)
        {
            if (onClick != null)
            {
                onClick(m_ID, obj);
            }
        }
    }
    #endregion

    public void Reset()
    {
        // Drops the head texture so a reused pooled frame does not show the previous character.
        char_RawImage.texture = null;
    }
}
