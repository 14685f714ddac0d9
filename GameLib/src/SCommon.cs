/// <summary>
/// Shared game constants and helpers: enums for camps, equipment slots, attributes, careers,
/// currencies and exchange rules, numeric masks for reading item ids, and static checks run before
/// spending. The id helpers read fixed decimal digits of an item id, with id / ITEM_MASK giving the
/// category (11 equipment, 12 stone). MoneyCostEnough and CowCostEnough read the player's economy
/// from the MRole singleton, show a tip or message box on a shortfall, and return whether the cost
/// can be paid. A box raised by MoneyCostEnough routes its answer to OnSurePress, which opens a
/// screen for getting more of that currency.
/// </summary>
public class SCommon
{
    public enum CAMP
    {
        NEUTRAL = 0,                            // 中立
        ATTACK_SIDE = 1,                // 攻击方
        DEFEND_SIDE = 2,                // 防御方
    }
	public enum Equipment{
		weapons 	= 1,
		ring 		= 2,
		necklace 	= 3,
		helmet 	 	= 4,
		dress 		= 5,
		shoes	 	= 6,
	};

    public enum RoleDetailFrom
    {
        scene = 0,
        interaction,
        RDF_Rank,
    }

    public enum STAGE_REWARD
    {
        stone = 1,
        partner = 2,
        suit = 3,
        star = 4,

        /// <summary>
        /// SIZE follows star, so it equals 5, one past the last reward kind.
        /// </summary>
        SIZE
    }

    public enum Attr
    {
        hp = 1,
        mp = 2,
        patk = 3,
        pdef = 4,
        matk = 5,
        mdef = 6,
        crit = 7,
        parry	= 8,
        weakdef = 9,
        weakatk = 10,

        natureatk = 11,
        naturedef = 12,
        holyatk = 13,
        holydef = 14,
        darkatk = 15,
        darkdef = 16,

        /// <summary>
        /// end takes the value 17, one past darkdef; AttrEx.end below does the same.
        /// </summary>
        end,
    }

    public enum AttrEx
    {
        hpmax = 1,
        mpmax = 2,
        patk = 3,
        pdef = 4,
        matk = 5,
        mdef = 6,
        crit = 7,
        parry = 8,
        weakdef = 9,    // 元素弱属性防御
        weakatk = 10,   // 元素弱属性的伤害

        natureatk = 11,
        naturedef = 12,
        holyatk = 13,
        holydef = 14,
        darkatk = 15,
        darkdef = 16,

        end,
    }

    public enum Career
    {
        /// <summary>
        /// The values skip 3, so a Career cannot index an array directly; CalcCombat maps each one
        /// to a row from 0 to 3 instead.
        /// </summary>
        paladin = 1,
        magicsword = 2,
        warrior = 4,
        partner = 5,
    }

    public static int EQUIP_MASK = 100000000;
    public static int PRODUCT_MASK = 1500000000;
    public static int FORGE_MASK = 1600000000;
    public static int REFINE_MASK = 1700000000;
    public static int ADVANCE_MASK = 1800000000;

    /// <summary>
    /// Item ids carry their category above the eighth digit: id / ITEM_MASK gives 11 for equipment
    /// and 12 for stone, e.g. 1123456789 / 100000000 = 11.
    /// </summary>
    public static int ITEM_MASK = 100000000;
    public static int EQUIPMENT = 11;
    public static int STONE = 12;

