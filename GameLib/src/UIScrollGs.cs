/*
 * Shows an animated counter that rolls each digit column from an old value to a new one, then
 * floats the difference, then hands control back to item tips. Show stores both values as strings
 * with a direction and rebuilds the window. OnCreateUI zero-pads the shorter string, builds one
 * clipped column of digit sprites per position, and calls RunAnimation, which starts a looping
 * tween for each column whose digit changes. The panel's update handler drives OnUpdate, which
 * counts its calls: the second call spawns the floating difference and the fourth closes the
 * window. mPreText, mCurText, mDir, mLabelPanelList and mTweenMap carry the state between these
 * steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScrollGs : CYDATO.ErrorSingleton<UIScrollGs>
{
	public enum Dir
	{
		up,
		down
	}

	/// <summary>
	/// Entry j is drawn in the j-th slot of every column, and a column is shifted to that slot when
	/// its digit is j; OnCreateUI reads only indices 0 to 9.
	/// </summary>
	public static int[] mNumAtlas = new int[]
	{
		2000048,
		2000049,
		2000050,
		2000051,
		2000052,
		2000053,
		2000054,
		2000055,
		2000056,
		2000057,
		2000058,
		2000059
	};

	public string mCurText = "";

	public string mPreText = "";

	/// <summary>
	/// Set by Show to up when the value grows and down when it shrinks; it picks the stacking
	/// direction of the sprites, the sign of every column offset and the base id of the flying
	/// sprites.
	/// </summary>
	public UIScrollGs.Dir mDir = UIScrollGs.Dir.up;

	public UIPanel mUIPanel = null;

	private List<CYDATO.FUIPanel> mLabelPanelList = new List<CYDATO.FUIPanel>();

	/// <summary>
	/// Maps each running tween to its column index; AnimationOver removes entries as tweens report.
	/// </summary>
	private Dictionary<object, int> mTweenMap = new Dictionary<object, int>();

	/// <summary>
	/// Counts OnUpdate calls since the last OnCreateUI; calls 2 and 4 trigger the later stages.
	/// </summary>
	public int mUpdateCount = 0;

	public void Show(int preValue, int curValue)
	{
		// Clock here is matched by UnClock in OnUpdate; an equal value returns below after this
		// call without building the UI, so it unclocks on that path itself.
		LSingleton<CItemTips>.Instance.Clock();
		this.mPreText = preValue.ToString();
		this.mCurText = curValue.ToString();
		if (preValue < curValue)
		{
			this.mDir = UIScrollGs.Dir.up;
		}
		else if (preValue > curValue)
		{
			this.mDir = UIScrollGs.Dir.down;
		}
		else
		{
			LSingleton<CItemTips>.Instance.UnClock();
			return;
		}
		// Destroys the panel from an earlier Show first, so only one counter panel exists at a
		// time.
		if (this.mUIPanel != null && this.mUIPanel.gameObject != null)
		{
			UnityEngine.Object.DestroyImmediate(this.mUIPanel.gameObject);
		}
		this.CreateUI();
	}

	protected override void OnCreateUI()
	{
		this.mLabelPanelList.Clear();
		this.mTweenMap.Clear();
		this.mUpdateCount = 0;
		this.BoxCollider.enabled = false;
		CYDATO.FUIPanel fUIPanel = new CYDATO.FUIPanel(this.WindowParent, "scroll_combat", 2064);
		fUIPanel.LocalPosition = new Vector3(0f, -200f);
		CYDATO.FUISprite.Create(fUIPanel.GameObj, 1052, new CYDATO.FVector2(-30f, 0f), UIWidget.Pivot.TopLeft);
		GameObject gameObject = CYDATO.FUITool.AddEmptyObject(fUIPanel.GameObj, "scroll_combat");
		gameObject.transform.localPosition = new Vector3(0f, 200f);
		CYDATO.FUISprite fUISprite = CYDATO.FUISprite.Create(fUIPanel.GameObj, 2000048, new CYDATO.FVector2(0f, 0f), UIWidget.Pivot.TopLeft);
		// This sprite is hidden and serves only to measure one digit cell; its size gives the
		// column spacing and the row height.
		Vector3 objScal = CYDATO.FUITool.GetObjScal(fUISprite.transform.gameObject);
		fUISprite.Active = false;
		// The row height is raised by one and truncated, so 21.4 becomes 22 and rows sit on whole
		// units.
		objScal.y = (int)(objScal.y + 1f);
		int num = this.mPreText.Length;
		// Left-pads the shorter string with zeros so both have one character per column, e.g. 95
		// to 102 gives "095" and "102"; num then holds the shared length.
		if (this.mCurText.Length > this.mPreText.Length)
		{
			int length = this.mPreText.Length;
			int num2 = this.mCurText.Length;
			string text = this.mPreText;
			this.mPreText = "";
			for (int i = 0; i < num2 - length; i++)
			{
				this.mPreText += "0";
			}
			this.mPreText += text;
			num = this.mCurText.Length;
		}
		else if (this.mCurText.Length < this.mPreText.Length)
		{
			int length = this.mPreText.Length;
			int num2 = this.mCurText.Length;
			string text = this.mCurText;
			this.mCurText = "";
			for (int i = 0; i < length - num2; i++)
			{
				this.mCurText += "0";
			}
			this.mCurText += text;
			num = this.mPreText.Length;
		}
		this.mUIPanel = gameObject.AddComponent<UIPanel>();
		// The clip window is 22 units high around y -200, which is where each column is shifted to
		// show its current digit.
		this.mUIPanel.clipRange = new Vector4(200f, -200f, 400f, 22f);
		this.mUIPanel.clipping = UIDrawCall.Clipping.SoftClip;
		this.mUIPanel.clipSoftness = new Vector2(1f, 1f);
		IFOnUpdate iFOnUpdate = CYDATO.FUITool.AddEvent(this.mUIPanel.gameObject, CYDATO.FEventType.OnUpdate, new CYDATO.FEventHandle(this.OnUpdate), null, null) as IFOnUpdate;
		iFOnUpdate.enabled = false;
		iFOnUpdate.Times = 0.5f;
		float num3 = 15f;
		for (int i = 0; i < num; i++)
		{
			// Subtracting 48 turns a digit character into its value, e.g. '7' (55) gives 7.
			int num4 = Convert.ToInt32(this.mPreText[i]) - 48;
			CYDATO.FUIPanel fUIPanel2 = new CYDATO.FUIPanel(this.mUIPanel.gameObject, "labellist" + i.ToString(), new Vector3(0f, 0f));
			// Up columns stack their sprites downward, so lifting a column by digit times row
			// height brings slot d to y -200; down columns mirror this.
			if (this.mDir == UIScrollGs.Dir.up)
			{
				fUIPanel2.LocalPosition = new Vector3(num3, -200f + (float)num4 * objScal.y);
			}
			else
			{
				fUIPanel2.LocalPosition = new Vector3(num3, -200f - (float)num4 * objScal.y);
			}
			num3 += objScal.x;
			float num5 = 0f;
			// Digits 0 to 9 are laid out twice, 20 slots in all, so RunAnimation can roll past 9
			// into the second copy when the new digit is smaller.
			for (int j = 0; j < 10; j++)
			{
				CYDATO.FUISprite fUISprite2 = CYDATO.FUISprite.Create(fUIPanel2.GameObj, UIScrollGs.mNumAtlas[j], new CYDATO.FVector2(0f, num5), UIWidget.Pivot.TopLeft);
				fUISprite2.LocalScal = new Vector3(fUISprite2.LocalScal.x, objScal.y);
				if (this.mDir == UIScrollGs.Dir.up)
				{
					num5 -= fUISprite2.LocalScal.y;
				}
				else
				{
					num5 += fUISprite2.LocalScal.y;
				}
			}
			for (int j = 0; j < 10; j++)
			{
				CYDATO.FUISprite fUISprite3 = CYDATO.FUISprite.Create(fUIPanel2.GameObj, UIScrollGs.mNumAtlas[j], new CYDATO.FVector2(0f, num5), UIWidget.Pivot.TopLeft);
				fUISprite3.LocalScal = new Vector3(fUISprite3.LocalScal.x, objScal.y);
				if (this.mDir == UIScrollGs.Dir.up)
				{
					num5 -= fUISprite3.LocalScal.y;
				}
				else
				{
					num5 += fUISprite3.LocalScal.y;
				}
			}
			this.mLabelPanelList.Add(fUIPanel2);
		}
		this.RunAnimation(objScal.y);
	}

	/// <summary>
	/// h is the row height; each tween moves a column from the offset of its old digit to the
	/// offset of its new digit.
	/// </summary>
	private void RunAnimation(float h)
	{
		this.mUIPanel.gameObject.GetComponent<IFOnUpdate>().enabled = true;
		for (int i = 0; i < this.mLabelPanelList.Count; i++)
		{
			if (i >= this.mPreText.Length)
			{
				Debug.Log(this.mLabelPanelList.Count + " " + this.mPreText.Length);
			}
			int num = Convert.ToInt32(this.mPreText[i]) - 48;
			int num2 = Convert.ToInt32(this.mCurText[i]) - 48;
			float num3 = 0f;
			float num4 = 0f;
			if (this.mDir == UIScrollGs.Dir.up)
			{
				num3 = -200f + (float)num * h;
				num4 = -200f + (float)num2 * h;
			}
			else
			{
				num3 = -200f - (float)num * h;
				num4 = -200f - (float)num2 * h;
			}
			// A smaller new digit aims at the second copy: going up from 8 to 3 runs from -200+8h
			// to -200+13h, rolling through 9 and 0.
			if (num2 < num)
			{
				if (this.mDir == UIScrollGs.Dir.up)
				{
					num4 = -200f + (float)(num2 + 10) * h;
				}
				else
				{
					num4 = -200f - (float)(num2 + 10) * h;
				}
			}
			else if (num2 == num)
			{
				// Unchanged columns get no tween and no map entry.
				continue;
			}
			TweenPosition value = UITweener.BeginTweenPosition(this.mLabelPanelList[i].GameObj, new Vector3(this.mLabelPanelList[i].LocalPosition.x, num3), new Vector3(this.mLabelPanelList[i].LocalPosition.x, num4), false, new UITweener.OnFinished(this.AnimationOver), null, 1f, UITweener.Method.EaseIn, UITweener.Style.Loop, 0f, false, 0);
			// Keyed by the tween itself because AnimationOver receives the tween, not the column.
			this.mTweenMap[value] = i;
		}
	}

	/// <summary>
	/// Runs once the IFOnUpdate handler is enabled. Call 4 restores item tips and destroys the
	/// window, which releases the Clock taken in Show.
	/// </summary>
	private void OnUpdate(object obj, object args, object backargs)
	{
		this.mUpdateCount++;
		if (this.mUpdateCount == 2)
		{
			GameObject gameObject = CYDATO.FUITool.AddEmptyObject(this.WindowParent, "flycombat");
			gameObject.transform.localPosition = new Vector3(20f, -200f);
			int num = 6000000;
			if (this.mDir == UIScrollGs.Dir.up)
			{
				CYDATO.FUISprite.Create(gameObject, 6000000, new CYDATO.FVector2(0f, 0f), UIWidget.Pivot.TopLeft);
			}
			else
			{
				CYDATO.FUISprite.Create(gameObject, 7000000, new CYDATO.FVector2(0f, 0f), UIWidget.Pivot.TopLeft);
				num = 7000000;
			}
			// Subtracting as uint wraps around when the value fell, and the int cast plus Abs
			// recover the size: 120 minus 150 wraps to 4294967266, casts to -30 and ends as 30.
			int num2 = (int)(System.Convert.ToUInt32(this.mCurText) - System.Convert.ToUInt32(this.mPreText));
			num2 = System.Math.Abs(num2);
			string text = num2.ToString();
			float num3 = 20f;
			for (int i = 0; i < text.Length; i++)
			{
				// Convert.ToInt32 on a char gives its character code ('3' gives 51), and that code
				// is added to the up or down base id.
				int picId = System.Convert.ToInt32(text[i]);
				CYDATO.FUISprite.Create(gameObject, picId + num, new CYDATO.FVector2(num3, 0f), UIWidget.Pivot.TopLeft);
				num3 += 20f;
			}
			UITweener.BeginTweenPosition(gameObject.gameObject, new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y), new Vector3(gameObject.transform.localPosition.x, -160f), false, null, null, 0.1f, UITweener.Method.EaseIn, UITweener.Style.Loop, 0f, false, 0);
		}
		if (this.mUpdateCount == 4)
		{
			LSingleton<CItemTips>.Instance.UnClock();
			LSingleton<CItemTips>.Instance.Show();
			base.DestoryUI();
			return;
		}
	}

	private void AnimationOver(UITweener tween, object arg)
	{
		// When the last tween reports, the update handler is switched on; RunAnimation also
		// switches it on at the start.
		this.mTweenMap.Remove(tween);
		if (this.mTweenMap.Count == 0)
		{
			this.mUIPanel.gameObject.GetComponent<IFOnUpdate>().enabled = true;
		}
	}
}
