/*
 * Builds the guild donation window, which shows a scrolling list of past donations on the left and
 * a donation panel on the right with guild funds, the player's own contribution, daily donation
 * count and two amount inputs. OnCreateUI creates every widget under m_rootNode and then fills
 * them through RefreshInfo and RefreshRecord. Those two methods and AddRecord are also public, so
 * outside code can refresh the window, but each returns early while m_rootNode is null, which
 * holds before creation and after OnDestoryUI. The two donate buttons check the typed amount and
 * the player's balance, then send a guild build request whose second argument picks gold (1) or
 * diamonds (2).
 */
using UnityEngine;
using System.Text;
using CYDATO;
using Pivot = UIWidget.Pivot;
 
public class UIGuildPresent : UISingleton<UIGuildPresent>
{    
	protected override void OnCreateUI()
	{
		#region 背景
		// Every widget of the window hangs under this node. The refresh methods test it for null
		// to tell whether the window exists, so it must be set before they are called at the end
		// of this method.
		m_rootNode = FUITool.AddEmptyObject( Center, "guild_present_money" );
		
		Vector3 scaleHud = FUITool.GetScreenScal(); 
		// Full-screen backdrop scaled to the screen at half opacity, placed behind the panel
		// sprites.
		FUISprite bg = FUI.SpriteWithId( m_rootNode, 5010, Pivot.Center, new FVector4( scaleHud.x, scaleHud.y, 0.0f, 0.0f ) );
		bg.Alpha = 0.5f;
		
		m_spBg = FUI.SpriteWithId( m_rootNode, 5009, Pivot.Center, new FVector4( 929, 671, 0, 0.0f ) );
						
		m_btnReturn = new FUIButton( m_rootNode, 3223, "", -1 );
		m_btnReturn.transform.localPosition = new Vector3( 432.0f, 294.0f, m_btnReturn.transform.localPosition.z ); 
		// Leaves by opening the guild management window.
		m_btnReturn.AddEvent( FEventType.OnClick, new FEventHandle(this.OnReturn) );
		#endregion
		
		//标题
		FUI.Label( m_rootNode, LSingleton<MCsv>.Instance.Str( "lianmengjuanxian" ), 12101612, Pivot.Center, new FVector2( 0, 297 ) );
		
		//捐赠记录 Guild_Present_Record
		//军团记录的图片
		m_spRecordBanner = FUI.SpriteWithId( m_rootNode, 5006, Pivot.Center, new FVector4( 494, 15, -181.3f, 259 ) );
		//"军团记录"
		m_lbRecordTitle = new FUILabel( m_rootNode, LSingleton<MCsv>.Instance.Str( "Guild_Present_Record" ), 11111710, new FVector2( -189, 216.0f ) );
		//背景
		m_spRecordBg = FUI.SpriteWithId( m_rootNode, 5004, Pivot.Center, new FVector4( 455, 555, -190, -23.0f ) );
		//滚屏
		m_sgText = new FUIScrollGroup( m_rootNode, new Vector2( -385, 186 ), new Vector4( 188, -228.0f, 410, 460 ),
		                                                  new Vector2( 0, 0.0f ), FUIScrollGroup.STYLE.VERTICLE );
		// New record rows keep the list scrolled to its newest entry once the visible area is
		// full.
		m_sgText.IsAutoMoveToBottomWhenFull = true;
		
		//捐赠
		m_spPresentBg = FUI.SpriteWithId( m_rootNode, 5004, Pivot.Center, new FVector4( 362, 555, 237, -23.0f ) );
		//捐赠的图片
		m_spPresentBanner = FUI.SpriteWithId( m_rootNode, 5006, Pivot.Center, new FVector4( 309, 15, 230, 260 ) );
		//军团资金
		m_lbGuildMoney = new FUILabel( m_rootNode, LSingleton<MCsv>.Instance.Str( "Guild_Manage_Money" ), 10131510, new FVector2( 138, 213 ) );
		//军团资金数
		m_lbGuildMoneyText = new FUILabel( m_rootNode, "2002", 10111810, new FVector2( 194, 223 ), Pivot.Right );
		//"我的资财： 2003"
		m_lbFortune = new FUILabel( m_rootNode, LSingleton<MCsv>.Instance.Str( "Guild_Present_My_Fortue" ), 10131510, new FVector2( 146, 177 ) );
		//我的资财
		m_lbFortuneText = new FUILabel( m_rootNode, "2003", 10111810, new FVector2( 198, 187 ), Pivot.Right );
		//捐赠次数
		//"捐赠次数 2004/无上限"
		m_lbPretimes = new FUILabel( m_rootNode, LSingleton<MCsv>.Instance.Str( "Guild_Present_Times" ), 10131510, new FVector2( 186, 140 ) );
		//捐赠次数
		m_lbPretimesText = new FUILabel( m_rootNode, "2004", 10111810, new FVector2( 281, 149 ), Pivot.Right );
		//当前装备资金
		//"当前装备资金： 13340"
		m_lbCurMoney = new FUILabel( m_rootNode, LSingleton<MCsv>.Instance.Str( "Guild_Present_Cur_Money" ), 10131510, new FVector2( 143, 67 ) );
		//当前装备资金
		m_lbCurMoneyText = new FUILabel( m_rootNode, "2005", 10111810, new FVector2( 195, 77 ), Pivot.Right );
		//当前钻石数
		//"当前钻石数：2222"
		m_lbDiamond = new FUILabel( m_rootNode, LSingleton<MCsv>.Instance.Str( "Guild_Present_Cur_Diamond" ), 10131510, new FVector2( 134, -46 ) );
		//当前钻石数
		m_lbDiamondText = new FUILabel( m_rootNode, "2006", 10111810, new FVector2( 187, -37 ), Pivot.Right );
		m_lbDetail = new FUILabel( m_rootNode, LSingleton<MCsv>.Instance.Str( "Guild_Present_Detail" ), 10101610 );
		m_lbDetail.Pivot = Pivot.Right;
		// With a right pivot and a 320 width cap, the detail text wraps inside the donation panel.
		m_lbDetail.MaxWidth = 320;
		m_lbDetail.transform.localPosition = new Vector3( 85.0f, -183, m_lbDetail.transform.localPosition.z );
		
		// Gold amount input. The value typed counts in units of 1000 gold (see OnPresentGold), and
		// only six characters are accepted.
		m_spInputM = new FUIInput( m_rootNode, 3124, 11111810, "0" );
		BoxCollider m_spInputM_box = m_spInputM.GetComponent<BoxCollider>();
		m_spInputM_box.size = new Vector3( 126, 66, m_spInputM_box.size.z );
		m_spInputM.LocalPosition = new Vector3( 166, 9.5f, 0 );
		m_spInputM.InputComponent.maxChars = 6;
		m_spInputM.InputComponent.type = UIInput.KeyboardType.NumbersAndPunctuation;
		m_spInputM.Label.MaxWidth = 140;		
		// Starts at 10, so clicking at once donates 10 units.
		m_spInputM.text = "10";
						
		new FUILabel( m_rootNode, LSingleton<MCsv>.Instance.Str( "Guild_Present_Unit" ), 10131510, new FVector2( 218, 10 ) );

		m_m_btnPresentM = new FUIButton( m_rootNode, 3073, LSingleton<MCsv>.Instance.Str( "Guild_Manage_Present" ), 11101511 );
		//按钮的坐标
		m_m_btnPresentM.transform.localPosition = new Vector3( 316, 4, m_m_btnPresentM.transform.localPosition.z ); 		
		m_m_btnPresentM.AddEvent( FEventType.OnClick, new FEventHandle(this.OnPresentGold) );
		
		//要捐赠的钻石
		m_spInputD = new FUIInput( m_rootNode, 3124, 11111810, "0" );
		BoxCollider m_spInputD_box = m_spInputD.GetComponent<BoxCollider>();
		m_spInputD_box.size = new Vector3( 126, 66, m_spInputD_box.size.z );
		m_spInputD.LocalPosition = new Vector3( 166, -108, 0 );
		// The diamond input accepts eight characters because diamonds are counted one by one, not
		// in thousands.
		m_spInputD.InputComponent.maxChars = 8;
		m_spInputD.InputComponent.type = UIInput.KeyboardType.NumbersAndPunctuation;
		m_spInputD.Label.MaxWidth = 140;		
		m_spInputD.text = "10";

		m_btnPresentD = new FUIButton( m_rootNode, 3073, LSingleton<MCsv>.Instance.Str( "Guild_Manage_Present" ), 11101511 );
		//按钮的坐标
		m_btnPresentD.transform.localPosition = new Vector3( 316, -109, m_btnPresentD.transform.localPosition.z ); 
		
		m_btnPresentD.AddEvent( FEventType.OnClick, new FEventHandle(this.OnPresentDiamond) );
		
		// Resource displays for the player's gold and diamonds, placed beside the two inputs.
		new UIRes( m_rootNode, new UIRes.EN_RES_TYPE[]{ UIRes.EN_RES_TYPE.GOLD }, new Vector2( 167, 68 ) );
		new UIRes( m_rootNode, new UIRes.EN_RES_TYPE[]{ UIRes.EN_RES_TYPE.DIA }, new Vector2( 167, -54 ) );
		// Both refreshes run last because they write into labels and the scroll group built above.
		RefreshInfo();
		RefreshRecord();
	}
	
