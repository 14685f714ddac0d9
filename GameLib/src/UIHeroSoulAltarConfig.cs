/*
 * Loads altar settings from the CSV table and computes altar values for the UI. The constructor
 * builds three exp altar configs from table rows 1 to 3 and the raid altar config from row 4.
 * Static helpers reach these through the LSingleton instance. They cover cooldown checks, stored,
 * lost and per-raid exp, icon and effect ids, and raid record text. Exp altars are looked up
 * either by 1-based altar id or by 0-based index; index RaidAltarIndex (3) selects the raid altar.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

using SoulProtocol;

public class UIHeroSoulAltarConfig : LSingleton<UIHeroSoulAltarConfig> {
	public bool IsTableOK = false;

    public const int ExpAltarCount = 3;
	public const int RaidAltarCount = 1;
	public const int RaidAltarIndex = 3;
    public const int AltarCount = ExpAltarCount + RaidAltarCount;
	public const int MaxConcern = 50;
	public const int MaxRaidRecord = 10;
	/// <summary>
	/// 86400 seconds, one day.
	/// </summary>
	public const int FirstAltarProtectionTime = 1 * 24 * 3600;

    /// <summary>
    /// Three entries, one per exp altar.
    /// </summary>
    public static readonly int[] PageMaxCount = new int[]{8, 8, 8};

	public const int RankCountPerPage = 8;
	public const int RaidTimeToleranceSecond = 5;

	/// <summary>
	/// Filled by the constructor from table rows 1 to 3. A row that fails to load leaves a null
	/// entry.
	/// </summary>
	private AltarConfig[] expAltar_ = new AltarConfig[ExpAltarCount];
	private AltarConfig raidAltar_ = null;
	public class AltarConfig {
        public int          ActivateLevel;
        public int          ActivateGoldCost;
		public int          ActivateDiamondCost;
		public int          AltarGradeWhenActivateInDiamond;
        public int          MaxGrade;
        public float       CDHour;
        public float        RaidPercent;
        public int          RaidMaxCount;
		
        public Dictionary<int, int>    UpgradeLevelRequirement;  
		public Dictionary<int, int>    UpgradeGold;
        public Dictionary<int, int>    ExpPerHourOrExpMax;
        public Dictionary<int, int>    IconIDPerGrade;

        /// <summary>
        /// Whole seconds, rounded. CDHour 8 gives 28800, and CDHour 0.5 gives 1800.
        /// </summary>
        public long CDSecond {
            get {
                return (int)Math.Round(CDHour * 3600.0f);
            }
        }

		public string ToJson() {
			JsonData j = new JsonData();

			j["ActivateLevel"]              = ActivateLevel;
			j["ActivateGoldCost"]           = ActivateGoldCost;
			j["ActivateDiamondCost"]        = ActivateDiamondCost;
			j["AltarGradeWhenActivateInDiamond"]    = AltarGradeWhenActivateInDiamond;
			j["MaxGrade"]                   = MaxGrade;
			j["CDHour"]                     = (double)(CDHour);
			j["RaidPercent"]                = (double)(RaidPercent);
			j["RaidMaxCount"]               = RaidMaxCount;
			j["UpgradeLevelRequirement"]    = LUtil.JsonHelpers.ToJson(UpgradeLevelRequirement);
			j["UpgradeGold"]                = LUtil.JsonHelpers.ToJson(UpgradeGold);
			j["ExpPerHourOrExpMax"]         = LUtil.JsonHelpers.ToJson(ExpPerHourOrExpMax);
			j["IconIDPerGrade"]             = LUtil.JsonHelpers.ToJson(IconIDPerGrade);
			
            return JsonMapper.ToJson(j);
		}

        /// <summary>
        /// Exp taken by one raid at the given grade: floor(CDHour * rate * RaidPercent). For
        /// example, 8 * 100 * 0.1 = 80. Grade 0 gives 0. A grade missing from the table is logged
        /// and also gives 0.
        /// </summary>
        public int GetRaidExpGain(int currentGrade) {
            try { 
                if (currentGrade == 0) {
                    return 0;
                } else {
                    return (int)(Math.Floor(CDHour * ExpPerHourOrExpMax[currentGrade] * RaidPercent));
                }
            } catch (Exception e) {
                LUtil.LogError(e.ToString());
            }
            return 0;

        }
		/// <summary>
		/// Returns false when the start time lies in the future. It returns true only when elapsed
		/// seconds strictly exceed CDSecond.
		/// </summary>
		public bool IsCDReach(HeroSoulAltarState altarState) {
			if (altarState.cd_start_time > LUtil.GetTime()) return false;
			return LUtil.GetTime() - altarState.cd_start_time > CDSecond;
		}
		/// <summary>
		/// Text is time left as HH:MM:SS inside colour markup. Grade 0 and a finished cooldown both
		/// show 00:00:00. For example, CDSecond 28800 with 3600 s elapsed leaves 25200 s, shown as
		/// 07:00:00.
		/// </summary>
		public string GetCDString(string prefix, HeroSoulAltarState altarState) {
			if (altarState.grade == 0) return string.Format("{0}[10102315]{1:D2}:{2:D2}:{3:D2}[-]", prefix, 0, 0, 0);

			float endSeconds = 0.0f;
			if (!IsCDReach(altarState)) {
				if (altarState.cd_start_time > LUtil.GetTime()) {
					// 服务器时间大于客户端，特殊情况，显示满CD
					endSeconds = (float)CDSecond;
				} else {
					endSeconds = (float)CDSecond - (float)(LUtil.GetTime() - (long)altarState.cd_start_time);
					endSeconds = (float)Math.Floor(Math.Max(0, endSeconds));
				}
            }

			TimeSpan span = new TimeSpan(0, 0, 0, (int)Math.Floor(endSeconds));

			return string.Format("{0}[10102315]{1:D2}:{2:D2}:{3:D2}[-]", prefix, span.Hours, span.Minutes, span.Seconds);
		}
	}

	public static AltarConfig RaidAltar { 
		get { return LSingleton<UIHeroSoulAltarConfig>.Instance.raidAltar_; }
	}
	/// <summary>
	/// Ids are 1-based, so id 1 maps to expAltar_[0].
	/// </summary>
	public static AltarConfig GetExpAltarByID(int id) {
		return LSingleton<UIHeroSoulAltarConfig>.Instance.expAltar_[id-1];
	}
	/// <summary>
	/// Indexes are 0-based. Index 3 returns the raid altar, and 0 to 2 return exp altars.
	/// </summary>
	public static AltarConfig GetExpAltarByIndex(int index) {
		if (index == RaidAltarIndex) return LSingleton<UIHeroSoulAltarConfig>.Instance.raidAltar_;
		return LSingleton<UIHeroSoulAltarConfig>.Instance.expAltar_[index];
	}
	public static bool IsCDReach(HeroSoulAltarState altarState) {
		if (altarState.isRaidAltar) return LSingleton<UIHeroSoulAltarConfig>.Instance.raidAltar_.IsCDReach(altarState);
		return GetExpAltarByID((int)altarState.altarID).IsCDReach(altarState);
	}
	public static int CalculateExpStored(HeroSoulAltarState altarState) {
		return LSingleton<UIHeroSoulAltarConfig>.Instance.calculateExpStored(altarState);
	}
    /// <summary>
    /// Grade 0 uses the grade-1 icon and sets enable to false, so an inactive altar can be shown
    /// greyed out.
    /// </summary>
    public static int GetAltarMainPictureID(HeroSoulAltarState altarState, out bool enable) {

        int PictureID = 5051;
        int grade = (int)altarState.grade;
        enable = true;
        if (grade == 0) {
            grade = 1;
            enable = false;
        }

        if (altarState.isRaidAltar) {
            LUtil.Verify(RaidAltar.IconIDPerGrade.TryGetValue(grade, out PictureID), string.Empty);
        } else {
            LUtil.Verify(UIHeroSoulAltarConfig.GetExpAltarByID((int)altarState.altarID).IconIDPerGrade.TryGetValue(grade, out PictureID), string.Empty);
        }
        return PictureID;
    }
    /// <summary>
    /// Returns an empty string for an undefined record type. Each type's template takes number and
    /// someone_nick in its own order, and the failure templates take only the nick.
    /// </summary>
    public static string FormatRecord(HeroSoulRaidRecord heroSoulRaidRecord) {
        if (!Enum.IsDefined(typeof(HeroSoulRaidRecord.Type), heroSoulRaidRecord.type)) return string.Empty;

        switch ((HeroSoulRaidRecord.Type)heroSoulRaidRecord.type) {
            case HeroSoulRaidRecord.Type.Absorb:
                return string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_record_absorb"), heroSoulRaidRecord.number, heroSoulRaidRecord.someone_nick);
            case HeroSoulRaidRecord.Type.RaidedSuccess:
                return string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_record_raided_success"), heroSoulRaidRecord.someone_nick, heroSoulRaidRecord.number);
            case HeroSoulRaidRecord.Type.RaidedFaild:
                return string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_record_raided_failed"), heroSoulRaidRecord.someone_nick);
            case HeroSoulRaidRecord.Type.Raid:
                return string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_record_raid_success"), heroSoulRaidRecord.someone_nick, heroSoulRaidRecord.number);
            case HeroSoulRaidRecord.Type.RaidFailed:
                return string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_record_raid_failed"), heroSoulRaidRecord.someone_nick);
            default:
                return string.Empty;
        }
    }
    public enum RankType {
		World,
		Recommand,
		Concern,
	}

    /// <summary>
    /// The raid altar reports raid_count as its value. A full exp altar stores CDHour * rate * (1 -
    /// raid_count * RaidPercent), so 8 * 100 * (1 - 2 * 0.1) = 640. Before the cooldown ends,
    /// elapsed hours are clamped to [0, CDHour] and multiplied by the rate, so 2.5 h at 100 gives
    /// 250.
    /// </summary>
    private int calculateExpStored(HeroSoulAltarState altarState) {
        float exp;
        if (altarState.isRaidAltar) {
            exp = altarState.raid_count;
            return (int)Math.Floor(exp );
        } else {
            AltarConfig config = GetExpAltarByID((int)altarState.altarID);
            if (config.IsCDReach(altarState)) {
                // CD已经满了
                exp = config.CDHour * config.ExpPerHourOrExpMax[altarState.grade] * (1 - altarState.raid_count * config.RaidPercent);
                return (int)Math.Floor(exp);
            } else {
                // CD不足，计算当前经验值
                float durationHour = (LUtil.GetTime() - altarState.cd_start_time) / 3600.0f;
                durationHour = Math.Max(0, durationHour);
                durationHour = Math.Min(durationHour, config.CDHour);
                exp = durationHour * config.ExpPerHourOrExpMax[altarState.grade];
                return (int)Math.Floor(exp);
            }
        }
    }
    public static int CalculateExpLost(HeroSoulAltarState altarState) {
        return LSingleton<UIHeroSoulAltarConfig>.Instance.calculateExpLost(altarState, (int)altarState.raid_count);
    }
    /// <summary>
    /// Lost exp counts only once the cooldown is full: CDHour * rate * raidCount * RaidPercent, so
    /// 8 * 100 * 2 * 0.1 = 160. It is 0 for the raid altar or while still cooling down.
    /// </summary>
    private int calculateExpLost(HeroSoulAltarState altarState, int raidCount) {
        if (altarState.isRaidAltar) {
            return 0;
        } else {
            AltarConfig config = GetExpAltarByID((int)altarState.altarID);
            if (config.IsCDReach(altarState)) {
                // CD已经满了
                float exp = config.CDHour * config.ExpPerHourOrExpMax[altarState.grade] * (raidCount * config.RaidPercent);
                return (int)Math.Floor(exp);
            } else {
                return 0;
            }
        }
    }
    /// <summary>
    /// The same formula with raidCount 1, so the example above gives 80 per raid.
    /// </summary>
    public static int CalculateExpRaidOnce(HeroSoulAltarState altarState) {
        return LSingleton<UIHeroSoulAltarConfig>.Instance.calculateExpLost(altarState, 1);
    }
    
	/// <summary>
	/// Any exception while reading the row sets IsTableOK to false, logs the error and returns
	/// null.
	/// </summary>
	private AltarConfig tableToConfig(uint id) {
		try {
			AltarConfig config = new AltarConfig();
			ECsvHeroSoulAltar item = LSingleton<MCsv>.Instance.Get<ECsvHeroSoulAltar>(id);

			config.ActivateLevel						= (int)item.activateLevel;
            config.ActivateGoldCost                     = (int)item.activateGoldCost;
			config.ActivateDiamondCost					= (int)item.activateDiamondCost;
			config.AltarGradeWhenActivateInDiamond		= (int)item.altarGradeWhenActivateInDiamond;
			config.MaxGrade								= (int)item.maxGrade;
			config.CDHour								= (float)item.CDHour;
			config.RaidMaxCount							= (int)item.raidMaxCount;
			config.RaidPercent							= (float)item.raidPercent;
            
            config.UpgradeLevelRequirement              = LUtil.JsonHelpers.JsonDataToDictionary(item.upgradeLevelRequirement);
			// Upgrade tables need MaxGrade - 1 entries, one per step up. Per-grade tables need
			// MaxGrade entries.
			LUtil.Verify(config.UpgradeLevelRequirement.Count == config.MaxGrade - 1, string.Empty);
			config.UpgradeGold                          = LUtil.JsonHelpers.JsonDataToDictionary(item.upgradeGold);
			LUtil.Verify(config.UpgradeGold.Count == config.MaxGrade - 1, string.Empty);
			config.ExpPerHourOrExpMax                   = LUtil.JsonHelpers.JsonDataToDictionary(item.expPerHourOrExpMax);
			LUtil.Verify(config.ExpPerHourOrExpMax.Count == config.MaxGrade, string.Empty);
			config.IconIDPerGrade                       = LUtil.JsonHelpers.JsonDataToDictionary(item.iconIDPerGrade);
			LUtil.Verify(config.IconIDPerGrade.Count == config.MaxGrade, string.Empty);

            return config;
		} catch (Exception e) {
			IsTableOK = false;
			LUtil.LogError(e.ToString());
		}
        return null;
	}

		
	/// <summary>
	/// Four effect ids, indexed by gradeToFXIndex.
	/// </summary>
	public static readonly uint[] FxIDWhenAltarCD = new uint[4]{
		101,
		102,
		103,
		104,
	};
	public static readonly uint[] FxIDWhenAltarCDOver = new uint[4]{
		108,
		109,
		110,
		111,
	};

	public static uint GetCDFX(int grade) {
		return FxIDWhenAltarCD[gradeToFXIndex(grade)];
	}
	public static uint GetCDOverFX(int grade) {
		return FxIDWhenAltarCDOver[gradeToFXIndex(grade)];
	}
	/// <summary>
	/// Grades below 4 map to 0, 4 to 6 map to 1, 7 to 9 map to 2, grade 10 (MaxRaidRecord) maps to
	/// 3, and anything above maps to 0.
	/// </summary>
	private static int gradeToFXIndex(int grade) {
		if (grade < 4) return 0;
		if (grade < 7) return 1;
		if (grade < MaxRaidRecord) return 2;
		if (grade == MaxRaidRecord) return 3;
		return 0;
	}
	/// <summary>
	/// Rows 1 to 3 fill expAltar_ in order, and row 4 is the raid altar.
	/// </summary>
	public UIHeroSoulAltarConfig() {
		expAltar_[0] = tableToConfig(1);
		expAltar_[1] = tableToConfig(2);
		expAltar_[2] = tableToConfig(3);
		raidAltar_ = tableToConfig(4);

		if (expAltar_ != null && raidAltar_ != null) {
			IsTableOK = true;
		} else {
			LUtil.LogError("HeroSoulAltar Table Error");
		}
	}
}
