/*
 * Collects the game's shared enums: UI panel and popup identifiers, currency, reward and item
 * kinds, stage, gacha, guild and mail states, and battle stat, skill and targeting types. Members
 * with explicit numbers must keep them, since the notes tie several of them to data fields. All
 * other members count up from 0 in declaration order. For those implicit enums, inserting or
 * reordering members changes every later value, so any enum stored or sent as a number should only
 * grow at its end. An unnamed number, such as a gap value or 0 where an enum starts at 1, still
 * casts without error and simply has no name.
 */
namespace ENUM
{
    /// <summary>
    /// Main and Elite equal StageType's numbers, because they are compared with Stage_Data.type.
    /// Normal is the same area as Main. Daily stages run from Equipment_River to Challenge_Monster.
    /// </summary>
    public enum AreaType
    {
        /// <summary>
        /// Normal and Main share 1, so a switch cannot hold cases for both, and ToString on 1 may
        /// return either name.
        /// </summary>
        Normal = 1,
        Main = 1,
        Elite = 2,
        Equipment_River = 3,
        /// <summary>
        /// Value 4 has no member, so a 3-to-5 range check accepts it even though Enum.IsDefined
        /// returns false for it.
        /// </summary>
        Challenge_Monster = 5,
    }

    /// <summary>
    /// Cast from Mission_Data.movetype, so the numbers follow the data.
    /// </summary>
    public enum BUTTON_GOTO_TYPE
    {
        /// <summary>
        /// Implicit values run from NORMAL_STAGE 0 to SOCIALITY 12, so a movetype of 5 casts to
        /// EVENT; inserting a member shifts every later value away from the data.
        /// </summary>
        NORMAL_STAGE,
        ELITE_STAGE,
        STORE,
        GACHA,
        CHALLENGE,
        EVENT,
        EVENT_STAGE,
        MEMBER,
        PRACTICE,
        GUARDIAN,
        BUY_GOLD,
        BUY_AP,
        SOCIALITY,
    }

    public enum BannerType
    {
        /// <summary>
        /// Big is 0 and so is also the default value.
        /// </summary>
        Big,
    }

    public enum BoxOpenType
    {
        /// <summary>
        /// CanNotOpen is 0, so a field that was never set reads as CanNotOpen.
        /// </summary>
        CanNotOpen,
        CanOpen,
        Opened,
    }

    public enum ChangeNameType
    {
        Player,
        Guild,
    }

    public enum CharDisplayType
    {
        wide,
        narrow,
    }

    /// <summary>
    /// Equals the number of the "frame_chr" frame images.
    /// </summary>
    public enum CharacterQuality
    {
        /// <summary>
        /// No member has the value 0, so default(CharacterQuality) matches no frame; Purple, for
        /// example, pairs with frame image 4.
        /// </summary>
        White = 1,
        Green = 2,
        Blue = 3,
        Purple = 4,
        Orange = 5,
        Red = 6,
        Golden = 7,
    }

    /// <summary>
    /// Equals Character_Data.talent and M_Creature_Data.rarity.
    /// </summary>
    public enum CharacterTalent
    {
        /// <summary>
        /// Values run from R 11 to UR 14, so a check such as &gt;= SSR passes only SSR and UR; 0
        /// has no name.
        /// </summary>
        R = 11,
        SR = 12,
        SSR = 13,
        UR = 14,
    }

    /// <summary>
    /// Compared with a reward_type; 2 is an item.
    /// </summary>
    public enum CommonResource
    {
        hero = 1,
    }

    /// <summary>
    /// Names equal the User_Data fields, and the number as a string is the server's key. gold is
    /// gacha consumption 1, quartz 7 and friend_point 8.
    /// </summary>
    public enum Currency
    {
        /// <summary>
        /// ToString gives the User_Data field name, such as "quartz", while
        /// ((int)Currency.quartz).ToString() gives the server key "7".
        /// </summary>
        gold = 1,
        honor_gold = 2,
        honor_silver = 3,
        equip_frag_gold = 4,
        guild_gold = 5,
        exp_point = 6,
        quartz = 7,
        friend_point = 8,
    }

    public enum Device_Type
    {
        /// <summary>
        /// The values are explicit, so Ios, at 0, is also the default.
        /// </summary>
        Ios = 0,
        Android = 1,
    }

    /// <summary>
    /// The six equipment slots, cast from the slot numbers 0 to 5.
    /// </summary>
    public enum EquipType
    {
    }

    public enum GACHA_REWARD_TYPE
    {
        Item,
        Unit,
    }

