/*
 * Shows a 64-seat knockout bracket for one period of the ranking event, built from a
 * PWarFameCourseRsp. Show either builds the page at once from the course cached in MWarFame or
 * sends a request for that period, and OnCreateUI reads mCourse throughout, so it must be set
 * before the page is built. OnCreateUI draws from the innermost round outward: each round's loops
 * draw lines for every seed in the current left and right lists and pass the next round a list
 * twice as long. After each round is drawn, the seeds in that round's win list get the highlighted
 * icon. OnDestoryUI clears the course so a later Show looks it up again.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using SoulProtocol;

/**
 * @brief 全名战排行赛晋级页面
 */
public class UIWarFameCourse : CYDATO.TipsSingleton<UIWarFameCourse>
{
	/**
	 * @brief 显示晋级详情 
	 */
	public void Show(uint peroid)
	{
		// Both the hit and the non-null check matter: TryGetValue sets mCourse to null on a miss,
		// and OnCreateUI dereferences it without checking.
		if (LSingleton<MWarFame>.Instance.mCourses.TryGetValue(peroid, out mCourse)  && mCourse != null)
		{
			CreateUI();
			return;
		}
		// With no cached course no UI is created here; only the request for that period is sent.
		LSingleton<CWarFame>.Instance.WarFameCourseReq(peroid);
	}

	protected override void OnDestoryUI()
	{
		// Dropping the course means a later Show must find it in MWarFame again instead of reusing
		// the last one.
		mCourse = null;
	}

