/*
 * Loads UI art from Resources. Sprites are read from prefabs under Sprite/ through their
 * SpriteRenderer, and item, skill, character and equipment textures come from their own folders.
 * The talent and rarity helpers map ENUM.CharacterTalent to icon names and all go through
 * LoadSprite, so a missing icon is logged and returns null. Atlas loading through
 * AssetBundleManager runs as a coroutine, and Count exposes how many loads are in flight.
 */
using Facebook.Unity;
using MasterClass;
using ElneRo;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;

public class SpriteManager : MonoBehaviourSingleton<SpriteManager>
{
    public int Count { get { return m_Count; } }

    private int m_Count;

    public void Init()
    {
    }

    public Sprite LoadSprite(string spriteName)
    {
        try
        {
            // A missing prefab, or one without a SpriteRenderer, throws; the catch turns that into
            // a logged error and a null result.
            return Resources.Load<GameObject>("Sprite/" + spriteName).GetComponent<SpriteRenderer>().sprite;
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("{0} not found!! Exception : {1}", spriteName, ex));
            return null;
        }
    }

    public Sprite LoadForceSprite(string spriteName)
    {
        try
        {
            return Resources.Load<GameObject>("Sprite/" + spriteName).GetComponent<SpriteRenderer>().sprite;
        }
        catch
        {
            // Missing sprites fall back to the fixed roulette_bg sprite without logging; that
            // fallback must exist or this call throws.
            return Resources.Load<GameObject>("Sprite/roulette_bg").GetComponent<SpriteRenderer>().sprite;
        }
    }

    public Texture2D LoadItemTexture(string textureName)
    {
        return Resources.Load("Item/" + textureName) as Texture2D;
    }

    public Texture2D LoadSkillTexture(string textureName)
    {
        return Resources.Load("Skill/" + textureName) as Texture2D;
    }

    public Sprite GetTalentImage(int talent_lv)
    {
        // The integer is cast straight to the enum, so any value outside R, SR, SSR and UR shows
        // the R icon.
        switch ((ENUM.CharacterTalent)talent_lv)
        {
            case ENUM.CharacterTalent.R: return LoadSprite("common_icon_character_Level_R");
            case ENUM.CharacterTalent.SR: return LoadSprite("common_icon_character_Level_SR");
            case ENUM.CharacterTalent.SSR: return LoadSprite("common_icon_character_Level_SSR");
            case ENUM.CharacterTalent.UR: return LoadSprite("common_icon_character_Level_UR");
            default: return LoadSprite("common_icon_character_Level_R");
        }
    }

    public Sprite GetTalentImage(string id)
    {
        switch (DataManager.Instance.GetCharacterTalent(id))
        {
            case ENUM.CharacterTalent.R: return LoadSprite("common_icon_character_Level_R");
            case ENUM.CharacterTalent.SR: return LoadSprite("common_icon_character_Level_SR");
            case ENUM.CharacterTalent.SSR: return LoadSprite("common_icon_character_Level_SSR");
            case ENUM.CharacterTalent.UR: return LoadSprite("common_icon_character_Level_UR");
            default: return LoadSprite("common_icon_character_Level_R");
        }
    }

    public Sprite GetRarityImage(int rarity_lv)
    {
        // Rarity uses the same CharacterTalent values but the icons with _S_ in their names.
        switch ((ENUM.CharacterTalent)rarity_lv)
        {
            case ENUM.CharacterTalent.R: return LoadSprite("common_icon_character_Level_S_R");
            case ENUM.CharacterTalent.SR: return LoadSprite("common_icon_character_Level_S_SR");
            case ENUM.CharacterTalent.SSR: return LoadSprite("common_icon_character_Level_S_SSR");
            case ENUM.CharacterTalent.UR: return LoadSprite("common_icon_character_Level_S_UR");
            default: return LoadSprite("common_icon_character_Level_S_R");
        }
    }

    public Sprite GetRarityImage(string id)
    {
        // DataManager resolves the id to a talent, so this and GetTalentImage(string) reflect the
        // same character value.
        switch (DataManager.Instance.GetCharacterTalent(id))
        {
            case ENUM.CharacterTalent.R: return LoadSprite("common_icon_character_Level_S_R");
            case ENUM.CharacterTalent.SR: return LoadSprite("common_icon_character_Level_S_SR");
            case ENUM.CharacterTalent.SSR: return LoadSprite("common_icon_character_Level_S_SSR");
            case ENUM.CharacterTalent.UR: return LoadSprite("common_icon_character_Level_S_UR");
            default: return LoadSprite("common_icon_character_Level_S_R");
        }
    }

    public Sprite GetCurrencySprite(int type)
    {
        // The integer is cast to ENUM.Currency and looked up in CONST.currencySpriteMapDic to get
        // the sprite name.
        return LoadSprite(CONST.currencySpriteMapDic[(ENUM.Currency)type]);
    }

    public Texture2D GetCharacterTexture(string id)
    {
        // Each character has its own folder holding character and head textures; a missing or
        // non-texture asset yields null.
        return Resources.Load("Character/" + id + "/character") as Texture2D;
    }
    public Texture2D GetCharacterHeadTexture(string id)
    {
        return Resources.Load("Character/" + id + "/head") as Texture2D;
    }
    public Texture2D GetEquipTexture(string icon_name)
    {
        return Resources.Load("Equipment/" + icon_name) as Texture2D;
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void RequestLateBindingAtlas(string tag, Action<SpriteAtlas> action)
    {
        StartCoroutine(LoadFromAssetBundle(tag, action));
    }

    private IEnumerator LoadFromAssetBundle(string tag, Action<SpriteAtlas> action)
    {
        m_Count++;
        bool isDone = false;
        // LoadAtlas receives the caller's callback plus a completion callback that sets isDone,
        // which WaitUntil checks each frame.
        AssetBundleManager.Instance.LoadAtlas(tag, action, () => { isDone = true; });
        yield return new WaitUntil(() => isDone == true);
        m_Count--;

        // The count never goes below zero; if the completion callback never fires, the coroutine
        // waits forever and Count stays raised.
        if (m_Count <= 0)
            m_Count = 0;
    }
    protected override void OnAwake()
    {
        // Keeps the manager and its running atlas coroutines alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }
}