	/// <summary>
	/// Rows are chosen by CalcCombat (0 paladin, 1 magicsword, 2 warrior, 3 partner) and columns
	/// follow attribute position, CombatFactorNum per row; the four rows hold the same weights.
	/// </summary>
	private static float[,] CombatFactor = new float[,]{
	/*paladin*/		{0.2f,0,1,1,1,1,1.5f,1.5f,1.5f,1.5f},
	/*magicsword*/	{0.2f,0,1,1,1,1,1.5f,1.5f,1.5f,1.5f},
	/*warrior*/		{0.2f,0,1,1,1,1,1.5f,1.5f,1.5f,1.5f},			
	/*partner*/		{0.2f,0,1,1,1,1,1.5f,1.5f,1.5f,1.5f},			
	};
	/// <summary>
	/// Besides currencies, vip and level are used by MoneyCostEnough to compare num against the VIP
	/// level and the role level.
	/// </summary>
	public enum Money
	{
		gold    = 0,
		coupon  = 1,
		diamond = 2,
        starsoul = 3,       // 星魂值
        credit = 4,         // 竞技积分
        vip = 5,            // vip等级
        level = 6,          // 玩家等级
        soulsp = 7,			// 小玩家每日完成的星镜契约数 
	};
    /// <summary>
    /// ServerMoney numbers differ from Money (coupon is 1 in Money but 3 here), so values must go
    /// through MoneyTypeToServerMoneyType rather than a cast; token, common and mind take 6, 7 and
    /// 8.
    /// </summary>
    public enum ServerMoney
    {
        invalid = 100,
        gold = 1,
        diamond = 2,
        coupon = 3,
        starsoul = 4,       // 星魂值
        credit = 5,         // 竞技积分
        token,				// 天空代币
		common,				// 天空之光
        mind ,
    };
    /// <summary>
    /// Only the five currencies with a server counterpart are mapped; vip, level, soulsp and any
    /// other value yield invalid (100).
    /// </summary>
    public static ServerMoney MoneyTypeToServerMoneyType(SCommon.Money m)
    {
        switch (m)
        {
            case SCommon.Money.gold: return SCommon.ServerMoney.gold;
            case SCommon.Money.coupon: return SCommon.ServerMoney.coupon;
            case SCommon.Money.diamond: return SCommon.ServerMoney.diamond;
            case SCommon.Money.starsoul: return SCommon.ServerMoney.starsoul;
            case SCommon.Money.credit: return SCommon.ServerMoney.credit;
            default: return SCommon.ServerMoney.invalid;
        }
    }

    public enum CowType
    {
        cowwool = 9, 
        goldcowwool = 10,
    }

    public enum NotifyUpdateType
    {
        model = 1,
        partner = 2,
        vipbadge = 3,
        honor = 4,
        guild_name = 5,
    }

    public static bool ACC_TRIGGER = false;
    public static int OPEN_SCENE_ID = 1501;      // 由创建角色的选择界面进入游戏的第一个场景

    public enum Relative
    {
        unknown = 0,
        friend = 1,             // 好友
        blacklist = 2,          // 黑名单
    }

    public enum CombatFrom
    {
        role = 1,
        partner = 2,
    }

    /// <summary>
    /// Column count of CombatFactor and the number of attrs entries CalcCombat reads.
    /// </summary>
    public const int CombatFactorNum = 10;

    /// <summary>
    /// Weighted sum of the first ten attrs with the career's CombatFactor row, truncated by the int
    /// cast; attrs must hold at least ten values, and an unlisted career keeps row 0. Example: all
    /// ten attributes at 10 give 10 × (0.2 + 0 + 1×4 + 1.5×4) = 102.
    /// </summary>
    public static int CalcCombat(SCommon.Career career, float[] attrs)
    {
        int c = 0;
        switch (career)
        {
            case Career.paladin: c = 0; break;
            case Career.magicsword: c = 1; break;
            case Career.warrior: c = 2; break;
            case Career.partner: c = 3; break;
        }
        float sum = 0;
        for (int i = 0; i < CombatFactorNum; i++)
        {
            sum += attrs[i] * CombatFactor[c, i];
        }
        return (int)sum;
    }

