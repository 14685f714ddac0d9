/*
 * Builds a popup that lists activity entries in a horizontally scrolling strip, plus a close
 * button and left and right arrow buttons. OnCreateUI creates one clickable panel for each
 * function in ActivityFunc that MTask reports as open, then computes the strip's scroll limits
 * into itemsLeftPos and itemsRightPos. Clicking a panel destroys this popup and opens the screen
 * for that function in OnEnter. The arrow buttons pass the strip object, both limits and a signed
 * step to UIBattleRefReward.OnRefItems on release, so the limits must be set before the arrows are
 * used.
 */
using UnityEngine;

public class UIActivityEnter : CYDATO.UISingleton<UIActivityEnter> {

	/// <summary>
	/// Array order sets the left-to-right order of the panels; functions that are not open are
	/// skipped, so the remaining panels close up without gaps.
	/// </summary>
	private EFunction[] ActivityFunc = new EFunction[]{
		EFunction.Signin,
		EFunction.Daily,
		EFunction.StarsoulTask,
		EFunction.VenusLove,
        EFunction.FameHall,
	};

	/// <summary>
	/// Distance the strip moves per arrow release: OnLeft passes it negated and OnRight passes it
	/// positive.
	/// </summary>
	private const float itemsPressStep = 226;
    /// <summary>
    /// Scroll limits filled in OnCreateUI: the left limit is the strip's starting offset of zero,
    /// and the right limit depends on the strip's width.
    /// </summary>
    private Vector3 itemsLeftPos;
    private Vector3 itemsRightPos;

