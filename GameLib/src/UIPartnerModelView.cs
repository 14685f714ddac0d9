/*
 * Shows a tip panel with five partner models side by side, each under a job caption from the text
 * table. The actors live in mPartnerActors from spawn until BeforeDestoryUI despawns them, and the
 * list is then cleared so the next opening starts empty.
 */
using CYDATO;
using System.Collections.Generic;
using UnityEngine;
public class UIPartnerModelView : TipsSingleton<UIPartnerModelView> {
    private FUIPanel mTipsPanel = null;
    private List<EActor> mPartnerActors = new List<EActor>();
    protected override void OnCreateUI() {

        Vector3 screenScal = FUITool.GetScreenScal();
        FUISprite back = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(screenScal.x, screenScal.y, 0, 0));

        back.Alpha = 0.7f;

        mTipsPanel = new FUIPanel(Center, "tipsObj", 3070);
        mTipsPanel.LocalScal = new Vector3(970, 320);

        string[] job = new string[]{//角色头像的职业
            LSingleton<MCsv>.Instance.Str("PartnerModel1"),
            LSingleton<MCsv>.Instance.Str("PartnerModel2"),
            LSingleton<MCsv>.Instance.Str("PartnerModel3"),
            LSingleton<MCsv>.Instance.Str("PartnerModel4"),
            LSingleton<MCsv>.Instance.Str("PartnerModel5")
        };

        // Five cells 180 apart, centred: x = -360, -180, 0, 180, 360.
        Vector3 pos = new Vector3(-360, 17);
        for (int i = 0; i < job.Length; ++i) {
            FUIButton btn = new FUIButton(mTipsPanel.GameObj, 5004, "", -1);
            btn.BackSprite.LocalScal = new Vector3(160, 170);
            btn.BackSprite.Active = false;
            btn.LocalPosition = pos;
            pos += new Vector3(180, 0);

            new FUILabel(btn.GameObj, job[i], 10102315, new FVector2(0, -120));

            // The first model sits 40 units higher than the others.
            Vector2 actorPos = new Vector3(0, -55);
            if (i == 0) actorPos.y = -15;

            // Actor ids run in a row from 109, one per job caption, so there are as many actors as
            // captions (109 to 113).
            EActor actor = new EActor((uint)(109 + i), false);
            AssetManager<ActorManager>.Instance.UISpawn(actor, btn.transform, actorPos);
            mPartnerActors.Add(actor);
        }
    }

    protected override void OnDestoryUI() {
        mTipsPanel = null;
    }

    /// <summary>
    /// Despawns every actor and empties the list. Without this, each opening would spawn another
    /// five models and keep the old ones.
    /// </summary>
    protected override void BeforeDestoryUI() {
        foreach (EActor actor in mPartnerActors) {
            AssetManager<ActorManager>.Instance.ReqDespawn(actor);
        }
        mPartnerActors.Clear();
    }
}