    /// <summary>
    /// Compares owned wool of the given kind with num; on a shortfall it shows a UIErrorTips
    /// message from the string table and returns false. A type other than the two listed returns
    /// false with no message.
    /// </summary>
    public static bool CowCostEnough(SCommon.CowType type, int num)
    {
        EEconomy eco = LSingleton<MRole>.Instance.eEconomy;
        switch (type)
        {
            case SCommon.CowType.cowwool: if ((long)eco.cowwool < num) { LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("cowwool_num_error"), true, 1.5f); return false; } else return true;
            case SCommon.CowType.goldcowwool: if ((long)eco.goldcowwool < num) { LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("goldcowwool_num_error"), true, 1.5f); return false; } else return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when the held amount, VIP level or role level reaches num. For starsoul and
    /// credit, a closed linked function shows a tip instead of the purchase box; a level shortfall
    /// only shows a tip. Other shortfalls break out to the shared message box with three texts.
    /// </summary>
    public static bool MoneyCostEnough(SCommon.Money type, int num)
    {
        EEconomy eco = LSingleton<MRole>.Instance.eEconomy;
        string s1 = "";
        string s2 = "";
        string s3 = "";
        switch (type)
        {
            case SCommon.Money.gold:
                if ((long)eco.gold < num) { s1 = LSingleton<MCsv>.Instance.Str("cost_judge_goldA"); s2 = LSingleton<MCsv>.Instance.Str("cost_judge_gold"); s3 = LSingleton<MCsv>.Instance.Str("cost_judge_goldB"); break; }
                else return true;
            case SCommon.Money.coupon:
                if ((long)eco.coupon < num) break;
                else return true;
            case SCommon.Money.diamond:
                if ((long)eco.diamond < num) { s1 = LSingleton<MCsv>.Instance.Str("cost_judge_diamondA"); s2 = LSingleton<MCsv>.Instance.Str("cost_judge_diamond"); s3 = LSingleton<MCsv>.Instance.Str("cost_judge_diamondB"); break; }
                else return true;
            case SCommon.Money.starsoul:
                if ((long)eco.starsoul < num)
                {
                    if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.StarsoulTask))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("cost_judge_starsoulC"), true, 1.5f);
                        return false;
                    }
                    s1 = LSingleton<MCsv>.Instance.Str("cost_judge_starsoulA"); s2 = LSingleton<MCsv>.Instance.Str("cost_judge_starsoul"); s3 = LSingleton<MCsv>.Instance.Str("cost_judge_starsoulB"); break;
                }
                else return true;
            case SCommon.Money.credit:
                if ((long)eco.credit < num)
                {
                    if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Qualifying))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("cost_judge_creditC"), true, 1.5f);
                        return false;
                    }
                    s1 = LSingleton<MCsv>.Instance.Str("cost_judge_creditA"); s2 = LSingleton<MCsv>.Instance.Str("cost_judge_credit"); s3 = LSingleton<MCsv>.Instance.Str("cost_judge_creditB"); break;
                }
                else return true;
            case SCommon.Money.vip:
                // This case compares the VIP level rather than a balance and leaves the first text
                // empty.
                if ((long)LSingleton<MVip>.Instance.mLv < num) { s1 = ""; s2 = LSingleton<MCsv>.Instance.Str("cost_hudge_vip", num.ToString()); s3 = LSingleton<MCsv>.Instance.Str("cost_hudge_vipB"); break; }
                else return true;
            case SCommon.Money.level:
                if ((long)LSingleton<MRole>.Instance.eRole.level < num)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("hunter_lv_error", num.ToString()), true, 1.5f);
                    return false;
                }
                else return true;
        }
        // Reached only after a shortfall break. A coupon shortfall, which has no texts, and soulsp,
        // which has no case, open a box with empty texts.
        UIMessageBox.Instance.CreateMessageBox(s2, OnSurePress, type, s1, s3, 0);
        return false;
    }

    /// <summary>
    /// Icon id for the four currencies that have one; any other type gives 0.
    /// </summary>
    public static int MoneyIcon(SCommon.Money type)
    {
        switch (type)
        {
            case Money.gold: return 3022;
            case Money.diamond: return 3023;
            case Money.credit: return 16003;
            case Money.starsoul: return 15004;
        }
        return 0;
    }

    /// <summary>
    /// Callback of the box opened by MoneyCostEnough, where arg is the Money type passed there.
    /// Only when isPress is false does it open a source for that currency; coupon, level and soulsp
    /// have no case and do nothing.
    /// </summary>
    private static void OnSurePress(object obj, object arg, object isPress)
    {
        if ((bool)isPress == false)
        {
            switch ((SCommon.Money)arg)
            {
                case SCommon.Money.gold: UIBuyGold.Instance.Open(null, null); break;
                case SCommon.Money.diamond:
					// A player with a zero VIP total and VIP level 0 on an official build is sent
					// to the recharge-back activity panel with choice 8; everyone else gets the
					// regular recharge request.
					if(LSingleton<MVip>.Instance.mTotal==0&&LSingleton<MVip>.Instance.mLv==0&& SConfig.IsOfficial) {
						UIActivity.Instance.ChooseId = 8;
						LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.RechargeBack);
					}else {
						LSingleton<CShop>.Instance.ReqGetRecharge(null, null);
					}
					break;
                case SCommon.Money.starsoul: UIDaily.Instance.Show(); break;
                case SCommon.Money.credit: UIQualifying.Instance.CreateUI(); break;
                case SCommon.Money.vip: LSingleton<CVip>.Instance.VipInfo(false); break;
            }
        }
    }
    /// <summary>
    /// Clamps starLevel to 0..5 before indexing the six-entry table, so -3 gives the first entry
    /// and 9 the last.
    /// </summary>
    public static int StarSoulColor(int starLevel)
    {
        int[] array = new int[] { 11102315,11101015, 11101115,11101215,11101315,11101715 };
        if (starLevel < 0) starLevel = 0;
        if (starLevel >= array.Length) starLevel = array.Length - 1;
        return array[starLevel];
    }

    /// <summary>
    /// Returns the millions digit: for 1123456789, removing multiples of 10^7 leaves 3456789, and /
    /// 1000000 gives 3.
    /// </summary>
    public static int GetItemPart(int id)
    {
        int result = (id - id / 10000000 * 10000000) / 1000000;
        return result;
    }

    /// <summary>
    /// Returns the hundred-thousands digit: 1123456789 leaves 456789, giving 4.
    /// </summary>
    public static int GetItemCareer(int id)
    {
        int result = (id - id / 1000000 * 1000000) / 100000;
        return result;
    }

    /// <summary>
    /// Returns 1 for an attack part, 0 for other parts, and -1 for anything that is neither
    /// equipment nor stone. Equipment uses the millions digit (CombatFactorNum serves as 10 here):
    /// 1123456789 gives 23, then 3, so 1. Stone needs a ten-millions digit of 1: 1215000005 gives
    /// 1.
    /// </summary>
    public static int IsAttackPart(int id)
    {
        int type = id / SCommon.ITEM_MASK;
        if (type == SCommon.EQUIPMENT)
        {

            int part = (id - SCommon.EQUIPMENT * SCommon.ITEM_MASK) / 1000000;
            part -= part / CombatFactorNum * CombatFactorNum;
            if (part >= 1 && part <= 3) return 1; else return 0;
        }
        else if (type == SCommon.STONE)
        {
            int part = (id - type * SCommon.ITEM_MASK) / 10000000;
            if (part == 1) return 1; else return 0;
        }
        else
            return -1;
    }

    /// <summary>
    /// True when the top three digits are 112, that is equipment (11) whose ten-millions digit is
    /// 2, e.g. 1125000000.
    /// </summary>
    public static bool IsPartnerEquipment(int id)
    {
        return (id / 10000000 * 10000000) == 1120000000;
    }
    public static bool IsStone(int id)
    {
        int type = id / SCommon.ITEM_MASK;

        return type == SCommon.STONE;
    }

    /// <summary>
    /// Last decimal digit of id, again with CombatFactorNum as 10: 1215000007 gives 7.
    /// </summary>
    public static int GetStoneLv(int id)
    {
        int lv = id - id / CombatFactorNum * CombatFactorNum;
        return lv;
    }

	/// <summary>
	/// Formats seconds as HH:MM:SS with each field padded to two digits; hours do not wrap, so 3725
	/// gives "01:02:05" and 360000 gives "100:00:00".
	/// </summary>
	public static string FormatTime(long time){
        uint sec1 = (uint)(time)/3600;
        uint sec2 = (uint)(time % 3600) / 60;
        uint sec3 = (uint)time % 60;
        string e = (sec1 < 10 ? "0" + sec1.ToString() : sec1.ToString()) + ":" +
                            (sec2 < 10 ? "0" + sec2.ToString() : sec2.ToString()) + ":" +
                            (sec3 < 10 ? "0" + sec3.ToString() : sec3.ToString());

        return e;
	}

    public static bool IsEquipment(int id)
    {
        int type = id / SCommon.ITEM_MASK;
        return type == SCommon.EQUIPMENT;
    }

    public enum ExchangeCost
    {
        SoulScore = 1,              // 星魂值
        QualifyingCredit = 2,       // 竞技积分
    }

    public enum ExchangeCondition
    {
        unknow = 0,
        ReelLevel = 1,              // 玩家级别
        QualifyingCredit = 2,       // 竞技积分
        RoleLevel = 3,              // 等级条件
    }

    public enum ExchangeRule
    {
        day = 1,
        week = 2,
        unlimited = 3,
    }

    // 上报战报来源
    public enum ReportFrom
    {
        Hunt = 1,                         // 狩猎排行榜
        Qualifying = 2,                         // 竞技场
    }

    /// <summary>
    /// Takes CareerType, a separate enum from Career, and returns its name from the string table;
    /// other values yield "".
    /// </summary>
    public static string CareerToString(CareerType t)
    {
        string str = "";
        switch (t)
        {
            case CareerType.Knight: str = LSingleton<MCsv>.Instance.Str("paladin"); break;
            case CareerType.Runner: str = LSingleton<MCsv>.Instance.Str("magicsword"); break;
            case CareerType.Warrior: str = LSingleton<MCsv>.Instance.Str("warrior"); break;
        }
        return str;
    }

	public static int[] EQUIPMENT_BOTTOM = new int[]{6031,6007,6006,6008,6009,6010};

}
