/*
 * Wraps a received altar rank record for display and for checking whether its altars can be
 * raided. The constructor copies the record's fields and counts its activated non-raid altars,
 * keeping the highest grade among them. GetAltarState, IsRaidEnable and GetFirstRaidEnableAltarID
 * all search exp_altars by altarID. The shared private isRaidEnable check compares the local role
 * id with this record's id. It reads altar settings from UIHeroSoulAltarConfig and the current
 * time from LUtil.GetTime.
 */
using System;
using System.Collections.Generic;

using SoulProtocol;

namespace SoulProtocol {
	public class HeroSoulAltarRankRecordEx {
		public int altarCount;
		public int altarMaxGrade;

		public int id;
		public int order;
		public string roleName;
		public string guild;
		public int partnerForce;
		/// <summary>
		/// Holds the same list object as the source record; the constructor assigns it rather than
		/// copying it.
		/// </summary>
		public List<HeroSoulAltarState> exp_altars;

		public HeroSoulAltarRankRecordEx(HeroSoulAltarRankRecord e) {
			id = e.id;
			order = e.order;
			roleName = e.roleName;
			guild = e.guild;
			partnerForce = e.partnerForce;
			exp_altars = e.exp_altars;

			altarCount = 0;
			altarMaxGrade = 0;
			// Raid altars and grade-0 altars are skipped. For example, grades {0, 2, 5} plus a
			// raid altar give altarCount 2 and altarMaxGrade 5.
			foreach (var es in e.exp_altars) {
				if (es.isRaidAltar) continue;
				if (es.grade == 0) continue;
				altarMaxGrade = Math.Max(altarMaxGrade, es.grade);
				++altarCount;
			}
		}

		/// <summary>
		/// When several entries share the id, the last match is returned. Returns null when no
		/// entry matches.
		/// </summary>
		public HeroSoulAltarState GetAltarState(int altarID) {
			HeroSoulAltarState altarState = null;
			foreach (var es in exp_altars) {
				if (es.altarID == altarID) altarState = es;
			}
			return altarState;
		}
		/// <summary>
		/// Returns false for an unknown altarID without writing unableReason.
		/// </summary>
		public bool IsRaidEnable(int altarID, ref string unableReason) {
			for (int i = 0; i < exp_altars.Count; ++i) {
				HeroSoulAltarState t = exp_altars[i];
				if (t.altarID == altarID) {
                    return isRaidEnable(t, ref unableReason);
				}
			}
			return false;
		}
		/// <summary>
		/// Returns 1 when no altar passes the check.
		/// </summary>
		public int GetFirstRaidEnableAltarID() {
			for (int i = 0; i < exp_altars.Count; ++i) {
				HeroSoulAltarState t = exp_altars[i];
				string unableReason = string.Empty;
				if (isRaidEnable(t, ref unableReason)) {
					return (int)t.altarID;
				}
			}
			return 1;
		}
		/// <summary>
		/// Checks run in a fixed order: not activated, own altar, first-altar protection, raid
		/// limit, then cooldown. The first failing check sets unableReason from its string key and
		/// returns false.
		/// </summary>
		private bool isRaidEnable(HeroSoulAltarState s, ref string unableReason) {

			LUtil.Verify(!s.isRaidAltar, string.Empty);

			UIHeroSoulAltarConfig.AltarConfig config = UIHeroSoulAltarConfig.GetExpAltarByID((int)s.altarID);
			if (s.grade <= 0) {
				// 未激活的祭坛
				unableReason = LSingleton<MCsv>.Instance.Str("herosoulraid_unactivated");
				return false;
			}
			if (LSingleton<MRole>.Instance.eRole.id == id) {
				// 是自己的祭坛
				unableReason = LSingleton<MCsv>.Instance.Str("herosoulraid_error_myself");
				return false;
			}
			// Protection applies only to altar 1 at grade 1, for FirstAltarProtectionTime (86400
			// s) after cd_start_time.
			if (s.grade == 1 && LUtil.GetTime() < (long)s.cd_start_time + UIHeroSoulAltarConfig.FirstAltarProtectionTime && s.altarID == 1) {
				// 保护期
				unableReason = LSingleton<MCsv>.Instance.Str("herosoulraid_error_first_raid_protected");
				return false;
			}
			if (s.raid_count >= config.RaidMaxCount) {
				// 占卜过量
				unableReason = LSingleton<MCsv>.Instance.Str("herosoulraid_error_max_raid_count");
				return false;
			}
			long cd = LUtil.GetTime() - s.cd_start_time;
			// The cooldown is padded by RaidTimeToleranceSecond. With CDHour 8, raids open once
			// 28800 + 5 = 28805 seconds have passed.
			if (cd < config.CDSecond + UIHeroSoulAltarConfig.RaidTimeToleranceSecond) {
				// CD中
				unableReason = LSingleton<MCsv>.Instance.Str("herosoulraid_error_cd");
				return false;
			}

			return true;
		}
	}
}
