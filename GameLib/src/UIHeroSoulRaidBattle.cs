/*
 * Builds the battle overlay for hero-soul scenes: a clock label, a pause button, and one card per
 * non-player actor showing its icon, name, level and a filled health bar. OnCreateUI creates the
 * panel first, then resets the slot counters and the actor dictionary before calling CreateFighter
 * for each scene actor. CreateFighter stores each card's icon and bar in actorElements_ under the
 * actor id. OnUpdate, registered on the panel with Times set to 0.5, reads that dictionary to
 * refresh the bars, redraws the clock when battle time changes, and re-picks the camera target
 * among living camp 1 actors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;


class UIHeroSoulRaidBattle : MainSingleton<UIHeroSoulRaidBattle>
{
    static readonly int[] actorIconY = new int[] { 160, 50, -60, -170 };
    /// <summary>
    /// Count how many cards each side already holds, so CreateFighter can place the next card one
    /// slot further right.
    /// </summary>
    private int attackerIndex_ = 0;
    private int defenderIndex_ = 0;
    private FUIPanel panel_ = null;
    class ActorElement
    {
        public FUISprite icon;
        public FUISprite hp;
    }

    /// <summary>
    /// Filled by CreateFighter and read by OnUpdate; OnDestoryUI sets it to null, which makes
    /// OnUpdate stop before touching any card.
    /// </summary>
    Dictionary<uint, ActorElement> actorElements_ = new Dictionary<uint, ActorElement>();

    private FUILabel time_ = null;
    /// <summary>
    /// Last battle time written to the clock, so the label is only rebuilt when the value changes.
    /// </summary>
    private int lastTime_ = 0;

    protected override void OnDestoryUI()
    {
        actorElements_ = null;
        time_ = null;
    }

    protected override void OnCreateUI()
    {
        // Reset before any card is made so both rows start again at their first slot.
        attackerIndex_ = 0;
        defenderIndex_ = 0;

        try
        {
            panel_ = new FUIPanel(Center, "UIHeroSoulRaidBattle", FUITool.GetScreenScal());
            var onupdateevent = panel_.AddEvent(FEventType.OnUpdate, OnUpdate) as IFOnUpdate;

            if (onupdateevent != null)
            {
                onupdateevent.Times = 0.5f;
            }

            time_ = new FUILabel(Top, "00:00", 11101015, new FVector2(520, -37));

            var stop = FUI.OneSpriteButtonWidthId(TopRight, 2018, new FVector4(0, 0, -36, -34));
            stop.AddEvent(FEventType.OnPress, OnStop);

            // A fresh dictionary for each creation, so ids from an earlier panel cannot collide
            // with the Add in CreateFighter.
            actorElements_ = new Dictionary<uint, ActorElement>();

            var actors = LSingleton<MScene>.Instance.GetAll();

            if (actors == null)
                return;

            var enemies = new List<EActor>();
            foreach (EActor actor in actors.Values)
            {
                // In HeroSoulStage, every non-player actor gets a buff request, and the living
                // camp 1 ones become camera candidates.
                if (LSingleton<MScene>.Instance.SceneType == ESceneType.HeroSoulStage)
                {
                    if (!LSingleton<MBattle>.Instance.IsRole(actor.id))
                    {
                        LSingleton<CFight>.Instance.ReqAddSoulstageBuff(actor);
                        
                        if (actor.camp == 1 && actor.FinalAttr.hp != 0)
                            enemies.Add(actor);
                    }
                }

                // Called for every actor; CreateFighter itself skips the player role.
                CreateFighter(actor);
            }

            if (LSingleton<MScene>.Instance.SceneType == ESceneType.HeroSoulStage)
            {
                // Ascending id order, so the lowest-id living enemy becomes the first camera
                // target, the same rule OnUpdate uses outside HeroSoulRaid.
                enemies.Sort((s1, s2) =>
                {
                    return s1.id.CompareTo(s2.id);
                });

                if (enemies.Count != 0 && enemies[0] != null)
                    LSingleton<MRole>.Instance.camera.SetSwitchTarget(enemies[0]);
            }

            var hand = FUISprite.Create(Center, 10082, new FVector2(0, -315));
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Returns without effect until OnCreateUI has built panel_, so cards can only be added
    /// afterwards.
    /// </summary>
    public void CreateFighter(EActor eActor)
    {
        if (panel_ == null || panel_.GameObj == null)
            return;

        Vector3 p = new Vector3(0, 0, 0);

        if (LSingleton<MBattle>.Instance.IsRole(eActor.id))
            return;

        uint offx = 142;

        int titlefontId = 0;
        // Camp 1 cards fill leftwards from x = -585 and all others from x = 146, 142 apart; for
        // example, the third camp 1 card sits at -585 + 2 × 142 = -301.
        if (eActor.camp == 1)
        {
            p.x = -585 + attackerIndex_ * offx;
            p.y = -280;
            titlefontId = 15101015;
            attackerIndex_++;
        }
        else
        {
            p.x = 146 + defenderIndex_ * offx;
            p.y = -280;
            titlefontId = 15101315;
            defenderIndex_++;
        }

        var panel = new FUIPanel(panel_.GameObj, eActor.nick, new Vector3(10, 10));
        panel.LocalPosition = p;

        var sprite = FUISprite.Create(panel.GameObj, 12015, new FVector2(0, 0));
        sprite.LocalScal = sprite.LocalScal * 0.85f;

        var element = new ActorElement();

        element.icon = FUISprite.Create(panel.GameObj, MainSingleton<UIMain>.Instance.GetActorCsvIcon(eActor.actorId));
        element.icon.LocalScal = element.icon.LocalScal * 0.7f;

        var lifeBar = FUISprite.Create(panel.GameObj, 2037);
        lifeBar.LocalPosition = new Vector3(10, -69);
        lifeBar.LocalScal = new Vector3(113, 13, 1);

        // Uses the same position and scale as lifeBar so the filled sprite lines up with it.
        element.hp = FUISprite.Create(panel.GameObj, 2036);
        element.hp.LocalPosition = new Vector3(10, -69);
        element.hp.LocalScal = new Vector3(113, 13, 1);
        element.hp.Type = UISprite.Type.Filled;
        element.hp.FillDirection = UISprite.FillDirection.Horizontal;
        // Fill is hp divided by hpmax; for example, 300 of 1200 gives 0.25.
        element.hp.FillAmount = (float)eActor.FinalAttr.hp / (float)eActor.FinalAttr.hpmax;

        // Dictionary.Add throws on a repeated id; inside OnCreateUI that is caught and logged, and
        // the remaining actors get no card.
        actorElements_.Add(eActor.id, element);


        var fhName = new FUILabel(panel.GameObj, eActor.nick, titlefontId, new FVector2(0, -51));

        FUIButton levelBG = new FUIButton(panel.GameObj, 3100, eActor.level.ToString(), 10102315);

        levelBG.Label.LocalPosition = new Vector3(0, 1.7f, levelBG.Label.LocalPosition.z);
        levelBG.LocalPosition = new Vector3(40, -18);
    }



    /// <summary>
    /// Opens the stop screen and sends a pause request to the fight controller.
    /// </summary>
    void OnStop(object ReceiveObj, object Arguments, object backArg)
    {
        LUtil.Log( "暂停");
        UIBattleStop.Instance.CreateUI();
        SdkFunc.Instance.ShowPause(false);
        LSingleton<CFight>.Instance.ReqPause(true);
    }

    void OnUpdate(object ReceiveObj, object Arguments, object backArg)
    {
        try
        {
            
            // Skips the clock when the battle time is negative or unchanged since the last tick.
            if (LSingleton<MBattle>.Instance.BattleTime >= 0 && lastTime_ != LSingleton<MBattle>.Instance.BattleTime)
            {
                lastTime_ = LSingleton<MBattle>.Instance.BattleTime;

                if (time_ != null && time_.transform != null)
                {
                    // In Story scenes this returns from the whole handler, so that tick also skips
                    // the health bars and camera target.
                    if (LSingleton<MScene>.Instance.SceneType == ESceneType.Story)
                    {
                        return;
                    }
                    var time = lastTime_;

                    // For example, 125 seconds gives minute 2 and second 5, shown as "02: 05".
                    var minute = time / 60;
                    var second = time % 60;

                    time_.text = (minute > 9 ? minute.ToString() : "0" + minute) + ": " + (second > 9 ? second.ToString() : "0" + second);

                    // Below 20 seconds, every change of the clock swaps the font and replays the
                    // animation.
                    if (lastTime_ < 20)
                    {
                        time_.FontID = 12101315;
                        FUITool.UIAnimation(time_.transform, 40);
                    }
                }

            }


            var actors = LSingleton<MScene>.Instance.GetAll();

            if (actors == null)
                return;

            if (actorElements_ == null)
                return;
            foreach(EActor actor in actors.Values)
            {
                var eActor = actor;
                ActorElement element = null;
                // Actors without a card, such as the player role or actors that appeared after
                // creation, are skipped.
                if (!actorElements_.TryGetValue(eActor.id, out element))
                {

                    continue;
                }

                element.hp.FillAmount = (float)eActor.FinalAttr.hp / (float)eActor.FinalAttr.hpmax;

                // Nothing here turns the icon back on once hp reaches 0.
                if (eActor.FinalAttr.hp == 0)
                    element.icon.Enable = false;
            }


            actors = LSingleton<MScene>.Instance.GetAll();

            if (actors == null)
                return;

            EActor target = null;
            // In HeroSoulRaid the target is the first living camp 1 actor in dictionary
            // enumeration order; elsewhere it is the lowest id among them.
            if (LSingleton<MScene>.Instance.SceneType == ESceneType.HeroSoulRaid)
            {


                foreach (EActor actor in actors.Values)
                {
                    var eActor = actor;

                    if (LSingleton<MBattle>.Instance.IsRole(eActor.id))
                    {
                        continue;
                    }
                    else if (eActor.camp == 1 && eActor.FinalAttr.hp != 0)
                    {
                        target = eActor;
                        break;
                    }
                }
            }
            else
            {
                var enemies = new List<EActor>();
                foreach (EActor actor in actors.Values)
                {
                    var eActor = actor;

                    if (LSingleton<MBattle>.Instance.IsRole(eActor.id))
                    {
                        continue;
                    }
                    else if (eActor.camp == 1 && eActor.FinalAttr.hp != 0)
                        enemies.Add(eActor);
                }

                enemies.Sort((s1, s2) =>
                {
                    return s1.id.CompareTo(s2.id);
                });

                if (enemies.Count > 0)
                    target = enemies[0];
            }



            if (target != null)
            {
                // An uninitialised target is passed on as null; when no candidate exists at all,
                // SetSwitchTarget is not called.
                if (!target.isInit)
                    target = null;
                LSingleton<MRole>.Instance.camera.SetSwitchTarget(target);
            }

        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());

        }
    }

}
