/*
 * Builds and runs the chat window. It draws one tab per unlocked channel, a bottom input bar and a
 * scrolling list of message rows. Incoming EChat records pass through AddMsg, which filters them
 * by the viewed channel. Each record that passes becomes a row through MakeLine, which splits
 * bracket markup into faces, voice buttons and recruit links. Button presses move through
 * SetTalkChannel and SetTalkType, which rearrange the bar, and OnSend, which routes text or a
 * voice recording to the CChat call for the current talk channel. The private target (id, nick and
 * badge level) is shared state that the talk-channel and talk-type setters branch on.
 */
using System;
using System.IO;
using System.Timers;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

/// <summary>
/// Singleton panel that can be built full-screen through CreateUI or embedded under another object
/// through CreateSimpleUI. Both paths end in _CreateUI.
/// </summary>
public class UIChat : UISingleton<UIChat>
{
    /// <summary>
    /// MakeLine only ever attaches VIEW to nick clicks. OnPlayer shows the nick's background
    /// highlight only for VIEW.
    /// </summary>
    public enum EN_ONPLAYER_TYPE
    {
        VIEW,
        INPUT,
        PLAYER
    }
    /// <summary>
    /// Face sprite ids run from 8101 to 8147 (8101 + 47 - 1). MakeFaceIdName pairs each id with a
    /// csv face name.
    /// </summary>
    public const int FACE_ID_BEGIN = 8101;
    public const int FACE_COUNT = 47;
    /// <summary>
    /// AddMsg drops the oldest row once the count reaches 70, so after every add the list holds at
    /// most 69 rows.
    /// </summary>
    public const int MAX_LINE = 70;
    /// <summary>
    /// Used both as the input's character limit and as the length above which MakeLine gives plain
    /// content a 940 wrap width.
    /// </summary>
    private const int MAX_CHAT = 40;
    /// <summary>
    /// Width of the input and its label when no private label precedes it. In private talk the
    /// input shrinks by the label's width.
    /// </summary>
    private const int INPUT_WIDTH = 637;
    /// <summary>
    /// Input x position restored by every non-private channel in SetTalkChannel.
    /// </summary>
    public const float INPUT_X_A = -17f;
    /// <summary>
    /// KEYBOARD or SPEAK. Decides what OnSend does on press and on release.
    /// </summary>
    CChat.TALK_TYPE mTalkType;
    /// <summary>
    /// Private target id. SetTalkTo(EChat) resolves it to the other party even for the player's own
    /// messages.
    /// </summary>
    uint mTargetID = 0;
    uint mTargetVipBadgeLv;
    /// <summary>
    /// An empty string means there is no private target. SetTalkType, SetTalkChannel and SetTalkTo
    /// all branch on that.
    /// </summary>
    string mTargetTxt = "";
    /// <summary>
    /// Snapshot of the input at send time. It is also saved as MChat.LastSpeakWord for the repeat
    /// check.
    /// </summary>
    string mTxt = "";
    /// <summary>
    /// Set by _CreateUI. OnClose uses it to choose between destroying the panel directly and the
    /// base DestoryUI.
    /// </summary>
    bool mIsSimple = false;
    /// <summary>
    /// Parsed from the clicked nick button's Name, which MakeLine sets to the other party's id.
    /// </summary>
    uint mSelectedPlayerID = 0;
    string mSelectedPlayerName;
    /// <summary>
    /// Static, so the static MakeLine can recognise face tokens. Until some _CreateUI has filled
    /// the maps, face tokens show as literal text.
    /// </summary>
    static Dictionary<int, string> FACE_SPRITE_ID_TO_NAME = new Dictionary<int, string>();
    static Dictionary<string, int> FACE_SPRITE_NAME_TO_ID = new Dictionary<string, int>();
    /// <summary>
    /// Stored by CreateUI or CreateSimpleUI and read only by _CreateUI to pick the starting view
    /// and talk channels.
    /// </summary>
    CChat.CHANNEL_TYPE mPresetTalk;
    CChat.CHANNEL_TYPE mPresetView;
    /// <summary>
    /// mCurSelectViewChannel filters AddMsg. mCurSelectTalkChannel picks the send path in OnSend.
    /// </summary>
    CChat.CHANNEL_TYPE mCurSelectTalkChannel = CChat.CHANNEL_TYPE.world;
    CChat.CHANNEL_TYPE mCurSelectViewChannel = CChat.CHANNEL_TYPE.all;
    /// <summary>
    /// Only channels that pass the unlock checks in _CreateUI get a tab or tip entry, so lookups
    /// must use TryGetValue or ContainsKey.
    /// </summary>
    Dictionary<CChat.CHANNEL_TYPE, FUIButton> mTabs = new Dictionary<CChat.CHANNEL_TYPE, FUIButton>();
    Dictionary<CChat.CHANNEL_TYPE, FUISprite> mTabTips = new Dictionary<CChat.CHANNEL_TYPE, FUISprite>();
    GameObject mGoBase = null;
    FUIButton mBtnSend = null;
    FUIButton mBtnTalkType = null;
    FUIButton mBtnFace = null;
    FUIInput mInput = null;
    FUIButton mBtnTalkTo = null;
    /// <summary>
    /// Tab currently showing the selected icon (8011). SetViewChannelInfos resets it to 8010 before
    /// highlighting the next one.
    /// </summary>
    FUIButton mBtnPreChannelViewSelected = null;
    FUISprite mInputBG = null;
    FUISprite mSprRecord = null;
    FUISprite mSprRecording = null;
    /// <summary>
    /// Last row added. The next row is placed below it; null makes the next row start at (-500,
    /// 245).
    /// </summary>
    FUILeftRowLayout mLRLLastMsg = null;
    FUIScrollGroup mMsgSrollGroup = null;
    /// <summary>
    /// Nick button whose background stays lit while the player menu is open. OnSelectPlayerMenu
    /// turns it off.
    /// </summary>
    FUIButton mSelectedPlayer = null;
    FUIButton mBtnFly = null;

    protected override uint OnActiveTween()
    {
        return (uint)EForm.Top;
    }

