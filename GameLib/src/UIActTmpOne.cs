/*
 * Shows an activity panel in which the player's diamonds convert into boxes at a fixed price per
 * box, up to a maximum number of exchanges. Show takes each server message, works out how many
 * exchanges were added since the previous message, and then either builds the panel or refreshes
 * it. OnCreateUI reads the box price, exchange maximum, name, time text and a career-specific box
 * from the dynamic activity JSON. It builds labels, the box's reward icons, a model that can be
 * rotated by dragging and a button that calls CActivity.ActTmpOneInfo(2), then calls RefreshUI,
 * which rewrites the counters from the stored fields. OnDestoryUI despawns the model and effects
 * and clears the widget references that Show checks.
 */
using CYDATO;

public class UIActTmpOne : UISingleton<UIActTmpOne> {
    public uint m_currentDiamond = 0;

    public uint m_exchangeNum = 0;

    /// <summary>
    /// Holds the exchanges gained between the previous and the current message. RefreshUI shows a
    /// message window while it is non-zero.
    /// </summary>
    public uint m_getNum = 0;

    /// <summary>
    /// These defaults apply until OnCreateUI stores the values from the activity info. RefreshUI
    /// divides by m_diamond and compares against m_exchangeMax.
    /// </summary>
    private uint m_diamond = 50;
    private uint m_exchangeMax = 200;

    private FUIPanel UI_BK = null;
    private EActor mActor = null;
    private FUILabel UI_ExchangeNum = null;
    private FUILabel UI_ExchangeInfo = null;
    private FUILabel UI_ExistNum = null;
    private FUIButton UI_GetBox = null;
    private FUIScrollGroup UI_ItemGroup = null;
    /// <summary>
    /// Effects are spawned on the first two reward cells and are kept here so OnDestoryUI can
    /// despawn them.
    /// </summary>
    private AssetHandler ItemFx1 = null;
    private AssetHandler ItemFx2 = null;
    public void Show(SoulProtocol.ActTmpOneMsg rsp)
    {
        // The subtraction is unsigned and wraps when the new count is smaller, so the next line
        // resets it to 0. For example, a previous count of 3 and a new count of 5 give 2.
        m_getNum = rsp.exchange_num - m_exchangeNum;
        if(rsp.exchange_num < m_exchangeNum) m_getNum = 0;
        m_currentDiamond = rsp.current_diamond;
        m_exchangeNum = rsp.exchange_num;
        // A null UI_BK means the panel is not built, either on the first message or after
        // OnDestoryUI. In that case no gain is reported and the panel is created; otherwise the
        // existing widgets are updated.
        if(UI_BK == null) {
            m_getNum = 0;
            CreateUI();
        }
        else {
            RefreshUI();
        }
    }

    protected override void OnCreateUI()
    {
        EDynamicActInfo actInfo = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Act_Tmp_One);
        string time = "";
        uint diamond = 50;
        uint exchangeMax = 200;
        string activityName = "";
        LitJson.JsonData maxBox = null;
        // Each key that is absent leaves its default. maxBox is set only when the activity info
        // and its JSON exist.
        if (actInfo != null && actInfo.jsonOfInfo != null) { 
            if(actInfo.jsonOfInfo["timedesc"] != null) {
                time = actInfo.jsonOfInfo["timedesc"].ToString();
            }

            if(actInfo.jsonOfInfo["diamond_box"] != null) {
                diamond = actInfo.jsonOfInfo["diamond_box"].ToUInt32();
            }

            if(actInfo.jsonOfInfo["exchange_max"] != null) {
                exchangeMax = actInfo.jsonOfInfo["exchange_max"].ToUInt32();
            }

            if(actInfo.jsonOfInfo["act_name"] != null) {
                activityName = actInfo.jsonOfInfo["act_name"].ToString();
            }

            // Knight and Runner careers use box2 and every other career uses box1, re-parsed from
            // its JSON text.
            if (LSingleton<MRole>.Instance.eRole.career == CareerType.Knight || LSingleton<MRole>.Instance.eRole.career == CareerType.Runner)
            {
                maxBox = LitJson.JsonMapper.ToObject(actInfo.jsonOfInfo["box2"].ToJson());
            }
            else
            {
                maxBox = LitJson.JsonMapper.ToObject(actInfo.jsonOfInfo["box1"].ToJson());
            }
        }
        FUILabel label = new FUILabel(Center, activityName, 12102315,new FVector2(0,268),UIWidget.Pivot.TopLeft);
        UI_BK = new FUIPanel(Center,"BK",5009);
        UI_BK.LocalScal = new UnityEngine.Vector3(925,613);
        FUIButton closeBtn = new FUIButton(Center,3222);
        closeBtn.LocalPosition = new UnityEngine.Vector3(431,265);
        closeBtn.AddEvent(FEventType.OnClick,OnClose);

