/// <summary>
/// Builds a horizontally scrolling panel of battle entry tiles. It makes one tile for each
/// currently open function from a fixed candidate list, or from a shorter team list when mEnterFrom
/// is MakeTeam at creation. BattleEnterInfo supplies each tile's data: it looks up the function
/// table and turns the configured daily, weekly or monthly open slots into a display string and a
/// numeric sortOpenTime. OnCreateUI orders tiles by that number, so running or all-day entries come
/// first and upcoming ones follow by next opening time, then adds placeholder tiles. The arrow
/// buttons pass the tile container and the computed scroll bounds to UIBattleRefReward, and tapping
/// an icon closes this UI and forwards the function id to UIMain.
/// </summary>
public class UIBattleEnter : CYDATO.UISingleton<UIBattleEnter>
{
    //入口来源

    public enum EnterFrom
    { 
        BattleEnter,//战斗入口
        MakeTeam,//组队
    }
    /// <summary>
    /// Read only inside OnCreateUI, and reset to BattleEnter both at the end of OnCreateUI and on
    /// destroy, so a caller that wants the team list must set it again before every creation.
    /// </summary>
    public UIBattleEnter.EnterFrom mEnterFrom = UIBattleEnter.EnterFrom.BattleEnter; 

    /// <summary>
    /// Display data for one tile. sortOpenTime is the ordering key: it is zero or negative for
    /// entries shown as running or all day, and otherwise the Unix time of the next opening. It
    /// stays 0 when the function row is missing or the open type is unhandled.
    /// </summary>
    public class BattleEnterInfo
    { 
      public  EFunction funcId;
      public  int icon;
      public  string name;
      public  string openTime;

      public long sortOpenTime;

      /// <summary>
      /// On a missing table row it logs and returns, leaving icon, name and openTime at their
      /// defaults.
      /// </summary>
      public BattleEnterInfo(EFunction id, long nowTime)
      {
        funcId = id;
        var data = LSingleton<MTask>.Instance.GetFunction(id);
        if (data == null)
        { 
            LUtil.LogError("function type error: " + id);
            return;
        } 
        else
        {
            icon = data.icon;
            name = data.title;
            openTime = getOpenTime(data, nowTime);  
        }
      }
      /// <summary>
      /// Splits each element of a JSON array on ':' and returns the pieces for each element, in
      /// array order.
      /// </summary>
      private System.Collections.Generic.List<string[]> getAllSplitTimes(LitJson.JsonData json)
      {
          System.Collections.Generic.List<string[]> splitTimes = new System.Collections.Generic.List<string[]>();
          for (int i = 0; i < json.Count; i++)
          {
              var str = json[i].ToString();
              var strs = str.Split(':');
              splitTimes.Add(strs);
          }
          return splitTimes;
      }

