/*
 * Shows the guild war window, with the war round, the player's wins and rank, the guild's rank, a
 * state timer, action buttons and three tabbed ranking pages. OnCreateUI builds the widgets and
 * pages, and OnRefresh fills the labels and switches the enter and best buttons on or off from
 * guild-war data. A per-frame update handler keeps the timer text current and advances the war
 * state. Only one page is visible at a time: SetPage hides the page held in mLastPage before
 * showing the new one.
 */
using UnityEngine;
using CYDATO;
using Pivot = UIWidget.Pivot;
 
public class UIGuildWar: UISingleton<UIGuildWar>
{
	/// <summary>
	/// SIZE equals the number of pages (3) and sizes mPages. The arrays in OnCreateUI must list
	/// pages in this order.
	/// </summary>
	public enum PAGE
	{
		GUILD = 0,
		PERSONAL_OUTSIDE = 1,
		PERSONAL_INSIDE = 2,
		
		SIZE,
	}
	
	public override void DoJumpUi( object arg )
	{
		CreateUI();
	}
	
	protected override void OnCreateUI()
	{	
		FUI.SpriteWithId( WindowParent, 5015, Pivot.Center, new FVector4( 1160.0f, 718.0f, 0.0f, 0.0f ) );
		                 FUI.SpriteWithId( WindowParent, 1703006, Pivot.Center, new FVector4( 0, 0, -363, 153 ) );		
		FUIButton mBtnClose = FUI.OneSpriteButtonWidthId( WindowParent, 3222, new FVector4( 0, 0, 547, 318 ) );
		mBtnClose.AddEvent( FEventType.OnClick, new FEventHandle( _OnClose ) );
		FUIButton mBtnReadme = FUI.OneSpriteButtonWidthId( WindowParent, 3224, new FVector4( 0, 0, -547, 318 ) );
		mBtnReadme.AddEvent( FEventType.OnClick, new FEventHandle( _OnReadme ) );
		
		// Registers the per-frame handler that refreshes the timer and advances the war state for
		// as long as the window exists.
		FUITool.AddEvent( WindowParent, FEventType.OnUpdate, new FEventHandle( _OnUpdate ) );
		
		FUIButton mBtnAlloc = new FUIButton( WindowParent, 3085, LSingleton<MCsv>.Instance.Str("gw_31"), 11102315 );
		mBtnAlloc.BackSprite.LocalScal = new Vector3( mBtnAlloc.Label.LocalScal.x, 1, 1 );
		mBtnAlloc.BackSprite.LocalPosition = new Vector3( 0, -14, 0 );
		mBtnAlloc.SetVector2Pos( -363, +30 );
		mBtnAlloc.AddEvent( FEventType.OnClick, new FEventHandle( _OnAlloc ) );
				
		FUI.SpriteWithId( WindowParent, 3059, Pivot.Center, new FVector4( 281, 43, -365, 287 ) );
		mLbCurIndex = FUI.Label( WindowParent, "", 11101815, Pivot.Center, new FVector2( -365, 287) );
		
		mLbTime = FUI.Label( WindowParent, "", 10102315, Pivot.BottomLeft, new FVector2( -463, -12 ) );
		
		FUI.Label( WindowParent, LSingleton<MCsv>.Instance.Str("gw_2") + " :", 10101815, Pivot.BottomLeft, new FVector2( -463, -46 ) );
		mLbSelfWinCnt = FUI.Label( WindowParent, "", 10102315, Pivot.BottomLeft, new FVector2( -337, -46 ) );
		FUI.Label( WindowParent, LSingleton<MCsv>.Instance.Str("gw_3") + " :", 10101815, Pivot.BottomLeft, new FVector2( -463, -80 ) );
		mLbSelfRank = FUI.Label( WindowParent, "", 10102315, Pivot.BottomLeft, new FVector2( -363, -80 ) );
		
		FUI.Label( WindowParent, LSingleton<MCsv>.Instance.Str("gw_4") + " :", 10101815, Pivot.BottomLeft, new FVector2( -463, -113 ) );
		mLbGuildRank = FUI.Label( WindowParent, "", 10102315, Pivot.BottomLeft, new FVector2( -363, -113 ) );
		
		mBtnEnterBattle = new FUIButton( WindowParent, 3072, LSingleton<MCsv>.Instance.Str("gw_29"), 11102315 );
		mBtnEnterBattle.SetVector2Pos( -365, -240 );
		// Disabled until OnRefresh finds that the team screen can be entered.
		mBtnEnterBattle.Enable = false;
		mBtnEnterBattle.AddEvent( FEventType.OnClick, new FEventHandle( _OnEnterBattle ) );
		
		mBtnContinue = new FUIButton( WindowParent, 3072, LSingleton<MCsv>.Instance.Str("battle_continue"), 11102315 );
		// Shares its position with the enter-battle button. Inside a guild-war scene it is shown
		// instead of that button, and it closes the window.
		mBtnContinue.SetVector2Pos( -365, -240 );
		mBtnContinue.AddEvent( FEventType.OnClick, new FEventHandle( _OnClose ) );
		mBtnContinue.Active = false;
		
		if( LSingleton<MScene>.Instance.SceneType == ESceneType.GuildWar )
		{
			mBtnContinue.Active = true;
			mBtnEnterBattle.Active = false;
			mBtnAlloc.Active = false;
		}
		
		mBtnBest = new FUIButton( WindowParent, 3072, LSingleton<MCsv>.Instance.Str("gw_21"), 11102315 );
		mBtnBest.SetVector2Pos( -365, -174 );
		mBtnBest.AddEvent( FEventType.OnClick, new FEventHandle( _OnBest ) );
		mBtnBest.Enable = false;
		
		FUI.SpriteWithId( WindowParent, 5004, Pivot.Center, new FVector4( 331, 548, -368, -13 ) );
		FUI.SpriteWithId( WindowParent, 5004, Pivot.Center, new FVector4( 713, 548, 174, -13 ) );
		
		string[] TabNames = new string[]{
			LSingleton<MCsv>.Instance.Str( "gw_4" ),
			LSingleton<MCsv>.Instance.Str( "gw_3" ),
			LSingleton<MCsv>.Instance.Str( "gw_6" )
		};
		PAGE[] ENS = new PAGE[]{ PAGE.GUILD, PAGE.PERSONAL_OUTSIDE, PAGE.PERSONAL_INSIDE };
		for( int i = 0; i < (int)PAGE.SIZE; ++i )
		{
			PAGE p = ENS[i];
			// TabNames and ENS supply one entry per page, indexed by i, so they must have SIZE
			// entries in the same order as PAGE.
			mPages[i] = new UIGuildWar_rank( p, WindowParent, 690 );
			UIGuildWar_rank page = mPages[i];
			page.BtnTab = new FUIButton( WindowParent, 6027, TabNames[i], 11102315 );
			page.BtnTab.LocalScal = new Vector3( 144, 53, 1 );
			// Tabs are 144 wide and placed 144 apart, so they sit edge to edge at x = -91, 53 and
			// 197.
			page.BtnTab.SetVector2Pos( -91+i*144, 283 );
			// The page value is passed as the event argument, and _OnTab casts it back to choose
			// the page.
			page.BtnTab.AddEvent( FEventType.OnClick, new FEventHandle( _OnTab ), p );
			page.Show( false );
		}
		SetPage( PAGE.GUILD );
	}
	