	protected void OnReturn( object obj, object arg, object isPress )
	{
		UIGuildManage.Instance.CreateUI();
	}
	
	protected void OnPresentGold( object obj, object arg, object isPress )
	{
		// Reads the gold input and sends a donation request. Each failing check either shows an
		// error or returns before the request is made.
		int nCount = 0;
		try
		{
			nCount = System.Convert.ToInt32( m_spInputM.text );
		}
		catch(System.FormatException)
		{
			LSingleton<CMessageCenter>.Instance.ShowErrorBox( "Guild_Present_Input_Error" );
			return;
		}		
		
		// A zero amount is refused with its own error message.
		if( nCount == 0 )
		{
			LSingleton<CMessageCenter>.Instance.ShowErrorBox( "Guild_Error_35" );
			return;
		}
		
		// The balance check uses nCount times 1000. For example, typing 10 checks for 10000 gold,
		// while the request itself carries nCount, which is 10.
		if( !SCommon.MoneyCostEnough( SCommon.Money.gold, nCount*1000 ) )
		{
			return;
		}
		
		// Type 1 marks a gold donation. The guild and player figures shown here change only when
		// RefreshInfo is called again.
		LSingleton<CGuild>.Instance.SendBuildOp( SoulProtocol.OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_TYPE_PRESENTED, 1, nCount, "" );
	
	}
	