      /// <summary>
      /// Handles daily slots. A function without open_info is shown as all day with key -10.
      /// Otherwise each slot's time of day is added to today's midnight, the slots are scanned in
      /// ascending order, and the first one that is running or still ahead decides the result.
      /// </summary>
      private string getDayOpenTimes(ECsvFunction func, long nowTime)
      {
          if (func.open_info == null)
          {
              sortOpenTime = -10L;
              return LSingleton<MCsv>.Instance.Str("all_day");
          }
          var date = LUtil.UnixTime2DateTime((uint)nowTime);
          var deltTimes = nowTime - (date.Hour * 3600 + date.Minute * 60 + date.Second);    //当天零点
          // openTimes maps each absolute slot time back to its row for formatting; slots that
          // share a time keep the last row, while the sorted list keeps both entries.
          System.Collections.Generic.Dictionary<long, ECsvTime> openTimes = new System.Collections.Generic.Dictionary<long, ECsvTime>();
          System.Collections.Generic.List<long> openTimeClone = new System.Collections.Generic.List<long>();
          foreach (var info in func.open_info)
          {
              ECsvTime time = info;
              var h = time.Hour;
              var m = time.Minute;
              var s = time.Second;
              var t = h * 3600 + m * 60 + s;
              var rlt = deltTimes + t;
              openTimes[rlt] = time;
              openTimeClone.Add(rlt);
          }
          openTimeClone.Sort();
          foreach (var info in openTimeClone)
          {
              // A slot counts as running strictly between its start and its start plus
              // progress_time. Example: slots at 08:00 and 20:00, progress_time 3600, now 10:00.
              // The 08:00 slot ended at 09:00 and is not ahead, so 20:00 is returned as the
              // everyday text with 20:00, keyed by its timestamp.
              if (info < nowTime && info + func.progress_time > nowTime)
              {
                  sortOpenTime = 0L;
                  return LSingleton<MCsv>.Instance.Str("at_progress");
              }
              if (info > nowTime)
              {
                  sortOpenTime = info;
                  var time = openTimes[info];
                  return string.Format("{0} {1:D2}:{2:D2}", LSingleton<MCsv>.Instance.Str("everyday"), time.Hour, time.Minute);
              }
          }

          //多+1天

          sortOpenTime = openTimeClone[0] + 1 * 24 * 3600;
          // Every slot today has passed, so the earliest one is shown and keyed one day later;
          // this step expects at least one slot.
          var time1 = openTimes[openTimeClone[0]];
          return string.Format("{0} {1:D2}:{2:D2}", LSingleton<MCsv>.Instance.Str("everyday"), time1.Hour, time1.Minute);
      }

      /// <summary>
      /// Runs the same scan as the daily form over day-of-month slots. Subtracting the current
      /// 1-based Day and adding the row's Day cancel out, so a row with Day 1 lands on the first of
      /// the current month at its time. Running entries get key -1. Missing open_info logs and
      /// returns an error text, leaving the key at 0.
      /// </summary>
      private string getMonthOpenTimes(ECsvFunction func, long nowTime)
      {
          if (func.open_info == null)
          {
              LUtil.LogError("function open_info error: " + func.id);
              return "function open_info error";
          }
          var date = LUtil.UnixTime2DateTime((uint)nowTime);
          var deltTimes = nowTime - (date.Day * 24 * 3600 + date.Hour * 3600 + date.Minute * 60 + date.Second);    //当天零点
          System.Collections.Generic.Dictionary<long, ECsvTime> openTimes = new System.Collections.Generic.Dictionary<long, ECsvTime>();
          System.Collections.Generic.List<long> openTimeClone = new System.Collections.Generic.List<long>();
          foreach (var info in func.open_info)
          {
              ECsvTime time = info;
              var d = time.Day;
              var h = time.Hour;
              var m = time.Minute;
              var s = time.Second;
              var t = d * 24 * 3600 + h * 3600 + m * 60 + s;
              var rlt = deltTimes + t;
              openTimes[rlt] = time;
              openTimeClone.Add(rlt);
          }
          openTimeClone.Sort();
          foreach (var info in openTimeClone)
          {
              if (info < nowTime && info + func.progress_time > nowTime)
              {
                  sortOpenTime = -1L;
                  return LSingleton<MCsv>.Instance.Str("at_progress");
              }
              if (info > nowTime)
              {
                  sortOpenTime = info;
                  var time = openTimes[info];
                  // Unlike the daily and weekly forms, hour and minute are concatenated without
                  // zero padding.
                  return LSingleton<MCsv>.Instance.Str("everymonth") + time.Day + LSingleton<MCsv>.Instance.Str("day") + time.Hour + ":" + time.Minute;
              }
          }
          //多+1天

          sortOpenTime = openTimeClone[0] + 30 * 24 * 3600;
          // When every slot this month has passed, the earliest is shown and keyed 30 days after
          // its time this month.
          var time1 = openTimes[openTimeClone[0]];
          return LSingleton<MCsv>.Instance.Str("everymonth") + time1.Day + LSingleton<MCsv>.Instance.Str("day") + time1.Hour + ":" + time1.Minute;
      }