	protected override void OnRefresh ()
	{
		base.OnRefresh ();
		// Shows the current war round through a localised format string.
		mLbCurIndex.text = LSingleton<MCsv>.Instance.Str( "gw_1", new string[]{ LSingleton<MGuild>.Instance.WarIndex.ToString() } );
		mLbSelfRank.text = LSingleton<MGuild>.Instance.PersonalRank.ToString();
		mLbSelfWinCnt.text = LSingleton<MGuild>.Instance.PersonalWinCnt.ToString();
		mLbGuildRank.text = LSingleton<MGuild>.Instance.GuildRank.ToString();
		if( LSingleton<CGuildWar>.Instance.IsCanEnterTeamUI() )
		{
			mBtnEnterBattle.Enable = true;
			mBtnEnterBattle.Text = LSingleton<MCsv>.Instance.Str("gw_29");
		}
		else
		{
			mBtnEnterBattle.Enable = false;
			mBtnEnterBattle.Text = LSingleton<MCsv>.Instance.Str("gw_22");
		}
		
		// The best button works, and the timer label is set, only when the war state is OVER.
		mBtnBest.Enable = LSingleton<MGuild>.Instance.WarState == SoulProtocol.GUILD_WAR_STATE.OVER;
		if( LSingleton<MGuild>.Instance.WarState == SoulProtocol.GUILD_WAR_STATE.OVER )
		{
			mLbTime.text = LSingleton<CGuildWar>.Instance.GetFullStateDesc();
		}
	}
	