    public enum GACHA_STATE
    {
        /// <summary>
        /// Discount is 0 and so is the default state.
        /// </summary>
        Discount,
        Free,
        UseItem,
        Normal,
        Stop,
    }

    /// <summary>
    /// 0 shows everything; 1 to 3 equal Gacha_OneSlot.Type (unit, fragment, item).
    /// </summary>
    public enum GACHA_TAB_TYPE
    {
        All = 0,
        Unit = 1,
        Fragment = 2,
        Item = 3,
    }

    public enum GamePanelType
    {
        /// <summary>
        /// Implicit values run from Title 0 to DailyStage 42; append new panels at the end so that
        /// earlier numbers stay the same.
        /// </summary>
        Title,
        GameLobby,
        Equip,
        Forging,
        Party,
        PartyUnitInfo,
        PartyUnitSelect,
        Stage,
        Bag,
        GachaInfo,
        GachaShow,
        Shop,
        IAP,
        Mail,
        Loading,
        Gameplay,
        Mission,
        Leaderboard,
        Soul,
        PracticeMenu,
        Practice,
        Guardian,
        TravelShop,
        Arena,
        SoulWeapon,
        Guild,
        SPStage,
        Improve,
        FieldExploration,
        ExploreChoiceDifficulty,
        Cave,
        Event,
        SignIn,
        FirstPurchase,
        EventIAP,
        Collection,
        EventStage,
        GuildIsland,
        MythEquip,
        GuildWar,
        MythMonster,
        EventSevenDays,
        DailyStage,
    }

    public enum GetWayChallengeType
    {
        /// <summary>
        /// GetWayChallengeType and GetWayEventType each restart at 1, so their numbers overlap
        /// GetWayType's and must be read through the right enum.
        /// </summary>
        Arena = 1,
        Tower = 2,
        Explore = 3,
        Cave = 4,
    }

    public enum GetWayEventType
    {
        Vip = 1,
        FirstPurchase = 2,
        Event = 3,
    }

    public enum GetWayType
    {
        Stage = 1,
        Shop = 2,
        Gacha = 3,
        Challenge = 4,
        Event = 5,
    }

    public enum GuildPosition
    {
        /// <summary>
        /// Leader has the smallest value, so an ascending sort by value lists Leader first and
        /// Member last.
        /// </summary>
        Leader = 1,
        ViceLeader = 2,
        Elite = 3,
        Member = 4,
    }

    public enum GuildSetting
    {
        /// <summary>
        /// Values are explicit from 1 to 9; 0 has no member, so a default GuildSetting matches none
        /// of them.
        /// </summary>
        CanNotJoin = 1,
        CanJoin = 2,
        Free = 3,
        SelectIcon = 4,
        ChangeIcon = 5,
        ChangeName = 6,
        ChangeInfo = 7,
        SetSetting = 8,
        UpdatePage = 9,
    }

    public enum GuildState
    {
        /// <summary>
        /// Null is 0, so a new or cleared GuildState field reads as Null.
        /// </summary>
        Null,
        Waiting,
        Joined,
        Refuse,
        Leave,
    }

    public enum IAP_TYPE
    {
        Normal = 1,
        Sales = 2,
        Month = 3,
    }

    public enum ITEM_ABANDON_TYPE
    {
        /// <summary>
        /// None is -1 and no member is 0, so default(ITEM_ABANDON_TYPE) is not None and None must
        /// be assigned.
        /// </summary>
        None = -1,
        Sell = 1,
        Decompose = 2,
        Use = 3,
    }

    public enum ItemDisplaySituation
    {
        Normal,
        Cost,
        Use,
        Equip,
    }

    public enum ItemOneSlotType
    {
        /// <summary>
        /// Numbering starts at 2, so 0 and 1 have no member here.
        /// </summary>
        Item = 2,
        Currency = 3,
        Exp = 4,
        Ap = 5,
    }

    public enum LevelUpType
    {
        CharacterLB,
        CharacterStar,
        EquipLB,
        EquipStar,
    }

    public enum MAIL_ATTACHMENT_TYPE
    {
        /// <summary>
        /// Character 1, Item 2 and Currency 3 share their numbers with CommonResource.hero,
        /// Reward_Type.Item and ItemOneSlotType.Currency.
        /// </summary>
        Character = 1,
        Item = 2,
        Currency = 3,
    }

    public enum MAIL_STATUS
    {
        /// <summary>
        /// Implicit values run from 0 to 3, with New as the default.
        /// </summary>
        New,
        Read,
        Receieve,
        Delete,
    }

    public enum MAIL_TYPE
    {
        /// <summary>
        /// Value 2 has no member, so casting 2 gives an unnamed MAIL_TYPE.
        /// </summary>
        System = 1,
        GM = 3,
    }

