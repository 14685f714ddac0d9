/*
 * Shows two contestants side by side under a UI parent: each is a spawned actor with a nickname
 * label, a sprite and a force number, plus an optional partner actor with the same three widgets.
 * The constructor unpacks protocol role records into CreateRole1 (left side, negative x) and
 * CreateRole2 (right side, positive x), and both can also be called directly to redraw one side.
 * Each Create call first despawns that side's earlier actors and destroys its info object, so
 * repeated calls replace the display rather than stacking it. The four actor fields are the shared
 * state, released through ReqDespawn by the next Create call or by BeforeDestoryUI.
 */
using UnityEngine;
using CYDATO;

public class WarFameShowRoleAndPartner
{
    // 第一个角色的UI对象
    EActor mRole1 = null;
    // 第一个角色的搭档的UI对象
    EActor mPartner1 = null;
    // 第二个角色的UI对象
    EActor mRole2 = null;
    // 第二个角色的搭档的UI对象
    EActor mPartner2 = null;

    // 第一个角色的信息父对象
    GameObject mRole1InfoBase = null;
    // 第二个角色的信息父对象
    GameObject mRole2InfoBase = null;

    /// <summary>
    /// Spawns nothing; callers then fill each side with CreateRole1 or CreateRole2, the only path
    /// that can pass an EAvatar.
    /// </summary>
    public WarFameShowRoleAndPartner()
    {

    }

    // is_guess: 竞猜界面使用的这个显示角色和搭档, 坐标会不同
    public WarFameShowRoleAndPartner(GameObject parent, SoulProtocol.PWarFameRole role1, SoulProtocol.PWarFameRole role2, bool is_guess = false)
    {
        // A null role leaves that side empty. eAvatar is passed as null here, so the look comes
        // from the CSV defaults plus the protocol PAvatar.
        if (role1 != null)
        {
            // Without a partner, partner_id keeps its default of 0, so CreateRole1 skips its
            // partner block.
            if (role1.partner == null)
            {
                CreateRole1(parent, role1.tid, null, role1.avatar, role1.nick, role1.force, is_guess);
            }
            else
            {
                CreateRole1(parent, role1.tid, null, role1.avatar, role1.nick, role1.force, is_guess, role1.partner.actor_id, role1.partner.nick, role1.partner.combat);
            }
        }

        if (role2 != null)
        {
            if (role2.partner == null)
            {
                CreateRole2(parent, role2.tid, null, role2.avatar, role2.nick, role2.force, is_guess);
            }
            else
            {
                CreateRole2(parent, role2.tid, null, role2.avatar, role2.nick, role2.force, is_guess, role2.partner.actor_id, role2.partner.nick, role2.partner.combat);
            }
        }
    }