	protected override void OnCreateUI()
	{
		// The first sprite is stretched to the screen scale and made 70% opaque as a backdrop
		// behind the 1280x720 panel.
		Vector3 scal = FUITool.GetScreenScal();
		var cache = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(scal.x, scal.y, 0, 0));
		cache.Alpha = 0.7f;
		FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.Center, new FVector4(1280, 720, 0, 0));

		FUIButton closeBtn = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0, 0, 608, 318));
		// The collider is given a fixed 80x80 size, set apart from the sprite's own size.
		closeBtn.BoxCollider.size = new Vector3(80, 80, 0);
		closeBtn.AddEvent(FEventType.OnPress, OnClose);

		// Header text is the two CSV strings placed around the period number, separated by spaces.
		FUI.Label(Center, LSingleton<MCsv>.Instance.Str("di") + " " + mCourse.period.ToString() + " " + LSingleton<MCsv>.Instance.Str("period"), 13101415, UIWidget.Pivot.Center, new FVector2(0, 323));
		FUI.SpriteWithId(Center, 10082, UIWidget.Pivot.Center, new FVector4(0, 0, 0, 240));


		// Lookup tables keyed by seed: name holds the first-round nickname label, each roundN
		// holds the two line sprites (arm and connector) drawn for that seed in that round, and
		// title holds the final bar for seed 1 (left) and seed 2 (right).
		Dictionary<uint, FUILabel> name = new Dictionary<uint, FUILabel>();
		Dictionary<uint, FUISprite[]> round1 = new Dictionary<uint, FUISprite[]>();
		Dictionary<uint, FUISprite[]> round2 = new Dictionary<uint, FUISprite[]>();
		Dictionary<uint, FUISprite[]> round3 = new Dictionary<uint, FUISprite[]>();
		Dictionary<uint, FUISprite[]> round4 = new Dictionary<uint, FUISprite[]>();
		Dictionary<uint, FUISprite[]> round5 = new Dictionary<uint, FUISprite[]>();
		Dictionary<uint, FUISprite> title = new Dictionary<uint, FUISprite>();
		
		FUIScrollGroup scrollGroup = new FUIScrollGroup(Center, new Vector2(0, -20), 
		                                                new Vector4(0, 0, 1280, 600), new Vector2(0, 10), FUIScrollGroup.STYLE.VERTICLE, true);
		//冠军  亚军
		GameObject course = FUITool.AddEmptyObject(scrollGroup.GameObj, "course base");

		// One counter shared by every bracket loop and decremented once per sprite, so the 248
		// line sprites get distinct depths from 1000 down to 753 in creation order.
		int depth = 1000;

		// The tree starts with seed 1 heading the left half and seed 2 the right half.
		List<uint> left5 = new List<uint>();
		List<uint> right5 = new List<uint>();
		title[1] = FUI.SpriteWithId(course, 5018, UIWidget.Pivot.Left, new FVector4(82, 10, -82, -432));
		title[2] = FUI.SpriteWithId(course, 5018, UIWidget.Pivot.Right, new FVector4(82, 10, 82, -432));
		left5.Add(1);
		right5.Add(2);
		// A title of 0 leaves both final bars plain; otherwise it must be 1 or 2, the only keys in
		// title, or the lookup throws KeyNotFoundException.
		if (mCourse.title != 0)
		{
			title[mCourse.title].IconId = 5017;
		}
		FUI.Label(course, LSingleton<MCsv>.Instance.Str("war_fame_7"), 13101415, UIWidget.Pivot.Center, new FVector2(0, -400));
		
		Vector3 start5left = new Vector3(-152, -70);
		Vector3 start5right = new Vector3(152, -70);

		List<uint> left4 = new List<uint>();
		List<uint> right4 = new List<uint>();

		// Each listed seed gets one block: the upper arm and connector for the seed itself, the
		// lower pair for its opponent, and both are appended to the next list in that order so the
		// next round keeps the same top-to-bottom order.
		foreach (uint index in left5)
		{
			uint _index = index;
			GameObject win = FUITool.AddEmptyObject(course, "5 " + _index.ToString());
			win.transform.localPosition = start5left;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 365, 74, 5));
			round5[_index] = sp;
			
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, -720));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 365, 74, -725));
			// In a field of 4 seeds pair as i and 5 - i: seed 1 meets 4 here, and on the right
			// seed 2 meets 3.
			uint matchIndex = 4 - _index + 1;
			round5[matchIndex] = sp2;
			
			// Block spacing halves each round (1440, 720, 360, 180, 90) and connector heights
			// shrink with it (365, 185, 95, 50, 30), so the outer rounds nest inside the inner
			// ones.
			start5left.y -= 1440;
			left4.Add(_index);
			left4.Add(matchIndex);
			
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		// Mirror of the left loop: Right pivots and negated x offsets draw the right half's arms
		// on the other side of centre.
		foreach (uint index in right5)
		{
			uint _index = index;
			GameObject win = FUITool.AddEmptyObject(course, "5 " + _index.ToString());
			win.transform.localPosition = start5right;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 365, -74, 5));
			round5[_index] = sp;
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, -720));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 365, -74, -725));
			uint matchIndex = 4 - _index + 1;
			round5[matchIndex] = sp2;
			
			start5right.y -= 1440;
			
			right4.Add(_index);
			right4.Add(matchIndex);
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		// Every seed listed in a win list must have been drawn in that round, or the dictionary
		// lookup throws KeyNotFoundException.
		foreach (uint index in mCourse.win5)
		{
			FUISprite[] sp = round5[index];
			foreach (FUISprite s in sp)
			{
				s.IconId = 5017;
			}
		}
		
		
		//4强  8强
		start5left = new Vector3(-222, 110);
		// Each outer round starts farther from centre (152, 222, 291, 360, 430) and higher up.
		start5right = new Vector3(222, 110);
		
		List<uint> left3 = new List<uint>();
		List<uint> right3 = new List<uint>();
		
		foreach (uint index in left4)
		{
			uint _index = index;
			GameObject win = FUITool.AddEmptyObject(course, "4 " + _index.ToString());
			win.transform.localPosition = start5left;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 185, 74, 5));
			round4[_index] = sp;
			
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, -360));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 185, 74, -365));
			// In a field of 8: 1 meets 8 and 4 meets 5 on the left, 2 meets 7 and 3 meets 6 on the
			// right, giving left3 = [1, 8, 4, 5].
			uint matchIndex = 8 - _index + 1;
			round4[matchIndex] = sp2;
			
			start5left.y -= 720;
			left3.Add(_index);
			left3.Add(matchIndex);
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		foreach (uint index in right4)
		{
			uint _index = index;
			GameObject win = FUITool.AddEmptyObject(course, "4 " + _index.ToString());
			win.transform.localPosition = start5right;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 185, -74, 5));
			round4[_index] = sp;
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, -360));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 185, -74, -365));
			uint matchIndex = 8 - _index + 1;
			round4[matchIndex] = sp2;
			
			start5right.y -= 720;
			
			right3.Add(_index);
			right3.Add(matchIndex);
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		foreach (uint index in mCourse.win4)
		{
			FUISprite[] sp = round4[index];
			foreach (FUISprite s in sp)
			{
				s.IconId = 5017;
			}
		}




		//8强  16强
		start5left = new Vector3(-291, 200);
		start5right = new Vector3(291, 200);
		
		List<uint> left2 = new List<uint>();
		List<uint> right2 = new List<uint>();
		
		foreach (uint index in left3)
		{
			uint _index = index;
			GameObject win = FUITool.AddEmptyObject(course, "3 " + _index.ToString());
			win.transform.localPosition = start5left;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 95, 74, 5));
			round3[_index] = sp;
			
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, -180));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 95, 74, -185));
			// In a field of 16 the left list grows to [1, 16, 8, 9, 4, 13, 5, 12].
			uint matchIndex = 16 - _index + 1;
			round3[matchIndex] = sp2;
			
			start5left.y -= 360;
			left2.Add(_index);
			left2.Add(matchIndex);
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		foreach (uint index in right3)
		{
			uint _index = index;
			GameObject win = FUITool.AddEmptyObject(course, "3 " + _index.ToString());
			win.transform.localPosition = start5right;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 95, -74, 5));
			round3[_index] = sp;
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, -180));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 95, -74, -185));
			uint matchIndex = 16 - _index + 1;
			round3[matchIndex] = sp2;
			
			start5right.y -= 360;
			right2.Add(_index);
			right2.Add(matchIndex);
			
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		foreach (uint index in mCourse.win3)
		{
			FUISprite[] sp = round3[index];
			foreach (FUISprite s in sp)
			{
				s.IconId = 5017;
			}
		}
		
		
		
		//16强  32强
		start5left = new Vector3(-360, 246);
		start5right = new Vector3(360, 246);
		
		List<uint> left1 = new List<uint>();
		List<uint> right1 = new List<uint>();
		
		foreach (uint index in left2)
		{
			uint _index = index;
			GameObject win = FUITool.AddEmptyObject(course, "2 " + _index.ToString());
			win.transform.localPosition = start5left;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 50, 74, 5));
			round2[_index] = sp;
			
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, -90));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 50, 74, -95));
			// In a field of 32 seeds pair as i and 33 - i, e.g. 16 meets 17.
			uint matchIndex = 32 - _index + 1;
			round2[matchIndex] = sp2;
			
			start5left.y -= 180;
			left1.Add(_index);
			left1.Add(matchIndex);
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		foreach (uint index in right2)
		{
			uint _index = index;
			GameObject win = FUITool.AddEmptyObject(course, "2 " + _index.ToString());
			win.transform.localPosition = start5right;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 50, -74, 5));
			round2[_index] = sp;
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, -90));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 50, -74, -95));
			uint matchIndex = 32 - _index + 1;
			round2[matchIndex] = sp2;
			
			start5right.y -= 180;
			right1.Add(_index);
			right1.Add(matchIndex);
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		foreach (uint index in mCourse.win2)
		{
			FUISprite[] sp = round2[index];
			foreach (FUISprite s in sp)
			{
				s.IconId = 5017;
			}
		}
		
		
		
		//32强  64强
		start5left = new Vector3(-430, 270);
		start5right = new Vector3(430, 270);
		foreach (uint _index in left1)
		{
			uint index = _index;
			GameObject win = FUITool.AddEmptyObject(course, "1 " + index.ToString());
			win.transform.localPosition = start5left;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 30, 74, 5));

			// Only the first round carries text: a seed number beside each arm and an empty name
			// label that is filled from the player list afterwards.
			FUI.Label(win, index.ToString(), 15101415, 
			          UIWidget.Pivot.Center, new FVector2(40, 15));
			// Left-side names pivot right so the text ends at the line; the right side below uses
			// a left pivot for the same effect.
			name[index] = FUI.Label(win, "", 10101015, UIWidget.Pivot.Right, new FVector2(-10, 0));
			
			round1[index] = sp;
			
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Left, new FVector4(70, 10, 0, -50));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 30, 74, -55));
			// Seeds pair as i and 65 - i, so seed 1 meets 64; since index is a uint, matchIndex is
			// a uint as well.
			var matchIndex = 64 - index + 1;

			FUI.Label(win, matchIndex.ToString(), 15101415, UIWidget.Pivot.Center, new FVector2(40, -35));
			name[matchIndex] = FUI.Label(win, "", 10101015, UIWidget.Pivot.Right, new FVector2(-10, -50));
			round1[matchIndex] = sp2;
			
			start5left.y -= 90;
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		foreach (uint _index in right1)
		{
			uint index = _index;
			GameObject win = FUITool.AddEmptyObject(course, "1 " + index.ToString());
			win.transform.localPosition = start5right;
			FUISprite[] sp = new FUISprite[2];
			sp[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, 0));
			sp[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Top, new FVector4(10, 30, -74, 5));

			FUI.Label(win, index.ToString(), 15101415, UIWidget.Pivot.Center, new FVector2(-40, 15));
			name[index] = FUI.Label(win, "", 10101015, UIWidget.Pivot.Left, new FVector2(10, 0));
			round1[index] = sp;
			
			FUISprite[] sp2 = new FUISprite[2];
			sp2[0] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Right, new FVector4(70, 10, 0, -50));
			sp2[1] = FUI.SpriteWithId(win, 5018, UIWidget.Pivot.Bottom, new FVector4(10, 30, -74, -55));
			var matchIndex = 64 - index + 1;

			FUI.Label(win, matchIndex.ToString(), 15101415, UIWidget.Pivot.Center, new FVector2(-40, -35));
			name[matchIndex] = FUI.Label(win, "", 10101015, UIWidget.Pivot.Left, new FVector2(10, -50));
			
			round1[matchIndex] = sp2;
			
			start5right.y -= 90;
			// 设置深度
			sp[0].Depth = depth--;
			sp[1].Depth = depth--;
			sp2[0].Depth = depth--;
			sp2[1].Depth = depth--;
		}
		
		// A player's rank is the seed number, so a rank outside 1 to 64 has no label and the
		// lookup throws.
		foreach(PWarFameCourseRsp.Role p in mCourse.players)
		{
			name[p.rank].text = p.nick;
		}

		foreach (uint index in mCourse.win1)
		{
			FUISprite[] sp = round1[index];
			foreach (FUISprite s in sp)
			{
				s.IconId = 5017;
			}
		}

		// The bracket root goes into the scroll group only after every sprite and label under it
		// is built.
		scrollGroup.AddObject(course);
	}

	void OnClose(object obj, object arg, object isPress)
	{
		// Presses and releases both arrive here: a release marks the close as the player's and
		// destroys the page, while a press only plays button animation 7.
		if((bool)isPress == false)
		{
			mIsPlayerClose = true;
			DestoryUI();
			return;
		}
		FUIButton uiBtn = (FUIButton)obj;
		FUITool.UIAnimation(uiBtn.transform, 7);
	}

	/// <summary>
	/// Course being shown; set by Show's cache lookup and cleared in OnDestoryUI.
	/// </summary>
	private PWarFameCourseRsp mCourse = null;
}