    public enum MsgType
    {
        Common,
        Toast,
        Other,
        GoGameLobby,
    }

    public enum Option
    {
        GameSetting,
        SelectLanguage,
        ExchangeCode,
        WebLogin,
    }

    public enum PageType
    {
        GuildList,
        Create,
        Search,
        Waiting,
        Guild,
        MessageBoard,
        GuildSetting,
        GuildBattle,
    }

    public enum PanelType
    {
        Top,
        Bottom,
        Main,
        Sub,
        Popup,
        Background,
        Toast,
        /// <summary>
        /// Count is 7, the number of layers above it, so an array sized by Count indexes Top 0
        /// through Toast 6; add new layers before Count.
        /// </summary>
        Count,
    }

    public enum PartyType
    {
        Common = 1,
    }

    public enum PlayerType
    {
        Player,
        Enemy,
        Arena,
    }

    public enum PopPanelType
    {
        /// <summary>
        /// Menu is 0 and so is the default value, not None.
        /// </summary>
        Menu,
        Message,
        UniversalExchange,
        EquipDowngradeConfirm,
        SkillInfo,
        BuySkillPoint,
        LimitBreakSuccess,
        TreasureBoxConfirm,
        ToastMessage,
        CommonMessage,
        EnterStageConfirm,
        StageFinish,
        StageRaidChoice,
        StageRaidResult,
        ItemInfo,
        ItemExchange,
        ShopBuy,
        BuyGold,
        BuyAp,
        VIPTips,
        GachaInfo,
        GachaConfirm,
        GetNewUnit,
        MailDetail,
        DeleteFriendConfirm,
        PlayerInfo,
        ChangeName,
        AccountOption,
        WebLogin,
        Coupon,
        ChoiceServer,
        Loading,
        BigBanner,
        SelectUnit,
        AdditionEvent,
        SelectedFriendSupport,
        StageSweepResult,
        ItemGetWay,
        ExchangeConfirm,
        EditorTest,
        Guardian,
        CommonObtain,
        ArenaReport,
        SoulSelect,
        SoulCombine,
        Guild,
        SoulExchange,
        ExchangeSoulConfirm,
        SoulWeaponCombine,
        ArenaChallengeReward,
        BattleLose,
        BattleWin,
        SetGuildIcon,
        ApplyGuildLimitSetting,
        GuardianReleaseConfirm,
        ExploreBlessingLvUpConfirm,
        ReceiveExploreReward,
        SelectExploreTime,
        CaveRewardList,
        CaveSweepResult,
        CaveDrop,
        CaveBuffList,
        CaveStrongEnemy,
        CaveFinish,
        CaveBuffSelect,
        StarUp,
        EquipStarUp,
        VipUp,
        EquipQualityUp,
        GetNewGuardian,
        TurntableReward,
        LargeQuantityBuy,
        LeaderboardPlayerInfo,
        SPStageSweepResult,
        SPStageFinish,
        ArenaBattleResult,
        CommonInfo,
        Options,
        Setting,
        News,
        Information,
        PlayerLevelUp,
        ChapterTip,
        ItemUse,
        Chat,
        GuardianOneKeyLvUpConfirm,
        /// <summary>
        /// None is 86, in the middle of the list; inserting a popup above it shifts None and every
        /// later value, up to COMMON at 114.
        /// </summary>
        None,
        OneKeyLevelUp,
        ChoiceEventStage,
        Relationship,
        RelationshipGradeUp,
        RelationshipHigherGradeUp,
        RelationOneClick,
        GuildIslandInvestment,
        ALLGuildList,
        GuildLobby,
        MythEquipDonate,
        MythEquipDonateTransfer,
        MythEquipUpgrade,
        MythMonsterEvolution,
        MythMonsterUpgrade,
        BuildingConfirm,
        BuildingSuccess,
        ImproveConfirm,
        ImproveSuccess,
        BuildingFixConfirm,
        FixVipConfirm,
        AttackBuildingConfirm,
        EventFlowerCardDrawConfirm,
        EventFlowerCardRewardBoxConfirm,
        GuildWarResult,
        ItemChoiceGiftBox,
        NewFirstPurchase,
        EyeCatchEvent,
        COMMON,
    }

    public enum PreferedTargetType
    {
        Front,
        Middle,
        Back,
    }

    public enum Projectile
    {
        Straight,
        Curve,
        Grenade,
    }

    /// <summary>
    /// Compared with Stage_Loot.reward_type.
    /// </summary>
    public enum Reward_Type
    {
        Item = 2,
    }

