/*
 * Builds and refreshes a team-making window with three tabs (nearby teams, nearby players, own
 * team), a chat preview and three member slots that show 3D character models. OnInit picks the
 * team category and tab, then either creates the window or, if it is already active, switches the
 * tab. OnPressTable routes each tab to a builder that replaces the right-hand root (TableBase),
 * while CreatePlayerList replaces the left-hand root (LeftBase) and spawns one actor per member.
 * All roots live in mCacheWidget, are destroyed and rebuilt on each refresh, and are reset on
 * destroy. Server-driven callbacks (OnRefTeam, OnNearbyPlayer, OnChatInfo) redraw only while the
 * window exists.
 */
using CYDATO;
using UnityEngine;
using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// Singleton window; every drawing method assumes OnCreateUI has run, so WindowParent and
/// mCacheWidget exist.
/// </summary>
public class UIMakeTeam : UISingleton<UIMakeTeam>
{
	//生成缓存的Widget，用于节省重复获取组件.
	class CacheWidget
	{
		/// <summary>
		/// Root of the clipped chat preview panel; OnChatInfo destroys and recreates it on each
		/// call.
		/// </summary>
		public GameObject ChatBase = null;
		/// <summary>
		/// Three tab buttons; the index must equal the int value of the matching TeamTabType,
		/// because OnPressTable highlights the button whose index equals (int)mTeamTabType.
		/// </summary>
		public FUIButton[] TableBtns = null;
		/// <summary>
		/// Root of the right-hand panel; CreateMainTeamInfo, CreateNearbyTeamInfo and
		/// OnNearbyPlayer each destroy it and build a new one.
		/// </summary>
		public GameObject TableBase = null;
		/// <summary>
		/// Root of the three member slots and their spawned actors; DespwnPlayerList destroys it.
		/// </summary>
		public GameObject LeftBase = null;
		/// <summary>
		/// Recruit buttons of the empty slots; stays null unless the local player leads the
		/// displayed main team, and the countdown tick does nothing while it is null.
		/// </summary>
		public List<FUIButton> leftAddLabel = null;	//召集标签
        public FUIButton mBtnChooseType = null; //选择队伍类型
        /// <summary>
        /// Highlight sprite that marks the selected row in the nearby-team list and is moved
        /// between rows.
        /// </summary>
        public FUISprite LastChooseLine = null; 
        /// <summary>
        /// Child of TableBase, so destroying TableBase also destroys it; DoChooseTeamType rebuilds
        /// it on its own when only the list changes.
        /// </summary>
        public GameObject FSGBase = null;       //队伍列表

	}
	
	/// <summary>
	/// Null before creation and after OnDestoryUI; public refresh methods check it before drawing.
	/// </summary>
	CacheWidget mCacheWidget = null;

	/// <summary>
	/// Upper bound on chat lines copied into the preview.
	/// </summary>
	private static readonly int COUNT_CHAT_SIMPLE_INFO = 4;
    /// <summary>
    /// Number of member slots per team; slot x positions and the "/3" capacity text rely on it.
    /// </summary>
    private static readonly int COUNT_ACTOR = 3;

 	/// <summary>
 	/// Actor per member slot, indexed by slot; despawned before the window is destroyed and
 	/// whenever the left panel is rebuilt.
 	/// </summary>
 	EActor[] mActors = new EActor[COUNT_ACTOR];
	
    /// <summary>
    /// Team category the window is showing; set by OnInit and OnSelectType and reset to Purgatory
    /// on destroy.
    /// </summary>
    EMakeTeam.TeamType mTeamType = EMakeTeam.TeamType.Purgatory;
    /// <summary>
    /// Currently selected tab; OnInit and OnRefTeam may change it before calling OnPressTable.
    /// </summary>
    public EMakeTeam.TeamTabType mTeamTabType = EMakeTeam.TeamTabType.NearbyTeam;


	/// <summary>
	/// Returns the spawned models to the actor manager before the window objects go away.
	/// </summary>
	protected override void BeforeDestoryUI()
	{
		//流程处理不放到 OnDestoryUI 里面，譬如下边代码对 OnDestoryUI 的调用，可能是因为进场景时.
		foreach (EActor actor in mActors)
		{
			if (actor != null)
			{
				AssetManager<ActorManager>.Instance.ReqDespawn(actor);
			}
		}
	}

	/// <summary>
	/// Undoes OnCreateUI: shows the main UI again, drops all cached widgets, resets category and
	/// tab so the next open starts from defaults, clears the team model and tells the server the
	/// window closed.
	/// </summary>
	protected override void OnDestoryUI()
	{
    // OnCreateUI hides the main UI; this is the matching restore.
    UIMain.Instance.RealActive = true;
		mCacheWidget = null;
        mTeamType = EMakeTeam.TeamType.Purgatory;
        mTeamTabType = EMakeTeam.TeamTabType.NearbyTeam;
        MMakeTeam.Instance.Clear();
        CMakeTeam.Instance.ReqClose();
        // -1 marks the recruit cooldown as idle so a reopened window starts with enabled recruit
        // buttons.
        mDrcInviteMessageNum = -1;
	}

