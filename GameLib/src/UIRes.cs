/*
 * Builds a row of player-resource widgets (gold, diamonds, energy and others) and keeps their
 * numbers in sync with the role's economy data. Each UIRes creates one child per requested type,
 * spaced 170 units apart. Each UISingleRes draws its icon and label and routes presses to the
 * matching screen or purchase dialog. Every constructed UIRes joins a static list, so the static
 * Refresh updates all live rows at once. Entries whose base object has been destroyed are pruned
 * only when a new UIRes is built.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using LitJson;


public class UIRes
{
    public enum EN_RES_TYPE
    {
        GS = 0,
        GOLD,
        DIA,
        CREDIT,
        EV,
        STARSOUL,
        COWWOOL,
        GOLDCOWWOOL,
        GW_EXCHANGE,
        SOUSP,
    }
    /// <summary>
    /// One resource slot: its type, value label, optional add button and, for gold only, the "w"
    /// sprite shown when the amount is abbreviated.
    /// </summary>
    public class UISingleRes
    {
        public EN_RES_TYPE t;

        public FUILabel lbVal ;
        public UIFontSprite fontW;
        public FUIButton btnAdd;
		/// <summary>
		/// Created on the first cow-wool press and reused by both wool types; each press overwrites
		/// its trackId before use.
		/// </summary>
		CTrackItem.TrackArg mTrackArg = null;

        /// <summary>
        /// Builds a child object named after the type, then a full-slot button, a right-aligned
        /// value label, a type-specific icon and usually an add button, then fills the label. Both
        /// buttons send the type to OnAddButnPress, so the slot reacts the same whichever one is
        /// pressed.
        /// </summary>
        public UISingleRes(GameObject obj, Vector2 pos, EN_RES_TYPE _t)
        {
            t=_t;
            GameObject subobj = FUITool.AddEmptyObject(obj, t.ToString());
            subobj.transform.localPosition = pos;

            FUIButton btn = new FUIButton(subobj, 1053, "");
            btn.AddEvent(FEventType.OnPress, OnAddButnPress, t);
            bool bCreateAdd = true;
            // Right pivot at x=47 keeps the number's right edge fixed as its digit count changes;
            // Refresh moves it to 24 for abbreviated gold.
            lbVal = new FUILabel(subobj, "0", 10101614, new FVector2(47f,0f), UIWidget.Pivot.Right);
            FUISprite icon;
            switch (t)
            {
                case EN_RES_TYPE.GS:
                    icon = FUISprite.Create(subobj, 1052, new FVector2(-47.9f,0f), UIWidget.Pivot.TopLeft);
                    icon.LocalScal = new Vector3(37.56f, 27f, 1f);
                    break;
                case EN_RES_TYPE.GOLD:
                    icon = FUISprite.Create(subobj, SCommon.MoneyIcon(SCommon.Money.gold), new FVector2(-52.6f, 0f), UIWidget.Pivot.TopLeft);
                    icon.LocalScal = new Vector3(35f, 35f, 1f);
                    // fontW exists only for GOLD, which is the only case in Refresh that reads it.
                    fontW = new UIFontSprite(subobj, "w", EFontSpriteStyle.Common);
                    fontW.transform.localPosition = new Vector3(37, 0, -17);
                    break;
                case EN_RES_TYPE.DIA:
                    icon = FUISprite.Create(subobj, SCommon.MoneyIcon(SCommon.Money.diamond), new FVector2(-52.6f,0f), UIWidget.Pivot.TopLeft);
                    icon.LocalScal = new Vector3(35f, 35f, 1f);
				break;
                case EN_RES_TYPE.CREDIT:
                    icon = FUISprite.Create(subobj, SCommon.MoneyIcon(SCommon.Money.credit), new FVector2(-47.9f,0f), UIWidget.Pivot.TopLeft);
				    icon.LocalScal = new Vector3(37f,40f,1f);
				break;
                case EN_RES_TYPE.EV:
			    FUISprite.Create(subobj, 3090, new FVector2(-55.5f, 0f), UIWidget.Pivot.TopLeft);
				break;
                case EN_RES_TYPE.STARSOUL:
                FUISprite.Create(subobj, SCommon.MoneyIcon(SCommon.Money.starsoul), new FVector2(-55.5f, 0f), UIWidget.Pivot.TopLeft);
				break;
                case EN_RES_TYPE.COWWOOL:
                icon = FUISprite.Create(subobj, 100601013, new FVector2(-47.9f, 0f), UIWidget.Pivot.TopLeft);
                icon.LocalScal = new Vector3(37.56f, 27f, 1f);
                break;
                case EN_RES_TYPE.GOLDCOWWOOL:
                icon = FUISprite.Create(subobj, 100601014, new FVector2(-47.9f, 0f), UIWidget.Pivot.TopLeft);
                icon.LocalScal = new Vector3(37.56f, 27f, 1f);
                break;
                case EN_RES_TYPE.SOUSP:
                icon = FUISprite.Create(subobj, 1708001, null, UIWidget.Pivot.TopLeft);
                icon.LocalScal = new Vector3(37.56f, 27f, 1f);
                icon.transform.localPosition = new Vector3(-47.9f, 0 , -19);
                break;
                case EN_RES_TYPE.GW_EXCHANGE:
                icon = FUISprite.Create(subobj, 3024, new FVector2(-47.9f, 0f), UIWidget.Pivot.TopLeft);
                icon.LocalScal = new Vector3(38f, 38f, 1f);
                // The guild exchange slot is display-only, so it gets no add button.
                bCreateAdd = false;
                break;
            }

            if (bCreateAdd==true)
            {
                btnAdd = new FUIButton(subobj, 1054);
                btnAdd.LocalPosition = new Vector3(68, 0);
                btnAdd.LocalScal = new Vector3(40, 40);
                btnAdd.AddEvent(FEventType.OnPress, OnAddButnPress, t);
            }
            // Fills the label at once so the slot doesn't show the placeholder "0" until the next
            // global refresh.
            Refresh();
        }

        /// <summary>
        /// Called on press and on release; arg is the type registered with AddEvent. Press-down
        /// only plays the button animation on the sender; release opens the action for that type.
        /// Types with no case (SOUSP, GW_EXCHANGE) do nothing on release.
        /// </summary>
        public void OnAddButnPress(object obj, object arg, object isPress)
        {
            EN_RES_TYPE type = (EN_RES_TYPE)arg;

			if ((bool)isPress)
			{
				FUIButton b = obj as FUIButton;
	           
                if (b != null)
                FUITool.UIAnimation(b.transform, 7u);
				
			}
			else
			{
				switch (type)
				{
					case EN_RES_TYPE.CREDIT:
						// Opens the qualifying screen only when that function is unlocked,
						// otherwise shows the "not open" text.
						if(LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Qualifying))
							UISingleton<UIQualifying>.Instance.CreateUI();
						else
							LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("FuncNotOpen"));
						break;
					case EN_RES_TYPE.DIA:
						LSingleton<CVip>.Instance.VipInfo();
						break;
					case EN_RES_TYPE.GOLD:
						UISingleton<UIBuyGold>.Instance.Open();
						break;
					case EN_RES_TYPE.GS:
						UISingleton<UIUpAblity>.Instance.CreateUI();
						break;
					case EN_RES_TYPE.EV:
						ShowEVBuyTips();
						break;
					case EN_RES_TYPE.STARSOUL:						
						// If the hero-soul screen is already open, a message box offers to go to
						// the star-soul task screen through OnClickStarSoul instead of reopening
						// it.
						if (UISingleton<UIHerosoulEx>.Instance.IsActive)
						{
							ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("res_starsoul_tip"), OnClickStarSoul, null, LSingleton<MCsv>.Instance.Str("helper_starsoul"), LSingleton<MCsv>.Instance.Str("helper_starsoul"));							
						}
						else
						{
							UISingleton<UIHerosoulEx>.Instance.Show(UIHerosoulEx.Page.REEL);
						}
						break;

                    case EN_RES_TYPE.COWWOOL:
                        if (mTrackArg == null)
                        {
                            mTrackArg = new CTrackItem.TrackArg(0u, UISingleton<UIRotateDress>.Instance);
                        }
                        mTrackArg.trackId = 1903300001u;
                        // isPress is always false here, since only the release branch reaches this
                        // call.
                        LSingleton<CTrackItem>.Instance.OnTrackIitemPress(obj, mTrackArg, isPress);
                        break;

                    case EN_RES_TYPE.GOLDCOWWOOL:
                        if (mTrackArg == null)
                        {
                            mTrackArg = new CTrackItem.TrackArg(0u, UISingleton<UIRotateDress>.Instance);
                        }
                        mTrackArg.trackId = 1903400001u;
                        LSingleton<CTrackItem>.Instance.OnTrackIitemPress(obj, mTrackArg, isPress);
                        break;
				}
			}
        }

		void OnClickStarSoul(object obj, object arg, object isPress)
		{
			UISingleton<UIStarSoulTask>.Instance.CreateUI();
		}

		/// <summary>
		/// Decides which energy dialog to show. With energy full it only shows EpText11. A VIP
		/// prompt wins if the VipTest function is open, this is the first purchase count and the
		/// real VIP level is 0. When the daily count is used up, the text depends on VIP level.
		/// Otherwise a purchase hint shows the diamond price.
		/// </summary>
		public static void ShowEVBuyTips()
		{
			if (LSingleton<MRole>.Instance.eEconomy.ep < LSingleton<MRole>.Instance.eEconomy.epMax)
			{
				// Example: epMax 100 and ep 40 give 60 / 0.6 = 100, so "100" is passed to every
				// text below.
				string hour = Mathf.CeilToInt((float)(LSingleton<MRole>.Instance.eEconomy.epMax - LSingleton<MRole>.Instance.eEconomy.ep) / 0.6f).ToString();

				if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.VipTest) && LSingleton<MRole>.Instance.eEconomy.epCount == 1u)
				{
					if (LSingleton<MVip>.Instance.mRealLv == 0u)
					{
						ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("EpText1", hour), OnShowVip, null, "", LSingleton<MCsv>.Instance.Str("EpText2"));
						return;
					}
				}
			
				// At the purchase limit: VIP 0 and levels below max point to the VIP screen with
				// different texts; max level gets EpText5 with a handler that does nothing.
				if (LSingleton<MRole>.Instance.eEconomy.epCount >= LSingleton<MRole>.Instance.eEconomy.epCountMax)
				{
					if (LSingleton<MVip>.Instance.mLv == 0u)
						ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("EpText1", hour), OnShowVip, null, "", LSingleton<MCsv>.Instance.Str("EpText2"));
					else if (LSingleton<MVip>.Instance.mLv < LSingleton<MVip>.Instance.mMaxLv)
						ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("EpText3", hour), OnShowVip, null, "", LSingleton<MCsv>.Instance.Str("EpText4"));
					else if (LSingleton<MVip>.Instance.mLv == LSingleton<MVip>.Instance.mMaxLv)
						ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("EpText5"), OnBuyLimited, null, "", "");
				}
				else
				{
					// Remaining purchases, e.g. epCountMax 5 and epCount 2 give 3; the clamp
					// guards the signed result.
					int count = (int)(LSingleton<MRole>.Instance.eEconomy.epCountMax - LSingleton<MRole>.Instance.eEconomy.epCount);
					if (count < 0)
					{
						count = 0;
					}

					int dia = 0;
					string tips = string.Empty;
					// When epTotal is 0, only EpText9 is shown and dia stays 0, so the later
					// affordability check runs against 0.
					if (LSingleton<MRole>.Instance.eEconomy.epTotal == 0u)
                    {
						tips = LSingleton<MCsv>.Instance.Str("EpText9", hour);
					}
					else
					{
						float price = (LSingleton<MRole>.Instance.eEconomy.epTotal == 0u) ? 0 : LSingleton<MCsv>.Instance.Cost(10001u);
						EDynamicActInfo info = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.EP_Buy);
						// A running EP_Buy activity can discount the price; its optional "content"
						// text is shown above the price, but only when a discount key is present.
						if (info != null && info.state == EDynamicActState.Progress && info.info != null)
						{
							JsonData data = JsonMapper.ToObject(info.info);
							if (data.Contains("discount"))
							{
								price = price * data["discount"].ToFloat();
								if (data.Contains("content"))
								{
									tips = data["content"] + "\n\n";
								}
							}
						}
					
						// Rounds down, e.g. cost 50 with discount 0.75 gives 37.5, shown and
						// charged as 37.
						dia = Mathf.FloorToInt(price);
						tips += LSingleton<MCsv>.Instance.Str("EpText8", new string[]{
						dia.ToString(),LSingleton<MCsv>.Instance.Cost(10002u).ToString(),count.ToString(),LSingleton<MRole>.Instance.eEconomy.epCountMax.ToString(), hour
					});
					}
					
					// dia is handed to the window and comes back as args in OnPrepareBuyEp.
					ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(tips, OnPrepareBuyEp,dia);
				}
			}
			else
			{
				LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("EpText11"));
			}
		
		}

		/// <summary>
		/// Returns without action when the window reports true. Otherwise it sends the energy
		/// purchase request only if the player has enough diamonds for the price passed from
		/// ShowEVBuyTips.
		/// </summary>
		static void OnPrepareBuyEp(object obj, object args, object backargs)
		{
			if (backargs.Cast<bool>()) return;

			if (SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)args))
			{
				LSingleton<CRole>.Instance.ReqBuyEp();
			}
		}

		/// <summary>
		/// Uses the same true-means-return convention as OnPrepareBuyEp, then opens the VIP screen.
		/// </summary>
		public static void OnShowVip(object obj, object args, object backargs)
		{
			if (backargs.Cast<bool>()) return;

			UISingleton<UIVip>.Instance.Show();
		}

		public static void OnBuyLimited(object obj, object args, object backargs)
		{
		}

        /// <summary>
        /// Copies the current value for this slot's type from the role, or the guild for exchange,
        /// into the label; EV is shown as "current/max".
        /// </summary>
        public void Refresh()
        {
            switch (t)
            {
                case EN_RES_TYPE.GS:
                    lbVal.text = LSingleton<MRole>.Instance.eActor.combat.ToString();
                    break;
                case EN_RES_TYPE.GOLD:
                    {
                        uint g = LSingleton<MRole>.Instance.eEconomy.gold;
                        // Large gold is shortened with integer division: 2,345,678 shows 234 (or
                        // 2345 for English). The label then moves left to x=24 to make room for
                        // the "w" sprite.
                        if (g > 1000000)
                        {
                            if (SConfig.IsEN())
                                lbVal.text = (g / 1000).ToString();
                            else
                                lbVal.text = (g / 10000).ToString();
                            lbVal.transform.localPosition = new Vector3(24, lbVal.transform.localPosition.y, lbVal.transform.localPosition.z);
                            fontW.Active = true;
                        }
                        else
                        {
                            lbVal.text = g.ToString();
                            // Restores the constructor's x=47 in case an earlier refresh had
                            // shortened the value.
                            lbVal.transform.localPosition = new Vector3(47, lbVal.transform.localPosition.y, lbVal.transform.localPosition.z);
                            fontW.Active = false;
                        }
                    }
                    break;
                case EN_RES_TYPE.DIA:
                    lbVal.text = LSingleton<MRole>.Instance.eEconomy.diamond.ToString();
                    break;
                case EN_RES_TYPE.CREDIT:
                    lbVal.text = LSingleton<MRole>.Instance.eEconomy.credit.ToString();
                    break;
                case EN_RES_TYPE.EV:
                    lbVal.text = LSingleton<MRole>.Instance.eEconomy.ep.ToString() + "/" + LSingleton<MRole>.Instance.eEconomy.epMax;
                    break;
                case EN_RES_TYPE.STARSOUL:
					lbVal.text = LSingleton<MRole>.Instance.eEconomy.starsoul.ToString();
					break;
                case EN_RES_TYPE.COWWOOL:
					lbVal.text = LSingleton<MRole>.Instance.eEconomy.cowwool.ToString();
					break;
                case EN_RES_TYPE.GOLDCOWWOOL:
					lbVal.text = LSingleton<MRole>.Instance.eEconomy.goldcowwool.ToString();
					break;
                case EN_RES_TYPE.SOUSP:
					lbVal.text = LSingleton<MRole>.Instance.eEconomy.soulsp.ToString();
					break;
                case EN_RES_TYPE.GW_EXCHANGE:
                {
                    EGuild guilddata = LSingleton<MGuild>.Instance.GetGuildData();
					lbVal.text = guilddata.exchange.ToString();
					break;
                }
            }
        }
    }

    private GameObject mBaseObj;
    private List<UISingleRes> mReses;
	/// <summary>
	/// All UIRes instances that have been constructed and not yet pruned; shared by the static
	/// Refresh and ClearDestoryObj.
	/// </summary>
	static List<UIRes> mThisList = new List<UIRes>();

	/// <summary>
	/// Removes instances whose base object is gone; i is stepped back after each removal so the
	/// element that shifted into that index is checked too.
	/// </summary>
	private static void ClearDestoryObj()
	{
		for (int i = 0; i < mThisList.Count; i++)
		{
			if (mThisList[i].CheckIsNeed2Destory())
			{
				mThisList.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Refreshes every registered row, then the battle-choose screen if it is open. Destroyed rows
	/// still in the list are skipped by DoRefresh's guard rather than removed here.
	/// </summary>
	public static void Refresh()
	{
		foreach (var a in mThisList)
			a.DoRefresh();

		if (UISingleton<UIBattleChoose>.Instance.IsActive)
		{
			UISingleton<UIBattleChoose>.Instance.Refresh();
		}
	}

    /// <summary>
    /// The null checks rely on Unity's equality overload, so a destroyed GameObject also counts as
    /// null here.
    /// </summary>
    public bool CheckIsNeed2Destory()
	{
		if (mBaseObj == null || mBaseObj.transform == null)
			return true;
		else
			return false;
	}

    /// <summary>
    /// Prunes dead rows first, then builds one slot per entry of types at x = index × 170, e.g.
    /// three types land at 0, 170 and 340, and registers the row for global refreshes.
    /// </summary>
    public UIRes(GameObject parentObj, EN_RES_TYPE[] types, Vector2 pos)
    {
		ClearDestoryObj();
		// 如果存在，移动到ParentObject下面
		if (mBaseObj != null && mBaseObj.transform != null)
		{
			mBaseObj.transform.parent = parentObj.transform;
			mBaseObj.transform.localPosition = pos;
		}
		else
		{
			mReses = new List<UISingleRes>();

			mBaseObj = FUITool.AddEmptyObject(parentObj, "res");
			mBaseObj.transform.localPosition = pos;

			for (int i = 0, count = types.Length; i < count; i++)
			{
				UISingleRes res = new UISingleRes(mBaseObj, new Vector2(i * 170, 0), types[i]);
				mReses.Add(res);
			}
			mThisList.Add(this);
		}
    }

    /// <summary>
    /// Skips rows whose base object has been destroyed, so a stale list entry does not touch freed
    /// widgets.
    /// </summary>
    public void DoRefresh()
    {
        if (mBaseObj == null || mBaseObj.transform == null)
			return;
        foreach (var a in mReses)
            a.Refresh();
    }
}