    public enum SHOP_STORE_TYPE
    {
        Normal = 1,
        HonorGold = 2,
        HonorSilver = 3,
        Guild = 4,
        Equip = 5,
        Travel = 6,
    }

    public enum SORT_TYPE
    {
        /// <summary>
        /// None is 0, so the default is no sorting.
        /// </summary>
        None,
        Party,
        Power,
        Rarity,
        Level,
        Starlevel,
        Quality,
        ATK,
    }

    public enum SearchType
    {
        ALL,
        NAME,
        SELF,
        APPLICATION,
    }

    public enum SelectType
    {
        /// <summary>
        /// Values are explicit from 1 to 8; no member is 0.
        /// </summary>
        Leader = 1,
        Tower = 2,
        SPParty = 3,
        Explore = 4,
        PvP = 5,
        PvPDef = 6,
        Cave = 7,
        GuildBattle = 8,
    }

    public enum SkillCondition
    {
        None,
        Automatic,
        Proactive,
        Calculated,
    }

    public enum SkillType
    {
        Projectile,
        Shield,
        Spawn,
        Death,
        Buff,
        Debuff,
        OnHit,
        OnEnemy,
    }

    public enum SplashType
    {
        None,
        Line,
        Row,
        All,
    }

    public enum StageFrameType
    {
        ItemFrame,
        BossFrame,
        NoFrame,
    }

    public enum StageRank
    {
        /// <summary>
        /// sss is 0 and c is 5, so an ascending sort lists sss, ss, s, a, b, c.
        /// </summary>
        sss,
        ss,
        s,
        a,
        b,
        c,
    }

    public enum StageStatus
    {
        /// <summary>
        /// UnFinished is 0 and so is the default, so a status that was never set reads as
        /// UnFinished, not Locked.
        /// </summary>
        UnFinished,
        Finished,
        Locked,
    }

    public enum StageType
    {
        /// <summary>
        /// Main 1 and Elite 2 match AreaType; 3 to 5 are skipped, so AreaType's 3 and 5 cast to
        /// unnamed StageType values.
        /// </summary>
        None = 0,
        Main = 1,
        Elite = 2,
        Coin = 6,
        Exp = 7,
        Challenge = 8,
        Arena = 9,
        Cave = 10,
        Prologue = 11,
        GuildWar = 12,
        Hell = 13,
    }

    public enum StatType
    {
        /// <summary>
        /// none is 0 and is the default.
        /// </summary>
        none,
        p_atk,
        m_atk,
        hp,
        p_def,
        m_def,
        crit_rate,
        crit_resist_rate,
        hit_rate,
        dodge_rate,
        p_atk_rate,
        m_atk_rate,
        pm_atk_rate,
        p_def_rate,
        m_def_rate,
        pm_def_rate,
        p_dmg_reduction_rate,
        m_dmg_reduction_rate,
        all_dmg_reduction_rate,
        heal_rate,
        healed_rate,
        crit_dmg_rate,
        crit_dmg_reduction_rate,
        shield_rate,
        penetration,
        cd_reduction_rate,
        hp_rate,
        energy_regen_rate,
        reflect_dmg_reduction_rate,
        all_dmg_rate,
        pm_atk,
        pm_def,
        max_hp_regen_rate,
        p_dmg_rate,
        m_dmg_rate,
        penetration_rate,
        /// <summary>
        /// count is 36, the number of members before it, so an array sized by count has one slot
        /// for each stat from none to penetration_rate.
        /// </summary>
        count,
    }

    public enum TargetFaction
    {
        /// <summary>
        /// Values are explicit from 1 to 4; 0 matches no faction.
        /// </summary>
        Enemy = 1,
        Friendly = 2,
        Self = 3,
        Both = 4,
    }

    public enum TargetType
    {
        Self,
        Near,
        Far,
        Random,
        Value,
        Last,
        Attribute,
        Melee,
        MidRange,
        Range,
        Current,
        Status,
        All,
        HP,
    }

    public enum TreasureBoxType
    {
        Star = 1,
        Area = 2,
    }

    public enum UI_ACTIVE_TYPE
    {
        /// <summary>
        /// The explicit values are sparse, so a number between them, such as 5, casts to an unnamed
        /// UI_ACTIVE_TYPE.
        /// </summary>
        LobbyPractice = 4,
        Medal = 10,
        Seal = 11,
        Practice = 19,
        Soul = 20,
        Relationship = 21,
        Soul_Weapon = 22,
        Explore = 24,
        Cave = 25,
        Gold_Challenge = 26,
        Exp_Challenge = 27,
        Frag_Challenge = 28,
        Arena = 29,
        Myth_Monster = 37,
        Endless_Abyss = 38,
    }
}