	protected void OnPresentDiamond( object obj, object arg, object isPress )
	{
		int nCount = 0;
		try
		{
			// Handled like the gold input, except the amount is a plain diamond count with no
			// multiplier.
			nCount = System.Convert.ToInt32( m_spInputD.text );
		}
		catch(System.FormatException)
		{
			LSingleton<CMessageCenter>.Instance.ShowErrorBox( "Guild_Present_Input_Error" );
			return;
		}
		
		if( nCount == 0 )
		{
			LSingleton<CMessageCenter>.Instance.ShowErrorBox( "Guild_Error_35" );
			return;
		}
		
		// A vip check with amount 1 comes first, so a player who fails it is stopped before the
		// diamond balance is checked.
		if( !SCommon.MoneyCostEnough( SCommon.Money.vip, 1 ) )
		{
			return;
		}
		
		if( !SCommon.MoneyCostEnough( SCommon.Money.diamond, nCount ) )
		{
			return;
		}
		
		// Type 2 marks a diamond donation of nCount diamonds.
		LSingleton<CGuild>.Instance.SendBuildOp( SoulProtocol.OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_TYPE_PRESENTED, 2, nCount, "" );
	}
	
	protected override void OnDestoryUI()
	{
		base.OnDestoryUI();
		// Clearing the root makes later RefreshInfo, RefreshRecord or AddRecord calls do nothing
		// until the window is built again.
		m_rootNode = null;
	}
	
	//-----------------------------------------------
	//外部接口
	protected int m_nIndex = 0;
	public void AddRecord( guild_record_data record_data )
	{
		if( m_rootNode == null )
		{
			return;
		}
		
		// The row becomes a child of the scroll group. RecordLine places its labels at an offset
		// worked out from m_nIndex.
		GameObject objLine = FUITool.AddEmptyObject( m_sgText.GameObj, m_nIndex.ToString() );
		RecordLine line = new RecordLine( objLine, m_nIndex, record_data );
		LUtil.UseVariable( line );
		m_sgText.AddObject( objLine );
		// Incremented after the row is added, so rows get 0, 1, 2 and so on, in the order the
		// records arrive.
		m_nIndex++;
		
	}
	
	protected GameObject m_rootNode = null;
	protected FUISprite m_spBg = null; //背景
	protected FUIButton m_btnReturn = null;
	protected FUISprite m_spTitle = null; //标题
	protected FUISprite m_spRecordBanner = null;
	protected FUILabel m_lbRecordTitle = null;
	protected FUISprite m_spRecordBg = null;					
	protected FUIScrollGroup m_sgText = null;
	
