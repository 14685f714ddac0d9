/*
 * Builds a merge window that turns a stone into the next-level stone and sends the merge request.
 * CreateUI(itemID, stonePos, trackDown) stores its arguments first, because OnCreateUI reads them
 * while building. OnCreateUI treats curItemID+1 as the result, but only when that ID's making-use
 * row names curItemID as its first material. It also caches the per-merge gold, the owned count
 * and the needed count so RefreshInfo can scale them later. In track-down mode, a row shows what
 * the current stone is made from, and the material buttons or a press on the source reopen the
 * window on a lower stone.
 */
using UnityEngine;

using CYDATO;

public class UIEquipmentStoneMerge :   TipsSingleton<UIEquipmentStoneMerge>
{
    /// <summary>
    /// When true, OnCreateUI adds the row showing what the current item is made from, and releasing
    /// a press on the source button steps down one level.
    /// </summary>
    bool isTrackDown = true;
    uint curItemID;
    

    FUICheckBox mCheckMax = null;

    FUILabel mLbCostGold;

    FUILabel mLbStoneSrc;

    /// <summary>
    /// Number of merges OnClickCombine requests; it starts at 1 and changes only through
    /// RefreshInfo.
    /// </summary>
    int mTargetNum = 1;

    /// <summary>
    /// Package slot passed to Product with the merge request.
    /// </summary>
    int  stonePos = 0;

    /// <summary>
    /// Filled by OnCreateUI: tmpGold is gold per merge, tmpCur is the owned count of the source,
    /// and tmpNeed is the count needed per merge; SetSelected reads tmpNum.
    /// </summary>
    int tmpNum = 0,
        tmpGold = 0,
        tmpCur = 0,
        tmpNeed = 0;

    /// <summary>
    /// Stores the arguments before the base CreateUI runs, since OnCreateUI reads curItemID,
    /// stonePos and isTrackDown.
    /// </summary>
    public void CreateUI(uint _itemID,int _stonePos,bool trackDown = false)
    {
        curItemID = _itemID;

        stonePos = _stonePos;

        isTrackDown = trackDown;

        CreateUI();    
    }

    protected override void  OnCreateUI()
    {
        Vector3 v3 = FUITool.GetScreenScal();

        FUISprite spriteBg = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(v3.x, v3.y, 0, 0));
        spriteBg.Alpha = 0.7f;

        FUISprite mainSprite = FUI.SpriteWithId(WindowParent, 5016, UIWidget.Pivot.TopLeft, new FVector4(479, 595, 0, 0));
        mainSprite.AddCollider();

        if (isTrackDown)
        {
            CYDATOEx.ButtonItem(curItemID, WindowParent, new Vector2(-154, 234), 0.5f, -1, false, 10102315);

            ECsvMakingUse tableUse = null;
            // A making-use row keyed by the current ID means the current item has a recipe; its m1
            // is the lower material.
            if (LSingleton<MCsv>.Instance.TryGetValue(curItemID,out tableUse))
            {
                //提示
                FUI.SpriteWithId(WindowParent, 3063, UIWidget.Pivot.TopLeft, new FVector4(21, 25, -110, 230));

                float x_offset = 0;
                if (tableUse.m1 != 0)
                {
                    FUIButton item1 = CYDATOEx.ButtonItem((uint)tableUse.m1, WindowParent, new Vector2(-100 + (x_offset += 50), 234), 0.5f, -1, false, 10102315);
                    // With none of the material owned, the button is disabled; otherwise a click
                    // reopens the window on that material.
                    if (LSingleton<CPackage>.Instance.GetItemNum(tableUse.m1) == 0)
                        item1.Enable = false;
                    else
                        item1.AddEvent(CYDATO.FEventType.OnClick, OnClickMat, (uint)tableUse.m1);
                }
            }
            else {
                FUI.Label(WindowParent,LSingleton<MCsv>.Instance.Str("noway_merge"),10102015,UIWidget.Pivot.Center,new FVector2(-120,232));
            }
        }

