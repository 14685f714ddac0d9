using System;
using System.IO;
using CYDATO;
using UnityEngine;
using Xunit;

// The UI framework (GameLib/src/CYDATO) in-process on the engine stand-in: buttons built as the
// screens build them, tweened and run frame by frame.
[Collection("Engine")]
public class UiFrameworkTests : IDisposable
{
	const float FrameSeconds = 1f / 30f;
	readonly string persistent = Path.Combine(Path.GetTempPath(), "uitest-" + Guid.NewGuid().ToString("N"));
	readonly GameObject window;

	// The game's bridge with its art loaded by a loader of its own, as TestResources sets up the UI
	// without the rest of Main.
	class Bridge : CYDATOEx
	{
		public AssetLoader Loader;

		public override UnityEngine.Object LoadUI(string name, bool isLoadBack = false)
		{
			return Loader.LoadUI(name, isLoadBack);
		}

		// Each font style draws letters 20 wide, without the font table.
		public override void SetLabel(ref UILabel label, Transform transform, int style)
		{
			transform.localScale = new Vector3(20, 20, 1);
		}
	}

	public UiFrameworkTests()
	{
		EngineHost.Reset();
		EngineHost.Init(Path.Combine(Programs.Root, "Assets"), persistent);
		AppConf.Init(new AppConf.InitParam { PersistentDataPath = Application.persistentDataPath });
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		FUITool.Init(new Bridge { Loader = camera.AddComponent<AssetLoader>() });
		LSingleton<MIcon>.Instance.InitIconAtlas();

		window = FUITool.AddEmptyObject(FUITool.UIBase, "test window");
		window.AddComponent<UIPanel>();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(persistent, true);
	}

	// Two icons of Atlas_Icon.csv, as UIRotateDress builds its item buttons.
	FUIButton Button()
	{
		FUIButton button = new FUIButton(window, 3072, 3222, "", -1);
		Assert.NotNull(button.BackSprite);
		Assert.NotNull(button.MiddleSprite);
		return button;
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineHost.Frame(FrameSeconds);
		}
	}

	[Fact]
	public void AnAlphaTweenFadesEveryWidgetAndCallsItsFinishHandlerOnce()
	{
		FUIButton button = Button();
		object saved = new object();
		int calls = 0;
		object argument = null;
		button.TweenAlpha(0f, 0.5f, 0f, (tween, arg) => { calls++; argument = arg; }, saved);

		Frames(5);
		Assert.Equal(0, calls);

		Frames(30);
		Assert.Equal(1, calls);
		Assert.Same(saved, argument);
		UIWidget[] widgets = button.GameObj.GetComponentsInChildren<UIWidget>();
		Assert.Equal(2, widgets.Length);
		foreach (UIWidget w in widgets)
		{
			Assert.Equal(0f, w.alpha);
		}
	}

	// Half a scale a letter: "abcde" at 20 is 50 wide, so at 45 only its last letter overflows.
	[Fact]
	public void ALabelThatOnlyItsLastLetterOverflowsIsSplitNotLost()
	{
		var pieces = new System.Collections.Generic.List<FUILabel>();
		new FUILabel(window, "abcde", 10102315).SubLabel(pieces, 45);
		Assert.Equal(new[] { "abcd", "e" }, pieces.ConvertAll(l => l.text).ToArray());

		FUILabel label = new FUILabel(window, "abcde", 10102315);
		FUILabel rest = label.SubLabel(45);
		Assert.Equal("abcd", label.text);
		Assert.Equal("e", rest.text);
	}

	[Fact]
	public void ATableLaysOutTheObjectsAlreadyUnderIt()
	{
		FUITable table = new FUITable(window, "table", Vector2.zero, 2);
		FUITool.AddEmptyObject(table.GameObj, "a");
		FUITool.AddEmptyObject(table.GameObj, "b");
		FUITool.AddEmptyObject(table.GameObj, "c");
		Assert.Equal(3, table.children.Count);
		table.Reposition();
	}

	// An id the icon table lacks: Create refuses it, and Reset logs it and keeps the picture.
	[Fact]
	public void ASpriteResetToAnUnknownIconKeepsItsPicture()
	{
		Assert.Null(FUISprite.Create(window, 999999));
		FUISprite sprite = FUISprite.Create(window, 3072);
		sprite.Reset(999999);
		Assert.Equal("icon_3072", ((UITexture)sprite.Sprite).mainTexture.name);
	}

	// A picture given its own height moves the row after it by that height, either way the popup
	// opens (5 padding before the first row, none after a picture).
	[Fact]
	public void APopupPlacesTheRowAfterAResizedPictureByItsNewHeight()
	{
		foreach (Direction direction in new[] { Direction.Down, Direction.Up })
		{
			FUIButton button = Button();
			FUIPop pop = new FUIPop(button, 3072, -1, 200f, 5f, null, direction);
			pop.AddSprite("picture", 3222, FUIPop.Side.Center, new FVector2(100, 10));
			pop.AddTextTittle("title", "abc", 10102315, FUIPop.Side.Center);
			pop.Refresh(button, null, false);
			Transform title = Array.Find(button.GameObj.GetComponentsInChildren<Transform>(), t => t.name == "title");
			Assert.Equal(direction == Direction.Down ? -15f : 15f, title.localPosition.y);
		}
	}
}
