/*
 * Builds the purgatory map window: a return button, plus one title button for each purgatory table
 * row that opens the reward popup for its row. Buildings tapped in the scene reach the same popup
 * through OnSingleTapBuilding. MakeEvent registers that handler as a separate call, and
 * OnDestoryUI unregisters it. Both paths call IsCanEnterScene first and show its error instead of
 * the popup when entry is refused.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
public class UIPurgatory : MainSingleton<UIPurgatory>
{
    UIPurgatoryBuilding[] mBuildings;
    protected override void OnCreateUI()
    {
        FUIButton btnReturn = FUI.OneSpriteButtonWidthId(BottomLeft, 3059, new FVector4(220, 56, 170, 80));
        FUISprite spriteBack = FUI.SpriteWithId(btnReturn.GameObj, 7037, UIWidget.Pivot.TopLeft, null);
        spriteBack.transform.localPosition = new Vector3(-50, 0, btnReturn.BackSprite.transform.localPosition.z - 1);

        FUI.Label(btnReturn.GameObj, MCsv.Instance.Str("back"), 12102315);
        btnReturn.AddEvent(FEventType.OnClick, OnClickReturn);

        mBuildings = new UIPurgatoryBuilding[7];

        Dictionary<uint, ECsvBase> dicName = MCsv.Instance.GetDict<ECsvPurgatory>();
        ECsvPurgatory _csvPurgatory = null;
        int i = 0;
        foreach (var _name in dicName)
        {
            // Rows that are not ECsvPurgatory are skipped and take no slot, so the slots fill in
            // dictionary order from index 0.
            _csvPurgatory = _name.Value as ECsvPurgatory;
            if (_csvPurgatory == null)
                continue;
            // ShowReward binds here to the ECsvPurgatory overload, the one matching the OnClick
            // delegate, so title clicks skip the id lookup.
            mBuildings[i] = new UIPurgatoryBuilding(_name.Key,_csvPurgatory,WindowParent, ShowReward);
            i++;
          
        }
    }
    public void MakeEvent()
    {    
        CFinger.Instance.SetSetting(FINGER_SETTING_TYPE.PURGATORY);
        Finger.Instance.RegisteEvent(FINGER_EVENT.FingerSingleTap, OnSingleTapBuilding);    
    }
    public void RefreshBuilding()
    {
        // Returns at once before OnCreateUI or after OnDestoryUI, when the array is null; unfilled
        // slots are skipped.
        if (mBuildings == null)
            return;
        foreach (var building in mBuildings)
        {
            if (building == null)
                continue;
            building.Refresh();
        }

    }
    void ShowReward(uint csvId)
    {
        ECsvPurgatory csv = null;
        if (MCsv.Instance.TryGetValue<ECsvPurgatory>(csvId, out csv) == false)
        {
            LUtil.LogWarning("purgatory can not find csv line, id = " + csvId);
            return;
        }
        this.ShowReward(csv);
    }
    void ShowReward(ECsvPurgatory csvPurgatory)
    {
        // The row must be stored before CreateUI because the popup's OnCreateUI reads this field.
        UIPurgatoryShowReward.Instance.mCsvPurgatory = csvPurgatory;
        UIPurgatoryShowReward.Instance.CreateUI();
    }
    void OnSingleTapBuilding(FingerEvent obj)
    {
        if (obj.IsHit() == false)
            return;
        string buildingName = obj.hit.collider.name;
        //客户端绘制建筑名称应为[purgatory_build_000],服务器应为999
        string buildingId = buildingName.Substring(buildingName.Length - 3);
        uint csvId = 0;
        if (uint.TryParse(buildingId, out csvId) == false)
        {
            LUtil.LogWarning("purgatory can not parse building name, name = " + buildingName);
            return;
        }
        string errorString = LSingleton<CMakePurgatory>.Instance.IsCanEnterScene(csvId);
        // An empty string means entry is allowed; any other text is the reason, shown for 1.5
        // seconds.
        if (errorString != "")
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(errorString, true,1.5f);
            return ;
        }
        ShowReward(csvId);
    }
    void OnClickReturn(object ReceiveObj, object Arguments, object backArg)
    {
        if (LSingleton<MScene>.Instance.PreSafeScene != null)
        {
            LSingleton<CScene>.Instance.TransferScene(LSingleton<MScene>.Instance.PreSafeScene.id);
        }
    }
    protected override void OnDestoryUI()
    {
        base.OnDestoryUI();
        // Unhooking stops scene taps from reaching this window after it is gone, and nulling the
        // array turns RefreshBuilding into a no-op.
        Finger.Instance.UnRegisteEvent(FINGER_EVENT.FingerSingleTap, OnSingleTapBuilding);   
        mBuildings = null;
    }
}