        uint next = curItemID + 1;
        ECsvMakingUse itemUse = null;
        // For example, with curItemID 1001 the result is 1002, but only if row 1002 has m1 ==
        // 1001; otherwise the "noitem_merge" label is shown instead.
        if (LSingleton<MCsv>.Instance.TryGetValue(next, out itemUse) && itemUse.m1 == curItemID)
        {
            ECsvItem csvitem = null;
            if (LSingleton<MCsv>.Instance.TryGetValue(next, out csvitem))
            {
                FUIButton btnMerge = new FUIButton(WindowParent, 3059, LSingleton<MCsv>.Instance.Str("merge_item"), 11102315);
                
                if (isTrackDown)
                {
                    // The button sits lower in track-down mode, below the extra recipe row drawn
                    // above it.
                    btnMerge.LocalPosition = new Vector3(0, 164);
                }
                else
                {
                    btnMerge.LocalPosition = new Vector3(0, 200);
                }
                btnMerge.BackSprite.LocalScal = new Vector3(373, 56, 1);

                ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(curItemID);

                FUIButton wBtn1 = CYDATOEx.ButtonItem(curItemID, WindowParent, new Vector2(-135, 58), 0.7f, -1, false, 10102315);

				if (isTrackDown)
				{
					if (LSingleton<MCsv>.Instance.ContainsKey<ECsvMakingUse>(curItemID))
					{
						// Only items that have a recipe of their own get the press handler,
						// because OnMergeDown reopens the window one ID lower.
						wBtn1.AddEvent(CYDATO.FEventType.OnPress, OnMergeDown);
					}
				}


                //中间
                FUI.SpriteWithId(WindowParent, 9089, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, 56));

                

                FUIButton wBtn2 = CYDATOEx.ButtonItem(csvitem, WindowParent, new Vector2(139, 58), 0.7f, -1, false, 10102315);
                FUILabel bLbName2 = new FUILabel(WindowParent, csvitem.name, 10101614, UIWidget.Pivot.TopRight, new FVector2(139, 15));
                bLbName2.MaxWidth = 160;

                //合成按钮
                FUIButton btn = new FUIButton(WindowParent, 3072, LSingleton<MCsv>.Instance.Str("heCheng"), 12101612);
                btn.LocalPosition = new Vector3(0, -232);
                btn.AddEvent(FEventType.OnClick, OnClickCombine, next);

                // For example, owning 3 with 4 needed disables the combine button and shows
                // "(3/4)" in the second color.
                tmpCur = LSingleton<CPackage>.Instance.GetItemNum(itemUse.m1);
                tmpNeed = itemUse.m_value1;

                if (tmpCur < tmpNeed)
                    btn.Enable = false;

                FUILabel bLbName1 = new FUILabel(WindowParent, item.name, 10101614, UIWidget.Pivot.TopRight, new FVector2(-135, 15));
                bLbName1.MaxWidth = 160;

                mLbStoneSrc = new FUILabel(WindowParent, "(" + tmpCur + "/" + tmpNeed + ")", tmpCur >= tmpNeed ? 10111010 : 10111310, UIWidget.Pivot.TopLeft, new FVector2(-135, 116));

                //消费
                new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("cost_merge"), 11111810, new FVector2(-131, -157), UIWidget.Pivot.TopLeft);
                tmpGold = itemUse.res_value;

                FUI.SpriteWithId(WindowParent, 3022, UIWidget.Pivot.TopLeft, new FVector4(36, 38, -30, -158));

                // The cost label color depends on whether the role's gold covers one merge.
                mLbCostGold = new FUILabel(WindowParent, tmpGold.ToString(), tmpGold <= LSingleton<MRole>.Instance.eEconomy.gold ? 10111010 : 10111310, new FVector2(6, -158), UIWidget.Pivot.Center);
            }
            else {
                LUtil.LogWarning("can not find id in item csv , id = " + next, false);
            }
        }
        else {
            FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("noitem_merge"),10102015,UIWidget.Pivot.TopLeft,null);
        }
    }

    /// <summary>
    /// On press it plays the UI animation; on release it closes the window and reopens it for
    /// curItemID-1. It uses the packageId of the first package item of that type, or slot 0 when
    /// none is found.
    /// </summary>
    void OnMergeDown( object obj, object arg, object isPress)
	{
        FUIBase ui = obj as FUIBase;
        bool press = (bool)isPress;
        
        if (!press)
		{
			DestoryUI();

			uint preId = curItemID - 1;
			foreach (EItem item in LSingleton<MPackage>.Instance.pack.Values)
			{
                if (item.typeId == preId)
				{
                    CreateUI(preId, item.packageId,true);
					return;
				}
			}

            CreateUI(preId, 0,true);
		}
        else
        {
            FUITool.UIAnimation(ui.transform, 7u, null);
        }
    }

    /// <summary>
    /// Does nothing until mCheckMax is set; when checked, totals are scaled by tmpNum, otherwise by
    /// 1.
    /// </summary>
    void SetSelected( bool isSelect)
    {
        if (mCheckMax == null)
            return;

        mCheckMax.CheckBoxCom.isChecked = isSelect;
        
        if (mCheckMax.CheckBoxCom.isChecked)
        {
            RefreshInfo(tmpNum);
        }
        else
        {
            RefreshInfo(1);
        }
    }

    
	/// <summary>
	/// Sends the result ID carried as the event argument, the stone slot and mTargetNum, then
	/// disables the clicked button so further clicks do nothing until the window is rebuilt.
	/// </summary>
	void OnClickCombine(object obj, object args, object backarg)
    {
        uint id = (uint)args;
        LSingleton<CEquipment>.Instance.Product(CEquipment.ProductType.stone, stonePos, (int)id, mTargetNum);
        FUIButton btnObj = obj as FUIButton;
        btnObj.Enable = false;
    }

    /// <summary>
    /// Closes this window and reopens it, without track-down, on the clicked material. It passes
    /// the packageId of the first matching package item, or 0 when none matches.
    /// </summary>
    void OnClickMat(object obj,object args,object backarg)
    {
        DestoryUI();
        uint id = (uint)args;
        int pos = 0;
        foreach (EItem item in LSingleton<MPackage>.Instance.pack.Values)
        {
            if (item.typeId == id)
            {
                pos = item.packageId;
                break;
            }
        }
        TipsSingleton<UIEquipmentStoneMerge>.Instance.CreateUI(id, pos, false);
    }
    
    /// <summary>
    /// Scales the totals by num: with tmpGold 500 and num 3 the label shows 1500, green if the role
    /// has at least 1500 gold. It also stores num as mTargetNum for the next combine request.
    /// </summary>
    void RefreshInfo(int num)
    {
        mLbCostGold.text = (tmpGold * num).ToString();
        if (tmpGold * num <= LSingleton<MRole>.Instance.eEconomy.gold)
            mLbCostGold.color = Color.green;
        else
            mLbCostGold.color = Color.red;

        mLbStoneSrc.text = tmpCur + "/" + (tmpNeed * num);

        mTargetNum = num;
    }
}