    public void CreateRole1(GameObject parent, uint tid, EAvatar eAvatar, SoulProtocol.PAvatar pAvatar, string nick, uint force, bool is_guess = false, uint partner_id = 0, string partner_nick = "", uint partner_force = 0)
    {
        // DestroyImmediate removes the old info object now rather than at frame end, so it never
        // sits beside the one built below. A destroyed Unity object compares equal to null, so a
        // later call skips this after an early return.
        if (mRole1InfoBase != null)
        {
            GameObject.DestroyImmediate(mRole1InfoBase);
        }

        // 角色处理
        if (mRole1 != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mRole1);
            mRole1 = null;
        }
        if (mPartner1 != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mPartner1);
            mPartner1 = null;
        }
        // Teardown already ran, so a null parent or a tid of 0 clears the left side and shows
        // nothing.
        if (parent == null || tid == 0)
        {
            return;
        }

        mRole1 = new EActor(tid);
        ECsvActor role1 = MCsv.Instance.Get<ECsvActor>(tid);
        // Appearance is applied in order: CSV defaults first, then eAvatar, then pAvatar. Either
        // override may be null and is then skipped.
        CActor.Instance.CsvToEActorAvatar(mRole1, role1);
        if (eAvatar != null)
        {
            mRole1.avatar.Update(eAvatar);
        }
        if (pAvatar != null)
        {
            CActor.Instance.UpdateAvatar(mRole1, pAvatar);
        }
        // is_guess picks a second coordinate set. With it, the actor is at (-230,-130), the name
        // 30 lower and the force 70 lower; without it, the actor is at (-200,-180), the name 30
        // lower and the force 60 lower.
        AssetManager<ActorManager>.Instance.UISpawn(mRole1, parent.transform, is_guess ? new Vector2(-230, -130) : new Vector2(-200, -180));

        mRole1InfoBase = FUITool.AddEmptyObject(parent, "role1 info");
        {
            FUI.Label(mRole1InfoBase, nick, 10101415, UIWidget.Pivot.Center, is_guess ? new FVector2(-230, -160) : new FVector2(-200, -210));
            FUI.SpriteWithId(mRole1InfoBase, 1052, UIWidget.Pivot.Center, is_guess ? new FVector4(0, 0, -290, -200) : new FVector4(0, 0, -250, -240));
            // The force number is drawn with a UIFontSprite in Hurt style, not a Label, and is
            // placed afterwards through LocalPosition.
            var force_ui = new UIFontSprite(mRole1InfoBase, force.ToString(), EFontSpriteStyle.Hurt);
            force_ui.LocalPosition = (is_guess ? new Vector3(-240, -200) : new Vector3(-200, -240));
        }

        // 搭档处理
        if (partner_id != 0)
        {
            mPartner1 = new EActor(partner_id);
            ECsvActor partner1 = MCsv.Instance.Get<ECsvActor>(partner_id);
            CActor.Instance.CsvToEActorAvatar(mPartner1, partner1);

            AssetManager<ActorManager>.Instance.UISpawn(mPartner1, parent.transform, is_guess ? new Vector2(-450, -80) : new Vector2(-440, -160));

            FUI.Label(mRole1InfoBase, partner_nick, 10101715, UIWidget.Pivot.Center, is_guess ? new FVector2(-450, -100) : new FVector2(-440, -180));
            FUI.SpriteWithId(mRole1InfoBase, 1052, UIWidget.Pivot.Center, is_guess ? new FVector4(0, 0, -510, -140) : new FVector4(0, 0, -490, -210));
            var force_ui = new UIFontSprite(mRole1InfoBase, partner_force.ToString(), EFontSpriteStyle.Hurt);
            force_ui.LocalPosition = (is_guess ? new Vector3(-456, -140) : new Vector3(-440, -210));
        }
    }

    /// <summary>
    /// Mirrors CreateRole1 for the right side: actor, label and force x values are negated (-200
    /// becomes 200, -440 becomes 440), while the sprite rectangles use their own values.
    /// </summary>
    public void CreateRole2(GameObject parent, uint tid, EAvatar eAvatar, SoulProtocol.PAvatar pAvatar, string nick, uint force, bool is_guess = false, uint partner_id = 0, string partner_nick = "", uint partner_force = 0)
    {
        if (mRole2InfoBase != null)
        {
            GameObject.DestroyImmediate(mRole2InfoBase);
        }

        // 角色处理
        if (mRole2 != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mRole2);
            mRole2 = null;
        }
        if (mPartner2 != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mPartner2);
            mPartner2 = null;
        }
        // tid is unsigned, so tid <= 0 matches only 0, the same test as in CreateRole1.
        if (parent == null || tid <= 0)
        {
            return;
        }

        mRole2 = new EActor(tid);
        ECsvActor role2 = MCsv.Instance.Get<ECsvActor>(tid);
        CActor.Instance.CsvToEActorAvatar(mRole2, role2);
        if (eAvatar != null)
        {
            mRole2.avatar.Update(eAvatar);
        }
        if (pAvatar != null)
        {
            CActor.Instance.UpdateAvatar(mRole2, pAvatar);
        }
        AssetManager<ActorManager>.Instance.UISpawn(mRole2, parent.transform, is_guess ? new Vector2(230, -130) : new Vector2(200, -180));

        mRole2InfoBase = FUITool.AddEmptyObject(parent, "role2 info");
        {
            FUI.Label(mRole2InfoBase, nick, 10101415, UIWidget.Pivot.Center, is_guess ? new FVector2(230, -160) : new FVector2(200, -210));
            FUI.SpriteWithId(mRole2InfoBase, 1052, UIWidget.Pivot.Center, is_guess ? new FVector4(0, 0, 190, -200) : new FVector4(0, 0, 150, -240));
            var force_ui = new UIFontSprite(mRole2InfoBase, force.ToString(), EFontSpriteStyle.Hurt);
            force_ui.LocalPosition = (is_guess ? new Vector3(240, -200) : new Vector3(200, -240));
        }

        // 搭档处理
        if (partner_id != 0)
        {
            mPartner2 = new EActor(partner_id);
            ECsvActor partner1 = MCsv.Instance.Get<ECsvActor>(partner_id);
            CActor.Instance.CsvToEActorAvatar(mPartner2, partner1);
            AssetManager<ActorManager>.Instance.UISpawn(mPartner2, parent.transform, is_guess ? new Vector2(450, -80) : new Vector2(440, -160));

            FUI.Label(mRole2InfoBase, partner_nick, 10101715, UIWidget.Pivot.Center, is_guess ? new FVector2(450, -100) : new FVector2(440, -180));
            FUI.SpriteWithId(mRole2InfoBase, 1052, UIWidget.Pivot.Center, is_guess ? new FVector4(0, 0, 410, -140) : new FVector4(0, 0, 390, -210));
            var force_ui = new UIFontSprite(mRole2InfoBase, partner_force.ToString(), EFontSpriteStyle.Hurt);
            force_ui.LocalPosition = (is_guess ? new Vector3(456, -140) : new Vector3(440, -210));
        }
    }

    /// <summary>
    /// Despawns all four actors and nulls their fields, so a repeat call or a later Create call
    /// does not despawn them twice. The two info objects are not destroyed here.
    /// </summary>
    public void BeforeDestoryUI()
    {
        // 角色delete
        if (mRole1 != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mRole1);
            mRole1 = null;
        }
        if (mPartner1 != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mPartner1);
            mPartner1 = null;
        }
        if (mRole2 != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mRole2);
            mRole2 = null;
        }
        if (mPartner2 != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mPartner2);
            mPartner2 = null;
        }
    }
}
