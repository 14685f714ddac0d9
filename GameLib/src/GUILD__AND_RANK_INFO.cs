/*
 * Builds three guild screens: a popup showing one guild's details, a single clickable list row
 * whose cells are laid out left to right, and a tabbed list frame with column titles, page
 * buttons, a scroll group and a selection highlight. UIGuildInfo.Show looks the guild up by id in
 * MGuild and stores it in m_guildData before calling CreateUI; OnCreateUI reads that field.
 * GuildListViewItem keeps a running x cursor, so its SetRow or SetWidget calls must come in column
 * order. GuildListView needs its constructor and then CreateUI before SetPageType, SelectPage,
 * OnSelectItem or ClearScrollGroup, since those use the nodes CreateUI makes.
 */
using System;
using CYDATO;
using UnityEngine;

//战盟信息界面
public class UIGuildInfo : TipsSingleton<UIGuildInfo>
{
	/// <summary>
	/// Set by Show, read by OnCreateUI, and cleared again in OnDestoryUI.
	/// </summary>
	public EWorldGuild m_guildData = null;

	public void Show(string id)
	{
		// A null or empty id returns without building anything; any other non-numeric text makes
		// int.Parse throw.
		if (id == null || id == "")
			return;

		int iID = int.Parse(id);

		// When MGuild has no guild for this id, no UI is created.
		m_guildData = LSingleton<MGuild>.Instance.GetGuild(iID);
		if (m_guildData != null)
		{
			CreateUI();
		}
	}

	protected override void OnCreateUI()
	{
		// The dark backdrop is scaled by the screen scale and drawn at 0.7 alpha, so the scene
		// stays faintly visible behind the popup.
		Vector3 vec = FUITool.GetScreenScal();
		FUIPanel panel = new FUIPanel(Center, "dark_bk", 5010);
		panel.LocalScal = vec;
		panel.Alpha = 0.7f;

		//------------------------------------------------------------------------------
		//设置内容
		FUIPanel actPanel = new FUIPanel(panel.GameObj, "panel", 3070);
		actPanel.LocalScal = new Vector3(512,575);
		actPanel.AddCollider();

		//战盟名称
		new FUILabel(panel.GameObj,m_guildData.guild_name,11101715,new FVector2(0,212),UIWidget.Pivot.Center );
		//战盟排名
		new FUILabel(panel.GameObj,LSingleton<MCsv>.Instance.Str("guild_info_rank"),10101815,new FVector2(-150,158),UIWidget.Pivot.Center );
		//战盟等级
		new FUILabel(panel.GameObj,LSingleton<MCsv>.Instance.Str("guild_info_grade"),10101815,new FVector2(-150,98),UIWidget.Pivot.Center );
		//会长
		new FUILabel(panel.GameObj,LSingleton<MCsv>.Instance.Str("guild_info_president"),10101815,new FVector2(-150,38),UIWidget.Pivot.Center );
		//人数
		new FUILabel(panel.GameObj,LSingleton<MCsv>.Instance.Str("guild_info_person"),10101815,new FVector2(-150,-22),UIWidget.Pivot.Center );
		//建筑
		new FUILabel(panel.GameObj,LSingleton<MCsv>.Instance.Str("guild_info_building"),10101815,new FVector2(-150,-82),UIWidget.Pivot.Center );

		//战盟排名
		if (m_guildData.guild_rank_place <=3)
		{//三强
			// Any rank at or below 3, including 0, takes this branch; the sprite id is 10075 plus
			// the rank, so rank 2 gives 10077, and it is tilted 30 degrees.
			FUIPanel nameBg = new FUIPanel(panel.GameObj,"rank",10075+m_guildData.guild_rank_place);
			nameBg.transform.Rotate(Vector3.forward,30);
			nameBg.LocalPosition = new Vector3(-75,160,0);
		}
		else
		{//排名数字
			new FUILabel(panel.GameObj,m_guildData.guild_rank_place.ToString(),10102315,new FVector2(-75,157),UIWidget.Pivot.Center);

		}

		//战盟等级
		FUIPanel tmpPanel = new FUIPanel(panel.GameObj,"grade",14300+m_guildData.guild_rank_grade);
		// The grade icon id is 14300 plus guild_rank_grade, so grade 4 uses icon 14304.
		tmpPanel.LocalPosition = new Vector3(-58,100,0);
		tmpPanel.LocalScal = new Vector3(55,55);
		//会长
		new FUILabel(panel.GameObj,m_guildData.president_name,10102315,new FVector2(-40,37),UIWidget.Pivot.Center);
		//人数
		new FUILabel(panel.GameObj,string.Format("{0}/{1}",m_guildData.mem_cur,m_guildData.mem_max),10102315,new FVector2(-52,-23),UIWidget.Pivot.Center);

		// The four building icons form a 2x2 grid: 170 to the right and 100 down from (-47,-85),
		// so the altar lands at (123,-185). Each caption is a child of its icon at (0,-46), and
		// the castle caption is filled from guild_level.
		Vector3 skillPos = new Vector3(-47,-85);
		Vector3 posOffset1 = new Vector3(170,0);		//右边
		Vector3 posOffset2 = new Vector3(0,-100);	//下边
		FVector2 textPos = new FVector2(0,-46);
		//主殿
		FUILabel brelName = new FUILabel((new FUIPanel(panel.GameObj,"Palace",14310){LocalPosition = skillPos,LocalScal = new Vector3(90,90)}).GameObj,string.Format(LSingleton<MCsv>.Instance.Str("guild_palace_name"),m_guildData.guild_palace_level),10102315,textPos,UIWidget.Pivot.Center);
		//军帐
		FUILabel refName = new FUILabel((new FUIPanel(panel.GameObj,"Camp",14306){LocalPosition = skillPos + posOffset1,LocalScal = new Vector3(90,90)}).GameObj,string.Format(LSingleton<MCsv>.Instance.Str("guild_camp_name"),m_guildData.guild_camp_level),10102315,textPos,UIWidget.Pivot.Center);
		//堡垒
		FUILabel buffName = new FUILabel((new FUIPanel(panel.GameObj,"Castle",14308){LocalPosition = skillPos + posOffset2,LocalScal = new Vector3(90,90)}).GameObj,string.Format(LSingleton<MCsv>.Instance.Str("guild_castle_name"),m_guildData.guild_level),10102315,textPos,UIWidget.Pivot.Center);
		//祭坛
		FUILabel rankName = new FUILabel((new FUIPanel(panel.GameObj,"Altar",14307){LocalPosition = skillPos+ posOffset1 + posOffset2,LocalScal = new Vector3(90,90)}).GameObj,string.Format(LSingleton<MCsv>.Instance.Str("guild_altar_name"),m_guildData.guild_altar_level),10102315,textPos,UIWidget.Pivot.Center);
	
	}

