/*
 * Shows a tips popup describing another player held in mPlayer: a dimmed cover, name and force, a
 * rotatable model of the player, six equipment slots, a VIP badge, four stage-reward icons and an
 * action menu. OnCreateUI reads mPlayer and IsFromTeam, so callers set them, and optionally
 * mDeleteEvent, before creating the UI. The menu's captions and actions come from the row of mText
 * and mMenuType selected by mPlayer.relative. Presses are routed to OnMenu, which dispatches on
 * the Menu value and usually destroys the popup. BeforeDestoryUI despawns the spawned actor and
 * effects, and IsFromTeam is reset on destroy, so each showing must set it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRoleDetailTips : CYDATO.TipsSingleton<UIRoleDetailTips>
{
	/// <summary>
	/// When true, menu slot 0 is disabled, Private also opens the team chat window, and Challenge
	/// does nothing.
	/// </summary>
	public bool IsFromTeam = false;
	/// <summary>
	/// Called once with nulls after the popup is closed by a release on the tips base, and then
	/// cleared.
	/// </summary>
	public CYDATO.FEventHandle mDeleteEvent = null;
	public EPlayer mPlayer = null;
	

	public enum Menu
	{
		Unknow=0,
		Follow=1,
		CancelFollow=2,
		PartnerDetail=3,
		Private=4,
		Invite=5,
		BlackJoin=6,
		BlackRemove=7,
		Challenge=8,
	}	

	/// <summary>
	/// Passed as each menu button's event argument, so OnMenu knows both the action and which slot
	/// to highlight.
	/// </summary>
	public struct MenuArgs
	{
		public Menu menu;
		public int index;

		public MenuArgs( Menu m,int idx )
		{
			menu = m;
			index = idx;
		}
	}

	protected override void OnCreateUI()
	{
		Vector3 oScal = CYDATO.FUITool.GetScreenScal();
		
		// The cover is sized to the screen scale so it dims the whole view behind the panel.
		mBaseCover = CYDATO.FUI.SpriteWithId( Center ,5010
			, (UIWidget.Pivot)UIBaseSystem.PivotUI.TopLeft,new CYDATO.FVector4( oScal.x, oScal.y , 0 , 0 ) );
		mBaseCover.Alpha = 0.7f;
		
		mBasePanel = new CYDATO.FUIPanel( Center,"tipsPanel",3070 );
		mBasePanel.LocalScal = new Vector3( 649f,570f );
		mBasePanel.AddCollider();
		
		new CYDATO.FUILabel( mBasePanel.GameObj
			, mPlayer.nick, 11111513
			, new CYDATO.FVector2( -260, 215.0f )
			, (UIWidget.Pivot)UIBaseSystem.PivotUI.MiddleCenter);
		
		CYDATO.FUISprite.Create( mBasePanel.GameObj, 1052
			, new CYDATO.FVector2( 130.0f , 213.0f ) , (UIWidget.Pivot)UIBaseSystem.PivotUI.TopLeft );

		UIFontSprite temp = new UIFontSprite( mBasePanel.GameObj , mPlayer.force.ToString() ,CYDATO.EFontSpriteStyle.Hurt );
		temp.LocalPosition = new Vector3( 175.0f , 215.0f , 1f );

		CYDATO.FUIPanel stagePanel = new CYDATO.FUIPanel( mBasePanel.GameObj,"stagePanel",9053 );
		stagePanel.LocalPosition = new Vector3( 0,10.0f);
		stagePanel.AddCollider();
		// Dragging the stage panel rotates the spawned actor through OnDarg.
		stagePanel.AddEvent( CYDATO.FEventType.OnDrag , OnDarg , null );

		CYDATO.FUISprite.Create( stagePanel.GameObj, 3100
			, new CYDATO.FVector2( -115.0f, 160 ), (UIWidget.Pivot)UIBaseSystem.PivotUI.TopLeft );
		new CYDATO.FUILabel( stagePanel.GameObj
			, mPlayer.level.ToString()
			, 11181610
			, new CYDATO.FVector2( -115.0f, 160 )
			, (UIWidget.Pivot)UIBaseSystem.PivotUI.TopLeft);
		// An EActor built from mPlayer is spawned under mBasePanel and despawned in
		// BeforeDestoryUI.
		eActor = new EActor( (EActor)mPlayer );		
		AssetManager<ActorManager>.Instance.UISpawn( eActor , mBasePanel.transform );
		

		// Placeholder sprite ids for empty equipment slots, indexed by slot number.
		int[] arr = { 6014 ,6012 ,6017 ,6013,6015,6018 };
		Vector3 eqMenuPos = new Vector3( -215 , 140 );

		// Slot i looks up equipment key 3001 + i, and OnItemSelect reverses this with packageId -
		// 3001. Buttons fill two columns: i=0 at (-215,140), i=1 at (215,140), i=2 at (-215,5),
		// i=3 at (215,5), i=4 at (-215,-130) and i=5 at (215,-130).
		for( int i=0 ; i<MPackage.equipmentMaxSize ; i++ )
		{
			EItem item = null;

			if( mPlayer.equipments.TryGetValue( 3001 + i , out item ) )
			{
				ECsvItem csv = LSingleton<MCsv>.Instance.Get<ECsvItem>( (uint)item.typeId );
				int quality = csv.color;
				// Item colour 1 maps to index 0 of EQUIPMENT_BOTTOM; effects exist only for colour
				// 3 and up, which maps to index 0 of EQUIPMENT_FX.
				int iBack = UIBaseSystem.EQUIPMENT_BOTTOM[ quality - 1 ];
				mEquipmentButton[i] = new CYDATO.FUIButton( mBasePanel.GameObj , iBack , csv.icon , "" , -1 );								
				mEquipmentButton[i].AddEvent( CYDATO.FEventType.OnPress , OnItemSelect , item );

				if( quality >= 3 )
				{
					if( item.IsShowFx() )
					{
						AssetHandler ha = AssetManager<FxManager>.Instance.ReqEasySpawn( (uint)UIBaseSystem.EQUIPMENT_FX[quality-3] , new Vector3( 0.0f,0.0f,-20.0f ) , Vector3.zero , mEquipmentButton[i].GameObj.transform );

						// Handles are collected so BeforeDestoryUI can despawn every equipment
						// effect at once.
						mEquipmentFx.Add( ha );
					}
				}
			}
			else
			{
				mEquipmentButton[i] = new CYDATO.FUIButton( mBasePanel.GameObj,arr[i]  , "" , -1 );			
			}

			mEquipmentButton[i].LocalPosition = eqMenuPos;

			if( ( i + 1 ) %2 == 0 ) eqMenuPos = new Vector3( -215 , (140 - (i+1)/2 * 135 ) );
			else eqMenuPos += new Vector3( 430 , 0 );
		}

		// Badge level 0 shows a cyan-tinted default button. Any other level shows VIPBADGE[level -
		// 1] with the back sprite hidden and an effect attached. Both cases pass vipbadgeLv to
		// OnVipBadgeClick.
		if( mPlayer.vipbadgeLv == 0 )
		{
			CYDATO.FUIButton vipButton = new CYDATO.FUIButton( mBasePanel.GameObj , 6050 , 6051 , "" , -1 );
			vipButton.LocalPosition = new Vector3( -220 , -230 );

			vipButton.BackSprite.Color = new Color( 0.0f , 1.0f , 1.0f );
			vipButton.MiddleSprite.Color = new Color( 0.0f , 1.0f , 1.0f );

			vipButton.AddEvent( CYDATO.FEventType.OnClick , OnVipBadgeClick , mPlayer.vipbadgeLv );
		}
		else
		{
			CYDATO.FUIButton vipButton = new CYDATO.FUIButton( mBasePanel.GameObj , 6050 , UIBaseSystem.VIPBADGE[ mPlayer.vipbadgeLv - 1] , "" , -1 );
			vipButton.BackSprite.Active = false;
			vipButton.LocalPosition = new Vector3( -220 , -230 );

			// Kept in mFxAssert so BeforeDestoryUI can despawn it; it stays null for badge level
			// 0.
			mFxAssert = AssetManager<FxManager>.Instance.ReqEasySpawn( 62 , new Vector3( 0 , 0 , -3) , Vector3.zero , vipButton.transform );

			vipButton.AddEvent( CYDATO.FEventType.OnClick , OnVipBadgeClick , mPlayer.vipbadgeLv );
		}


		Vector3 stageMenuPos = new Vector3( 207 , -230 );

		// Four stage buttons for reward keys 1 to 4, spaced 72 apart starting at x=207 (207, 279,
		// 351, 423). A stored count is shown modulo 100, so 123 shows "23"; a missing or zero
		// count greys the button instead.
		for( int i = 1 ; i < 5 ; i ++ )
		{
			int idBk = 6039;

			if( i == 2 )
			{
				idBk = 6030;
			}
			if( i == 3 )
			{
				idBk = 6040;
			}
			if( i == 4 )
			{
				idBk = 6041;
			}

			CYDATO.FUIButton stageButton = new CYDATO.FUIButton( mBasePanel.GetAnchor((UIWidget.Pivot)UIBaseSystem.PivotUI.MiddleCenter) , idBk , "" , -1 );
			stageButton.LocalPosition = stageMenuPos;

			uint num = 0;

			if( mPlayer.stageReward.TryGetValue( (SCommon.STAGE_REWARD)i , out num ) && num != 0 )
			{
				UIFontSprite cop = new UIFontSprite( stageButton.GameObj , (num%100).ToString() , CYDATO.EFontSpriteStyle.Vip );
				cop.SetVector2Pos( 15 , -15 );
			}
			else
			{
				stageButton.TweenColor( Color.gray , 0.3f );
			}
		
			stageMenuPos += new Vector3( 72 , 0 );
		}
		
		CYDATO.FUIPanel menuPanel = new CYDATO.FUIPanel( mBasePanel.GameObj,"menuPanel",5011 );
		menuPanel.LocalScal = new Vector3( 220,490 );
		menuPanel.LocalPosition = new Vector3( 415,-16 );
		menuPanel.AddCollider();

		float offset = 188;

		// Slots 0–5 become buttons stepping 65 down from 188 (188, 123, 58, -7, -72, -137). At i
		// == 6, column 6 of mText becomes a plain label at -202 and the method returns, which
		// keeps the index inside the six-slot arrays.
		for( int i=0; i<7; i++ )
		{
			if( i == 6 )
			{
				new CYDATO.FUILabel( menuPanel.GameObj, mText[ (int)mPlayer.relative , i ] , 11101310 , new CYDATO.FVector2( 0.0f , offset ) , (UIWidget.Pivot)UIBaseSystem.PivotUI.TopLeft );

				return;
			}
			if( i == 4 )
			{
				mMenuButton[i] = new CYDATO.FUIButton( menuPanel.GameObj, 3058, 10042 , mText[ (int)mPlayer.relative , i ] , 11102315 );
				// The invite button is usable only when the guild allows inviting and the Union
				// function is open.
				if( LSingleton<MGuild>.Instance.CanInvite() && LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Union)
					)
					{
						mMenuButton[i].Enable = true;
					}
				else
				{
					mMenuButton[i].Enable = false;
				}
			}
			else
			{
				mMenuButton[i] = new CYDATO.FUIButton( menuPanel.GameObj, 3058, 10042 , mText[ (int)mPlayer.relative , i ] , 11102315 );
			}
			// Both sprites are sliced to the button size, and the middle sprite is hidden here
			// because OnMenu uses it as the selection highlight.
			mMenuButton[i].BackSprite.LocalScal = new Vector3(196 ,62 ,0);
			mMenuButton[i].BackSprite.Type = UIBasicSprite.Type.Sliced;
			mMenuButton[i].MiddleSprite.LocalScal = new Vector3(196 ,62 ,0);
			mMenuButton[i].MiddleSprite.Type = UIBasicSprite.Type.Sliced;
			mMenuButton[i].MiddleSprite.Active = false;
			mMenuButton[i].LocalPosition = new Vector3( 0.0f ,offset );
			mMenuButton[i].BoxCollider.size = new Vector3( 185 , 60 , 0 );
			mMenuButton[i].BoxCollider.center = new Vector3( -5 , 0 , mMenuButton[i].BoxCollider.center.z );
			mMenuButton[i].AddEvent( CYDATO.FEventType.OnPress , OnMenu , new MenuArgs( mMenuType[ (int)mPlayer.relative , i ] , i ) );

			if( i == 0 && IsFromTeam )
			{
				mMenuButton[i].Enable = false;
			}

			offset -= 65;
		}
	}

	/// <summary>
	/// Plays the button animation and then opens the badge tips for the level bound when the button
	/// was created.
	/// </summary>
	private void OnVipBadgeClick( object ReceiveObj , object Arguments , object backArg )
	{
		CYDATO.FUIButton bt = ReceiveObj as CYDATO.FUIButton;

		CYDATO.FUITool.UIAnimation( bt.transform , 47 );

		uint iVipBadge = (uint)Arguments;

		CYDATO.TipsSingleton<UIVipBadgeOther>.Instance.Show( iVipBadge );
	}
	
	/// <summary>
	/// d carries the drag delta; its horizontal part turns the actor about the up axis with the
	/// sign flipped. Nothing happens if the actor or its transform is missing.
	/// </summary>
	private void OnDarg(object obj,object arg,object d)
	{
		Vector2 v = (Vector2)d;
		
		if( eActor != null && eActor.xform != null )
		{
			eActor.xform.Rotate( Vector3.up, -v.x );
		}
	}
	/// <summary>
	/// A press is ignored. A release, or a null isPress, destroys the popup and then fires
	/// mDeleteEvent once.
	/// </summary>
	protected override void OnPressTipsBase( object obj , object arg , object isPress )
	{
		if( isPress != null && (bool)isPress )
			return;
		else
		{
			DestoryUI();
		}

		if( mDeleteEvent != null )
		{
			mDeleteEvent( null , null , null );
			mDeleteEvent = null;
		}
	}

	int mEquipIndex = -1;

	/// <summary>
	/// Acts only on press: it hands the item to the equipment tips, which return to this role view
	/// with mPlayer as their argument.
	/// </summary>
	void OnItemSelect(object obj,object args,object backargs)
	{

		if( !(bool)backargs ) return;

		EItem item = (EItem)args;

		mEquipIndex = item.packageId - 3001;

		LUtil.UseVariable( mEquipIndex );

		CYDATO.TipsSingleton<UIEquipmentTips>.Instance.mItem = item;
		CYDATO.TipsSingleton<UIEquipmentTips>.Instance.mFlag = false;
		CYDATO.TipsSingleton<UIEquipmentTips>.Instance.mNext = UIEquipmentTips.Next.role;
		CYDATO.TipsSingleton<UIEquipmentTips>.Instance.mNextArgs = mPlayer;
		CYDATO.TipsSingleton<UIEquipmentTips>.Instance.CreateUI();

	}

	int mMenuIndex = -1;

	/// <summary>
	/// Acts only on press. mMenuIndex starts at -1, and each press hides the previous slot's
	/// highlight and shows the new one before dispatching on the menu value.
	/// </summary>
	void OnMenu( object obj,object args,object backargs )
	{
		if( !(bool)backargs ) return;

		MenuArgs arg = (MenuArgs)args;

		if( mMenuIndex != -1 )
		{
			mMenuButton[ mMenuIndex ].MiddleSprite.Active = false;
		}
		mMenuIndex = arg.index;
		mMenuButton[ mMenuIndex ].MiddleSprite.Active = true;

		switch( arg.menu )
		{
			case Menu.Follow:
			{
				LSingleton<CFriend>.Instance.JoinFriend( mPlayer.id );
				DestoryUI();
			}break;
			case Menu.CancelFollow:
			{
				LSingleton<CFriend>.Instance.RemoveFriend( mPlayer.id );
				DestoryUI();
			}break;
			case Menu.PartnerDetail:
			{
				// Partner detail leaves this popup open and opens the partner tips, returning to
				// the role view; a player without a partner gets a timed message instead.
				if(mPlayer.partner == null)
				{
					LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str( "RoleDetailText11" ) , true , 1.5f );
				}
				else
				{
					CYDATO.TipsSingleton<UIPartnerDetailTips>.Instance.mNext = UIPartnerDetailTips.Next.role;
					CYDATO.TipsSingleton<UIPartnerDetailTips>.Instance.mNextArgs = mPlayer;
					CYDATO.TipsSingleton<UIPartnerDetailTips>.Instance.mPlayer = mPlayer;
					CYDATO.TipsSingleton<UIPartnerDetailTips>.Instance.CreateUI();
				}
			}
			break;
			case Menu.Private:
			{
                // Offline targets get a message; otherwise chat opens directly, preceded by the
                // team chat window when the popup came from the team view.
                if( mPlayer.online == 0 )
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow( LSingleton<MCsv>.Instance.Str("ChatErrorOffline" ) , true , 1.5f );
                }
                else
				{
					if( IsFromTeam )
					{
						CYDATO.UISingleton<UIMakeTeam>.Instance.ShowChatWindow();
					}
					LSingleton<CChat>.Instance.TalkTo( mPlayer.id , mPlayer.nick , mPlayer.vipbadgeLv );
				}
			}break;
			case Menu.Invite:
			{
				LSingleton<CGuild>.Instance.SendMemOp( OP_GUILD_MEM_TYPE.OP_GUILD_MEM_TYPE_INVITE,(int)mPlayer.id,0 );
				DestoryUI();
			}break;
			case Menu.BlackJoin:
			{
				LSingleton<CFriend>.Instance.JoinBlack( mPlayer.id );
				DestoryUI();
			}break;
			case Menu.BlackRemove:
			{
				LSingleton<CFriend>.Instance.RemoveBlack( mPlayer.id );
				DestoryUI();
			}break;
			case Menu.Challenge:
			{
				if(IsFromTeam)
				{//队伍界面直接禁止查看个人信息的挑战功能，暂时
					break;
				}

				// The checks run in order: target offline, own level under 15, target level under
				// 15, challenge cooldown, then targeting oneself. The first that fails shows its
				// text if non-empty, and only when all pass is the request sent and the popup
				// closed.
				if(mPlayer.online == 0)
				{
					string str = LSingleton<MCsv>.Instance.Str("Challenge_Ret2");
					if(!string.IsNullOrEmpty(str))
					LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str,true,1.5f);
				}
				else
				{
					if(LSingleton<MRole>.Instance.eRole.level < 15)
					{
						string str = LSingleton<MCsv>.Instance.Str("Challenge_Ret5");
						if(!string.IsNullOrEmpty(str))
						LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str,true,1.5f);
					}
					else if(mPlayer.level < 15)
					{
						string str = LSingleton<MCsv>.Instance.Str("Challenge_Ret8");
						if(!string.IsNullOrEmpty(str))
						LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str,true,1.5f);
					}
					else if(LSingleton<CFriend>.Instance.ChallengeCD())
					{
						string str = LSingleton<MCsv>.Instance.Str("Challenge_Ret6");
						if(!string.IsNullOrEmpty(str))
						LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str,true,1.5f);
					}
					else if(mPlayer.id == LSingleton<MRole>.Instance.eRole.id)
					{
						string str = LSingleton<MCsv>.Instance.Str("Challenge_Ret7");
						if(!string.IsNullOrEmpty(str))
						LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str,true,1.5f);
					}
					else
					{
						LSingleton<CFriend>.Instance.ReqAskChallenge(mPlayer.id);
						DestoryUI();
					}
				}
			}break;
		}
	}

	/// <summary>
	/// Clears the team flag so the next showing starts from the default.
	/// </summary>
	protected override void OnDestoryUI()
	{
		IsFromTeam = false;
	}

	/// <summary>
	/// Despawns the VIP effect if one was spawned, then the actor and every equipment effect, and
	/// clears the list so a later showing starts empty.
	/// </summary>
	protected override void BeforeDestoryUI()
	{
		base.BeforeDestoryUI();
		if( mFxAssert != null )
		{
			AssetManager<FxManager>.Instance.ReqDespawn( mFxAssert,0.0f );
		}
		AssetManager<ActorManager>.Instance.ReqDespawn( eActor );
		AssetManager<FxManager>.Instance.ReqDespawnArray( mEquipmentFx.ToArray(),0.0f );
		mEquipmentFx.Clear();

		IsFromTeam = false;
	}

	EActor eActor = null;
	AssetHandler mFxAssert = null;

	CYDATO.FUIPanel mBasePanel = null;
	CYDATO.FUISprite mBaseCover = null;
	CYDATO.FUIButton[] mEquipmentButton = new CYDATO.FUIButton[6];
	CYDATO.FUIButton[] mMenuButton = new CYDATO.FUIButton[6];

	/// <summary>
	/// Rows are selected by mPlayer.relative, ordered stranger, attention and black per the labels.
	/// Columns 0–5 are button captions and column 6 is the status label text; the strings are
	/// fetched when the instance's fields are initialised.
	/// </summary>
	string[,] mText = new string[ 3,7 ]
		{
			//Stranger
			{
			LSingleton<MCsv>.Instance.Str( "Challenge" ),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText1"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText3"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText4"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText5"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText6"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText8"),
			}
			//Attention
			,{
			LSingleton<MCsv>.Instance.Str( "Challenge" ),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText2"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText3"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText4"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText5"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText6"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText9"),
			}
			//Black
			,{
			LSingleton<MCsv>.Instance.Str( "Challenge" ),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText1"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText3"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText4"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText5"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText7"),
			LSingleton<MCsv>.Instance.Str( "RoleDetailText10"),
			}
		};

	/// <summary>
	/// Uses the same row index as mText, and column i is the action of mMenuButton[i]. The rows
	/// differ only in column 1 (Follow or CancelFollow) and column 5 (BlackJoin or BlackRemove).
	/// </summary>
	Menu[,] mMenuType = new Menu[ 3,6 ]
		{
			//Stranger
			{
				Menu.Challenge,Menu.Follow,Menu.PartnerDetail,Menu.Private,Menu.Invite,Menu.BlackJoin
			}
			//Attention
			,{
				Menu.Challenge,Menu.CancelFollow,Menu.PartnerDetail,Menu.Private,Menu.Invite,Menu.BlackJoin
			}
			//Black
			,{
				Menu.Challenge,Menu.Follow,Menu.PartnerDetail,Menu.Private,Menu.Invite,Menu.BlackRemove
			}
		};

	public List<AssetHandler> mEquipmentFx = new List<AssetHandler>();
}