      /// <summary>
      /// Handles weekly slots within the Monday to Sunday week that holds nowTime. Running entries
      /// get key -10000, which places them ahead of the other fixed keys.
      /// </summary>
      private string getWeekOpenTimes(ECsvFunction func, long nowTime)
      {
          if (func.open_info == null)
          {
              LUtil.LogError("function open_info error: " + func.id);
              return "function open_info error";
          }
          // Function id 25 skips the table slots: it asks CGuildWar to refresh, then takes both
          // the key and the text from the guild war state.
          if (func.id == 25u)
          {
              LSingleton<CGuildWar>.Instance.ToGetInfo();
              sortOpenTime = LSingleton<MGuild>.Instance.WarNextStateTime;
              return LSingleton<CGuildWar>.Instance.GetBattleEnterDesc();

          }
          var date = LUtil.UnixTime2DateTime((uint)nowTime);
          // weekTimeDel maps DayOfWeek to days since the base point, with Sunday counting as 7.
          // Example: Wednesday 10:00 subtracts 3 days and 10 hours, giving the midnight before
          // Monday. A row with Day 3 then adds 3 days and lands on Wednesday 00:00 plus its time.
          var deltTimes = nowTime - (weekTimeDel[(int)date.DayOfWeek] + date.Hour * 3600 + date.Minute * 60 + date.Second); //这周一

          System.Collections.Generic.Dictionary<long, ECsvTime> openTimes = new System.Collections.Generic.Dictionary<long, ECsvTime>();
          System.Collections.Generic.List<long> openTimeClone = new System.Collections.Generic.List<long>();
          foreach (var info in func.open_info)
          {
              ECsvTime time = info;
              var d = time.Day;
              // Day 7 or higher is treated as index 0, which is Sunday in both week and
              // weekTimeDel.
              if (d >= 7) d = 0;
              var h = time.Hour;
              var m = time.Minute;
              var s = time.Second;
              var t = weekTimeDel[d] + h * 3600 + m * 60 + s;

              var rlt = deltTimes + t;
              openTimes[rlt] = time;
              openTimeClone.Add(rlt);
          }
          openTimeClone.Sort();
          foreach (var info in openTimeClone)
          {
              if (info < nowTime && info + func.progress_time > nowTime)
              {
                  sortOpenTime = -10000L;
                  return LSingleton<MCsv>.Instance.Str("at_progress");
              }
              if (info > nowTime)
              {
                  sortOpenTime = info;
                  var time = openTimes[info];
                  var index = time.Day;
                  if (index >= 7) index = 0;
                  return string.Format("{0} {1:D2}:{2:D2}", week[index], time.Hour, time.Minute);
              }
          }
          //加一周
          sortOpenTime = openTimeClone[0] + 7 * 24 * 3600;
          // Once all slots this week have passed, the earliest is shown and keyed one week later.
          var time1 = openTimes[openTimeClone[0]];
          var index1 = time1.Day;
          if (index1 >= 7) index1 = 0;
          return string.Format("{0} {1:D2}:{2:D2}", week[index1], time1.Hour, time1.Minute);
      }
      /// <summary>
      /// Unhandled open types return an empty string and leave sortOpenTime at 0.
      /// </summary>
      private string getOpenTime(ECsvFunction func, long nowTime)
      {
          switch (func.open_type)
          {
              case EFunctionOpenType.Day:
                  return getDayOpenTimes(func, nowTime);
              case EFunctionOpenType.Month:
                  return getMonthOpenTimes(func, nowTime);
              case EFunctionOpenType.Week:
                  return getWeekOpenTimes(func, nowTime);
              default:
                  return "";
          }
      }
    }
    /// <summary>
    /// Spacing between tile positions, and the scroll step the arrow buttons pass on.
    /// </summary>
    private const float itemsPressStep = 226f;
    private const int timeLength = 4;
    private const int minIcon = 4;