	//释放
	protected override void OnDestoryUI()
	{
		// Dropping the guild here stops the next Show from starting with stale data.
		m_guildData = null;
	}
}


//总战盟排行
public class GuildListViewItem
{
	/// <summary>
	/// Receives the item and data strings given to the constructor.
	/// </summary>
	public delegate void funSelect(string item,string data);

	public GuildListViewItem(string item,string data)
	{
		m_item = item;
		m_data = data;
	}
	protected Vector2 m_vSize;
	protected string m_data;
	protected string m_item;

	/// <summary>
	/// Records the row settings, draws a background of vSize and a 2-pixel bottom line at y =
	/// -vSize.y, and makes the whole root node clickable through Selected.
	/// </summary>
	public void CreateUI(GameObject parent,int nRows,Vector2 vSize,funSelect fun,bool bBg = true,bool bLine = true)
	{
		m_rootNode = parent;
		m_nTotalRow = nRows;
		m_OnSelect = fun;
		m_bLine = bLine;
		m_bBg = bBg;
		m_vSize = vSize;

		// The background is always created; when bBg is false it is only made fully transparent.
		m_spBg = FUI.SpriteWithId(parent,5010,UIWidget.Pivot.TopLeft,new FVector4(m_vSize.x,m_vSize.y,0,0));
		if (m_bBg)
		{
			m_spBg.Alpha = 1;
		}
		else
			m_spBg.Alpha = 0;
		//底线
		FUISprite spAd = FUI.SpriteWithId(parent,14010,UIWidget.Pivot.TopLeft,new FVector4(m_vSize.x,2,0,-m_vSize.y));

		//添加事件
		FUITool.AddCollider(m_rootNode);
		FUITool.AddEvent(m_rootNode,FEventType.OnClick,Selected,null,null);
	}