	protected override void OnCreateUI()
	{
		CYDATO.FUI.SpriteWithId( Center , 5015 
		,(UIWidget.Pivot)UIBaseSystem.PivotUI.TopLeft,new CYDATO.FVector4( 1024,460,0,0) );

		CYDATO.FUIButton cloBut = CYDATO.FUI.OneSpriteButtonWidthId( Center , 3222 , new CYDATO.FVector4( 0 , 0 , 479 , 189 ) );
        cloBut.BoxCollider.size = new Vector3(80,80,0);
		cloBut.AddEvent( CYDATO.FEventType.OnPress , OnClose );
        
		CYDATO.FUIScrollGroup scrollGroup = new CYDATO.FUIScrollGroup( Center , new Vector2( 0.0f ,0.0f ) 
			, new Vector4( 0,0,888,500 ) ,new Vector2( 0,0 ),CYDATO.FUIScrollGroup.STYLE.HORIZONTAL , true );

		GameObject panBase = CYDATO.FUITool.AddEmptyObject( scrollGroup.GameObj , "panBase" );

		Vector3 offset = new Vector3( -320 , -35 );
		float width = 210.0f;

		// Each open function gets a panel at offset, and offset.x then advances by width, so three
		// open functions sit at x = -320, -110 and 100.
		foreach( EFunction f in ActivityFunc )
		{
			if( !LSingleton<MTask>.Instance.FuncIsOpen( f ) )
				continue;

			GameObject go = CYDATO.FUITool.AddEmptyObject( panBase , "panel" );
			go.transform.localPosition = offset;

			ECsvFunction csv = LSingleton<MTask>.Instance.GetFunction( f );

			// The title comes from the function's csv row; its collider is disabled so the title
			// does not take clicks.
			CYDATO.FUIButton title = new CYDATO.FUIButton( go , 3059 , csv.title , 11102315 );
			title.BottomSprite.LocalScal = new Vector3( 210 , 50 , 0 );
			title.LocalPosition = new Vector3( 0 , 176 );
			title.BoxCollider.enabled = false;

			CYDATO.FUIPanel bkPanel = new CYDATO.FUIPanel( go , "BK" , 5014 );
			bkPanel.LocalScal = new Vector3( 203 , 296 , 0 );

			CYDATO.FUIButton enter = new CYDATO.FUIButton( go , csv.icon , "" , -1 );

			enter.BoxCollider.size = new Vector3( 200 , 300 , 0 );
			enter.LocalPosition = new Vector3( 0.0f , 0.0f );
			// The EFunction value is bound as the event argument, and OnEnter switches on it.
			enter.AddEvent( CYDATO.FEventType.OnClick , OnEnter , f );
			// Only four functions get a tip badge on their entry button; FameHall gets none.
			if( f == EFunction.Daily )
			{
				LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.daily,enter, 40, 40);
			}
			else if( f == EFunction.VenusLove)
			{
				LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.venus,enter, 40, 40);
			}
			else if( f == EFunction.StarsoulTask)
			{
				LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.starsoul_task,enter, 40, 40);
			}
			else if( f == EFunction.Signin )
				LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.compensation,enter, 40, 40);

			offset.x += width;
		}

		scrollGroup.AddObject( panBase );

		itemsLeftPos = Vector3.zero;

        // The right limit is the strip width reported by GetObjScal minus the 888-wide view,
        // negated: a reported width of 1050 gives x = -162.
        itemsRightPos = new Vector3(-(CYDATO.FUITool.GetObjScal(panBase).x - 888f), 0f, 0f);

        CYDATO.FUIButton right = CYDATO.FUI.OneSpriteButtonWidthId(Center,3062,new CYDATO.FVector4(0f,0f,-470f,30f));
        right.AddEvent(CYDATO.FEventType.OnPress,OnRight,panBase);
        
        CYDATO.FUIButton left = CYDATO.FUI.OneSpriteButtonWidthId(Center,3063,new CYDATO.FVector4(0f,0f,470f,30f));
        left.AddEvent(CYDATO.FEventType.OnPress,OnLeft,panBase);
	}

	/// <summary>
	/// A press only plays the button animation; the release marks the close as player-initiated and
	/// then destroys the popup.
	/// </summary>
	private void OnClose( object obj , object arg , object isPress )
	{
		if( (bool)isPress )
		{
            CYDATO.FUITool.UIAnimation(((CYDATO.FUIButton)obj).transform,(uint)IFEnum.EUIAni.Button7);
			return;
		}
		mIsPlayerClose = true;
		
		DestoryUI();
	}

	/// <summary>
	/// The popup is destroyed first for every function, and then the matching screen is opened; no
	/// press check is needed because this handler is bound to OnClick.
	/// </summary>
	private void OnEnter( object obj , object arg , object isPress )
	{
		DestoryUI();

		switch( (EFunction)arg )
		{
		case EFunction.Signin:
			// Signin is opened through CSignin, with the result of IsNeed2Show as the first
			// argument.
			LSingleton<CSignin>.Instance.MustOpen( LSingleton<CSignin>.Instance.IsNeed2Show() , false );
			break;
		case EFunction.Daily:
			CYDATO.UISingleton<UIDaily>.Instance.Show();
			break;
		case EFunction.StarsoulTask:
			CYDATO.UISingleton<UIStarSoulTask>.Instance.CreateUI();
			break;
		case EFunction.VenusLove:
			LSingleton<CDaily>.Instance.VenusLoveInfo();
			break;
		case EFunction.FameHall:
			CYDATO.UISingleton<UIFameHall>.Instance.CreateUI();
			break;
		}
	}

    /// <summary>
    /// On release, the strip in arg is shifted by the negative step between the two stored limits;
    /// on press, only the button animation plays.
    /// </summary>
    private void OnLeft(object obj, object arg, object isPress)
    {
        if(!(bool)isPress)
        {
            LSingleton<UIBattleRefReward>.Instance.OnRefItems((GameObject)arg,itemsLeftPos,itemsRightPos,- itemsPressStep);    
        }else
        {
            CYDATO.FUITool.UIAnimation(((CYDATO.FUIButton)obj).transform,(uint)IFEnum.EUIAni.Button7);
        }
    }
    
    /// <summary>
    /// Mirror of OnLeft, using the positive step.
    /// </summary>
    private void OnRight(object obj,object arg,object isPress)
    { 
        if(!(bool)isPress)
        {
            LSingleton<UIBattleRefReward>.Instance.OnRefItems((GameObject)arg,itemsLeftPos,itemsRightPos,itemsPressStep); 
        }else
        {
            CYDATO.FUITool.UIAnimation(((CYDATO.FUIButton)obj).transform,(uint)IFEnum.EUIAni.Button7);
        }
    }
}