    private const int titleFontId = 10101815;
    private const int timeFontId = 10102315;
    private const int waitFontId = 11111710;

    private const float offset = 226f;

    /// <summary>
    /// Weekday names indexed like DayOfWeek, with index 0 being Sunday; they are filled from MCsv
    /// when the class is first initialized.
    /// </summary>
    static string[] week = { LSingleton<MCsv>.Instance.Str("week_0"), LSingleton<MCsv>.Instance.Str("week_1"), LSingleton<MCsv>.Instance.Str("week_2"), LSingleton<MCsv>.Instance.Str("week_3"), LSingleton<MCsv>.Instance.Str("week_4"), LSingleton<MCsv>.Instance.Str("week_5"), LSingleton<MCsv>.Instance.Str("week_6") };
    /// <summary>
    /// Seconds from the week base to the start of each weekday, indexed like DayOfWeek; Sunday is 7
    /// days, so it falls after Saturday.
    /// </summary>
    static int[] weekTimeDel = { 7 * 24 * 3600, 24 * 3600, 2 * 24 * 3600, 3 * 24 * 3600, 4 * 24 * 3600, 5 * 24 * 3600, 6 * 24 * 3600 };

    /// <summary>
    /// Candidate functions. Only those that FuncIsOpen reports open get tiles, and list order
    /// matters only when two keys collide.
    /// </summary>
    static EFunction[] functionIds = {EFunction.PurgatoryMap ,//晶火之路 
                                    EFunction.Qualifying ,//净界祈福 
                                    EFunction.HeroSoulRaid ,//英灵战场 
                                    EFunction.Hunter ,//猎天备战 
                                    EFunction.Team ,//竞技团队 
                                    EFunction.Pata ,//星链迷阵
                                    EFunction.WarFame,//名声竞技
                                    EFunction.Guildwar,//预约顶峰对决 
                                    EFunction.HerosoulStage,//魂将演武
                                 };

    /// <summary>
    /// Used instead of functionIds when the UI is opened from team making.
    /// </summary>
    static EFunction[] teamFunctionIds = { EFunction.PurgatoryMap ,//晶火之路 
                                    EFunction.Team ,//竞技团队 
                                 }; 

    private UnityEngine.Vector3 itemsLeftPos;
    private UnityEngine.Vector3 itemsRightPos;

    private static CYDATO.FVector4 iconOffset = new CYDATO.FVector4(0, 0, 0, 30);    //图标位置
    private static UnityEngine.Vector3 nameOffset = new UnityEngine.Vector3(0, 180, 0);
    private static CYDATO.FVector2 tileLabelOffset = new CYDATO.FVector2(-75, -90);
    private static CYDATO.FVector2 timeLabelOffset = new CYDATO.FVector2(65, -120);