	//一行的   x方向有一个根节点   需要外面来把这个节点取出来
	public void SetRow(int nIndex,int nRowWidth,string text,bool bLine = true,bool label = false)
	{
		// A width of 0 moves the cursor back to x 0 before the cell is placed. An index equal to
		// m_nTotalRow adds no cell and only resets the cursor for the next row.
		if (nRowWidth == 0)
			m_curWidth = 0;
		if (nIndex == m_nTotalRow)
		{
			m_curWidth = 0;
		}
		else
		{
			FUILabel tempLabel = new FUILabel(m_rootNode,text,10111510,UIWidget.Pivot.TopLeft,null);
			if (label)
			{
				tempLabel.FontID = 10101015;
			}
			// The label is centred in its cell: x = cursor + (width - label width) / 2, so cursor
			// 100, width 80 and a 40-wide label give x 120. y = -(row height - label height) / 2
			// centres it downward from the top-left pivot.
			tempLabel.transform.localPosition = new Vector3(m_curWidth + (nRowWidth-tempLabel.LocalScal.x)/2,-(m_vSize.y - tempLabel.LocalScal.y)/2,tempLabel.transform.localPosition.z);
			m_curWidth += nRowWidth;
			// A separator goes at the new cursor after every cell except index m_nTotalRow - 1,
			// and only when both the call's flag and the row's flag are set.
			if (bLine && m_bLine && nIndex != m_nTotalRow - 1)
			{
				FUI.SpriteWithId(m_rootNode,14010,UIWidget.Pivot.TopLeft,new FVector4(2,m_vSize.y,m_curWidth,1));
			}
		}
	}
	/// <summary>
	/// Moves the cursor and draws separators the same way as SetRow, but puts the widget at the
	/// given widgetpos instead of working out x from the cursor.
	/// </summary>
	public void SetWidget(int nIndex,int nRowWidth,FUIBase widget,Vector3 widgetpos,bool bLine = true)
	{
		if (nRowWidth == 0)
			m_curWidth = 0;
		if (nIndex == m_nTotalRow)
		{
			m_curWidth = 0;
		}
		else
		{
			widget.transform.localPosition = widgetpos;
			m_curWidth += nRowWidth;
			if (bLine && m_bLine && nIndex != m_nTotalRow - 1)
			{
				FUI.SpriteWithId(m_rootNode,14010,UIWidget.Pivot.TopLeft,new FVector4(2,m_vSize.y,m_curWidth,1));
			}
		}
	}

	/// <summary>
	/// All three event arguments are ignored; the callback always gets this row's item and data.
	/// </summary>
	public void Selected(object obj,object arg,object isPress)
	{
		if (m_OnSelect != null)
			m_OnSelect(m_item,m_data);
	}

	protected GameObject m_rootNode = null;
	protected FUISprite m_spBg = null;
	protected int m_nTotalRow = 0;	//总行数
	protected bool m_bBg = true;	//背景是否绘制
	protected bool m_bLine = true;	//一行结束是否绘制分割线
	/// <summary>
	/// Carried between calls, so cells must be set left to right within a row.
	/// </summary>
	protected int m_curWidth = 0;  //当前行宽度
	protected funSelect m_OnSelect = null;
}

//排名公会/军团列表
public class GuildListView
{
	/// <summary>
	/// Five columns, which means four separator lines between them.
	/// </summary>
	private const int Row_Max = 5;
	public delegate void OnSelectPage(GUILD_MAMAGE_PAGE nType);

	private GameObject m_parentNode = null;
	private GameObject m_rootNode = null;
	private FUISprite m_spBg = null;
	private FUISprite m_spTitleBg = null;
	private FUISprite m_spSelect = null;
	private bool bSelect = false;
	private FUIScrollGroup		m_ItemScrollGroup = null;
	
	//标题栏
	private string[] sTitleString = new string[]{"Guild_Manage_Mem_Item","Guild_Manage_ReqMem_Item","Guild_Manage_World_Item"};
	/// <summary>
	/// One row per page: the x positions of the five titles here and of the four separators below.
	/// </summary>
	private int[,] nTitleLabelX = new int[,]{{100,228,328,462,626},{100,228,328,462,626},{60,187,317,452,624}};
	private int[,] nRowLineX = new int[,]{{176,274,377,542},{176,274,377,542},{103,268,369,536}};
	private FUILabel[] m_lbRowTitle = new FUILabel[Row_Max];	//每列的标题
	private FUISprite[] m_lbRowline = new FUISprite[Row_Max-1];//每列的分割线
	public OnSelectPage m_funSelect = null;
	/// <summary>
	/// Index i matches the page value; it is passed as the click argument and cast back to
	/// GUILD_MAMAGE_PAGE in OnSelectPageEvevt.
	/// </summary>
	protected FUIButton[] m_GuildPageButton = new FUIButton[3];
	//滚动槽大小
	private Vector4 m_scrollSzie = new Vector4(357,-240,718,484);//滚动区RECT
	private Vector2 m_scrollPos = new Vector2(9,-59);
	
	public GuildListView(GameObject parent,OnSelectPage nFun)
	{
		m_parentNode = parent;
		m_funSelect = nFun;
	}

