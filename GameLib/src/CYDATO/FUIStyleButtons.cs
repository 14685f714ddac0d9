/*
 * Each static method dresses an existing FUIButton: it creates FUISprites from icon ids under the
 * button's object, hands them to the button's bottom, middle and front layers, and sometimes adds
 * an FUILabel or fixes positions and sizes. Every sprite is parented to button.GameObj, so the
 * button's object must exist first. ButtonList gathers eleven of these methods as StyleHandle
 * delegates, in an order that differs from declaration order; for example, index 5 is
 * CheckServerBtn and index 8 is GreenBtn.
 */
using UnityEngine;

namespace CYDATO
{
	// FUIButton的Style,操作这些Style来定义UI界面中的各种按钮
	public class FUIStyleButtons
	{
		/// <summary>
		/// The shape every style method matches, so that each can sit in ButtonList.
		/// </summary>
		public delegate void StyleHandle(FUIButton button);
		
		/// <summary>
		/// The simplest form: only a bottom image at its natural pixel size; LoginReturnBtn,
		/// Btn_3072, BattleBtn and BtnList_3065 follow it with other ids.
		/// </summary>
		public static void MianButtons(FUIButton button)
		{
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 1021));
		}
		/// <summary>
		/// 返回按钮
		/// </summary>
		public static void LoginReturnBtn(FUIButton button)
		{
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 3055));
		}
		public static void Btn_3072(FUIButton button)
		{
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 3072));
		}	
		
		public static void BtnSamll_3072(FUIButton button)
		{
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 3072));
			// Replaces the image's natural pixel size with a fixed 191 x 65.
			button.BottomSprite.LocalScal = new Vector3(191,65,1);
		}
		public static void GreenBtn(FUIButton button)
		{
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 3073));
			Vector3 orgSca = button.BottomSprite.LocalScal;
			// Scales uniformly to a width of 125; for example, a 250 x 80 image gives rate 0.5 and
			// ends at 125 x 40, keeping its aspect ratio.
			float rate = 125 / orgSca.x;
			button.BottomSprite.LocalScal = new Vector3(orgSca.x * rate, orgSca.y * rate, 1);
			button.setLabelOnlyStyle(new FUILabel(button.GameObj, "", 11111511));
		}
		public static void CheckRoleBtn(FUIButton button)
		{
			// The middle layer repeats the bottom image, tinted half grey and set hidden; the
			// front layer is a second image shifted 118 units left; the label is moved to (0, 8,
			// 0) after construction.
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 7016));
			button.setMiddleOnlyStyle(FUISprite.Create(button.GameObj, 7016));
			button.setFrontOnlyStyle(FUISprite.Create(button.GameObj, 7023));
			button.MiddleSprite.Color = new Color(0.5f,0.5f,0.5f);
			button.FrontSprite.LocalPosition = new Vector3(-118,0,0);
			button.setLabelOnlyStyle(new FUILabel(button.GameObj, "", 12101512, new FVector2(-55, -5),UIWidget.Pivot.Center));
			button.Label.LocalPosition = new Vector3(0,8,0);
			button.MiddleSprite.Active = false;
		}	
		public static void CheckCareerBtn(FUIButton button)
		{
			// Same layering as CheckRoleBtn, except that the label is built without a position or
			// pivot.
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 7016));
			button.setMiddleOnlyStyle(FUISprite.Create(button.GameObj, 7016));
			button.setFrontOnlyStyle(FUISprite.Create(button.GameObj, 7023));
			button.MiddleSprite.Color = new Color(0.5f,0.5f,0.5f);
			button.FrontSprite.LocalPosition = new Vector3(-118,0,0);
			button.setLabelOnlyStyle(new FUILabel(button.GameObj, "", 12101512));
			button.Label.LocalPosition = new Vector3(0,8,0);
			button.MiddleSprite.Active = false;
		}
		public static void ChecknullRoleBtn(FUIButton button)
		{
			// Same layering as CheckCareerBtn, with a different label style id.
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 7016));
			button.setMiddleOnlyStyle(FUISprite.Create(button.GameObj, 7016));
			button.setFrontOnlyStyle(FUISprite.Create(button.GameObj, 7023));
			button.MiddleSprite.Color = new Color(0.5f,0.5f,0.5f);
			button.FrontSprite.LocalPosition = new Vector3(-118,0,0);
			button.setLabelOnlyStyle(new FUILabel(button.GameObj, "", 13101512));
			button.Label.LocalPosition = new Vector3(0,8,0);
			button.MiddleSprite.Active = false;
		}
		public static void CheckServerBtn(FUIButton button)
		{
			// Like the role buttons, but without a front layer and with a different image.
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 7022));
			button.setMiddleOnlyStyle(FUISprite.Create(button.GameObj, 7022));
			button.MiddleSprite.Color = new Color(0.5f,0.5f,0.5f);
			button.setLabelOnlyStyle(new FUILabel(button.GameObj, "", 12101512));
			button.Label.LocalPosition = new Vector3(0,8,0);
			button.MiddleSprite.Active = false;
		}
		public static void BattleBtn(FUIButton button)
		{
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 2008));
		}	
		/// <summary>
		/// 滚动条按钮
		/// </summary>
		public static void BtnList_3065(FUIButton button)
		{
			button.setBottomOnlyStyle(FUISprite.Create(button.GameObj, 3065));
		}
//--------------------------其他Button样式------------------------
		public static StyleHandle[] ButtonList = new StyleHandle[]{
			MianButtons,
			LoginReturnBtn,
			Btn_3072,
            BtnSamll_3072,
			CheckRoleBtn,
			CheckServerBtn,
			ChecknullRoleBtn,
			BattleBtn,
			GreenBtn,
			CheckCareerBtn,
			BtnList_3065
		};
	}
}