    /// <summary>
    /// Resets the entry source so the next opening defaults to the full list.
    /// </summary>
    protected override void OnDestoryUI()
    { 
      mEnterFrom = UIBattleEnter.EnterFrom.BattleEnter;
    }
    /// <summary>
    /// Builds the close button and an 888-wide horizontal scroll group. All tiles go under one
    /// container, panBase, so the arrows can move them together.
    /// </summary>
    protected override void OnCreateUI()
    {
        CYDATO.FUI.SpriteWithId(Center, 5015, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(1020,460,0,0));
        CYDATO.FUIButton exitButton = CYDATO.FUI.OneSpriteButtonWidthId(Center, 3222, new CYDATO.FVector4(0, 0, 476, 189));
        exitButton.AddEvent(CYDATO.FEventType.OnPress, OnClose);    //关闭的按钮
        exitButton.BoxCollider.size = new UnityEngine.Vector3(80, 80, 0);

        CYDATO.FUIScrollGroup leftPan = new CYDATO.FUIScrollGroup(Center, new UnityEngine.Vector2(0, 0), new UnityEngine.Vector4(0, 0, 888, 500),
                                                            new UnityEngine.Vector2(0, 0), CYDATO.FUIScrollGroup.STYLE.HORIZONTAL, true);

        UnityEngine.GameObject panBaseGameObject = CYDATO.FUITool.AddEmptyObject(leftPan.GameObj, "panBase");

        this.itemsLeftPos = UnityEngine.Vector3.zero;
        {
            System.Collections.Generic.Dictionary<long, BattleEnterInfo> functionOpenTimes = new System.Collections.Generic.Dictionary<long, BattleEnterInfo>();
            // One timestamp is shared by every BattleEnterInfo, so all keys are computed against
            // the same moment.
            var nowTime = (long)LUtil.GetTime();

            var ids = functionIds;
            if (mEnterFrom == UIBattleEnter.EnterFrom.MakeTeam)
            {
                ids = teamFunctionIds;
            }
            foreach (var id in ids)
            {
                if (LSingleton<MTask>.Instance.FuncIsOpen(id))
                {
                    var info = new BattleEnterInfo(id, nowTime);
                    // Keys must be unique to serve as dictionary keys, so a clashing key is raised
                    // by one until it is free. Example: two running daily functions get keys 0 and
                    // 1, with the one earlier in the id list getting 0.
                    while (functionOpenTimes.ContainsKey(info.sortOpenTime))
                    {
                        info.sortOpenTime += 1L;
                    }
                    functionOpenTimes[info.sortOpenTime] = info;
                }
            }

            System.Collections.Generic.List<long> functionClone = new System.Collections.Generic.List<long>(functionOpenTimes.Keys);
            // Ascending key order is the display order from the left.
            functionClone.Sort();

            // The first tile sits at -340 on the FVector4's Z component, and each later tile
            // advances by itemsPressStep.
            CYDATO.FVector4 offset = new CYDATO.FVector4(0, 0, -340, -40);

            foreach (var info in functionClone)
            {
                doCreateItem(panBaseGameObject, offset, functionOpenTimes[info]);

                offset.Z += itemsPressStep;
            }

            var functionCount = functionOpenTimes.Count;
            // Fewer than minIcon real tiles are padded with placeholders up to minIcon, so 2 open
            // functions get 2 placeholders; otherwise one placeholder is appended after the last
            // tile.
            if (functionCount < minIcon)
            {
                for (int i = 0; i < (minIcon - functionCount); i++)
                {
                    doCreateItem(panBaseGameObject, offset);

                    offset.Z += itemsPressStep;
                }
            }
            else
            {
                doCreateItem(panBaseGameObject, offset);
            }
        }

        leftPan.AddObject(panBaseGameObject);
        // The right bound is the negative of how far the container's width exceeds the 888-wide
        // view; together with the zero left bound it frames the scroll range.
        this.itemsRightPos = new UnityEngine.Vector3(-(CYDATO.FUITool.GetObjScal(panBaseGameObject).x - 888f), 0, 0);

        CYDATO.FUIButton left = CYDATO.FUI.OneSpriteButtonWidthId(Center, 3062, new CYDATO.FVector4(0, 0, -470, 30));
        // The container travels as the event arg so the handlers can move it.
        left.AddEvent(CYDATO.FEventType.OnPress, this.OnLeft, panBaseGameObject);

        CYDATO.FUIButton right = CYDATO.FUI.OneSpriteButtonWidthId(Center, 3063, new CYDATO.FVector4(0, 0, 470, 30));
        right.AddEvent(CYDATO.FEventType.OnPress, this.OnRight, panBaseGameObject);
        mEnterFrom = UIBattleEnter.EnterFrom.BattleEnter;

    }