	//创建
	public void CreateUI()
	{
		// With no parent nothing is built, and every node field stays null.
		if (m_parentNode == null)
			return;
		//根
		m_rootNode = FUITool.AddEmptyObject(m_parentNode,"Guild_List_View");
		m_rootNode.transform.localPosition = new Vector3(-184,252,m_rootNode.transform.localPosition.z);
		//背景
		m_spBg = FUI.SpriteWithId(m_rootNode,5004,UIWidget.Pivot.TopLeft,new FVector4(718,551,0,0));//背景
		LUtil.UseVariable(m_spBg);
		//标题栏背景
		m_spTitleBg = FUI.SpriteWithId(m_rootNode,5010,UIWidget.Pivot.TopLeft,new FVector4(701,51,8,-8));
		LUtil.UseVariable(m_spTitleBg);
		//标题栏
		for (int i=0;i<Row_Max;i++)
		{
			m_lbRowTitle[i] = new FUILabel(m_rootNode,"",11111710,new FVector2(0,-29),UIWidget.Pivot.Center);
		}
		for (int i=0;i<Row_Max - 1;i++)
		{
			// All separators start at x 0; SelectPage moves them into their page's columns.
			m_lbRowline[i] = FUI.SpriteWithId(m_rootNode,14010,UIWidget.Pivot.TopLeft,new FVector4(2,50,0,-8));
		}
		//标题底线
		FUI.SpriteWithId(m_rootNode,14010,UIWidget.Pivot.TopLeft,new FVector4(700,2,8,-57));
		
		//标题按钮
		m_GuildPageButton[0] = new FUIButton(m_rootNode,6027,LSingleton<MCsv>.Instance.Str("guideTable1"),11102315);
		m_GuildPageButton[0].Pivot = UIWidget.Pivot.TopLeft;
		m_GuildPageButton[0].BackSprite.transform.localScale = new Vector3(148,58,0);
		m_GuildPageButton[0].transform.localPosition = new Vector3(98,24,m_GuildPageButton[0].transform.localPosition.z);
		
		m_GuildPageButton[1] = new FUIButton(m_rootNode,6027,LSingleton<MCsv>.Instance.Str("guideTable2"),11102315);
		m_GuildPageButton[1].Pivot = UIWidget.Pivot.TopLeft;
		m_GuildPageButton[1].BackSprite.transform.localScale = new Vector3(148,58,0);
		m_GuildPageButton[1].transform.localPosition = new Vector3(245,24,m_GuildPageButton[1].transform.localPosition.z);
		
		m_GuildPageButton[2] = new FUIButton(m_rootNode,6027,LSingleton<MCsv>.Instance.Str("guideTable3"),11102315);
		m_GuildPageButton[2].Pivot = UIWidget.Pivot.TopLeft;
		m_GuildPageButton[2].BackSprite.transform.localScale = new Vector3(148,58,0);
		m_GuildPageButton[2].transform.localPosition = new Vector3(392,24,m_GuildPageButton[2].transform.localPosition.z);


		for (int i=0;i<3;i++)
		{
			if (m_GuildPageButton[i] != null)
			{
				m_GuildPageButton[i].AddEvent(FEventType.OnClick,OnSelectPageEvevt,i);
				//提示框
				if (i == 1)
				{
					// Only the second tab gets the guild request tip marker.
					LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[]{EN_TIP_TYPE.guild_request},m_GuildPageButton[i],50,28);
				}
			}
		}
		//滚动槽
		m_ItemScrollGroup = new FUIScrollGroup(m_rootNode,m_scrollPos,m_scrollSzie,new Vector2(0,0)
			,FUIScrollGroup.STYLE.VERTICLE,true);
		m_ItemScrollGroup.Pivot = UIWidget.Pivot.TopLeft;
		m_ItemScrollGroup.DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;