    #region open
    /// <summary>
    /// Stores the preset channels and the optional private target before base.CreateUI. A non-zero
    /// talkToId makes _CreateUI call SetTalkTo with these values.
    /// </summary>
    public void CreateUI(CChat.CHANNEL_TYPE talkType=CChat.CHANNEL_TYPE.world, CChat.CHANNEL_TYPE viewType=CChat.CHANNEL_TYPE.world, uint talkToId = 0, string talkToNick = "", uint talkToBadgeLv=0, FUIManage backUi=null, object backArg=null)
    {
        mPresetTalk = talkType;
        mPresetView = viewType;
        mTargetID = talkToId;
        mTargetTxt = talkToNick;
        mTargetVipBadgeLv = talkToBadgeLv;
        base.CreateUI(backUi, backArg);
    }
    /// <summary>
    /// Embeds the chat panel under goParent and hides the main UI through RealActive. It does not
    /// set a private target, so _CreateUI calls SetTalkTo only if mTargetID is already non-zero.
    /// </summary>
    public void CreateSimpleUI(GameObject goParent, CChat.CHANNEL_TYPE talkType = CChat.CHANNEL_TYPE.team, CChat.CHANNEL_TYPE viewType = CChat.CHANNEL_TYPE.team)
    {
        if (goParent == null)
            return;

        MainSingleton<UIMain>.Instance.RealActive = false;
        mPresetTalk = talkType;
        mPresetView = viewType;
        _CreateUI(goParent, true);

    }
  /// <summary>
  /// Full-mode build under the base's Center object.
  /// </summary>
  protected override void  OnCreateUI()
 {
     _CreateUI(Center, false);
 }
    /// <summary>
    /// Builds every widget, then applies the preset view, the target and the talk channel. A null
    /// parent leaves the current UI untouched.
    /// </summary>
    void _CreateUI(GameObject goParent, bool isSimple)
    {
        if (goParent == null)
            return;

        // A second build first destroys the old panel, so only one panel and one set of tab
        // buttons exist at a time.
        if (mGoBase != null)
        {
            UnityEngine.Object.DestroyImmediate(mGoBase);
        }

        mIsSimple = isSimple;
        mGoBase = FUITool.GetAPanel(goParent, "uichat").gameObject;

        // Simple mode adds a backdrop sized to the screen scale and pushes the panel to z -400.
        if (isSimple)
        {
            
            Vector3 v = FUITool.GetScreenScal();
            FUI.OneSpriteButtonWidthId(mGoBase, 5010, new FVector4(v.x, v.y, 0, 0));
            mGoBase.transform.localPosition = new Vector3(mGoBase.transform.localPosition.x, mGoBase.transform.localPosition.y, -400f);
        }
        // Every build starts in keyboard mode, whatever mode the last build ended in.
        mTalkType = CChat.TALK_TYPE.KEYBOARD;
        // Refilling the maps writes the same keys again, so repeated builds do not grow them.
        MakeFaceIdName();
        FUI.SpriteWithId(mGoBase, 5015, UIWidget.Pivot.TopLeft, new FVector4(1207, 720, 0, 0));
        FUI.SpriteWithId(mGoBase, 5004, UIWidget.Pivot.TopLeft, new FVector4(987, 562, 75, 22));

        // The old tab buttons died with the old panel, so both maps are emptied before the tabs
        // are rebuilt.
        mTabs.Clear();
        mTabTips.Clear();
        // page counts only the tabs actually created, so hidden channels leave no gap. Tab n sits
        // at y = 237 - 85n: 237, 152, 67 and so on.
        int page = 0;
        // Walks the enum from all up to count_, exclusive. Tab order therefore follows the enum
        // order.
        for (int i = (int)CChat.CHANNEL_TYPE.all; i < (int)CChat.CHANNEL_TYPE.count_; ++i)
        {
            // Union needs guild membership, friend needs the Friend function, and team needs
            // either PurgatoryMap or Team to be open.
            if(i==(int)CChat.CHANNEL_TYPE.union && !LSingleton<MGuild>.Instance.IsInGuild())
                continue;
            if(i==(int)CChat.CHANNEL_TYPE.friend && !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Friend))
                continue;
            if(i==(int)CChat.CHANNEL_TYPE.team && (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PurgatoryMap) && !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Team)))
                continue;
            // The label comes from the csv key "chat_view_" plus the enum name, e.g.
            // "chat_view_world".
            FUIButton btn = new FUIButton(mGoBase, 8010, LSingleton<MCsv>.Instance.Str("chat_view_" + Enum.GetName(typeof(CChat.CHANNEL_TYPE), i)), 11102315);
            if (!SConfig.IsEN())
            {
                btn.Text = btn.Text.Insert(1, " ");//中文加空格
            }
            btn.LocalPosition = new Vector3(-487, 237 - 85 * page, btn.LocalPosition.z);
            // The boxed int i comes back as Arguments in OnChannelView, which casts it to
            // CHANNEL_TYPE.
            btn.AddEvent(FEventType.OnClick, OnChannelView, i);
            mTabs[(CChat.CHANNEL_TYPE)i] = btn;
            // Unread dot on the tab. MakeTabTip shows it and SetViewChannelInfos hides it.
            FUISprite spr = FUI.SpriteWithId(btn.GameObj, 3060, UIWidget.Pivot.TopLeft, new FVector4(30, 30, 45, 15));
            spr.Active = false;
            mTabTips[(CChat.CHANNEL_TYPE)i] = spr;
            ++page;
        }

        mBtnSend = new FUIButton(mGoBase, 3072, "1", 11102315);
        mBtnSend.LocalPosition = new Vector3(448f, -301, 0);
        // OnPress fires with true on press and false on release. OnSend needs both to support
        // hold-to-record voice.
        mBtnSend.AddEvent(FEventType.OnPress, OnSend, null);
        mBtnSend.BackSprite.Type = UISprite.Type.Sliced;

        // Also an OnPress handler. OnTalkType ignores the release half.
        mBtnTalkType = new FUIButton(mGoBase, 8003, "", -1);
        mBtnTalkType.LocalPosition = new Vector3(-529, -304);
        mBtnTalkType.AddEvent(FEventType.OnPress, OnTalkType, null);

        mBtnFace = new FUIButton(mGoBase, 8005, "", -1);
        mBtnFace.LocalPosition = new Vector3(-452, -304);        
        mBtnFace.AddEvent(FEventType.OnClick, OnFace, null);

        mBtnFly = new FUIButton(mGoBase, 3078, "", -1);
        mBtnFly.LocalPosition = new Vector3(-380, -304);        
        mBtnFly.AddEvent(FEventType.OnClick, OnFly, null);

        FUIButton close = new FUIButton(mGoBase, 3222, "", -1);
        close.LocalPosition = new Vector3(570, 320);
        // Close acts on release. The press half only plays the slide animation. The 80x80 collider
        // gives the small icon a bigger hit area.
        close.AddEvent(FEventType.OnPress, OnClose, null);
        close.BoxCollider.size = new Vector3(80, 80, 0);

        mInputBG = FUISprite.Create(mGoBase, 5004, new FVector2(-346, -301), UIWidget.Pivot.Center);
        mInputBG.Type = UISprite.Type.Sliced;
        mInputBG.LocalScal = new Vector3(790, 74, 1);

        // The input starts with the generic tip text. Private talk without a target swaps in the
        // privatetip text.
        mInput = new FUIInput(mGoBase, 11101510, new Vector3(INPUT_WIDTH, 74, 1), LSingleton<MCsv>.Instance.Str("chat_input_tip"));
        mInput.LocalPosition = new Vector3(INPUT_X_A, -301, 0);
        // OnInput runs for each typed character and only toggles the send button. It returns the
        // character unchanged.
        mInput.InputComponent.validator = OnInput;
        mInput.InputComponent.maxChars = MAX_CHAT;//影响结尾id，务必检查
        mInput.Label.MaxWidth = INPUT_WIDTH;
        
        // Shows the "to X say :" prefix in private talk. Clicking it opens the recent-players
        // list.
        mBtnTalkTo = new FUIButton(mGoBase, " ", 11101510);
        mBtnTalkTo.Label.Pivot = UIWidget.Pivot.Center;
        mBtnTalkTo.transform.localPosition = new Vector3(-332, -301, 0);
        mBtnTalkTo.AddEvent(FEventType.OnClick, OnRecentlyPlayer, null);

        // Both sprites share one position. mSprRecord marks SPEAK mode and mSprRecording shows
        // while a recording is held.
        mSprRecord = FUISprite.Create(mGoBase, 8001, new FVector2(284, -303), UIWidget.Pivot.TopLeft);
        mSprRecord.Active = false;
        mSprRecording = FUISprite.Create(mGoBase, 8002, new FVector2(284, -303), UIWidget.Pivot.TopLeft);
        mSprRecording.Active = false;

        mMsgSrollGroup = new FUIScrollGroup(mGoBase, new Vector2(108, 30), new Vector4(0, 0, 1030, 520), new Vector2(1, 1), FUIScrollGroup.STYLE.VERTICLE, true);
        // Keeps the newest row in view once the content outgrows the 520-high area.
        mMsgSrollGroup.IsAutoMoveToBottomWhenFull = true;

        // The view is filled first. SetTalkTo runs before SetTalkChannel so a preset private
        // channel finds mTargetTxt set and skips its fallback to the last talker. Any other
        // channel clears the target again.
        SetViewChannelInfos(mPresetView);
        if (mTargetID != 0)
            SetTalkTo(mTargetID, mTargetTxt, mTargetVipBadgeLv);
        SetTalkChannel(mPresetTalk);
    }

    /// <summary>
    /// Reads csv keys chat_face_0 to chat_face_46 into both maps. If two keys share a name, the
    /// higher id wins in the name-to-id map.
    /// </summary>
    void MakeFaceIdName()
    {
        string name;
        int id;
        for (int i = 0; i < FACE_COUNT; ++i)
        {
            name = LSingleton<MCsv>.Instance.Str("chat_face_" + i);
            id = FACE_ID_BEGIN + i;
            FACE_SPRITE_ID_TO_NAME[id] = name;
            FACE_SPRITE_NAME_TO_ID[name] = id;

        }

    }

    /// <summary>
    /// Each record goes through AddMsg, so the same view filter and row cap apply.
    /// </summary>
    public void AddWorldLine(EChat[] infos)
    {
        foreach (EChat info in infos)
            AddMsg(info);
    }

    //EChat info
    public void AddMsg(EChat info)
    {
        if (info.type == CChat.CHANNEL_TYPE.fly)
        {
            if (mCurSelectViewChannel != CChat.CHANNEL_TYPE.all && mCurSelectViewChannel != CChat.CHANNEL_TYPE.world)
                return;
        }
        else
        {
            if (mCurSelectViewChannel != CChat.CHANNEL_TYPE.all && info.type != mCurSelectViewChannel)
                return;
        }

        // Rows are named by the count before adding, e.g. "line0" for the first row.
        int num = mMsgSrollGroup.Count;
        Vector3 local = new Vector3(-500, 245);
        if (mLRLLastMsg != null)
        {
            local = mLRLLastMsg.LocalPosition;
            // Stacks the new row under the previous one with a 10-unit gap. A row at y 245 with
            // height 40 puts the next row at 195.
            local.y -= (mLRLLastMsg.LocalScal.y + 10);
        }

        mLRLLastMsg = new FUILeftRowLayout(mMsgSrollGroup.GameObj, "line" + num, local, Vector2.zero, Direction.Down, false, 10, 920);

        // Passing true makes the nick and tokens clickable and routes them to OnPlayer and
        // OnPlayVoice.
        MakeLine(true, mLRLLastMsg, info, OnPlayer, OnPlayVoice);

        mMsgSrollGroup.AddObject(mLRLLastMsg.GameObj);

        // Trims from the front after adding, so the oldest row goes first.
        if (mMsgSrollGroup.Count >= MAX_LINE)
        {
            mMsgSrollGroup.PopFront();
        }
    }

    /// <summary>
    /// Resets the send label to the press-to-talk text once a voice send finishes, replacing the
    /// "sending" text OnSend set.
    /// </summary>
    public void VoiceSendEnd()
    {
        mBtnSend.Text = LSingleton<MCsv>.Instance.Str("send_press");
    }

    /// <summary>
    /// Lays out the bottom bar for keyboard or voice input. Keyboard re-checks the private target.
    /// Voice hides the input and allows sending only when a target exists.
    /// </summary>
    public void SetTalkType(CChat.TALK_TYPE type)
    {
        mTalkType = type;
        switch (type)
        {
            case CChat.TALK_TYPE.KEYBOARD:
                mInput.Active = true;
                mInputBG.LocalScal = new Vector3(657, 74, 1);
                mBtnSend.LocalScal = new Vector3(200, 67);
                mBtnSend.transform.localPosition = new Vector3(448f, -301, 0);
                mBtnSend.Text = LSingleton<MCsv>.Instance.Str("send");
                mSprRecord.Active = false;
                mBtnTalkType.BackSprite.IconId = 8003;
                
                // In private talk with no target, the talk-to collider grows to cover the input
                // area (center 317, width 637). A click there opens the recent list instead of the
                // disabled input.
                if (mCurSelectTalkChannel == CChat.CHANNEL_TYPE.private_talk)
                {
                    if(mTargetTxt == "")
                    {
                        mBtnTalkTo.Text = "";
                        mBtnTalkTo.BoxCollider.center = new Vector3(317f, mBtnTalkTo.BoxCollider.center.y, mBtnTalkTo.BoxCollider.center.z);
                        mBtnTalkTo.BoxCollider.size = new Vector3(637f, 74f, mBtnTalkTo.BoxCollider.size.z);
                        mInput.Enable = false;
                        mInput.InputComponent.defaultText = LSingleton<MCsv>.Instance.Str("chat_input_privatetip");
                        mBtnFace.Enable = false;
                    }
                    else
                    {
                        mInput.Enable = true;
                        mInput.InputComponent.defaultText = LSingleton<MCsv>.Instance.Str("chat_input_tip");
                        // Moves the input to the right of the prefix label and shrinks it to
                        // match. With a 120-wide label, x = -40 + 120 + 10 = 90 and width = 637 -
                        // 120 = 517.
                        mInput.SetVector2Pos(-40 + mBtnTalkTo.Label.LocalScal.x + 10, mInput.transform.localPosition.y);
                        mInput.LocalScal = new Vector3(INPUT_WIDTH - mBtnTalkTo.Label.LocalScal.x, 74, 1);
                        mBtnFace.Enable = true;
                    }
                    // Send starts disabled while the input is empty. OnInput turns it on as text
                    // is typed.
                    mBtnSend.Enable = mInput.text == "" ? false : true;
                }
                break;
            // Voice mode disables faces and swaps the talk-type icon to 8004. The send label
            // becomes the press-to-talk text.
            case CChat.TALK_TYPE.SPEAK:
                mInput.Active = false;                
                if (mTargetTxt == "")
                {
                    mBtnTalkTo.Text = LSingleton<MCsv>.Instance.Str("chat_input_speaktip");
                    mBtnSend.Enable = false;
                }
                else
                    mBtnSend.Enable = true;
                // The input background is resized from the talk-to button's width plus 340.
                mInputBG.LocalScal = new Vector3(mBtnTalkTo.LocalScal.x+340, 74, 1);
                mBtnSend.Text = LSingleton<MCsv>.Instance.Str("send_press");
                mSprRecord.Active = true;
                mBtnFace.Enable = false;
                mBtnTalkType.BackSprite.IconId = 8004;
                break;
        }
    }

    /// <summary>
    /// Puts the bottom bar into the state for the channel being spoken in. world, union and team
    /// reset identically and clear the private target. all, friend and system are read-only (OnSend
    /// has no way to send on them), so input, face and send are turned off.
    /// </summary>
    public void SetTalkChannel(CChat.CHANNEL_TYPE type)
    {
        if (mCurSelectTalkChannel != type)
            mCurSelectTalkChannel = type;

        // The label is reset first because voice mode may have left "sending" or the release text
        // on it.
        mBtnSend.Text=LSingleton<MCsv>.Instance.Str("send");

        switch (type)
        {
            // Restores the full-width input at INPUT_X_A and hides the talk-to button. The
            // collider goes back to center 170, width 337. The target is cleared, so a later
            // switch to private falls back to the last talker.
            case CChat.CHANNEL_TYPE.world:
                mInput.transform.localPosition = new Vector3(INPUT_X_A, -301f, mInput.LocalPosition.z);
                mInput.LocalScal = new Vector3(INPUT_WIDTH, 74, 1);
                mBtnTalkType.Enable = false;
                mBtnTalkTo.Active = false;
                mBtnTalkTo.Text = "";
                mBtnTalkTo.BoxCollider.center = new Vector3(170, mBtnTalkTo.BoxCollider.center.y, mBtnTalkTo.BoxCollider.center.z);
                mBtnTalkTo.BoxCollider.size = new Vector3(337, mBtnTalkTo.BoxCollider.size.y, mBtnTalkTo.BoxCollider.size.z);
                mInput.Active = true;
                mInput.Enable = true;
                mInput.InputComponent.defaultText = LSingleton<MCsv>.Instance.Str("chat_input_tip");
                mInput.Label.MaxWidth = INPUT_WIDTH;
                mTargetTxt = "";
                mBtnFace.Enable = true;
                SetTalkType(CChat.TALK_TYPE.KEYBOARD);
                break;
            // Private talk shows the talk-to button and keeps any current target.
            case CChat.CHANNEL_TYPE.private_talk:
                mBtnTalkType.Enable = true;
                mBtnTalkTo.Active = true;
                mInput.Active = true;
                mBtnSend.Text = LSingleton<MCsv>.Instance.Str("send");

                // GetLastTalker can return null, and a talker with an empty nick is skipped too.
                // In both cases the channel stays without a target.
                if (mTargetTxt == "")//没有私聊对象时, 选取最近的一个私聊对象
                {
                    EChat EC = LSingleton<MChat>.Instance.GetLastTalker();             
                    if (EC != null)
                    {
                        if (EC.nick != "")
                        {                            
                            SetTalkTo(EC);
                        }
                    }
                }

                // The button text, not mTargetTxt, decides whether typing is allowed here.
                // SetTalkTo(EChat) above fills that text.
                if (mBtnTalkTo.Text == "")
                {
                    mInput.Enable = false;
                    mInput.InputComponent.defaultText = LSingleton<MCsv>.Instance.Str("chat_input_privatetip");
                    mBtnFace.Enable = false;
                }
                else
                {
                    mInput.Active = true;
                    mInput.InputComponent.defaultText = LSingleton<MCsv>.Instance.Str("chat_input_tip");
                    mBtnFace.Enable = true;
                }
                // Re-running keyboard layout applies the private-talk sizing and the send-button
                // state.
                SetTalkType(CChat.TALK_TYPE.KEYBOARD);
                break;
            case CChat.CHANNEL_TYPE.union:
                mInput.transform.localPosition = new Vector3(INPUT_X_A, -301f, mInput.LocalPosition.z);
                mInput.LocalScal = new Vector3(INPUT_WIDTH, 74, 1);
                mBtnTalkType.Enable = false;
                mBtnTalkTo.Active = false;
                mBtnTalkTo.Text = "";
                mBtnTalkTo.BoxCollider.center = new Vector3(170, mBtnTalkTo.BoxCollider.center.y, mBtnTalkTo.BoxCollider.center.z);
                mBtnTalkTo.BoxCollider.size = new Vector3(337, mBtnTalkTo.BoxCollider.size.y, mBtnTalkTo.BoxCollider.size.z);
                mInput.Active = true;
                mInput.Enable = true;
                mInput.InputComponent.defaultText = LSingleton<MCsv>.Instance.Str("chat_input_tip");
                mInput.Label.MaxWidth = INPUT_WIDTH;
                mTargetTxt = "";
                mBtnFace.Enable = true;
                SetTalkType(CChat.TALK_TYPE.KEYBOARD);
                break;
            // Read-only channels switch every input off and leave mTalkType unchanged.
            case CChat.CHANNEL_TYPE.all:
            case CChat.CHANNEL_TYPE.friend:
            case CChat.CHANNEL_TYPE.system:
                mInput.Active = false;
                mBtnTalkTo.Active = false;
                mBtnTalkType.Enable = false;
                mBtnFace.Enable = false;
                mBtnSend.Enable = false;
                break;
			case CChat.CHANNEL_TYPE.team:
                mInput.transform.localPosition = new Vector3(INPUT_X_A, -301f, mInput.LocalPosition.z);
                mInput.LocalScal = new Vector3(INPUT_WIDTH, 74, 1);
                mBtnTalkType.Enable = false;
                mBtnTalkTo.Active = false;
                mBtnTalkTo.Text = "";
                mBtnTalkTo.BoxCollider.center = new Vector3(170, mBtnTalkTo.BoxCollider.center.y, mBtnTalkTo.BoxCollider.center.z);
                mBtnTalkTo.BoxCollider.size = new Vector3(337, mBtnTalkTo.BoxCollider.size.y, mBtnTalkTo.BoxCollider.size.z);
                mInput.Active = true;
                mInput.Enable = true;
                mInput.InputComponent.defaultText = LSingleton<MCsv>.Instance.Str("chat_input_tip");
                mInput.Label.MaxWidth = INPUT_WIDTH;
                mTargetTxt = "";
                mBtnFace.Enable = true;
                SetTalkType(CChat.TALK_TYPE.KEYBOARD);
                break;
        }      
    }

    /// <summary>
    /// Switches the message list to one channel. It moves the tab highlight, hides that tab's dot,
    /// clears every row and replays the channel's stored messages through AddMsg.
    /// </summary>
    public void SetViewChannelInfos(CChat.CHANNEL_TYPE type)
    {
        if (mBtnPreChannelViewSelected != null)
            mBtnPreChannelViewSelected.BackSprite.IconId = 8010;
        FUIButton btn;
        // A channel without a tab leaves no tab highlighted, since the previous one was already
        // reset.
        if (mTabs.TryGetValue(type, out btn))
        {
            btn.BackSprite.IconId = 8011;
            mBtnPreChannelViewSelected = btn;
        }

        // Must be set before the replay below, because AddMsg filters on it.
        mCurSelectViewChannel = type;
        FUISprite spr;
        if (mTabTips.TryGetValue(mCurSelectViewChannel, out spr))
        {
            spr.Active = false;
        }

        mMsgSrollGroup.Clear();
        // Clearing the last row makes the first replayed row start at the top again.
        mLRLLastMsg = null;

        List<EChat> infos = LSingleton<CChat>.Instance.GetChannelInfos(type);
        // Only world messages are sorted, oldest first by date. List.Sort reorders the list
        // GetChannelInfos returned in place.
        if (type == CChat.CHANNEL_TYPE.world)
        {
            infos.Sort(delegate(EChat x, EChat y)
            {
                return x.date.CompareTo(y.date);
            });
        }
        foreach (EChat info in infos)
            AddMsg(info);
    }

    /// <summary>
    /// Builds the "to … say : " prefix from mTargetTxt and re-fits the input beside it when the
    /// input is showing. Callers set mTargetTxt before calling. In voice mode with a target, this
    /// also enables send.
    /// </summary>
    public void SetTalkTo(string txt)
    {
        mBtnTalkTo.Text = LSingleton<MCsv>.Instance.Str("to") + mTargetTxt + LSingleton<MCsv>.Instance.Str("say") + " : ";
        if (mInput.Active)
        {
            mInput.SetVector2Pos(-40 + mBtnTalkTo.Label.LocalScal.x + 10, mInput.transform.localPosition.y);
            mInput.LocalScal = new Vector3(INPUT_WIDTH - mBtnTalkTo.Label.LocalScal.x, 74, 1);
        }

        if (mBtnTalkTo.Text == "")
        {
            mInput.Enable = false;
            mInput.InputComponent.defaultText = LSingleton<MCsv>.Instance.Str("chat_input_privatetip");
            mBtnFace.Enable = false;
        }
        else
        {
            mInput.Active = true;
            mInput.Enable = true;
            mInput.InputComponent.defaultText = LSingleton<MCsv>.Instance.Str("chat_input_tip");
            mBtnFace.Enable = true;
        }

        if (mTargetTxt != ""  && mTalkType == CChat.TALK_TYPE.SPEAK)
            mBtnSend.Enable = true;
    }

    /// <summary>
    /// Stores the id, then refreshes the prefix from the current mTargetTxt.
    /// </summary>
    public void SetTalkTo(uint id)
    {
        mTargetID = id;
        SetTalkTo(mTargetTxt);
    }

    /// <summary>
    /// Entry point used by _CreateUI and the player menu. It sets the nick and badge, then chains
    /// to the id overload and the string overload.
    /// </summary>
    public void SetTalkTo(uint id, string nick, uint vipbadgelv)
    {
        mTargetTxt = nick;
        mTargetVipBadgeLv = vipbadgelv;
        SetTalkTo(id);
    }

    /// <summary>
    /// For a message the player sent, c.id is the player's own id, so the recipient's toID is
    /// stored as mTargetID. The badge taken is the recipient's (tovipbadgelv) rather than the player's.
    /// </summary>
    public void SetTalkTo(EChat c)
    {
        mTargetTxt = c.nick;
        mTargetID = c.id;
        if (c.id == LSingleton<MRole>.Instance.eActor.id) { mTargetID = c.toID; mTargetVipBadgeLv = c.tovipbadgelv; }
        else mTargetVipBadgeLv = c.vipbadgelv;

        SetTalkTo(c.txt);
    }

    /// <summary>
    /// Fills one row with pieces, left to right: date, channel icon or tag, optional "to" label,
    /// VIP badge, nick, "say" label, " : " and the parsed content. With isChatUI false, nothing in
    /// the row is clickable and special tokens become plain labels.
    /// </summary>
    public static void MakeLine(bool isChatUI, FUILeftRowLayout lrl, EChat info, FEventHandle onBtnNick=null, FEventHandle onVoice=null)
    {
        #region 时间
        FUILabel lblName = null;
        FUIButton btnNick = null;
        FUILabel lblTo = null;
        FUILabel lblSay = null;

        FUILabel lblDate;
        // Messages from another day of the year show their month and day. Messages from today show
        // the hour and minute.
        if (DateTime.Now.DayOfYear != info.date.DayOfYear)
            lblDate = new FUILabel(lrl.GameObj, info.date.ToString("MM-dd "), 10102015, null, UIWidget.Pivot.TopLeft);
        else
            lblDate = new FUILabel(lrl.GameObj, info.date.ToString("HH:mm "), 10101610, null, UIWidget.Pivot.TopLeft);
        lrl.Add<FUILabel>(lblDate);

        // Each case picks whose badge to show. A private message the player sent shows the
        // recipient's badge, matching the nick, which is the recipient's.
        uint vipbadgelv = 0;
        switch (info.type)
        {
            case CChat.CHANNEL_TYPE.fly:
                lrl.Add<FUISprite>(FUI.SpriteWithId(lrl.GameObj, 3078, UIWidget.Pivot.TopLeft, new FVector4(30, 32, 0, 0)));
                vipbadgelv = info.vipbadgelv;
                break;
            case CChat.CHANNEL_TYPE.world:
                lblName = new FUILabel(lrl.GameObj, LSingleton<MCsv>.Instance.Str("left_bracket") + LSingleton<MCsv>.Instance.Str("world") + LSingleton<MCsv>.Instance.Str("right_bracket"), 11102315, new FVector2(0, 0), UIWidget.Pivot.Center);
                vipbadgelv = info.vipbadgelv;
                break;
            case CChat.CHANNEL_TYPE.private_talk:
                lblName = new FUILabel(lrl.GameObj, LSingleton<MCsv>.Instance.Str("left_bracket") + LSingleton<MCsv>.Instance.Str("private") + LSingleton<MCsv>.Instance.Str("right_bracket"), 11101215, new FVector2(0, 0), UIWidget.Pivot.Center);
                // Own private message: "[private] to NICK say". Received: "[private] NICK to_you
                // say".
                if (info.id == LSingleton<MRole>.Instance.eActor.id)
                {
                    lblTo = new FUILabel(lrl.GameObj, LSingleton<MCsv>.Instance.Str("to"), 10101610, new FVector2(0, 0), UIWidget.Pivot.Center);
                    lblSay = new FUILabel(lrl.GameObj, LSingleton<MCsv>.Instance.Str("say"), 10101610, new FVector2(0, 0), UIWidget.Pivot.Center);
                    vipbadgelv = info.tovipbadgelv;
                }
                else
                {
                    lblSay = new FUILabel(lrl.GameObj, LSingleton<MCsv>.Instance.Str("to_you") + LSingleton<MCsv>.Instance.Str("say"), 10101610, new FVector2(0, 0), UIWidget.Pivot.Center);
                    vipbadgelv = info.vipbadgelv;
                }
                break;
            case CChat.CHANNEL_TYPE.union:
                lblName = new FUILabel(lrl.GameObj, LSingleton<MCsv>.Instance.Str("left_bracket") + LSingleton<MCsv>.Instance.Str("faction") + LSingleton<MCsv>.Instance.Str("right_bracket"), 11101115, new FVector2(0, 0), UIWidget.Pivot.Center);
                vipbadgelv = info.vipbadgelv;
                break;
            case CChat.CHANNEL_TYPE.system:
                lblName = new FUILabel(lrl.GameObj, LSingleton<MCsv>.Instance.Str("left_bracket") + LSingleton<MCsv>.Instance.Str("system") + LSingleton<MCsv>.Instance.Str("right_bracket"), 11101315, new FVector2(0, 0), UIWidget.Pivot.Center);
                vipbadgelv = info.vipbadgelv;
                break;
            case CChat.CHANNEL_TYPE.team:
                lblName = new FUILabel(lrl.GameObj, LSingleton<MCsv>.Instance.Str("left_bracket") + LSingleton<MCsv>.Instance.Str("team_gap") + LSingleton<MCsv>.Instance.Str("right_bracket"), 11101015, new FVector2(0, 0), UIWidget.Pivot.Center);
                vipbadgelv = info.vipbadgelv;
                break;
        }
        if (lblName != null)
            lrl.Add<FUILabel>(lblName);
        if (lblTo != null)
            lrl.Add<FUILabel>(lblTo);


        // The badge and nick appear only when nick is non-empty. Badge level n uses VIPBADGE[n -
        // 1], so level 1 is index 0, and level 0 shows no badge.
        if (info.nick != "")
        {
            if(vipbadgelv != 0)
            {
                FUISprite spr = FUISprite.Create(lrl.GameObj, UIBaseSystem.VIPBADGE[vipbadgelv-1], new FVector2(0, 5), UIWidget.Pivot.TopLeft);
                spr.LocalScal = spr.LocalScal * 0.6f;
                lrl.Add<FUISprite>(spr);
            }

            if (isChatUI)
            {
                btnNick = new FUIButton(lrl.GameObj, 8018, info.nick, 11111210);
                btnNick.BackSprite.Active = false;
                // The {VIEW, info} array is what OnPlayer unpacks as args[0] and args[1].
                btnNick.AddEvent(FEventType.OnClick, onBtnNick, new object[] { UIChat.EN_ONPLAYER_TYPE.VIEW, info });
            }
            else
            {
                btnNick = new FUIButton(lrl.GameObj, info.nick, 11111210);
                btnNick.BoxCollider.enabled = false;
            }
            // The button's Name stores the other party's id (toID for own messages). OnPlayer
            // parses it back as the selected player.
            if (info.id == LSingleton<MRole>.Instance.eActor.id)
                btnNick.Name = info.toID.ToString();
            else
                btnNick.Name = info.id.ToString();

            lrl.Add<FUIButton>(btnNick);
        }
        if (lblSay != null)
            lrl.Add<FUILabel>(lblSay);

        FUILabel lblConnect = new FUILabel(lrl.GameObj, " : ", 11101510, new FVector2(0, 0), UIWidget.Pivot.Center);
        lrl.Add<FUILabel>(lblConnect);

        #endregion

        #region 内容
        // Content is split on bracket tokens. Text without '[' becomes one label. In the chat UI,
        // text over 40 characters gets a 940 wrap width.
        int v = -1;
        string originContent = info.txt;
        v = originContent.IndexOf('[');
        int color = 10101610;
        FUILabel lblContent;
        if (v == -1)
        {
            lblContent = new FUILabel(lrl.GameObj, originContent, color, new FVector2(0, 0), UIWidget.Pivot.Center);
            if (originContent.Length > MAX_CHAT && isChatUI)
            {
                lblContent.MaxWidth = 940;
            }
            lrl.Add<FUILabel>(lblContent);
        }
        else
        {
            // Each pass emits the text before the next '[' and consumes one bracket token. For
            // "hi[X]yo", "hi" is emitted, then face X if known (or the literal "[X]"), and "yo" is
            // emitted after the loop.
            while (true)
            {
                v = originContent.IndexOf('[');
                if (v == -1)
                    break;

                string str = originContent.Substring(0, v);
                originContent = originContent.Remove(0, v + 1);

                if (str != "")
                {
                    lblContent = new FUILabel(lrl.GameObj, str, color, new FVector2(0, 0), UIWidget.Pivot.Center);
                    lrl.Add<FUILabel>(lblContent);
                }

                int b = originContent.IndexOf(']');
                // An unmatched '[' becomes a literal "[" label. The text after it is emitted by
                // the tail step after the loop.
                if (b == -1)
                {
                    lblContent = new FUILabel(lrl.GameObj, "[", color, new FVector2(0, 0), UIWidget.Pivot.Center);
                    lrl.Add<FUILabel>(lblContent);
                    break;
                }


                FUIButton item;

                string c = originContent.Substring(0, b);
                originContent = originContent.Remove(0, b + 1);


                item = null;

                // Tokens containing '|' are typed by their first field: v needs 4 fields, rh 3, rp
                // 4 and rg 3. A known type with the wrong count shows as literal text. An unknown
                // first field emits nothing.
                string[] strs = c.Split('|');
                if (strs.Length > 1)
                {
                    if (strs[0] == "v")
                    {
                        // A token with the wrong field count or non-numeric ids falls back to
                        // literal text, so malformed markup from other players still shows up.
                        uint voiceSpeaker = 0, voiceLen = 0;
                        if (strs.Length == 4 && UInt32.TryParse(strs[1], out voiceSpeaker) && UInt32.TryParse(strs[2], out voiceLen))
                        {
                            if (isChatUI)
                            {
                                item = new FUIButton(lrl.GameObj, 8007, "", -1);
                                // Shows the fourth field plus "s" as the clip's duration text,
                                // e.g. "v|12|3|5" shows "5s".
                                new UIFontSprite(item.GameObj,strs[3]+"s",CYDATO.EFontSpriteStyle.Common,CYDATO.EFrontSprite.None,0);
                                // OnPlayVoice expects exactly 5 slots: key, speaker, length,
                                // record and unread dot. The dot slot stays null when the message
                                // is already read.
                                object[] args = new object[5];
                                args[0] = "voice";
                                // The fields were parsed while checking the token above.
                                args[1] = voiceSpeaker;
                                args[2] = voiceLen;
                                args[3] = info;
                                FUISprite spr = null;
                                if (info.isRead == false)
                                {
                                    spr = FUISprite.Create(item.GameObj, 3060, new FVector2(70, 0), UIWidget.Pivot.TopLeft);
                                    args[4] = spr;
                                }
                                if (onVoice != null)
                                    item.AddEvent(FEventType.OnClick, onVoice, args);
                            }
                            else
                            {
                                item = new FUIButton(lrl.GameObj, "[" + LSingleton<MCsv>.Instance.Str("speaker") + "]", 11101510);
                                item.BoxCollider.enabled = false;
                            }
                        }
                        else
                        {
                            lblContent = new FUILabel(lrl.GameObj, "[" + c + "]", color, new FVector2(0, 0), UIWidget.Pivot.Center);
                            lrl.Add<FUILabel>(lblContent);
                        }
                    }
                    else if (strs[0] == "rh")
                    {
                        if (strs.Length == 3)
                        {
                            if (isChatUI)
                            {
                                // Recruit text can hold two highlight spans. "<1" and "<2" become
                                // bracket color openers and ">" closes them.
                                strs[2] = strs[2].Replace("<1", "[FF7725]");
                                strs[2] = strs[2].Replace("<2", "[11111010]");
                                strs[2] = strs[2].Replace(">", "[-]");
                                item = new FUIButton(lrl.GameObj, 3085, strs[2], 10101613);
                                // Sprite 3085 is stretched to the label's width and set 14 below
                                // it, as an underline.
                                item.BackSprite.LocalScal = new Vector3(item.Label.LocalScal.x, 1, 1);                                
                                item.BackSprite.LocalPosition = new Vector3(0, -14);

                                // rh passes the team id string, which OnPlayVoice parses before
                                // requesting to join.
                                object[] args = new object[2];
                                args[0] = "rh";
                                args[1] = strs[1];
                                if (onVoice != null)
                                    item.AddEvent(FEventType.OnClick, onVoice, args);
                            }
                            else
                            {
                                item = new FUIButton(lrl.GameObj, LSingleton<MCsv>.Instance.Str("recurit_hd"), 11101510);
                                item.BoxCollider.enabled = false;
                            }
                        }
                        else
                        {
                            lblContent = new FUILabel(lrl.GameObj, "[" + c + "]", color, new FVector2(0, 0), UIWidget.Pivot.Center);
                            lrl.Add<FUILabel>(lblContent);
                        }
                    }
                    else if (strs[0] == "rp")
                    {
                        if (strs.Length == 4)
                        {
                            if (isChatUI)
                            {
                                strs[3] = strs[3].Replace("<1", "[FF7725]");
                                strs[3] = strs[3].Replace("<2", "[11111010]");
                                strs[3] = strs[3].Replace(">", "[-]");
                                item = new FUIButton(lrl.GameObj, 3085, strs[3], 10101613);
                                item.BackSprite.LocalScal = new Vector3(item.Label.LocalScal.x, 1, 1);
                                item.BackSprite.LocalPosition = new Vector3(0, -14);

                                // rp passes the map id and the team id. OnPlayVoice checks the map
                                // before joining the team.
                                object[] args = new object[3];
                                args[0] = "rp";
                                args[1] = strs[1];
                                args[2] = strs[2];
                                if (onVoice != null)
                                    item.AddEvent(FEventType.OnClick, onVoice, args);
                            }
                            else
                            {
                                item = new FUIButton(lrl.GameObj, LSingleton<MCsv>.Instance.Str("recurit_pu"), 11101510);
                                item.BoxCollider.enabled = false;
                            }
                        }
                        else
                        {
                            lblContent = new FUILabel(lrl.GameObj, "[" + c + "]", color, new FVector2(0, 0), UIWidget.Pivot.Center);
                            lrl.Add<FUILabel>(lblContent);
                        }
                    }
                    else if (strs[0] == "rg")
                    {
                        if (strs.Length == 3)
                        {
                            if (isChatUI)
                            {
                                item = new FUIButton(lrl.GameObj, 3085, strs[2], 10101613);
                                item.BackSprite.LocalScal = new Vector3(item.Label.LocalScal.x, 1, 1);
                                item.BackSprite.LocalPosition = new Vector3(0, -14);

                                // Three slots with only the first two filled. OnPlayVoice checks
                                // for length 3 and reads only args[1].
                                object[] args = new object[3];
                                args[0] = "rg";
                                args[1] = strs[1];
                                if (onVoice != null)
                                    item.AddEvent(FEventType.OnClick, onVoice, args);
                            }
                            else
                            {
                                item = new FUIButton(lrl.GameObj, LSingleton<MCsv>.Instance.Str("recurit_gw"), 11101510);
                                item.BoxCollider.enabled = false;
                            }
                        }
                        else
                        {
                            lblContent = new FUILabel(lrl.GameObj, "[" + c + "]", color, new FVector2(0, 0), UIWidget.Pivot.Center);
                            lrl.Add<FUILabel>(lblContent);
                        }
                    }
                }
                else
                {
                    // A plain token is a face only if its name is in the csv face map. Otherwise
                    // it is shown as typed, brackets included.
                    if (FACE_SPRITE_NAME_TO_ID.ContainsKey(c))
                    {
                        item = new FUIButton(lrl.GameObj, FACE_SPRITE_NAME_TO_ID[c], "", -1);
                        item.LocalScal = new Vector3(40, 40);
                        if (!isChatUI)
                            item.BoxCollider.enabled = false;
                    }
                    else
                    {
                        lblContent = new FUILabel(lrl.GameObj, "[" + c + "]", color, new FVector2(0, 0), UIWidget.Pivot.Center);
                        lrl.Add<FUILabel>(lblContent);
                    }
                }
                // Literal labels were added in place above. Only button items are appended here.
                if (item != null)
                    lrl.Add<FUIButton>(item);
            }


            // Text after the last token, or after an unmatched '[', becomes the final label.
            if (originContent != "")
            {
                lblContent = new FUILabel(lrl.GameObj, originContent, color, new FVector2(0, 0), UIWidget.Pivot.Center);
                lrl.Add<FUILabel>(lblContent);
            }
        }
        #endregion

    }

    /// <summary>
    /// Lights the unread dot on a channel's tab. Nothing happens for the channel being viewed or
    /// for a channel without a tab.
    /// </summary>
    public void MakeTabTip(CChat.CHANNEL_TYPE type)
    {
        if(mCurSelectViewChannel == type)
            return;
        if(mTabTips == null || !mTabTips.ContainsKey(type))
            return;
        mTabTips[type].Active = true;
    }
    #endregion

    #region private

    //chat input
    void OnUpdate(object obj, object arg, object isPress)
    {
    }

    /// <summary>
    /// Send is disabled only when the box is empty and the incoming character is 0. Any other call
    /// enables it.
    /// </summary>
    char OnInput(string currentText, char nextChar)
    {  
        if (currentText == "" && nextChar == 0)
        {
            mBtnSend.Enable = false;
        }
        else
        {
            mBtnSend.Enable = true;
        }
        return nextChar;
    }

    /// <summary>
    /// Acts on press only and toggles between keyboard and voice.
    /// </summary>
    void OnTalkType(object ReceiveObj, object Arguments, object backArg)
    {
        if (!(bool)backArg)
            return;

        switch (mTalkType)
        {
            case CChat.TALK_TYPE.KEYBOARD:
                SetTalkType(CChat.TALK_TYPE.SPEAK);
                break;
            case CChat.TALK_TYPE.SPEAK:
                SetTalkType(CChat.TALK_TYPE.KEYBOARD);
                break;
        }
    }

    /// <summary>
    /// Handles a click on a nick. Clicks on the player's own nick (text equal to the role nick) are
    /// ignored. Otherwise it highlights the nick, records the id and name and badge level, then
    /// opens the player menu with OnSelectPlayerMenu as its callback.
    /// </summary>
    void OnPlayer(object ReceiveObj, object Arguments, object backArg)
    {
        object[] args = Arguments as object[];
        EN_ONPLAYER_TYPE ENType = (EN_ONPLAYER_TYPE)args[0];
        EChat info = args[1] as EChat;

        FUIButton btn = ReceiveObj as FUIButton;
        if (btn.Text == LSingleton<MRole>.Instance.eRole.nick) return;

        if (ENType == EN_ONPLAYER_TYPE.VIEW)
        {
            btn.BackSprite.Active = true;
            btn.BackSprite.LocalScal = btn.LocalScal;
        }
        mSelectedPlayer = btn;
        // Name always holds a numeric id, because MakeLine sets it from an id's ToString.
        mSelectedPlayerID = Convert.ToUInt32(btn.Name);
        mSelectedPlayerName = btn.Text;
        if (info.id == LSingleton<MRole>.Instance.eActor.id)
            mTargetVipBadgeLv = info.tovipbadgelv;
        else
            mTargetVipBadgeLv = info.vipbadgelv;

        UIChat_PlayerMenu UI = UIChat_PlayerMenu.Instance;
        UI.CreateUI();
        UI.onSelected = OnSelectPlayerMenu;      


    }

    /// <summary>
    /// Runs twice per tap, with true on press and false on release. Press starts voice recording.
    /// Release sends text, finishes recording or discards it.
    /// </summary>
    void OnSend(object ReceiveObj, object Arguments, object backArg)
    {
        bool isPress = (bool)backArg;
        if(isPress)
        {
            FUITool.UIAnimation( (ReceiveObj as FUIButton).transform, (uint)ETweenStyle.Slide, null, null);
        }

        //@开头为命令前缀，无需等级限制
        if (!mInput.text.StartsWith("@"))
        {
        if (!LSingleton<CChat>.Instance.IsLvEnough(MChat.LIMIT_LV))
        {
            if (isPress)//按下按键本身也触发点击事件
                return;
            // Only the release shows the level message, because the press half returned silently
            // above, so a failed tap shows it once.
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("speak_lvlimit", MChat.LIMIT_LV.ToString()), true, 1.5f);
            return;
        }
        }

        if (isPress)//语音功能
        {
            switch (mTalkType)
            {
                case CChat.TALK_TYPE.KEYBOARD:
                    break;
                case CChat.TALK_TYPE.SPEAK:
                    // Recording starts on press. Music drops to 0.2 volume and the cancel overlay
                    // opens until release.
                    Speaker.StartRecord((int)Define.SAMPLING_FREQUENCY);
                    mBtnSend.Text = LSingleton<MCsv>.Instance.Str("send_release");
                    mSprRecording.Active = true;
                    UIChat_Cancel.Instance.CreateUI();                    
                    LSingleton<CAudio>.Instance.SetMusicVolume(0.2f);
                    break;
            }


        }
        else
        {
            switch (mTalkType)
            {
                case CChat.TALK_TYPE.KEYBOARD:
                    // Empty input is ignored. The same text again on the same channel is refused
                    // and the input is kept.
                    if (mInput.text == "")
                        return;

                    if(LSingleton<MChat>.Instance.LastSpeakWord == mInput.text && LSingleton<MChat>.Instance.LastSpeakChannel == mCurSelectTalkChannel)
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("speak_repeat"), true, 1.5f);
                        break;
                    }
                    


                    mTxt = mInput.text;
                    switch (mCurSelectTalkChannel)
                    {
                        case CChat.CHANNEL_TYPE.world:
                            // The world rate limit is checked before the command prefixes. "@@"
                            // runs a local command with both characters stripped: "@@abc" runs
                            // "abc". A single "@" sends a GM message. Both return before the send
                            // bookkeeping below.
                            if(LSingleton<CChat>.Instance.IsInWorldSpeakingGap())
                            {
                                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("speak_toofast"), true, 1.5f);
                                return;
                            }

                            //gm command
                            if(mTxt.StartsWith("@"))
                            {
                                if(mTxt.StartsWith("@@"))
                                {
                                    UIChar_LocalCommands.HandleCommand(mTxt.Remove(0, 2));
                                    return;
                                }
                                else
                                {
                                    LSingleton<CChat>.Instance.GMMessage(mTxt.Remove(0, 1));
                                    return;
                                }
                            }
                            
                            LSingleton<CChat>.Instance.Speak_World(mTxt,true);
                            break;
                        case CChat.CHANNEL_TYPE.private_talk:
                            if(LSingleton<CChat>.Instance.IsInPrivateSpenking())
                            {
                                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("speak_toofast"), true, 1.5f);
                                return;
                            }
                            // After sending, a local echo row is built with the player's own id
                            // and the recipient's nick and id, so MakeLine renders it as "to NICK
                            // say". It shows only under the all or private views.
                            LSingleton<CChat>.Instance.Speak_Private(mTargetID, mTargetTxt, mTxt, mTargetVipBadgeLv);
                            EChat EC = new EChat(CChat.CHANNEL_TYPE.private_talk, mTxt);
                            EC.id = LSingleton<MRole>.Instance.eActor.id;
                            EC.nick = mTargetTxt;
                            EC.tovipbadgelv = mTargetVipBadgeLv;
                            EC.vipbadgelv = LSingleton<MVip>.Instance.mBadgeLv;
                            EC.toID = mTargetID;
                            EC.date = System.DateTime.Now;
                            AddMsg(EC);
                            break;
                        case CChat.CHANNEL_TYPE.union:
                            LSingleton<CChat>.Instance.Speak_Guild(mTxt);
                            break;
                        case CChat.CHANNEL_TYPE.team:
                            LSingleton<CChat>.Instance.Speak_Team(mTxt, true);
                            break;
                    }
                    // After a send, the button is disabled and the time, channel and text are
                    // saved for the repeat and rate checks. The input is cleared.
                    if (mBtnSend != null)
                        mBtnSend.Enable = false;
                    LSingleton<MChat>.Instance.LastSpeakTime = Time.time;
                    LSingleton<MChat>.Instance.LastSpeakChannel = mCurSelectTalkChannel;
                    LSingleton<MChat>.Instance.LastSpeakWord = mTxt;
                    mInput.text = "";
                    break;
                // On release in voice mode, a ray from the pointer is tested against the send
                // collider within 100 units. Releasing over the button sends, and releasing
                // anywhere else discards the recording.
                case CChat.TALK_TYPE.SPEAK:                    
                    UIChat_Cancel.Instance.DestoryUI();
                    Ray ray = FUITool.Camera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hitinfo;
                    if (mBtnSend.BoxCollider.Raycast(ray, out hitinfo, 100f))
                    {
                        if(LSingleton<CChat>.Instance.IsInSpeakVoiceGap())
                        {
                            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("speak_toofast"), true, 1.5f);
                            mBtnSend.Text = LSingleton<MCsv>.Instance.Str("send_press");
                            break;
                        }

                        switch (mCurSelectTalkChannel)
                        {
                            case CChat.CHANNEL_TYPE.private_talk:
                                // On success the label reads "sending" until VoiceSendEnd resets
                                // it. On failure it goes straight back to the press-to-talk text.
                                if (LSingleton<CChat>.Instance.StopRecord(mTargetID, mTargetTxt,true))
                                {
                                    mBtnSend.Text = LSingleton<MCsv>.Instance.Str("sending");
                                    mSprRecording.Active = false;
                                }
                                else
                                    mBtnSend.Text = LSingleton<MCsv>.Instance.Str("send_press");
                                LSingleton<CAudio>.Instance.SetMusicVolume(0.8f);
                                break;
                            default:
                                LUtil.LogWarning("(UIChat.OnSend) voice speak channel just can be private");
                                break;
                        }
                    }
                    else
                    {
                        mBtnSend.Text = LSingleton<MCsv>.Instance.Str("send_press");
                        LSingleton<CChat>.Instance.StopRecord();//这里会触发一次停止，相当于本次录音作废...
                        mSprRecording.Active = false;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Closes on release and animates on press. Simple mode was never opened through the base, so
    /// it destroys the panel itself and clears the fields through OnDestoryUI.
    /// </summary>
    void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        if (!(bool)backArg)
        {
            mIsPlayerClose = true;
            if (mIsSimple)
            {
                if (mGoBase != null)
                    UnityEngine.Object.DestroyImmediate(mGoBase);
                OnDestoryUI();
            }
            else
            {
                DestoryUI();
            }
        }
        else
        {
            FUITool.UIAnimation((ReceiveObj as FUIButton).transform, (uint)ETweenStyle.Slide, null, null);
        }
    }

    /// <summary>
    /// A tab sets the view first, then the talk channel. The all tab talks on world, since all has
    /// no send path.
    /// </summary>
    void OnChannelView(object ReceiveObj, object Arguments, object backArg)
    {
        CChat.CHANNEL_TYPE type = (CChat.CHANNEL_TYPE)Arguments;
        SetViewChannelInfos(type);
        if (type == CChat.CHANNEL_TYPE.all)
            SetTalkChannel(CChat.CHANNEL_TYPE.world);
        else
            SetTalkChannel(type);
    }


    /// <summary>
    /// Dispatches clicks on voice and recruit tokens by the key in args[0]. A slot count that does
    /// not match what MakeLine builds is logged and ignored.
    /// </summary>
    void OnPlayVoice(object ReceiveObj, object Arguments, object backArg)
    {
        if (Arguments == null)
            return;
        object[] args = Arguments as object[];
        if (args.Length == 0)
            return;

        string key = args[0].ToString();
        if (key == "voice")
        {
            if (args.Length == 5)
            {
                // Plays the clip, marks the record read and removes the unread dot. The dot is
                // null for a clip that was already read.
                uint speakerid = Convert.ToUInt32(args[1]);
                int voicelen = Convert.ToInt32(args[2]);
                LSingleton<CChat>.Instance.PlayVoice(speakerid, voicelen);
                EChat info = args[3] as EChat;
                if (info != null)
                    info.isRead = true;
                FUISprite spr = args[4] as FUISprite;
                if (spr != null)
                    spr.Destroy();
            }
            else
                LUtil.LogWarning("(UIChat.OnPlayVoice) voice length is not equal to 5");
        }
        else if (key == "rh")
        {
            if (args.Length == 2)
            {
                // Joining a team from an rh link needs the Team function and a non-zero LootCount.
                // A team id that is not numeric is ignored.
                if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Team))
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("join_team_notfix"), true, 1.5f);
                    return;
                }

                if (LSingleton<MMakeHuntdevil>.Instance.LootCount == 0)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("QualifyingCountError"), true, 1.5f);
                    return;
                }


                uint teamId = 0;
                if (UInt32.TryParse(args[1].ToString(), out teamId))
                {
                    LSingleton<CMakeTeam>.Instance.ReqEnterTeam(teamId);
                }
            }
            else
                LUtil.LogWarning("(UIChat.OnPlayVoice) recurit length is not equal to 2");
        }
        else if (key == "rp")
        {
            if (args.Length == 3)
            {
                // An rp link needs the PurgatoryMap function and remaining entries.
                // IsCanEnterScene must also return an empty string for the map before the team
                // join is requested.
                if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PurgatoryMap))
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("join_team_notfix"), true, 1.5f);
                    return;
                }

                if (LSingleton<MMakePurgatory>.Instance.RemainCnt == 0)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("QualifyingCountError"), true, 1.5f);
                    return;
                }
                uint mapid = 0;
                if (UInt32.TryParse(args[1].ToString(), out mapid))
                {
                    string errMsg = LSingleton<CMakePurgatory>.Instance.IsCanEnterScene(mapid);
                    if (errMsg != "")
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(errMsg, true, 1.5f);
                        return;
                    }

                    uint teamId = 0;
                    if (UInt32.TryParse(args[2].ToString(), out teamId))
                    {
                        LSingleton<CMakeTeam>.Instance.ReqEnterTeam(teamId);
                    }
                }
            }
            else
                LUtil.LogWarning("(UIChat.OnPlayVoice) recurit length is not equal to 3");
        }
        else if (key == "rg")
        {
            // An rg link requests the join with no function or count checks.
            if (args.Length == 3)
            {
                uint teamId = 0;
                if (UInt32.TryParse(args[1].ToString(), out teamId))
                    LSingleton<CMakeTeam>.Instance.ReqEnterTeam(teamId);
            }
        }


    }

    /// <summary>
    /// Opens the fly-message window after a currency check against csv cost 10022 and a level check
    /// against csv value 10023.
    /// </summary>
    void OnFly(object ReceiveObj, object Arguments, object backArg)
    {
        if (!SCommon.MoneyCostEnough(SCommon.Money.vip, LSingleton<MCsv>.Instance.Cost(10022)))//小飞鸽价格,钻石
        {
            return;
        }

        int lv = LSingleton<MCsv>.Instance.Cost(10023);
        if(!LSingleton<CChat>.Instance.IsLvEnough(lv))
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("speak_lvlimit", lv.ToString()), true, 1.5f);
            return;
        }
        UIChat_Fly.Instance.CreateUI();
    }

    void OnFace(object ReceiveObj, object Arguments, object backArg)
    {
        UIChat_Face UI = UIChat_Face.Instance;
        UI.CreateUI();
        UI.onSelected = OnFaceCB;
    }

    /// <summary>
    /// Appends the face as a "[name]" token, which MakeLine later turns back into the face sprite.
    /// An index outside 0 to 46 is ignored.
    /// </summary>
    void OnFaceCB(int index)
    {
        if (index < 0 || index >= FACE_COUNT)
            return;

        if(FACE_SPRITE_ID_TO_NAME.ContainsKey(FACE_ID_BEGIN + index))
        {
            mInput.text += "[" + FACE_SPRITE_ID_TO_NAME[FACE_ID_BEGIN+index] + "]";
        }
        mBtnSend.Enable = true;
    }

    /// <summary>
    /// Clears the nick highlight, then acts on the menu choice for the stored player. An id of 0
    /// makes every action except the challenge checks do nothing.
    /// </summary>
    void OnSelectPlayerMenu(UIChat_PlayerMenu.EN_ITEM item)
    {
        if (mSelectedPlayer != null)
            mSelectedPlayer.BackSprite.Active = false;
        mSelectedPlayer = null;



        switch (item)
        {
            case UIChat_PlayerMenu.EN_ITEM.PRIVATE:
                if (mSelectedPlayerID != 0)
                {
                    // SetTalkChannel may first pick the last talker as target. The SetTalkTo that
                    // follows replaces it with the selected player.
                    SetViewChannelInfos(CChat.CHANNEL_TYPE.private_talk);
                    SetTalkChannel(CChat.CHANNEL_TYPE.private_talk);
                    SetTalkTo(mSelectedPlayerID, mSelectedPlayerName, mTargetVipBadgeLv);
                }
                break;
            case UIChat_PlayerMenu.EN_ITEM.CHECK_INFO:
                if (mSelectedPlayerID != 0)
                    LSingleton<CFriend>.Instance.RoleDetail(mSelectedPlayerID);
                break;
            case UIChat_PlayerMenu.EN_ITEM.INVIT_TEAM:
                if (mSelectedPlayerID != 0)
                {
                    LSingleton<CMakeTeam>.Instance.ReqInviteMember(mSelectedPlayerID);
                }
                break;
            case UIChat_PlayerMenu.EN_ITEM.Challenge:
                
                string strTemp = "";
                
                // The challenge cooldown is checked first, then a self-challenge. A request that
                // gets through closes the chat window.
                if (LSingleton<CFriend>.Instance.ChallengeCD())
                {
                    strTemp = LSingleton<MCsv>.Instance.Str("Challenge_Ret6");
                    if (!string.IsNullOrEmpty(strTemp))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(strTemp, true, 1.5f);
                    }
                }
                else if (mSelectedPlayerID == LSingleton<MRole>.Instance.eRole.id)
                {
                    strTemp = LSingleton<MCsv>.Instance.Str("Challenge_Ret7");
                    if (!string.IsNullOrEmpty(strTemp))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(strTemp, true, 1.5f);
                    }
                }
                else if (mSelectedPlayerID != 0)
                {
                    LSingleton<CFriend>.Instance.ReqAskChallenge(mSelectedPlayerID);
                    DestoryUI();
                }
                break;
        }
    }

    /// <summary>
    /// The recent-players list opens from the talk-to button.
    /// </summary>
    void OnRecentlyPlayer(object ReceiveObj, object Arguments, object backArg)
    {
        UIChat_recently.Instance.CreateUI();
    }
    #endregion

    #region destory

    /// <summary>
    /// Drops widget references and resets the target and channel state, so the next build starts on
    /// the world talk channel and the all view. mTabTips is emptied by the next _CreateUI.
    /// </summary>
    protected override void OnDestoryUI()
    {
        mTabs.Clear();
        mInput = null;
        mBtnSend = null;
        mBtnTalkType = null;
        mBtnFace = null;
        mInput = null;
        mBtnTalkTo = null;
        mBtnPreChannelViewSelected = null;
        mInputBG = null;
        mSprRecord = null;
        mSprRecording = null;
        mLRLLastMsg = null;
        mMsgSrollGroup = null;
        mSelectedPlayer = null;
        mGoBase = null;
        mBtnFly = null;
        mTargetID = 0;
        mTargetTxt = "";
        mTxt = "";
        mSelectedPlayerID = 0;
        mSelectedPlayerName = "";
        mPresetTalk = CChat.CHANNEL_TYPE.world;
        mPresetView = CChat.CHANNEL_TYPE.all;
        mCurSelectTalkChannel = CChat.CHANNEL_TYPE.world;
        mCurSelectViewChannel = CChat.CHANNEL_TYPE.all;
    }

    /// <summary>
    /// True while a panel exists, in either full or simple mode.
    /// </summary>
    public bool IsActive
    {
        get
        {
            if (mGoBase == null)
                return false;
            else
                return true;
        }
    }
    #endregion
}
