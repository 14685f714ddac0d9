/*
 * Shows one page of a ranking list as table rows, plus a side panel with the selected entry's
 * nick, force value and a spawned character model. Showing the panel calls _SetPage(0), which
 * records the page and asks CPata for that page. RefreshList takes a page of entries, rebuilds
 * every row and selects the first one. The arrow buttons step miPage and request again. A row
 * click goes to _OnSelect, which moves the shared selection sprite and replaces mActor, the
 * side-panel model.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using SoulProtocol;

public class UIPata_rank : UIPata_base
{
    private FUIButton mBtnLeft;
    private FUIButton mBtnRight;
    private FUILabel mlbPage = null;
    /// <summary>
    /// Zero-based page index; the page label shows miPage + 1, so page 0 reads "1".
    /// </summary>
    private int miPage = 0;
    /// <summary>
    /// Highlight sprite that is re-parented under the selected row, and parked under mObj, hidden,
    /// while a new page loads.
    /// </summary>
    private FUISprite msprSelected = null;
    /// <summary>
    /// Container for all rows of the current page; RefreshList destroys it and creates a new one
    /// each time.
    /// </summary>
    private GameObject mRankListObj = null;
    private FUILabel mLbActorNick;
    private UIFontSprite mLbActorForce;
    /// <summary>
    /// Model currently spawned in the side panel; each selection replaces it.
    /// </summary>
    private EActor mActor;

    public UIPata_rank(GameObject WindowParent)
        : base(WindowParent)
    {
    }

    protected override void _Create(GameObject WindowParent)
    {
        base._Create(WindowParent);
        FUI.SpriteWithId(mObj, 5004, new FVector4(710, 520, -88, -37));
        FUI.Label(mObj, LSingleton<MCsv>.Instance.Str("QualifyingRank"), 11101715, new FVector2(-391, 183));
        FUI.Label(mObj, LSingleton<MCsv>.Instance.Str("name"), 11101715, new FVector2(-275, 183));
        FUI.Label(mObj, LSingleton<MCsv>.Instance.Str("rank_career"), 11101715, new FVector2(-154, 183));
        FUI.Label(mObj, LSingleton<MCsv>.Instance.Str("highestlayer_1"), 11101715, new FVector2(-38, 183));
        FUI.Label(mObj, LSingleton<MCsv>.Instance.Str("passtime"), 11101715, new FVector2(145, 183));
        FUI.SpriteWithId(mObj, 14010, new FVector4(2, 508, -355, -37));
        FUI.SpriteWithId(mObj, 14010, new FVector4(2, 508, -202, -37));
        FUI.SpriteWithId(mObj, 14010, new FVector4(2, 508, -109, -37));
        FUI.SpriteWithId(mObj, 14010, new FVector4(2, 508, 32, -37));
        mBtnLeft = FUI.OneSpriteButtonWidthId(mObj, 3062, new FVector4(0, 0, -188, -301));
        mBtnLeft.AddEvent(FEventType.OnClick, _OnLeft);
        mBtnRight = FUI.OneSpriteButtonWidthId(mObj, 3063, new FVector4(0, 0, 11, -301));
        mBtnRight.AddEvent(FEventType.OnClick, _OnRight);
        mlbPage = FUI.Label(mObj, miPage.ToString(), 10102315, new FVector2(-89, -301));
        msprSelected = FUI.SpriteWithId(mObj, 10042, new FVector4(690, 51, -91, 0));
        msprSelected.Active = false;
        FUI.SpriteWithId(mObj, 5004, new FVector4(296, 520, 419, -37));
        FUI.SpriteWithId(mObj, 9053, new FVector4(296, 520, 426, -37));
        FUI.SpriteWithId(mObj, 3059, new FVector4(200, 56, 428, 190));
        mLbActorNick = FUI.Label(mObj, "", 11102315, new FVector2(428, 190));
        mLbActorForce = new UIFontSprite(mObj, "", EFontSpriteStyle.Hurt, EFrontSprite.None, 0);
        mLbActorForce.SetVector2Pos(428, -256);
        FUI.SpriteWithId(mObj, 1052, new FVector4(0, 0, 369, -256));
    }

    public override void Show(bool isShow)
    {
        if (!CheckActive()) return;
        base.Show(isShow);
        if (isShow)
        {
            // Each visible show restarts at the first page and sends a new list request.
            _SetPage(0);
        }
    }

    public void RefreshList(List<PataRankListMsg.SingleMsg> playerList)
    {
        if (!CheckActive()) return;
        // Destroying the container removes every old row with its children; the selection sprite
        // survives only because _SetPage moved it back under mObj first.
        if (mRankListObj != null && mRankListObj.transform != null)
        {
            GameObject.DestroyImmediate(mRankListObj);
        }
        mRankListObj = FUITool.AddEmptyObject(mObj, "ranklist");
        // Stays hidden unless an entry ranked 1 to 3 is on this page, so it appears only on the
        // page holding the top three.
        FUISprite topBg = FUI.SpriteWithId(mRankListObj, 5002, new FVector4(690, 153, -91, 71));
        topBg.Active = false;
        for (int i = 0, ic = playerList.Count; i < ic; i++)
        {
            PataRankListMsg.SingleMsg msg = playerList[i];

            GameObject line = FUITool.AddEmptyObject(mRankListObj, "line" + i);
            // Rows step down 51 units from y = 123, so row 0 sits at 123 and row 2 at 21, matching
            // the 51-unit height of the row backgrounds and colliders.
            line.transform.localPosition = new Vector3(-91, 123 + (i * -51));

            // Even rows get a striped background and odd rows none; the rank 1–3 branches below
            // force a background, a medal sprite and their own color.
            int bgid = i % 2 == 0 ? 10053 : 0;
            int rankTop = 0;
            // The local player's own entry gets a distinct color, but a rank 1–3 color set below
            // replaces it.
            int color = msg.role_id == LSingleton<MRole>.Instance.eRole.id ? 10101015 : 10102315;
            if (msg.rank == 1)
            {
                bgid = 10053;
                rankTop = 10076;
                color = 10101415;
                if (!topBg.Active) topBg.Active = true;
            }
            else if (msg.rank == 2)
            {
                bgid = 10053;
                rankTop = 10077;
                color = 10102415;
                if (!topBg.Active) topBg.Active = true;
            }
            else if (msg.rank == 3)
            {
                bgid = 10053;
                rankTop = 10078;
                color = 10101815;
                if (!topBg.Active) topBg.Active = true;
            }
            if (bgid != 0)
            {
                FUISprite tbSpr = FUI.SpriteWithId(line, bgid, new FVector4(690, 51, 0, 0));
                tbSpr.Type = UISprite.Type.Sliced;
            }
            if (rankTop != 0)
            {
                FUISprite tbSpr = FUI.SpriteWithId(line, rankTop, new FVector4(0, 0, -318, 27));
                // The medal sprite is tilted 45 degrees at the row's left edge.
                tbSpr.transform.localRotation = Quaternion.Euler(0, 0, 45);
            }
            FUI.Label(line, msg.rank.ToString(), color, new FVector2(-312, 0));
            if (SConfig.IsEN())
                FUI.Label(line, msg.nick, color, new FVector2(-189, 0)).LabelScal = new Vector3(17, 20);
            else
                FUI.Label(line, msg.nick, color, new FVector2(-189, 0));
            FUI.Label(line, SCommon.CareerToString((CareerType)msg.career), color, new FVector2(-64, 0));
            FUI.Label(line, msg.level.ToString(), color, new FVector2(53, 0));
            FUI.Label(line, CPata.ConvertTimeToString(msg.time), color, new FVector2(234, 0));
            BoxCollider collider = FUITool.AddCollider(line);
            // The collider is re-centred on the row and given a height of 51, so its clickable
            // band matches the row spacing.
            collider.center = new Vector3(collider.center.x, 0, collider.center.z);
            collider.size = new Vector3(collider.size.x, 51, collider.size.z);
            // The entry is passed as the event argument and reaches _OnSelect as Argeverything.
            FUITool.AddEvent(line, FEventType.OnClick, _OnSelect, msg);
            // The first row is selected automatically, so the side panel is filled without a
            // click.
            if (i == 0)
            {
                msprSelected.Active = true;
                msprSelected.Parent = line;
                _OnSelect(line, msg, null);
            }
        }
        // The left arrow is enabled only past the first page. The right arrow is enabled whenever
        // this page returned entries, so an empty page is where paging forward stops. This is also
        // where buttons disabled by a click come back.
        if (miPage > 0)//还能向左翻页
            mBtnLeft.Enable = true;
        else
            mBtnLeft.Enable = false;
        if (playerList.Count > 0)//还能向右翻频
            mBtnRight.Enable = true;
        else
            mBtnRight.Enable = false;
    }

    private void _SetPage(int page)
    {
        if (!CheckActive()) return;
        this.miPage = page;
        this.mlbPage.text = (miPage + 1).ToString();
        LSingleton<CPata>.Instance.ToGetRankList(miPage);
        // Moves the highlight out of the rows before the next RefreshList destroys the container
        // that currently parents it.
        this.msprSelected.Parent = mObj;
        this.msprSelected.Active = false;
    }

    private void _OnLeft(object ReceiveObj, object Argeverything, object Backeverything)
    {
        if (!CheckActive()) return;
        FUIButton btn = ReceiveObj as FUIButton;
        // The clicked arrow stays disabled until RefreshList sets its state again.
        btn.Enable = false;
        if (miPage > 0)
            _SetPage(miPage - 1);
    }

    private void _OnRight(object ReceiveObj, object Argeverything, object Backeverything)
    {
        if (!CheckActive()) return;
        FUIButton btn = ReceiveObj as FUIButton;
        btn.Enable = false;
        // No upper bound is checked here; the right arrow's state from RefreshList is the only
        // limit.
        _SetPage(miPage + 1);
    }

    private void _OnSelect(object ReceiveObj, object Argeverything, object Backeverything)
    {
        if (!CheckActive()) return;
        PataRankListMsg.SingleMsg msg = Argeverything as PataRankListMsg.SingleMsg;
        GameObject go = ReceiveObj as GameObject;
        msprSelected.Active = true;
        msprSelected.Parent = go;
        mLbActorNick.text = msg.nick;
        mLbActorForce.Content = msg.force.ToString();
        // The old model is despawned only if it has a transform. Either way, mActor is then
        // replaced by a new actor built from the entry's career and avatar.
        if (mActor != null)
        {
            if (mActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
                mActor = null;
            }
        }
        mActor = new EActor((uint)msg.career, false);
        LSingleton<CActor>.Instance.UpdateAvatar(mActor, msg.avatar);
        Vector2 point = new Vector2(428, -206);
        // The model is spawned under mObj at (428, -206), above the force label at y = -256.
        AssetManager<ActorManager>.Instance.UISpawn(mActor, mObj.transform, point);
    }
}