	protected FUISprite m_spPresentBg = null;
	protected FUISprite m_spPresentBanner = null;
	protected FUILabel m_lbGuildMoney = null;
	protected FUILabel m_lbGuildMoneyText = null;
	protected FUILabel m_lbFortune = null;
	protected FUILabel m_lbFortuneText = null;
	protected FUILabel m_lbPretimes = null;
	protected FUILabel m_lbPretimesText = null;
	protected FUILabel m_lbCurMoney = null;
	protected FUILabel m_lbCurMoneyText = null;
	protected FUILabel m_lbDiamond = null; 
	protected FUILabel m_lbDiamondText = null;
	protected FUILabel m_lbDetail = null;
	protected FUISprite m_spInputMBg = null; //金钱
	protected FUIInput m_spInputM = null;
	protected FUIButton m_m_btnPresentM = null;
	protected FUISprite m_spInputDBg = null; //钻石
	protected FUIInput m_spInputD = null;
	protected FUIButton m_btnPresentD = null;
	
	public void RefreshInfo()
	{
		if( m_rootNode == null )
			return;
		
		EGuild guildData = MGuild.Instance.GetGuildData();
		EGuildRole roleData = MGuild.Instance.GetRoleData();	
		
		// Reads the guild and role data with no null check, so both must be available whenever the
		// window exists.
		m_lbGuildMoneyText.text = guildData.guild_money.ToString();
		m_lbFortuneText.text = roleData.fortune_value.ToString();
		
		// Builds "used/max" plus a unit string. For example, 3 donations today against a limit of
		// 20 gives "3/20" followed by the unit.
		m_lbPretimesText.text = roleData.present_money_day.ToString() + "/" + guildData.guild_present_max.ToString() + LSingleton<MCsv>.Instance.Str( "Guild_Money_Unit" );
		
		EEconomy role_economy = MRole.Instance.eEconomy;
		StringBuilder strGold = new StringBuilder();
		// Amounts above 1000 are shown divided by 1000 with the unit appended. For an integer
		// amount, 13340 shows as 13 plus the unit, while exactly 1000 shows as 1000.
		if( role_economy.gold > 1000 )
		{
			strGold.AppendFormat( "{0}", ( role_economy.gold / 1000 ).ToString() );
			strGold.Append( LSingleton<MCsv>.Instance.Str( "Guild_Money_Unit") );
		}
		else
		{
			strGold.Append( role_economy.gold.ToString() );
		}
		m_lbCurMoneyText.text = strGold.ToString();
		// The current gold and diamond rows are hidden after being filled, so the text computed
		// above is not displayed.
		m_lbCurMoney.Active = false;
		m_lbCurMoneyText.Active = false;
		m_lbDiamond.Active = false;
		m_lbDiamondText.Active = false;		
	}
	
	public void RefreshRecord()
	{
		if( m_rootNode == null )
			return;
		
		// Clearing the rows and resetting the index together keeps new rows starting at offset 0
		// instead of below the old ones.
		m_sgText.Clear();
		m_nIndex = 0;
		EGuild guildData = MGuild.Instance.GetGuildData();
		foreach( guild_record_data data in guildData.present_record_data )
		{
			AddRecord( data );
		}
		// With more than 14 records the list is scrolled to the bottom, so the newest donations
		// are in view.
		if( guildData.present_record_data.Count > 14 )
		{
			m_sgText.MoveToButtom();
		}
	}
		
	//local
	protected class RecordLine
	{
		protected GameObject m_rootNode = null;
		protected FUILabel m_lbPlayerName = null;
		protected FUILabel m_lbDetail = null;
		
		public RecordLine( GameObject node, int nIndex, guild_record_data tData )
		{
			m_rootNode = node;
			
			// Rows are 34 units apart, and the name sits 6 lower than the detail. Row 3, for
			// example, puts the name at y = -108 and the detail at y = -102.
			m_lbPlayerName = new FUILabel( m_rootNode,
			                               tData.role_name,
			                               10111410,
			                               Pivot.Right,
			                               new FVector2( -11, -34.0f*nIndex - 6.0f ) );
			
			// The donated value is put into a format string from the localisation table.
			string strDetail = string.Format( LSingleton<MCsv>.Instance.Str( "Guild_Present_Format" ), tData.data_value );
				
			m_lbDetail = new FUILabel( m_rootNode, 
			                           strDetail,
			                           10101610,
			                           Pivot.Right,
			                           new FVector2( 135, -34.0f*nIndex ) );
		}
	}
}