    /// <summary>
    /// Close button handler: while the player belongs to a team (nonzero main team id) it asks for
    /// confirmation through a hint window; otherwise it closes at once.
    /// </summary>
    void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        if (MMakeTeam.Instance.GetMainTeamId() != 0)
        {
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("team_close_ui") , OnCloseSure, null, null);
            return;
        }
        else {
            mIsPlayerClose = true;
            DestoryUI();
        }
    }

    /// <summary>
    /// Closes only when backArg is null or boxed false; a true value leaves the window open.
    /// </summary>
    void OnCloseSure(object ReceiveObj, object Arguments, object backArg)
    {
        if (backArg == null || (bool)backArg == false)
        {
            mIsPlayerClose = true;
            DestoryUI();
        }
    }

	/// <summary>
	/// Builds the static frame first (background, close button, chat box, three slot backgrounds,
	/// right background, tab buttons), then fills the chat preview and opens the current tab.
	/// mCacheWidget and TableBtns must exist before OnChatInfo and OnPressTable, which read them.
	/// </summary>
	protected override void OnCreateUI()
	{ 
		mCacheWidget = new CacheWidget();
    UIMain.Instance.RealActive = false;
        //底图.
        FUI.SpriteWithId(WindowParent, 5009, UIWidget.Pivot.TopLeft, new FVector4(1280, 720, 0, 0));

        //组队大厅.
        FUI.Label(WindowParent, MCsv.Instance.Str("zuduiDating"), 12102315, UIWidget.Pivot.TopLeft, new FVector2(0, 320));
        //返回.
        FUIButton btnclose = FUI.OneSpriteButtonWidthId(WindowParent, 3222, 
            new FVector4(0, 0, 607.84f, 319.9f));
        // Box collider size is total width and height, so adding 20 on x and y enlarges the tap
        // area of the small close icon by 10 units on each side.
        btnclose.BoxCollider.size += new Vector3(20, 20, 0);
        btnclose.AddEvent(FEventType.OnClick, OnClose);

		//聊天框背景.
        FUI.SpriteWithId(WindowParent, 5004, UIWidget.Pivot.TopLeft,
			new FVector4(786, 428, - 220, 68));

		//队伍城镇按钮.
		FUIButton btnChat = FUI.OneSpriteButtonWidthId(WindowParent, 5004,
			new FVector4(786, 192, - 220, - 242));
		// The chat box doubles as a button that opens team-channel chat.
		btnChat.AddEvent(FEventType.OnClick, OnPressChat);

		//组队信息.
		FUI.SpriteWithId(WindowParent, 5004, UIWidget.Pivot.TopLeft,
			new FVector4(226, 376, - 476, 74));
		FUI.SpriteWithId(WindowParent, 5004, UIWidget.Pivot.TopLeft,
			new FVector4(226, 376, - 220, 74));
		FUI.SpriteWithId(WindowParent, 5004, UIWidget.Pivot.TopLeft,
			new FVector4(226, 376, 36, 74));

		//右边背景.
		FUI.SpriteWithId(WindowParent, 5004, UIWidget.Pivot.TopLeft,
			new FVector4(420, 508, 403, - 26));

		//队伍选项.
		mCacheWidget.TableBtns = new FUIButton[3];
		// Tab 0 starts with the selected background (3021) and the others with 6027; OnPressTable
		// repaints all three once a tab is chosen.
		mCacheWidget.TableBtns[0] = FUI.OneSpriteButtonWidthId(WindowParent, 3021,
			new FVector4(100, 48, 256, 248));
		FUI.AddLabelToButton(mCacheWidget.TableBtns[0],MCsv.Instance.Str("team_nearby_team"), 10102315);

		// The tab enum travels as the event argument and is unboxed by the three-argument
		// OnPressTable overload.
		mCacheWidget.TableBtns[0].AddEvent(FEventType.OnClick, OnPressTable, EMakeTeam.TeamTabType.NearbyTeam);

		mCacheWidget.TableBtns[1] = FUI.OneSpriteButtonWidthId(WindowParent, 6027,
			new FVector4(100, 48, 358, 248));
		FUI.AddLabelToButton(mCacheWidget.TableBtns[1],MCsv.Instance.Str("team_nearby_player"), 10102315);

		mCacheWidget.TableBtns[1].AddEvent(FEventType.OnClick, OnPressTable, EMakeTeam.TeamTabType.NearbyPlayer);

		mCacheWidget.TableBtns[2] = FUI.OneSpriteButtonWidthId(WindowParent, 6027,
			new FVector4(100, 48, 460, 248));
		FUI.AddLabelToButton(mCacheWidget.TableBtns[2],MCsv.Instance.Str("team_main_team"), 10102315);
		mCacheWidget.TableBtns[2].AddEvent(FEventType.OnClick, OnPressTable, EMakeTeam.TeamTabType.MainTeam);

		// Draws the chat preview, then builds the tab held in mTeamTabType (set earlier by
		// OnInit).
		OnChatInfo();
		OnPressTable(mTeamTabType);
	}

    /// <summary>
    /// Opens the team chat only while the window exists, since the chat window is parented to
    /// WindowParent.
    /// </summary>
    public void ShowChatWindow()
    {
        if (WindowParent != null)
        {
            OnPressChat(null, null, null);
        }
       
    }

	/// <summary>
	/// Copies up to four entries from the end of the all-channel list, replaces the preview panel
	/// and draws one row per copied entry. Example with six entries m0..m5: chats becomes [m5, m4,
	/// m3, m2]; row 0 at y 50 shows chats[3] = m2 and row 3 at y -82 shows m5, so the rows keep the
	/// original list order.
	/// </summary>
	public void OnChatInfo()
	{
		if (WindowParent == null || mCacheWidget == null)
		{
			return ;
		}

		List<EChat> eChats = MChat.Instance.GetInfos(CChat.CHANNEL_TYPE.all);

		List<EChat> chats = new List<EChat>();

		uint nAdd = 0;

		// Walks backwards from the last entry and stops after COUNT_CHAT_SIMPLE_INFO copies; fewer
		// entries just yield a shorter list.
		for (int i = eChats.Count - 1; i >= 0; i--)
		{
			if (nAdd >= COUNT_CHAT_SIMPLE_INFO)
			{
				break;
			}
			chats.Add(eChats[i]);
			nAdd ++;
		}

		int chatsCount = chats.Count;

		FUILeftRowLayout[] lines = new FUILeftRowLayout[COUNT_CHAT_SIMPLE_INFO];
		// The old panel is removed even when there are no chats, so an empty channel shows an
		// empty box.
		if (mCacheWidget.ChatBase != null) 
			GameObject.Destroy(mCacheWidget.ChatBase);
		if (chatsCount > 0)
		{
			mCacheWidget.ChatBase = FUITool.GetAPanel(WindowParent, "show chat").gameObject;
			mCacheWidget.ChatBase.transform.localPosition = new Vector3(-220,-245,0);
			
			UIPanel panel = mCacheWidget.ChatBase.GetComponent<UIPanel>();
			// Soft clipping keeps long chat lines inside a 760 by 200 area, fading the horizontal
			// edges over 20 units.
			panel.clipping = UIDrawCall.Clipping.SoftClip;
			panel.clipRange = new Vector4(0, 0, 760, 200);
			panel.clipSoftness = new Vector2(20, 0);

			for (int i = 0; i < chatsCount; i ++)
			{
				lines[i] = new FUILeftRowLayout(mCacheWidget.ChatBase, "chat simple line" + i.ToString(),
				                                new Vector3(- 366, 50 - 44 * i), Vector2.zero, Direction.Up);

				// Reversed index undoes the backward copy above so older lines sit higher.
				CChat.Instance.Make_Line(lines[i], chats[chatsCount -i - 1]);
			}
		}
	}

	/// <summary>
	/// Clears the left panel: returns actors, destroys LeftBase and drops the recruit button list.
	/// Requires mCacheWidget to be non-null.
	/// </summary>
	private void DespwnPlayerList()
	{
		//流程处理不放到 OnDestoryUI 里面，譬如下边代码对 OnDestoryUI 的调用，可能是因为进场景时.
		foreach (EActor actor in mActors)
		{
			if (actor != null)
			{
				AssetManager<ActorManager>.Instance.ReqDespawn(actor);
			}
		}

		if (mCacheWidget.LeftBase != null)
		{
			// DestroyImmediate removes the root within this call, so a replacement built in the
			// same frame does not overlap the old one.
			GameObject.DestroyImmediate(mCacheWidget.LeftBase);
		}
		// Without this the countdown tick would keep writing to buttons that were just destroyed.
		mCacheWidget.leftAddLabel = null;
	}

	/// <summary>
	/// Rebuilds the left panel for team teamId: one slot per member with model, name, force and
	/// optional leader mark or kick button, then fills the remaining slots up to three with
	/// recruit, wait, join or not-joinable content. If no team info is found, LeftBase stays empty.
	/// </summary>
	private void CreatePlayerList(uint teamId)
	{
		// Ensures old actors are despawned before new ones overwrite entries of mActors.
		if (mCacheWidget.LeftBase != null)
		{
			DespwnPlayerList();
		}
		mCacheWidget.LeftBase =  FUITool.AddEmptyObject(WindowParent, "left base");
		
		PTeamInfo teamInfo = MMakeTeam.Instance.GetTeamInfo(teamId);
        if (teamInfo != null)
        {
            // Slot widgets share one panel so their colliders and labels draw together above the
            // models.
            GameObject roleInfoGo = FUITool.GetAPanel(mCacheWidget.LeftBase, "role info").gameObject;
            roleInfoGo.transform.localPosition = new Vector3(0, 0, -250);

            int i = 0;
            Vector3 lp;
            foreach (PTeamMember info in teamInfo.members)
            {
                //角色模型及信息
                lp = new Vector2(- 476 + i * 256, -60);
                // The actor gets the member's career and avatar before spawning, and is parented
                // under LeftBase so it is removed with the panel.
                mActors[i] = new EActor(info.career, false);
                CActor.Instance.UpdateAvatar(mActors[i], info.avatar);
                AssetManager<ActorManager>.Instance.UISpawn(mActors[i],
                                                            mCacheWidget.LeftBase.transform,
                                                            lp);

                GameObject lineGo = FUITool.AddEmptyObject(roleInfoGo, i.ToString());
                lineGo.transform.localPosition = lp;
                BoxCollider collider = FUITool.AddCollider(lineGo);
                // Collider covers the 226 by 376 slot background; its centre is raised 138 because
                // the slot origin sits near the bottom of the model area.
                collider.size = new Vector3(226, 376);
                collider.center = new Vector3(0,138,collider.center.z);
                // Clicking anywhere on the slot opens the member's detail tips with the member id.
                FUITool.AddEvent(lineGo, FEventType.OnClick, OnPressMember, info.id);

                FUI.SpriteWithId(lineGo, 3059, UIWidget.Pivot.TopLeft, new FVector4(220, 50, 0, 292));
                FUI.Label(lineGo, info.nick, 10102315, UIWidget.Pivot.TopLeft, new FVector2(0, 292));

                FUI.SpriteWithId(lineGo, 3059, UIWidget.Pivot.TopLeft, new FVector4(220, 50, 0, -24));
                FUI.SpriteWithId(lineGo, 1052, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -60, -24));
                UIFontSprite force = new UIFontSprite(lineGo, info.force.ToString(), CYDATO.EFontSpriteStyle.Hurt);
                force.LocalPosition = new Vector3(-6, -24);
                


                // Extra marker drawn only on the team leader's slot.
                if (info.id == teamInfo.leader)
                {
                    FUI.SpriteWithId(lineGo, 14014, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -76, 284));
                }

                // Kick buttons appear only on the player's own team, only when the player leads
                // it, and never on the leader's own slot.
                if (teamInfo.id == MMakeTeam.Instance.GetMainTeamId())
                {
                    if (teamInfo.leader == MRole.Instance.eRole.id
                        && info.id != teamInfo.leader)
                    {
                        FUIButton tb = FUI.OneSpriteButtonWidthId(lineGo, 3170,
	                                                          new FVector4(0, 0, 106, 312));
						
                        tb.AddEvent(FEventType.OnClick, OnRemoveMember, info.id);
                    }
                }
                i++;
            }

            
            // Example: a team of two leaves i = 2, so one empty slot is drawn at x 36.
            if (i < 3)
            {
                // Keeps a single OnUpdate countdown handler per rebuild, attached to the first
                // empty slot, so the counter drops once per tick and not once per empty slot.
                IFOnUpdate o = null;
                for (; i < 3; i++)
                {
                    GameObject lineGo = FUITool.AddEmptyObject(roleInfoGo, i.ToString());
                    lineGo.transform.localPosition = new Vector2(- 476 + i * 256, -60);

                    if (teamInfo.id == MMakeTeam.Instance.GetMainTeamId())
                    {
                        if (teamInfo.leader == MRole.Instance.eRole.id)
                        {
							// List is created lazily, only in the leader branch, which is what
							// lets OnDrcInviteMessageNum skip non-leaders.
							if (mCacheWidget.leftAddLabel == null) mCacheWidget.leftAddLabel = new List<FUIButton>();
							if (o == null)
							{
								o = FUITool.AddEvent(lineGo, FEventType.OnUpdate, OnDrcInviteMessageNum) as IFOnUpdate;
							}

                            FUIButton tempBtn = FUI.OneSpriteButtonWidthId(lineGo, 10027,
                                new FVector4(0, 0, 0, 138));
                            FUILabel do_label = FUI.AddLabelToButton(tempBtn, MCsv.Instance.Str("team_press_invite"), 10101715, new FVector2(0, -60));
                            tempBtn.BoxCollider.size = new Vector3(226, 376);
                            tempBtn.AddEvent(FEventType.OnClick, OnToInviteMessage, teamInfo);

                            mCacheWidget.leftAddLabel.Add(tempBtn);

							// When the list is rebuilt mid-cooldown, new recruit buttons start
							// disabled and show the remaining count.
							if (mDrcInviteMessageNum > 0)
							{
								tempBtn.Enable = false;
								do_label.text = mDrcInviteMessageNum + MCsv.Instance.Str("team_invite_time");
							}
                        }
                        else
                        {
                            // A member who is not the leader only sees a waiting label in empty
                            // slots.
                            FUI.Label(lineGo, MCsv.Instance.Str("team_wait_other"), 10102315, UIWidget.Pivot.TopLeft,
                                new FVector2(0, 125));
                        }
                    }
                    else
                    {
						// On someone else's team, empty slots offer joining only when the model
						// reports the team as joinable.
						if (MMakeTeam.Instance.TeamIsCanIn(teamInfo))
                        {
							FUIButton tempBtn = FUI.OneSpriteButtonWidthId(lineGo, 10027,
							                                               new FVector4(0, 0, 0, 138));
							FUI.AddLabelToButton(tempBtn, MCsv.Instance.Str("team_press_add"), 10101715, new FVector2(0, -60));
							tempBtn.BoxCollider.size = new Vector3(226, 376);
							// OnPress passes the press state in the third argument, so OnToAddTeam
							// animates on press and sends the request on release.
							tempBtn.AddEvent(FEventType.OnPress, OnToAddTeam, teamInfo.id);
							
                        }
                        else
                        {
                            FUI.Label(lineGo, MCsv.Instance.Str("team_not_to_join"), 10102315, UIWidget.Pivot.TopLeft,
                                      new FVector2(0, 125));
                        }
                    }
                }
            }
        }
	}

	/// <summary>
	/// Flags the tips window as opened from the team screen, then requests details for the member
	/// id carried in arg.
	/// </summary>
	void OnPressMember (object obj, object arg, object n)
	{
        TipsSingleton<UIRoleDetailTips>.Instance.IsFromTeam = true;
		CFriend.Instance.RoleDetail ((uint)arg);
	}

    /// <summary>
    /// Sends the kick request for the member id; the slots stay as they are until the team is
    /// refreshed.
    /// </summary>
    void OnRemoveMember(object obj, object arg, object n)
    {
        CMakeTeam.Instance.ReqRemoveMember((uint)arg);
    }
	
    //请求召集队员
	void OnToInviteMessage (object obj, object arg, object n)
	{
        // Picks the recruit message by raw team type code: 1 and 2 read the level limit from their
        // table rows, 3 uses a fixed text. Unknown codes or missing rows send nothing.
        PTeamInfo tinfo = (PTeamInfo)arg;
		
		if(tinfo.info.type == 1)
		{
            ECsvHuntdevil_team temp = null;
            if (MCsv.Instance.TryGetValue(tinfo.info.index, out temp) && temp != null)
			{
				CChat.Instance.SendRecuritWorldMsg (tinfo.id, 
				                                   MCsv.Instance.Str( "huntdevil_team_recurit", new string[] { temp.limit_lv.ToString() }));
			}
		}
        else if (tinfo.info.type == 2)
        {
            ECsvPurgatory temp = null;
            if (MCsv.Instance.TryGetValue(tinfo.info.index, out temp) && temp != null)
            {
                CChat.Instance.SendPuRecuritWorldMsg(tinfo.info.index, tinfo.id,
                                                   MCsv.Instance.Str("purgatory_team_recurit", new string[] { temp.limit_lv.ToString() }));
            }
        }
		else if(tinfo.info.type == 3)
		{
			CChat.Instance.SendGuildwarRecuritMsg (tinfo.id, 
			                                    MCsv.Instance.Str( "gw_recurit"));
		}
		
		// Buttons are disabled and the cooldown starts whichever branch ran above.
		foreach (FUIButton btn in mCacheWidget.leftAddLabel) 
		{
				btn.Enable = false;
		}
		
		
		// Starts a cooldown of ten ticks of the OnUpdate handler added in CreatePlayerList.
		mDrcInviteMessageNum = 10;
	}
	
	/// <summary>
	/// Recruit cooldown counter: -1 idle, above 0 counting down, 0 means the next tick restores the
	/// buttons.
	/// </summary>
	int mDrcInviteMessageNum = -1;

	/// <summary>
	/// 处理组队召集的显示操作
	/// </summary>
	void OnDrcInviteMessageNum(object obj, object arg, object n)
	{
		// Trace from 10: each tick shows the count and decrements, so labels read 10 down to 1;
		// when 1 becomes 0, the next tick restores the invite text, enables the buttons and sets
		// -1, after which both branches skip. The zero check runs before the positive check so "0"
		// is never shown.
		if (mCacheWidget == null || mCacheWidget.leftAddLabel == null) return ;
		
		if (mDrcInviteMessageNum == 0)
		{
			foreach (FUIButton btn in mCacheWidget.leftAddLabel) 
			{
				btn.Label.text = MCsv.Instance.Str("team_press_invite");
				btn.Enable = true;
			}
			
			mDrcInviteMessageNum --;
		}
		
		if(mDrcInviteMessageNum > 0)
		{
			FUIButton btn;
			foreach (FUIButton btn2 in mCacheWidget.leftAddLabel) 
			{
				btn = btn2;
				// Wider label so the count plus suffix fits on one line.
				btn.Label.MaxWidth = 250;
				btn.Label.text = mDrcInviteMessageNum + MCsv.Instance.Str("team_invite_time");
			}
			
			mDrcInviteMessageNum --;
		}
	}

	/// <summary>
	/// Press plays button animation 7 and returns; release sends the join request for the team id
	/// in arg.
	/// </summary>
	void OnToAddTeam(object obj, object arg, object ispress)
	{
		if ((bool)ispress)
		{
			FUITool.UIAnimation(((FUIButton)obj).transform, 7, null, null);
			return;
		}

		CMakeTeam.Instance.ReqEnterTeam((uint)arg);
	}

	/// <summary>
	/// Opens the compact chat window on the team channel inside this window.
	/// </summary>
	void OnPressChat(object obj, object arg, object n)
	{
        UIChat.Instance.CreateSimpleUI(WindowParent, CChat.CHANNEL_TYPE.team, CChat.CHANNEL_TYPE.team);
	}

	/// <summary>
	/// Event adapter that unboxes the tab enum from the event argument.
	/// </summary>
	void OnPressTable(object obj, object arg, object n)
	{
		OnPressTable((EMakeTeam.TeamTabType)arg);
	}

	/// <summary>
	/// Records the tab, repaints all tab backgrounds and builds the selected tab's content. Nearby
	/// players only sends a request; its right panel is drawn later by OnNearbyPlayer.
	/// </summary>
	void OnPressTable(EMakeTeam.TeamTabType type)
	{
		mTeamTabType = type;

		if (mCacheWidget.TableBtns != null)
		{
			for (int i = 0; i < mCacheWidget.TableBtns.Length; i++)
			{
				// Works only while the tab enum values equal the button indexes 0 to 2.
				if (i == (int)mTeamTabType )
				{
					mCacheWidget.TableBtns[i].BackSprite.IconId = 3021;
					
					switch (mTeamTabType)
					{
					case EMakeTeam.TeamTabType.MainTeam:
						CreateMainTeamInfo();
						// Own team or no team: a zero id shows the empty or not-joinable slot
						// states via GetTeamInfo.
						CreatePlayerList(MMakeTeam.Instance.GetMainTeamId());
						break;
					
					case EMakeTeam.TeamTabType.NearbyPlayer:
						CreateNearbyPlayerInfo();
                        // Keeps the own team on the left while the right panel waits for the
                        // server's player list.
                        CreatePlayerList(MMakeTeam.Instance.GetMainTeamId());
						break;
					
					case EMakeTeam.TeamTabType.NearbyTeam:
						// The left panel is filled by DoChooseTeamType selecting the first listed
						// team.
						CreateNearbyTeamInfo();
						break;
					}
				}
				else
				{
					mCacheWidget.TableBtns[i].BackSprite.IconId =  6027;
				}
			}
		}
	}

	/// <summary>
	/// 显示主队伍信息
	/// </summary>
	void CreateMainTeamInfo()
	{
        // Replaces the right panel. With a main team it shows category title, name, level range,
        // remaining count, category icon and reward items, plus exit and possibly start buttons;
        // without a team it shows only a create button.
        if (mCacheWidget != null)
        {
            if (mCacheWidget.TableBase != null)
            {
               GameObject.DestroyImmediate(mCacheWidget.TableBase);
            }

            mCacheWidget.TableBase = FUITool.AddEmptyObject(WindowParent, "right base");

            PTeamInfo tempInfo = MMakeTeam.Instance.GetMainTeam();
            if (tempInfo != null)
            {

                //生成队伍类型 及 其他信息界面
				EMakeTeam.TeamType type = (EMakeTeam.TeamType)tempInfo.info.type;
				// The team's index is the key into the category's table.
				uint sceneID = tempInfo.info.index;
                string title = "";
                string name = "";
                string lvl = "";
                uint icon = 0;
                List< uint> dl = new List< uint>();
                string count = "";
                uint x = 0;
                uint y = 0;

                switch (type)
				{
                    case EMakeTeam.TeamType.Huntdevil:
						ECsvHuntdevil_team htBase = MCsv.Instance.Get< ECsvHuntdevil_team>(sceneID, true);
						// Missing or invalid rows leave TableBase empty, with no exit or create
						// button.
						if(htBase == null || htBase.scene_id <= 0) return;
                        // Instance row key is scene_id times ten; for example scene_id 12 reads
                        // key 120.
                        ECsvInstance icsv = MCsv.Instance.Get< ECsvInstance>((uint)htBase.scene_id * 10, true);

						title = MCsv.Instance.Str("helper_wanmo");
						name = htBase.team_name;
						// Level text is "1-" plus the limit; limit 30 gives "1-30" followed by the
						// unit string.
						lvl = "1-" + htBase.limit_lv + MCsv.Instance.Str("singleLvl");
						
                        icon = 1703004;
                        x = 140;
                        y = 140;
                        count = MMakeHuntdevil.Instance.LootCount + "/" + MMakeHuntdevil.Instance.GetRefreshCount();

                        if (icsv.drop_list1 != null)
                        {
                            foreach (uint sint in icsv.drop_list1)
                            {
                                uint i = sint;
                                // Zero entries in the drop list are skipped.
                                if (i != 0) dl.Add(i);
                            }
                        }
                        break;

                    case EMakeTeam.TeamType.Purgatory:
                        ECsvPurgatory pBase = MCsv.Instance.Get<ECsvPurgatory>(sceneID, true);
                        if (pBase == null) return;
                        //存入各项数值
                        title = MCsv.Instance.Str("helper_lianyu");
                        name = pBase.title;
                        lvl = pBase.limit_lv;
                        icon = pBase.icon_id;
						count = MMakePurgatory.Instance.RemainCnt + "/" + MMakePurgatory.Instance.MaxBattleCount;
						
                        // Rewards are '|'-separated ids; pieces that are not valid uint are
                        // skipped, so "1001|x|1002" yields 1001 and 1002.
                        string[] rewardStrs = pBase.reward_id.Split('|');
                        foreach (string ss in rewardStrs)
                        {
                            uint i = 0;

                            if (!uint.TryParse(ss, out i))
                            {
                                continue;
                            }

                            dl.Add(i);
                        }
                        
						break;

					case EMakeTeam.TeamType.Guildwar:
						// Guild war uses the player's own name and level and has no reward items.
						title = MCsv.Instance.Str("gw_0");
						name = MRole.Instance.eActor.nick;
						lvl = MRole.Instance.eActor.level.ToString();
						icon = 1703006;
                        x = 140;
                        y = 140;
						break;
                }

				// The name follows the title inside an NGUI color tag.
				FUI.Label(mCacheWidget.TableBase, title + " [3cdc6a]" + name, 11101715, 
				          UIWidget.Pivot.Center, new FVector2(220, 184));

				FUI.Label(mCacheWidget.TableBase, MCsv.Instance.Str("Level_Rank"), 
				          10101815, UIWidget.Pivot.Center, new FVector2(220, 148));
				FUI.Label(mCacheWidget.TableBase, lvl, 10102315, 
				          UIWidget.Pivot.Center, new FVector2(296, 148));
				
				FUI.Label(mCacheWidget.TableBase, MCsv.Instance.Str("Purgatoty_left_times"), 
				          10101815, UIWidget.Pivot.Center, new FVector2(220, 114));
				FUI.Label(mCacheWidget.TableBase,count, 10102315, UIWidget.Pivot.Center, 
				          new FVector2(386, 114));
				
				FUI.SpriteWithId(mCacheWidget.TableBase, 5008, UIWidget.Pivot.TopLeft, 
				         new FVector4(368, 7, 395, 72));
				FUI.SpriteWithId(mCacheWidget.TableBase, (int)icon, UIWidget.Pivot.TopLeft, 
				                 new FVector4(x,y, 395, 0));
				FUI.SpriteWithId(mCacheWidget.TableBase, 5008, UIWidget.Pivot.TopLeft, 
				         new FVector4(368, 7, 395, -70));
				FUI.Label(mCacheWidget.TableBase, MCsv.Instance.Str("Purgatoty_reward"), 10102315, 
				          UIWidget.Pivot.TopLeft, new FVector2(395, -113));

                FUIScrollGroup fsg = new FUIScrollGroup(mCacheWidget.TableBase,
				                                        new Vector2(400, -198), new Vector4(0, 0, 390, 150),
				                                        Vector2.zero, FUIScrollGroup.STYLE.HORIZONTAL, true);

				// Reward items start at x -144 and are spaced 100 apart inside the horizontal
				// scroll group.
				Vector2 v2 = new Vector2(-144, 0);
				
				foreach (uint u in dl)
				{
					uint index = u;
					
					FUIButton btnsa = CYDATOEx.ButtonItem(index, fsg.GameObj, v2,0.8f);
					
					fsg.AddObject(btnsa.GameObj);
					
					v2.x += 100;
				}
				
				FUIButton ioctb = new FUIButton(mCacheWidget.TableBase, 3072, MCsv.Instance.Str("team_exit_cast"), 11102315);
				ioctb.LocalScal = new Vector3(160, 68 , 1);
				// A leader's exit button moves left to x 276 so the start button can take x 528.
				if (tempInfo.leader == MRole.Instance.eRole.id)
				{
					ioctb.LocalPosition = new Vector3(276, -310);
				}
				else
				{
					ioctb.LocalPosition = new Vector3(528, -310);
				}
				
				ioctb.AddEvent(FEventType.OnPress, OnPressToExit);


                if (tempInfo.leader == MRole.Instance.eRole.id)
				{
					// Tests the window's selected mTeamType, not the type stored on the team.
					if (mTeamType == EMakeTeam.TeamType.Purgatory 
						|| mTeamType == EMakeTeam.TeamType.Huntdevil
						|| mTeamType == EMakeTeam.TeamType.Guildwar)
					{
						FUIButton ioc = new FUIButton(mCacheWidget.TableBase, 3072, 
									MCsv.Instance.Str("kaishiZhandou"), 11102315);
						ioc.LocalScal = new Vector3(160, 68 , 1);
						ioc.LocalPosition = new Vector3(528, -310);
						ioc.AddEvent(FEventType.OnPress, OnPressToBattle);
					}
				}
			}
			else
			{
				FUIButton tempBtn = new FUIButton(mCacheWidget.TableBase, 3072, 
			    		                                MCsv.Instance.Str("chuangjianDuiwu"), 11102315);
				tempBtn.LocalScal = new Vector3(160, 68 , 1);
				tempBtn.LocalPosition = new Vector3(528, -310);

				tempBtn.AddEvent(FEventType.OnPress, OnPressToCreate);
			}

			// The guild war status label is added with or without a team and rewritten every
			// update by OnGWTimeUpdate.
			if (mTeamType == EMakeTeam.TeamType.Guildwar)
			{
				FUILabel ss = FUI.Label(mCacheWidget.TableBase, CGuildWar.Instance.GetFullStateDesc(), 10102315, UIWidget.Pivot.TopLeft,  new FVector2(400, -245));
				ss.AddEvent(FEventType.OnUpdate, OnGWTimeUpdate);
			}
		}
	}
	
	/// <summary>
	/// Per-update handler: writes the current status text, then advances the guild war state, so
	/// the label shows the state from before this tick's update.
	/// </summary>
	void OnGWTimeUpdate(object obj, object arg, object isPress)
	{
		FUILabel lb = obj as FUILabel;
		
		if (lb == null) return ;
		
		lb.text = CGuildWar.Instance.GetFullStateDesc();
		CGuildWar.Instance.UpdateState();
	}
	
    /// <summary>
    /// Press animates; release disables the button against repeat presses and asks the server to
    /// enter the stage. In guild war mode, an unready state shows a message, requests fresh info
    /// and keeps the button enabled.
    /// </summary>
    void OnPressToBattle(object obj, object arg, object isPress)
	{
		FUIButton btn = (FUIButton)obj;
		if ((bool)isPress)
		{
			FUITool.UIAnimation(btn.transform, 7, null, null);
			return;
		}
		
		if (mTeamType == EMakeTeam.TeamType.Guildwar)
		{
			if (!CGuildWar.Instance.IsCanBattle())
			{
				UIErrorTips.Instance.CreateMessageWindow(MCsv.Instance.Str("gw_39"), true, 1.5f);
				CGuildWar.Instance.ToGetInfo();
				return ;
			}
		}
		btn.Enable = false;
		CMakeTeam.Instance.ReqEnterStage();
	}

    /// <summary>
    /// Press animates; release disables the button and sends the leave request.
    /// </summary>
    void OnPressToExit(object obj, object arg, object isPress)
	{
		FUIButton btn = (FUIButton)obj;
		if ((bool)isPress)
		{
			FUITool.UIAnimation(btn.transform, 7, null, null);
			return;
		}

		btn.Enable = false;
		CMakeTeam.Instance.ReqExitTeam();
	}

    /// <summary>
    /// Press animates; release disables the button and sends a create request for the selected
    /// category.
    /// </summary>
    void OnPressToCreate(object obj, object arg, object isPress)
    {
		FUIButton btn = (FUIButton)obj;
		if ((bool)isPress)
		{
			FUITool.UIAnimation(btn.transform, 7, null, null);
			return;
		}
		
		btn.Enable = false;
        CMakeTeam.Instance.ReqCreateTeam(mTeamType);

        // For Huntdevil and Purgatory the window closes right after the create request; other
        // categories stay open.
        if (mTeamType == EMakeTeam.TeamType.Huntdevil
           || mTeamType == EMakeTeam.TeamType.Purgatory
           )
        {
            DestoryUI();
        }
    }

	/// <summary>
	/// 显示附近队伍
	/// </summary>
	void CreateNearbyTeamInfo()
	{
	    // Replaces the right panel with the team list for mTeamType and a create or exit button.
	    // Huntdevil and Purgatory also get a chooser listing the shown types except guild war.
	    if (mCacheWidget != null)
	    {  
	        if (mCacheWidget.TableBase != null)
	        {
	            GameObject.DestroyImmediate(mCacheWidget.TableBase);
	        }

	        mCacheWidget.TableBase = FUITool.AddEmptyObject(WindowParent, "right base");

            if (mTeamType == EMakeTeam.TeamType.Huntdevil
                || mTeamType == EMakeTeam.TeamType.Purgatory
            )
            {
                // Chooser button is kept in mCacheWidget so OnSelectType can relabel it.
                mCacheWidget.mBtnChooseType = FUI.TwoSpriteButtonWidthId(mCacheWidget.TableBase, 13004, 3065, new FVector4(0,0,320,-310));
                mCacheWidget.mBtnChooseType.MiddleSprite.LocalPosition = new Vector3(91, 0);
                FUIPop tempPop = new FUIPop(mCacheWidget.mBtnChooseType, 3057, -1,-1,222, OnSelectType, Direction.Up);
                tempPop.LocalPosition = new Vector2(0, 28);

                foreach (EMakeTeam.TeamType t in EMakeTeam.ShowTeamTypes)
	            {
                    if (t == EMakeTeam.TeamType.Guildwar) continue;

                    // The list is built when the current type is reached in ShowTeamTypes; if
                    // mTeamType is not in that list, no team list appears in this branch.
                    if (t == mTeamType)
                    {
                        FUI.AddLabelToButton(mCacheWidget.mBtnChooseType, MMakeTeam.Instance.Type2Title(t), 11101715, new FVector2(-32, 0));
                        DoChooseTeamType();
                    }
                   
                    // Each pop entry's id is the type's int as text, which OnSelectType parses
                    // back.
                    tempPop.AddButton(((int)(t)).ToString(), 3058, new FVector2(186, 56), -1, MMakeTeam.Instance.Type2Title(t), 11101715);
	            }
            }
            else
            {
                DoChooseTeamType();
            }

	        PTeamInfo tinfo = MMakeTeam.Instance.GetMainTeam();
	        if (tinfo == null)
	        {
	            FUIButton tempBtn = new FUIButton(mCacheWidget.TableBase, 3072, 
	                        MCsv.Instance.Str("chuangjianDuiwu"), 11102315);
				tempBtn.LocalScal = new Vector3(160, 68 , 1);
				tempBtn.LocalPosition = new Vector3(528, -310);
	            tempBtn.AddEvent(FEventType.OnPress, OnPressToCreate);
	        }
	        else
	        {
				FUIButton tempBtn = new FUIButton(mCacheWidget.TableBase, 3072, 
				    		                      MCsv.Instance.Str("team_exit_cast"), 11102315);
				tempBtn.LocalScal = new Vector3(160, 68 , 1);
				tempBtn.LocalPosition = new Vector3(528, -310);
				tempBtn.AddEvent(FEventType.OnPress, OnPressToExit);
	        }
	    }
	}

    /// <summary>
    /// Pop callback: converts the entry id back into a team type, then relabels the chooser and
    /// rebuilds the list if the chooser still exists.
    /// </summary>
    void OnSelectType(string index, FUIButton selectButton)
    {
        mTeamType = (EMakeTeam.TeamType)int.Parse(index);
        if (mCacheWidget != null &&
            mCacheWidget.mBtnChooseType != null
            && mCacheWidget.mBtnChooseType.transform != null
            )
        {
            mCacheWidget.mBtnChooseType.Label.text = MMakeTeam.Instance.Type2Title(mTeamType);
            DoChooseTeamType();
        }
    }

    /// <summary>
    /// 处理类型选择
    /// </summary>
    void DoChooseTeamType()
    {
        // Rebuilds FSGBase with headers and up to 22 rows of teams of mTeamType, clears the left
        // panel, then auto-selects the first row. Requires TableBase, which the list is parented
        // to.
        if (mCacheWidget != null
            && mCacheWidget.TableBase != null)
        {
            if (mCacheWidget.FSGBase != null)
            {
                GameObject.DestroyImmediate(mCacheWidget.FSGBase);
            }
            mCacheWidget.FSGBase = FUITool.AddEmptyObject(mCacheWidget.TableBase, "FSGBase");

            // Fetched before the left panel is cleared; the list itself is only read here.
            List<PTeamInfo> tList = MMakeTeam.Instance.GetType2Teams(mTeamType);

            DespwnPlayerList();

            GameObject teamObj = null;
            uint tid = 0;
            FUISprite fss = FUI.SpriteWithId(mCacheWidget.FSGBase, 14010, UIWidget.Pivot.TopLeft,
                                         new FVector4(3, 410, 402, 172));
            fss.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));

            FUI.SpriteWithId(mCacheWidget.FSGBase, 14010, UIWidget.Pivot.TopLeft, new FVector4(3, 496, 420, -26));
            FUI.Label(mCacheWidget.FSGBase, MCsv.Instance.Str("team_leader"), 11101715, UIWidget.Pivot.TopLeft,
                      new FVector2(303, 198));

            FUI.Label(mCacheWidget.FSGBase, MMakeTeam.Instance.Type2Title(mTeamType), 11101715, UIWidget.Pivot.TopLeft,
                      new FVector2(514, 196));

            int cnt = 0;
            if (tList.Count > 0)
            {
                FUIScrollGroup fgs = new FUIScrollGroup(mCacheWidget.FSGBase,
                                                      new Vector2(403, -52), new Vector4(0, 0, 450, 446),
                                                      Vector2.zero, FUIScrollGroup.STYLE.VERTICLE, true);
                // Rows start at y 196 and step down 53: 196, 143, 90 and so on.
                Vector3 lp = new Vector3(0, 196, 0);
                foreach (PTeamInfo ti in tList)
                {
                    // Teams without members are skipped and do not count toward the row limit.
                    if (ti.members != null && ti.members.Count > 0)
                    {
                        GameObject lineGo = FUITool.AddEmptyObject(fgs.GameObj, ti.id.ToString());
                        lineGo.transform.localPosition = lp;

                        string leader = "";
                        // Capacity is fixed at three, matching the member slots.
                        string count = ti.members.Count.ToString() + "/3";
                        string title = "";

                        // Leader name comes from the member whose id equals the leader id; empty
                        // if none matches.
                        foreach (PTeamMember i in ti.members)
                        {
                            if (i.id == ti.leader)
                            {
                                leader = i.nick;
                                break;
                            }
                        }

                        switch (mTeamType)
                        {
                            case EMakeTeam.TeamType.Purgatory:
                                ECsvPurgatory temp = null;
                                if (MCsv.Instance.TryGetValue<ECsvPurgatory>(ti.info.index, out temp) && temp != null)
                                {
									// English layout puts the level on its own line and, below,
									// scales that label down to 20 by 16.
									if (SConfig.IsEN())
									{
                                    	title = temp.title + '\n' + temp.limit_lv;
									}
									else
									{
										title = temp.title + temp.limit_lv;
									}
                                }
                                break;

                            case EMakeTeam.TeamType.Huntdevil:
                                ECsvHuntdevil_team temp2 = null;
                                if (MCsv.Instance.TryGetValue<ECsvHuntdevil_team>(ti.info.index, out temp2) && temp2 != null)
                                {
                                    title = temp2.team_name;
                                }
                                break;

                        }
	
                        FUI.Label(lineGo, leader, 10102315, UIWidget.Pivot.Center, new FVector2(-186, 0));

                        // The count uses a different style when the team can be joined.
                        FUI.Label(lineGo, count, MMakeTeam.Instance.TeamIsCanIn(ti) ? 10101015 : 10101315, 
                                  UIWidget.Pivot.Right, new FVector2(6, 0));

						if (SConfig.IsEN())
						{
                        	FUI.Label(lineGo, title, 10101015, UIWidget.Pivot.TopLeft, new FVector2(110, 0)).LabelScal = new Vector3 (20, 16);
						}
						else
						{
							FUI.Label(lineGo, title, 10101015, UIWidget.Pivot.TopLeft, new FVector2(110, 0));
						}

                        BoxCollider collider = FUITool.AddCollider(lineGo);
                        collider.size = new Vector3(410, 56);

                        // The row object is also supplied to the handler, which reads its first
                        // parameter as the row GameObject.
                        FUITool.AddEvent(lineGo, FEventType.OnClick, OnPressTeam, ti.id, lineGo);
                        
                        fgs.AddObject(lineGo);
                        // Remembers the first drawn row for automatic selection.
                        if (teamObj == null)
                        {
                            teamObj = lineGo;
                            tid = ti.id;
                        }

						FUISprite fsp2 = FUI.SpriteWithId(lineGo, 14010, UIWidget.Pivot.TopLeft,
							                                 new FVector4(3, 410, 0, -26));
						fsp2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                        
                        lp.y -= 53;

                        // The check runs before the increment, so rows stop after the 22nd one is
                        // added.
                        if (cnt > 20) break;
                        cnt++;
                    }
                    

                }
            }
            // Selecting the first team fills the left panel; with no rows the left panel stays
            // empty.
            if (teamObj != null)
            {
                OnPressTeam(teamObj, tid, null);
            }
        }
    }

    /// <summary>
    /// Moves the selection highlight onto the clicked row, creating it when absent or when its
    /// object was destroyed with an earlier list, then shows that team's members on the left.
    /// </summary>
    void OnPressTeam(object obj, object arg, object n)
    {
        GameObject tbj = (GameObject)obj;

        if (mCacheWidget.LastChooseLine == null
            || mCacheWidget.LastChooseLine.transform == null
            )
        {
            mCacheWidget.LastChooseLine = FUI.SpriteWithId(tbj, 10042, UIWidget.Pivot.TopLeft, 
               new FVector4(408, 53, 0, 0));
        }
        else
        {
            mCacheWidget.LastChooseLine.Parent = tbj;
            // Resets x and y to the row origin while keeping the sprite's depth.
            mCacheWidget.LastChooseLine.transform.localPosition = new Vector3(0, 0,
                     mCacheWidget.LastChooseLine.transform.localPosition.z);
        }


        uint tmp = (uint)arg;
        
        DespwnPlayerList();

        CreatePlayerList(tmp);
    }

   

	/// <summary>
	/// Request only; the list arrives later through OnNearbyPlayer.
	/// </summary>
	void CreateNearbyPlayerInfo()
	{
        CMakeTeam.Instance.ReqNearbyPlayers();
	}
	
	public void OnNearbyPlayer(List<PTeamMember> players)
	{
		// Ignores a late reply once the window is gone or another tab is selected.
		if (WindowParent != null
		    && isActive
		    && mCacheWidget != null
		    && mTeamTabType == EMakeTeam.TeamTabType.NearbyPlayer)
		{
			if (mCacheWidget.TableBase != null)
			{
				GameObject.DestroyImmediate(mCacheWidget.TableBase);
			}
			
			// Rebuilds the right panel: create button without a team, otherwise exit plus a start
			// button for leaders, then headers and up to 32 player rows.
			mCacheWidget.TableBase = FUITool.AddEmptyObject(WindowParent, "right base");

			PTeamInfo tinfo = MMakeTeam.Instance.GetMainTeam();
			if (tinfo == null)
			{
				FUIButton tempBtn = new FUIButton(mCacheWidget.TableBase, 3072, 
				                                  MCsv.Instance.Str("chuangjianDuiwu"), 11102315);
				tempBtn.LocalScal = new Vector3(160, 68 , 1);
				tempBtn.LocalPosition = new Vector3(528, -310);
				tempBtn.AddEvent(FEventType.OnPress, OnPressToCreate);
			}
			else
			{
				FUIButton tempBtn = new FUIButton(mCacheWidget.TableBase, 3072, 
				                                  MCsv.Instance.Str("team_exit_cast"), 11102315);
				tempBtn.LocalScal = new Vector3(160, 68 , 1);
				
				if (tinfo.leader == MRole.Instance.eRole.id)
				{
					tempBtn.LocalPosition = new Vector3(276, -310);
				}
				else
				{
					tempBtn.LocalPosition = new Vector3(528, -310);
				}
				
				tempBtn.AddEvent(FEventType.OnPress, OnPressToExit);
				
				if (tinfo.leader == MRole.Instance.eRole.id)
				{
					// Unlike CreateMainTeamInfo, guild war here also requires IsCanBattle before
					// the start button is shown.
					if (mTeamType == EMakeTeam.TeamType.Purgatory 
                        || mTeamType == EMakeTeam.TeamType.Huntdevil
						|| (mTeamType == EMakeTeam.TeamType.Guildwar && CGuildWar.Instance.IsCanBattle()))
					{
						FUIButton ioc = new FUIButton(mCacheWidget.TableBase, 3072, 
						                              MCsv.Instance.Str("kaishiZhandou"), 11102315);
						ioc.LocalScal = new Vector3(160, 68 , 1);
						ioc.LocalPosition = new Vector3(528, -310);
						ioc.AddEvent(FEventType.OnPress, OnPressToBattle);
					}
				}
			}

			FUISprite fspElement1 = FUI.SpriteWithId(mCacheWidget.TableBase, 14010, UIWidget.Pivot.TopLeft,
			                                         new FVector4(3, 410, 402, 172));
			fspElement1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
			
			FUI.SpriteWithId(mCacheWidget.TableBase, 14010, UIWidget.Pivot.TopLeft, new FVector4(3, 496, 364, -26));
			FUI.SpriteWithId(mCacheWidget.TableBase, 14010, UIWidget.Pivot.TopLeft, new FVector4(3, 496, 492, -26));
			FUI.Label(mCacheWidget.TableBase, MCsv.Instance.Str("team_player"), 11101715, UIWidget.Pivot.TopLeft,
			          new FVector2(283, 198));
			FUI.Label(mCacheWidget.TableBase, MCsv.Instance.Str("force"), 11101715, UIWidget.Pivot.TopLeft,
			          new FVector2(431, 196));
			FUI.Label(mCacheWidget.TableBase, MCsv.Instance.Str("team_invite"), 11101715, UIWidget.Pivot.TopLeft,
			          new FVector2(550, 196));
			
			int cnt = 0;

            // Read once for the invite-button check on every row.
            PTeamInfo mtinfo = MMakeTeam.Instance.GetMainTeam();
			if (players.Count > 0)
			{
				FUIScrollGroup fgs = new FUIScrollGroup(mCacheWidget.TableBase,
				                                        new Vector2(403, -52), new Vector4(0, 0, 450, 446),
				                                        Vector2.zero, FUIScrollGroup.STYLE.VERTICLE, true);
				Vector3 lp = new Vector3(0, 196, 0);

				foreach (PTeamMember ti in players)
				{
					// Rows are named after the player nickname.
					GameObject lineGo = FUITool.AddEmptyObject(fgs.GameObj, ti.nick);
					lineGo.transform.localPosition = lp;

                    BoxCollider collider = FUITool.AddCollider(lineGo);
                    collider.size = new Vector3(410, 56);


                    // Clicking a row opens that player's detail tips.
                    FUITool.AddEvent(lineGo, FEventType.OnClick, OnPressMember, ti.id, lineGo);
					FUI.Label(lineGo, ti.nick, 10102315, UIWidget.Pivot.TopLeft, new FVector2(-122, 0));
					FUI.Label(lineGo, ti.force.ToString(), 10102315, UIWidget.Pivot.TopLeft, new FVector2(28, 0));

                    if (ti.vip != 0)
                    {
                        FUI.SpriteWithId(lineGo, 10079, UIWidget.Pivot.TopLeft, new FVector4(40, 40, -187, 8));
                    }

                    // Invite buttons appear only when the player leads a team that still has an
                    // empty slot.
                    if (mtinfo != null && mtinfo.leader == MRole.Instance.eRole.id
                        && mtinfo.members.Count < 3
                        )
                    {
                        FUIButton tb = FUI.OneSpriteButtonWidthId(lineGo, 3169, new FVector4(48, 48, 148, 0));
                        tb.AddEvent(FEventType.OnPress, OnInvMember, ti.id);
                    }

					FUISprite fsp2 = FUI.SpriteWithId(lineGo, 14010, UIWidget.Pivot.TopLeft,
					                                  new FVector4(3, 410, 0, -26));
					fsp2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));

					lp.y -= 53;

					fgs.AddObject(lineGo);
					// Same check-before-increment pattern as the team list, giving at most 32
					// rows.
					if (cnt > 30) break;
					cnt++;
				}
			}
		}
	}

	/// <summary>
	/// Press animates; release sends the invite for the player id and shows a short confirmation
	/// message.
	/// </summary>
	void OnInvMember(object obj, object arg, object isPress)
	{
		if ((bool)isPress)
		{
			FUITool.UIAnimation(((FUIButton)obj).transform, 7, null, null);
			return;
		}

		CMakeTeam.Instance.ReqInviteMember ((uint)arg);
		UIErrorTips.Instance.CreateMessageWindow(MCsv.Instance.Str("team_invite_send"), false, 1.5f);
	}

	public void OnInit(bool isMustShowMain = false, FUIManage ui = null, object arg = null, EMakeTeam.TeamType opTeamType = EMakeTeam.TeamType.None)
	{
        // An explicit category wins; None falls back to the model's initial category.
        if (opTeamType == EMakeTeam.TeamType.None) mTeamType = MMakeTeam.Instance.GetInitTeamType();
        else mTeamType = opTeamType;
        
        // Own-team tab when the player has a team or the caller forces it, else nearby teams.
        if (MMakeTeam.Instance.GetMainTeamId() > 0 || isMustShowMain)
        {
            mTeamTabType = EMakeTeam.TeamTabType.MainTeam;
        }
		else
		{
			mTeamTabType = EMakeTeam.TeamTabType.NearbyTeam;
		}


		// State is set before both branches, so a fresh window's OnCreateUI opens the chosen tab.
		if (WindowParent != null
		   && isActive)
		{
            OnPressTable(mTeamTabType);
		}
		else
		{
            // ui and arg are passed on unchanged to window creation.
            CreateUI(ui, arg);
		}
	}

    /// <summary>
    /// Refresh after a team change while the window is active. On the nearby-team tab the list is
    /// rebuilt only if the team is no longer found or matches the shown category. On other tabs,
    /// losing one's team switches back to nearby teams before redrawing.
    /// </summary>
    public void OnRefTeam(uint teamId)
    {
        if (WindowParent != null
		   && isActive)
        {
            if (mTeamTabType == EMakeTeam.TeamTabType.NearbyTeam)
            {
                PTeamInfo pinfo = MMakeTeam.Instance.GetTeamInfo(teamId);
                if (pinfo == null || pinfo.info.type == (int)mTeamType)
                {
                    DoChooseTeamType();
                }
                
            }
            else
            {
                if (MMakeTeam.Instance.GetMainTeamId() == 0)
                {
                    mTeamTabType = EMakeTeam.TeamTabType.NearbyTeam;
                }
                OnPressTable(mTeamTabType);
            }
            
        }
    }
}
