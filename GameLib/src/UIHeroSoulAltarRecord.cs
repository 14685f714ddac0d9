/*
 * Shows the player's raid records as a four-column chart. CreateUI stores the parent on its first
 * call. Later calls re-show the parent, and every call asks CHeroSoulRaid for records.
 * UpdateRecords rebuilds the chart from the list it is given. Each row lists date, description,
 * then "view info" and "add concern" buttons, and the buttons are left out for absorb records.
 * Pressing a button opens the other role's details or sends an add-concern request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using ProtoBuf;

using CYDATO;

using SoulProtocol;

internal class UIHeroSoulAltarRecord {
    private const int maxLineCount_ = 8;

    public void CreateUI(GameObject parent) {
        try {
            if (parent_ != null) {
                parent_.SetActive(true);
                LSingleton<CHeroSoulRaid>.Instance.RequestRecords();
                return;
            }
            parent_ = parent;

            LSingleton<CHeroSoulRaid>.Instance.RequestRecords();
        } catch (Exception e) {
            LUtil.LogError(e.ToString());
        }
    }
    /// <summary>
    /// Each call destroys the previous chart root before making a new one, so repeated updates do
    /// not stack charts. The UIChart object itself is kept and reused.
    /// </summary>
    private void createChart(List<HeroSoulRaidRecord> r) {
        if (chartRoot_ != null) {
            UnityEngine.Object.Destroy(chartRoot_);
            chartRoot_ = null;
        }

        chartRoot_ = FUITool.AddEmptyObject(parent_, "chartRoot");


        UIChart.CreateParam p;
        p.LineDataInterface = new ChartData(r);
        p.RootObject = chartRoot_;
        p.ChartSize = new Vector2(1146, 556);
        p.ChartTopLeftPosition = new Vector2(-568, 242);
        p.HasTitle = false;
        p.HasLineAndBackground= false;
        p.HasTopThreeSprite = false;


        if (uiChart_ == null) uiChart_ = new UIChart();

        uiChart_.Create(p);
    }
    /// <summary>
    /// Drops the chart and its root but keeps parent_, so a later CreateUI only re-shows it.
    /// </summary>
    public void DestroyUI() {
        if (chartRoot_ != null) {
            UnityEngine.Object.Destroy(chartRoot_);
            chartRoot_ = null;
        }
        uiChart_ = null;
    }
    public void HideUI() {
        if (parent_ != null) parent_.SetActive(false);
    }
    public void UpdateRecords(List<HeroSoulRaidRecord> r) {
        createChart(r);
    }

    GameObject parent_ = null;
    GameObject chartRoot_ = null;

    UIChart uiChart_ = null;
    private class ChartData : UIChart.LineData {
        public ChartData(List<HeroSoulRaidRecord> r) {
            r_ = r;
        }
        public int GetColumnCount() {
            return 4;
        }
        public int GetMaxLineCount() {
            // Ten lines (MaxRaidRecord).
            return UIHeroSoulAltarConfig.MaxRaidRecord;
        }
        public int GetContentLineCount() {
            return r_.Count;
        }
        public string TitleContent(int column) {
            return string.Empty;
        }
        public int FontID(int row, int column) {
            // The description column uses its own font id, and the other columns share one.
            if (column == 1) return 10102015;
            return 10102315;
        }
        public string Content(int lineIndex, int column, out bool isButton) {
            isButton = false;
            switch (column) {
                case 0:
                    // Column 0 formats the record's server_time as year, month, day, hour and
                    // minute.
                    DateTime time = LUtil.UnixTime2DateTime(r_[lineIndex].server_time);
                    return string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_record_date"), time.Year, time.Month, time.Day, time.Hour, time.Minute);
                case 1:
                    return UIHeroSoulAltarConfig.FormatRecord(r_[lineIndex]);
                case 2:
                    if (r_[lineIndex].type != (int)HeroSoulRaidRecord.Type.Absorb) {
                        isButton = true;
                        return LSingleton<MCsv>.Instance.Str("chat_menu_checkinfo");
                    } else return string.Empty;
                case 3:
                    if (r_[lineIndex].type != (int)HeroSoulRaidRecord.Type.Absorb) {
                        isButton = true;
                        return LSingleton<MCsv>.Instance.Str("herosoulraid_record_add_concern");
                    } else return string.Empty;
                default:
                    return string.Empty;
            }
        }
        public object LineObject(int lineIndex) {
            return null;
        }
        public int GetColumnWidth(int column) {
            return columnWidth_[column];
        }
        public UIChart.OnClickLine GetOnLineClick() {
            return null;
        }
        public UIChart.OnButton GetOnButton() {
            return OnButton;
        }
        /// <summary>
        /// Column 2 opens the other role's details. Column 3 adds that role to the concern list.
        /// When the list already holds MaxConcern (50) entries, a hint window is shown first, and
        /// the request is sent from its callback.
        /// </summary>
        private void OnButton(int lineIndex, int columeIndex, object o) {
            if (columeIndex == 2) {
                LSingleton<CFriend>.Instance.RoleDetail((uint)r_[lineIndex].someone_id);
            } else if (columeIndex == 3) {
                if (LSingleton<CHeroSoulRaid>.Instance.GetAltarRank(UIHeroSoulAltarConfig.RankType.Concern).Count >= UIHeroSoulAltarConfig.MaxConcern) {
                    CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                        string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_add_concern_full_hint"), LoadString.sure),
                        (x, y, z) => { LSingleton<CHeroSoulRaid>.Instance.RequestAddConcern(r_[lineIndex].someone_id); });
                } else {
                    LSingleton<CHeroSoulRaid>.Instance.RequestAddConcern(r_[lineIndex].someone_id);
                }
            }
        }
        private List<HeroSoulRaidRecord> r_ = null;
        /// <summary>
        /// Total width is 1110, inside the 1146-pixel chart.
        /// </summary>
        private static int[] columnWidth_ = new int[] { 120, 750, 120, 120 };
    }
    private static CultureInfo cultureInfo_ = new CultureInfo("zh-CN");
}