	public void SetPage( PAGE p )
	{
		if( mLastPage != null )
			mLastPage.Show( false );
		// Indexes mPages by the enum value, which matches the order the pages were created in.
		UIGuildWar_rank NewPage = mPages[(int)p];
		NewPage.Show( true );
		mLastPage = NewPage;
	}
	
	private void _OnClose(object ReceiveObj, object Arguments, object backArg)
	{
		DestoryUI();
	}
	
	protected override void OnDestoryUI ()
	{
		base.OnDestoryUI ();
		// Clearing mLastPage stops the next SetPage from hiding a page of the destroyed window.
		mLastPage = null;
	}
	
	private void _OnReadme(object ReceiveObj, object Arguments, object backArg)
	{
		TipsSingleton<UIReadMe>.Instance.CreateReadMe( LSingleton<MCsv>.Instance.Str( "gw_25" ),
			LSingleton<MCsv>.Instance.Str("gw_24"),
			18 );
	}
	
	private void _OnTab(object ReceiveObj, object Arguments, object backArg)
	{
		PAGE p = (PAGE)Arguments;
		SetPage( p );
	}
	
	private void _OnEnterBattle(object ReceiveObj, object Arguments, object backArg)
	{
		EGuild guild = MGuild.Instance.GetGuildData();
		// A guild id of 0 shows a message box instead of asking to set up a team.
		if( guild == null ) return;
		
		if( guild.guild_id == 0 )
		{
			ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox( LSingleton<MCsv>.Instance.Str( "gw_26" ), null );
		}
		else
			LSingleton<CMakeTeam>.Instance.ReqInit( null,
			null,
			EMakeTeam.TeamType.Guildwar,
			guild.guild_id );
	}
	
	private void _OnBest(object ReceiveObj, object Arguments, object backArg)
	{
		LSingleton<CGuildWar>.Instance.ToShowBestUI();
	}
	
	private void _OnUpdate(object ReceiveObj, object Arguments, object backArg)
	{
		// Runs every frame. The state text is read before UpdateState is called.
		mLbTime.text = LSingleton<CGuildWar>.Instance.GetFullStateDesc();
		LSingleton<CGuildWar>.Instance.UpdateState();
	}
	
	private void _OnAlloc(object ReceiveObj, object Arguments, object backArg)
	{
		// Players in a guild are sent to the castle panel and moved to scene 5. Either way the
		// window then closes.
		if( LSingleton<MGuild>.Instance.IsInGuild() )
		{
		LSingleton<MGuild>.Instance.mPanelType = MGuild.GuildPanelType.Castle;
		LSingleton<CScene>.Instance.TransferScene( ((uint)5) );
		}
		DestoryUI();
	}
	
	private FUILabel mLbCurIndex;
	private FUILabel mLbSelfWinCnt;
	private FUILabel mLbSelfRank;
	private FUILabel mLbGuildRank;
	private FUILabel mLbTime;
	
	private FUIButton mBtnEnterBattle;
	private FUIButton mBtnBest;
	private FUIButton mBtnContinue;
	private UIGuildWar_rank[] mPages = new UIGuildWar_rank[(int)PAGE.SIZE];
	private UIGuildWar_rank mLastPage = null;
}
