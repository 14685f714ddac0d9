/*
 * Runs a pop-up for renaming the guild. Show stores the current name and builds the window, and
 * the confirm button checks the typed name before sending a guild rename request. Each failed
 * check shows its own error box and keeps the pop-up open.
 */
using UnityEngine;
using CYDATO;
using Pivot = UIWidget.Pivot;

public class UIGuildReName : TipsSingleton<UIGuildReName>
{
	private string mLastName = "";
	private UIInput mInput = null;
	
	/// <summary>
	/// Clears the stored name and the input reference, so a later confirm does not read a destroyed
	/// input.
	/// </summary>
	protected override void BeforeDestoryUI ()
	{
		mLastName = "";
		mInput = null;
	}
	
    public void Show( string lastName )
	{
		// Must be set before CreateUI because OnCreateUI puts it in the tip text.
		mLastName = lastName;
		CreateUI();
	}

     protected override void OnCreateUI()
    {
		// Removes any IFOnPress component from the window parent right away, before the widgets
		// are built.
		IFOnPress pop = WindowParent.GetComponent<IFOnPress>();
		if( pop != null )
			GameObject.DestroyImmediate( pop );
		
		FUI.SpriteWithId( WindowParent, 5010, Pivot.Center, new FVector4( 2000.0f, 1000.0f, 0.0f, 0.0f ) ).Alpha = 0.7f;

		FUI.SpriteWithId( WindowParent, 5016, Pivot.Center, new FVector4( 558, 400, 0.0f, 0.0f ) );
		FUI.Label( WindowParent, LSingleton<MCsv>.Instance.Str( "change_guild_name_tips", mLastName ), 10102015, Pivot.Right, new FVector2( -200, 150.0f ) );
		FUIInput pInput = new FUIInput( WindowParent, 7002, 11102315, LSingleton<MCsv>.Instance.Str( "inputName" ) );
		
		pInput.LocalPosition = new Vector3( 0, +26, 0 );
		
		pInput.Label.LocalPosition = new Vector3( 10, -5, 0 );
		
		// Kept so OnSureName can read and rewrite the typed name.
		mInput = pInput.InputComponent;
		
		BoxCollider pBox = pInput.AddCollider();		
		pBox.center = new Vector3( -37, 0, pBox.center.z );
		pBox.size = new Vector3( 313, 79 );
		
		
		FUIButton pBtn = new FUIButton( WindowParent, 3072, LSingleton<MCsv>.Instance.Str("change_sure"), 11102315 );
		pBtn.LocalPosition = new Vector3( 0, -100 );
		pBtn.AddEvent( FEventType.OnPress, new FEventHandle(this.OnSureName) );
    }
	
	private void OnSureName( object ReceiveObj, object Arguments, object backArg )
	{
		// Press events arrive for both press and release. A false state (release) runs the checks,
		// and a true state (press) only plays the button animation.
		if ( (bool)backArg == false )
		{
			if( mInput != null )
			{
				string name = mInput.text;
				if( name == "" || name == null )
				{					
					LSingleton<CMessageCenter>.Instance.ShowErrorBox( -10056 );
					return;
				}
				
				int cac_result;
				uint[] pLenlimit = SdkFunc.Instance.NameLength();
				// A result of 1 and a result of -1 each show a different length error. Any other
				// result continues.
				cac_result = LUtil.CheckNameLen( name, pLenlimit[0], pLenlimit[1] );
				if (1 == cac_result) {
					LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10033);
					return;
				} else if (-1 == cac_result) {
					LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10016);
					return;
				} 
				
				// CheckNameChar takes the name by ref and may change it, so the input shows the
				// changed name along with the error.
				if (!LUtil.CheckNameChar(ref name)) {
					mInput.text = name;
					LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10008);
					return;
				} else if (LUtil.ContainSheild(name)) {
					LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10027);
					return;
				}
				
				LSingleton<CGuild>.Instance.SendGuildOp( OP_GUILD_TYPE.OP_GUILD_RENAME, 0, name );
			}
		}
		else
		{
			FUITool.UIAnimation( (ReceiveObj as FUIButton).transform, 7 );
		}
	}
}