    /// <summary>
    /// With no function it draws a placeholder tile with the waiting text. Otherwise it draws a
    /// name plate, a clickable icon, optional tips and the open time labels.
    /// </summary>
    private void doCreateItem(UnityEngine.GameObject parent, CYDATO.FVector4 pos, BattleEnterInfo function = null)
    {
        CYDATO.FUIPanel entrance = CYDATO.FUI.SpritePanelWidthId(parent, 5014, pos);
        if (function == null)
        {
            CYDATO.FUI.Label(entrance.GameObj, LSingleton<MCsv>.Instance.Str("battleEnter_wait"), waitFontId, UIWidget.Pivot.TopLeft);
        }
        else
        {
            var font = 11102315;//战斗入口预览锁定状态字体

            CYDATO.FUIButton labelButton = new CYDATO.FUIButton(entrance.GameObj, 3059, function.name,font);
            labelButton.BottomSprite.LocalScal = new UnityEngine.Vector3(210, 50, 1);
            // The collider is off so the name plate does not take touches meant for the icon.
            labelButton.BoxCollider.enabled = false;
            labelButton.LocalPosition = nameOffset;
            

            CYDATO.FUIButton button = CYDATO.FUI.OneSpriteButtonWidthId(entrance.GameObj, function.icon, iconOffset);
            // The icon's hit area is widened to 200 by 300 and centered 30 below the button's
            // origin.
            button.BoxCollider.size = new UnityEngine.Vector3(200, 300, 0);
            UnityEngine.Vector3 center = button.BoxCollider.center;
            center.x = 0;
            center.y = -30;
            button.BoxCollider.center = center;
            // The function id travels as the click arg and reaches OnEnter.
            button.AddEvent(CYDATO.FEventType.OnClick, this.OnEnter, function.funcId);
            //tip
            if (function.funcId == EFunction.Qualifying)
            {
                LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.qualifying_credit, button, 40, 40, 3060);
            }
            else if (function.funcId == EFunction.WarFame)
            {
                LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.war_fame, button, 40, 40, 3060);

            }
            new CYDATO.FUILabel(entrance.GameObj, LSingleton<MCsv>.Instance.Str("opentime"), titleFontId, tileLabelOffset, UIWidget.Pivot.Center);
            new CYDATO.FUILabel(entrance.GameObj, function.openTime, timeFontId, timeLabelOffset, UIWidget.Pivot.Right);
            // Hides the whole tile panel for a function that is not open at this moment.
            if(!LSingleton<MTask>.Instance.FuncIsOpen(function.funcId))
            {
                entrance.Active = false;
            }
        }
    }

    private void OnClose(object obj, object arg, object isPress)
    {
        // Pressing down plays the button animation; releasing closes the UI.
        if ((bool)isPress == false)
        {
            DestoryUI();
            return;
        }
        CYDATO.FUITool.UIAnimation(((CYDATO.FUIButton)obj).transform, 7);
    }

    /// <summary>
    /// Closes first, then forwards the function id to UIMain as a release, so the destroy hook has
    /// already reset mEnterFrom.
    /// </summary>
    private void OnEnter(object obj, object arg, object isPress)
    {
        DestoryUI();
        CYDATO.MainSingleton<UIMain>.Instance.OnFuncPress(null, arg, false);
    }

    private void OnLeft(object obj, object arg, object isPress)
    {
        if ((bool)isPress == false)
        {
            // A release scrolls by +itemsPressStep within the stored bounds; OnRight passes the
            // same arguments with the step negated.
            LSingleton<UIBattleRefReward>.Instance.OnRefItems((UnityEngine.GameObject)arg, this.itemsLeftPos, this.itemsRightPos, itemsPressStep);
            return;
        }
        CYDATO.FUITool.UIAnimation(((CYDATO.FUIButton)obj).transform, 7);
    }

    private void OnRight(object obj, object arg, object isPress)
    {
        if ((bool)isPress == false)
        {
            var gameobj = (UnityEngine.GameObject)arg;
            LSingleton<UIBattleRefReward>.Instance.OnRefItems(gameobj, this.itemsLeftPos, this.itemsRightPos, -itemsPressStep);
            return;
        }
        CYDATO.FUITool.UIAnimation(((CYDATO.FUIButton)obj).transform, 7);
    }
}