        FUIPanel bk = new FUIPanel(UI_BK.GameObj,"bk",16026);
        bk.LocalPosition = new UnityEngine.Vector3(104,162); 

        FUIPanel line = new FUIPanel(UI_BK.GameObj,"line1",5008);
        line.LocalPosition = new UnityEngine.Vector3(134,-36); 
        line.LocalScal = new UnityEngine.Vector3(650,6);

        uint id = maxBox["id"].ToUInt32();
        ECsvItem fbox = null;    
        // The box's name, colour frame, icon and reward list are built only when its id is found
        // in the CSV data.
        if (LSingleton<MCsv>.Instance.TryGetValue(id, out fbox))  
        {
            FUILabel fboxName = new FUILabel(UI_BK.GameObj,fbox.name,11102315,new FVector2(-26,-202),UIWidget.Pivot.Center);

            // The item colour picks a frame from UI_ItemBk at index colour minus one, so colour 3
            // uses the third entry.
            FUIPanel itemBKScale = new FUIPanel(UI_BK.GameObj,"BK",UI_ItemBk[fbox["color"].ToInt() - 1]);
            itemBKScale.LocalPosition = new UnityEngine.Vector3(-91,-218); 
            itemBKScale.LocalScal = new UnityEngine.Vector3(100,100);
            FUIButton item = new FUIButton(itemBKScale.GameObj,fbox["icon"].ToInt(),14502,14503);
            item.MiddleSprite.Active = false;
            item.FrontSprite.Active = false; 
            item.LocalScal = new UnityEngine.Vector3(75,75);
            item.BackSprite.LocalScal = new UnityEngine.Vector3(85,85);
            item.MiddleSprite.LocalScal = new UnityEngine.Vector3(78,78);

            UI_ItemGroup = new FUIScrollGroup(UI_BK.GameObj,new UnityEngine.Vector2(151,1),new UnityEngine.Vector4(0,0,600,150),new UnityEngine.Vector2(3,3),FUIScrollGroup.STYLE.HORIZONTAL);
            System.Collections.Generic.Dictionary<uint, int> rewardList =LSingleton<MActivity>.Instance.GetRewardList(id);
            int rewardNum = rewardList.Count;
            UnityEngine.Vector3 pos = new UnityEngine.Vector3(-250,24,0);
            UnityEngine.Vector3 addPos = new UnityEngine.Vector3(99,0,0);
            ECsvItem itemCsv = null;
            int count = 0;
            // Rewards whose item is not found are skipped. Each found reward sits 99 units right
            // of the previous one, starting at X -250, and count numbers them from 1 so that only
            // the first two get effects.
            foreach(System.Collections.Generic.KeyValuePair<uint, int> pair in rewardList) {
                uint itemId = pair.Key;
                uint itemNum = (uint)pair.Value;
                itemCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId);
                if (itemCsv != null) {
                    count++;
                    CreateItemUIExt(UI_ItemGroup.GameObj,pos,itemCsv,itemNum, count);
                    pos += addPos;
                }
            }
        }
        FUILabel timeIcon = new FUILabel(UI_BK.GameObj, LSingleton<MCsv>.Instance.Str("activity_time"), 10101815,new FVector2(-136,-63),UIWidget.Pivot.Center);
        // The time value label appears only when the activity info supplied timedesc text.
        if(time != "") {
            FUILabel timeLabel = new FUILabel(UI_BK.GameObj, time, 10102315,new FVector2(-25,-63),UIWidget.Pivot.Center);
        }
        
        FUILabel info = new FUILabel(UI_BK.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("national_tip1"), exchangeMax), 10101815,new FVector2(-135,-103),UIWidget.Pivot.Center);
        UI_ExchangeNum = new FUILabel(UI_BK.GameObj, string.Format("{0}/{1}", m_exchangeNum, exchangeMax), 10102315,new FVector2(254,-103),UIWidget.Pivot.Center);
        // For example, 130 diamonds with a 50-diamond box gives 2 boxes now and 50 - 30 = 20
        // diamonds still needed.
        uint getNum = m_currentDiamond / diamond;
        uint leftNum = diamond - m_currentDiamond % diamond;
        // Stored so that RefreshUI uses the same price and maximum without reading the JSON again.
        m_diamond = diamond;
        m_exchangeMax = exchangeMax;
        UI_ExchangeInfo = new FUILabel(UI_BK.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("act_tmp_one_tip1"), leftNum, activityName), 10102015,new FVector2(-135,-145),UIWidget.Pivot.Center);
        UI_ExistNum = new FUILabel(UI_BK.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("national_tip3"), getNum), 10101815,new FVector2(-24,-250),UIWidget.Pivot.Center);
        UI_GetBox = new FUIButton(UI_BK.GameObj, 3073, LSingleton<MCsv>.Instance.Str("national_get"),11102315);
        UI_GetBox.LocalPosition = new UnityEngine.Vector3(334,-241);
        UI_GetBox.LocalScal = new UnityEngine.Vector3(156,65);
        UI_GetBox.AddEvent(FEventType.OnClick,OnGetBox);

        FUIPanel actBk = new FUIPanel(UI_BK.GameObj,"bk",9053);
        actBk.LocalPosition = new UnityEngine.Vector3(-302,7,0);
        actBk.LocalScal = new UnityEngine.Vector3(278,405,0);
        // The collider lets the background receive drag events, and OnDrag turns the model with
        // them.
        actBk.AddCollider();
        actBk.AddEvent(FEventType.OnDrag ,OnDrag);
        
        
        //delete unused npc
        if (mActor != null)
        {
            if (mActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
            }
            mActor = null;
        }
        
        //create new actor
        mActor = new EActor(201, false);
        UnityEngine.Vector2 viewPos = new UnityEngine.Vector2(3, -152f);
        // The model is spawned under actBk at a fixed view position, so dragging over actBk
        // rotates it.
        AssetManager<ActorManager>.Instance.UISpawn(mActor, actBk.transform, viewPos);

        // RefreshUI sets the labels' visibility, the button state and any gain message.
        RefreshUI();
    }

    /// <summary>
    /// Despawns the model and both effects, then nulls the widgets. Show rebuilds the panel on the
    /// next message, and RefreshUI relies on these labels being set.
    /// </summary>
    protected override void OnDestoryUI()
    {
        //delete unused npc
        if (mActor != null)
        {
            if (mActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
            }
            mActor = null;
        }
        
        if(ItemFx1 != null) {
            AssetManager<FxManager>.Instance.ReqDespawn(ItemFx1);
            ItemFx1 = null;
        }
        
        if(ItemFx2 != null) {
            AssetManager<FxManager>.Instance.ReqDespawn(ItemFx2);
            ItemFx2 = null;
        }

        UI_BK = null;
        UI_ExchangeNum = null;
        UI_ExchangeInfo = null;
        UI_ExistNum = null;
        UI_GetBox = null;
    }

    public void RefreshUI() {
        // The activity info is read again only for its act_name; all numbers come from the stored
        // fields.
        EDynamicActInfo actInfo = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Act_Tmp_One);
        // Uses the exchange maximum and diamonds per box read from the event info in OnCreateUI.
        UI_ExchangeNum.text = string.Format("{0}/{1}", m_exchangeNum, m_exchangeMax);
        uint getNum = m_currentDiamond / m_diamond;
        // An exact multiple of the box price shows a full box price left, not 0, because the remainder is 0.
        uint leftNum = m_diamond - m_currentDiamond % m_diamond;
        UI_ExchangeInfo.text = string.Format(LSingleton<MCsv>.Instance.Str("act_tmp_one_tip1"), leftNum, actInfo.jsonOfInfo["act_name"].ToString());
        UI_ExistNum.text = string.Format(LSingleton<MCsv>.Instance.Str("national_tip3"), getNum);
        // Hides the "diamonds still needed" line once the exchange count reaches the maximum.
        if(m_exchangeNum >= m_exchangeMax) {
            UI_ExchangeInfo.Active = false;
        }
        else {
            UI_ExchangeInfo.Active = true;
        }
        // Claiming needs at least one whole box and is turned off when the count is exactly the maximum.
        if(getNum <= 0 || (m_exchangeNum == m_exchangeMax)) {
            UI_GetBox.Enable = false;
        }
        else {
            UI_GetBox.Enable = true;
        }
        // Shows a message window with the gained count and the activity name whenever the last
        // Show reported a gain.
        if(m_getNum != 0) {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("act_tmp_one_tip2"), m_getNum, actInfo.jsonOfInfo["act_name"].ToString()), false, 1.5f);
        }
    }
    /// <summary>
    /// These frame sprites are indexed by item colour minus one and are used for the box and for
    /// each reward cell.
    /// </summary>
    static private int[] UI_ItemBk = new int[]{
        16004,
        16005,
        16006,
        16007,
        16008,
        16009,
    };
    /// <summary>
    /// A horizontal drag turns the model around the up axis, opposite to the drag's X delta. The
    /// third argument is cast to Vector2.
    /// </summary>
    private void OnDrag(object obj, object arg, object d)
    {
        UnityEngine.Vector2 delta = (UnityEngine.Vector2)d;
        if (mActor != null && mActor.xform != null)
        {
            mActor.xform.Rotate(UnityEngine.Vector3.up, -delta.x);
        }
    }
    /// <summary>
    /// Builds one reward cell with a colour frame, an icon button and a count label, and adds it to
    /// UI_ItemGroup. Cells with index 1 and 2 also get an effect through ReqEasySpawn, stored in
    /// ItemFx1 and ItemFx2.
    /// </summary>
    private void CreateItemUIExt(UnityEngine.GameObject parent, UnityEngine.Vector3 pos, ECsvItem item, uint num, int index)
    {
        FUIPanel itemBKScale = new FUIPanel(parent,"BK",UI_ItemBk[item["color"].ToInt() - 1]);
        itemBKScale.LocalPosition = pos;
        itemBKScale.LocalScal = new UnityEngine.Vector3(95,95);
        FUIButton itemBtn = new FUIButton(itemBKScale.GameObj,item["icon"].ToInt(),14502,14503);
        itemBtn.MiddleSprite.Active = false;
        itemBtn.FrontSprite.Active = false;
        itemBtn.LocalScal = new UnityEngine.Vector3(75,75);
        itemBtn.BackSprite.LocalScal = new UnityEngine.Vector3(95,95);
        itemBtn.MiddleSprite.LocalScal = new UnityEngine.Vector3(78,78);
        if(index == 1) {
            ItemFx1 = AssetManager<FxManager>.Instance.ReqEasySpawn(75,new UnityEngine.Vector3(0,0,-20), UnityEngine.Vector3.zero,itemBKScale.transform);
        }
        else if(index == 2) {
            ItemFx2 = AssetManager<FxManager>.Instance.ReqEasySpawn(75,new UnityEngine.Vector3(0,0,-20), UnityEngine.Vector3.zero,itemBKScale.transform);
        }
        FUILabel numLabel = new FUILabel(itemBKScale.GameObj,num.ToString(),10102315,new FVector2(38,-28),UIWidget.Pivot.Right);
        numLabel.LocalScal = new UnityEngine.Vector3(20f,20f);
       
        // The item id is passed as the event argument that OnItemInfo_ext casts back to uint.
        itemBtn.AddEvent(FEventType.OnClick,OnItemInfo_ext,item.id);
        UI_ItemGroup.AddObject(itemBKScale.GameObj);
    }  
    
    private void OnItemInfo_ext(object obj,object args, object backargs) {
        uint id = (uint)args;
        // The tips item id is set before CreateUI so the tips panel opens for the clicked item.
        TipsSingleton<UIHerosoulMarketTips>.Instance.mItemid = id;
        TipsSingleton<UIHerosoulMarketTips>.Instance.CreateUI();
    }

    private void OnClose(object obj, object arg, object isPress)
    {
        DestoryUI();
    }
    /// <summary>
    /// This only sends the request. In this class the counters change only when Show receives the
    /// next message.
    /// </summary>
    private void OnGetBox(object obj, object arg, object isPress)
    {
        LSingleton<CActivity>.Instance.ActTmpOneInfo(2);
    }
}