		//选中按钮
		m_spSelect = FUISprite.Create(m_ItemScrollGroup.GameObj,10042,null,UIWidget.Pivot.TopLeft);
		m_spSelect.transform.localScale = new Vector3(701,70,1);
		m_spSelect.Active = false;
	}

	public void SetPageType(GUILD_MAMAGE_PAGE nType)
	{
		// The member page shows tab 1 and spaces tabs 1 and 2. The request page hides tab 1 and
		// slides tab 2 to x 245, into its slot. Any other page value moves nothing.
		if (nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER)
		{//人员管理界面
			m_GuildPageButton[1].Active = true;
			m_GuildPageButton[1].transform.localPosition = new Vector3(245,26,m_GuildPageButton[0].transform.localPosition.z);
			m_GuildPageButton[2].transform.localPosition = new Vector3(393,26,m_GuildPageButton[2].transform.localPosition.z);
		}
		else if (nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_REQUEST)
		{
			m_GuildPageButton[1].Active = false;
			m_GuildPageButton[2].transform.localPosition = new Vector3(245,26,m_GuildPageButton[2].transform.localPosition.z);
		}
	}

	//选择界面
	public void SelectPage(GUILD_MAMAGE_PAGE nType)
	{
		if ((int)nType>=sTitleString.Length)
		{
			LUtil.Log("SelectPage error");
			return;
		}
		string[] title = LSingleton<MCsv>.Instance.Str(sTitleString[(int)nType]).Split('/');
		for(int i=0; i<Row_Max; i++)
		{
			// If the looked-up text has fewer than five parts, the remaining title labels keep
			// their earlier text.
			if(i >= title.Length )
			{
				break;
			}
			m_lbRowTitle[i].text = title[i];
			m_lbRowTitle[i].transform.localPosition = new Vector3(nTitleLabelX[(int)nType,i],m_lbRowTitle[i].transform.localPosition.y,m_lbRowTitle[i].transform.localPosition.z);
		}

		for (int i=0;i<Row_Max-1;i++)
		{
			m_lbRowline[i].transform.localPosition = new Vector3(nRowLineX[(int)nType,i],m_lbRowline[i].transform.localPosition.y,m_lbRowline[i].transform.localPosition.z);
		}

		for (int i=0;i<3;i++)
		{
			if (m_GuildPageButton[i] == null)
				continue;
			// The current page's tab uses icon 3021 and every other tab uses 6027.
			if (i!=(int)nType)
			{
				m_GuildPageButton[i].BackSprite.IconId = 6027;
			}
			else
			{
				m_GuildPageButton[i].BackSprite.IconId = 3021;
			}
		}
	}

	private void OnSelectPageEvevt(object obj,object arg,object isPress)
	{
		if (m_funSelect != null)
			m_funSelect((GUILD_MAMAGE_PAGE)arg);
	}
	
	public FUIScrollGroup GetScrollGroup()
	{
		return m_ItemScrollGroup;
	}

	public void ClearScrollGroup()
	{
		m_ItemScrollGroup.Clear();
		// If a row was selected since the last clear, a new hidden highlight is made on the group
		// and the flag is reset.
		if (bSelect)
		{
			m_spSelect = FUISprite.Create(m_ItemScrollGroup.GameObj,10042,null,UIWidget.Pivot.TopLeft);
			m_spSelect.transform.localScale = new Vector3(701,70,1);
			m_spSelect.Active = false;
			bSelect = false;
		}
	}

	public void OnSelectItem(string item)
	{
		if(m_ItemScrollGroup == null)
			return;
		if (!m_spSelect.Active)
		{
			m_spSelect.Active = true;
		}
		// Binds the highlight to the chosen item; bSelect records that ClearScrollGroup must
		// rebuild it.
		m_ItemScrollGroup.Bind(m_spSelect,item);
		bSelect = true;
	}
	//转换坐标
	public Vector3 ConvetPosInView(Vector3 vMousePos,Vector2 rang)
	{
		// Turns screen pixels into view coordinates centred on the screen. With a scale of
		// 1280x720, viewport (0.75,0.5) becomes (960,360) and then (320,0).
		Vector3 screen = FUITool.GetScreenScal();
		vMousePos = FUITool.UICamera.camera.ScreenToViewportPoint(vMousePos);
		Debug.Log(vMousePos);
		
		vMousePos.x = vMousePos.x*screen.x;
		vMousePos.y = vMousePos.y*screen.y;
		
		vMousePos.x = vMousePos.x - screen.x/2;
		vMousePos.y = vMousePos.y - screen.y/2;
		
		// Keeps a box of size rang inside the scroll area. If its right side passes the area's
		// right edge, x is pulled back left by rang.x from that edge.
		if (vMousePos.x + rang.x > m_rootNode.transform.localPosition.x + m_scrollPos.x + m_scrollSzie.z)
		{
			vMousePos.x = m_rootNode.transform.localPosition.x + m_ItemScrollGroup.transform.localPosition.x + m_scrollSzie.z - rang.x;
		}
		// The bottom edge is 252 - 59 - 484 = -291; a box that would reach below it is moved up by
		// rang.y instead.
		if (vMousePos.y - rang.y < m_rootNode.transform.localPosition.y + m_scrollPos.y - m_scrollSzie.w)
		{
			vMousePos.y = vMousePos.y + rang.y;
		}
		return vMousePos;
	}
}
