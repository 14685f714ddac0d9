/*
 * Builds a paged screen that shows the top three roles of past periods, read from the shared
 * mBeforeTitles list on MWarFame. OnCreateUI lays out the fixed widgets once. It calls
 * WarFameBeforeReq when the list is missing or empty, or when mLastBeforeTime is zero, and then
 * calls RefreshData. RefreshData releases the previous page's actors and container, spawns up to
 * three avatars for the entry at mCurrentIndex, and tweens them into place. The page buttons move
 * mCurrentIndex within the list bounds and redraw, and the other buttons open other windows or a
 * role's details.
 */
using UnityEngine;
using SoulProtocol;
using CYDATO;

public class UIWarFameBefore : UISingleton<UIWarFameBefore>
{
        /// <summary>
        /// Zero-based index into mBeforeTitles of the period being shown; the page label displays
        /// it plus one.
        /// </summary>
        private int mCurrentIndex = 0;
        private FUILabel mTitle = null;
        /// <summary>
        /// Actors spawned for the current page, one per rank slot (role1, role2, role3 of the
        /// entry). They are non-null only while spawned, and DespawnRole hands them back to
        /// ActorManager.
        /// </summary>
        private EActor mRole1 = null;
        private EActor mRole2 = null;
        private EActor mRole3 = null;
        private FUILabel mName1 = null;
        private FUILabel mName2 = null;
        private FUILabel mName3 = null;
        private FUILabel mPageLabel = null;
        private FUIButton mLeftButton = null;
        private FUIButton mRightButton = null;
        private FUIButton mCourseButton = null;
        /// <summary>
        /// Container for the spawned actors and their rank badges, created fresh on each
        /// RefreshData so everything under it can be removed at once.
        /// </summary>
        private GameObject mRoleBase = null;

        /// <summary>
        /// Each actor is returned to ActorManager and its field is cleared, so a second call does
        /// not despawn the same actor again. Destroying mRoleBase also removes the badge sprites
        /// and labels that RefreshData put under its panel.
        /// </summary>
        private void DespawnRole()
        {
            if (mRole1 != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mRole1);
                mRole1 = null;
            }
            if (mRole2 != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mRole2);
                mRole2 = null;
            }
            if (mRole3 != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mRole3);
                mRole3 = null;
            }
            if (mRoleBase != null)
            {
                GameObject.DestroyImmediate(mRoleBase);
            }
        }

        /// <summary>
        /// Only drops references and resets the page to zero so the next OnCreateUI starts clean;
        /// the actors themselves are released earlier, in BeforeDestoryUI.
        /// </summary>
        protected override void OnDestoryUI()
        {
            mCurrentIndex = 0;
            mTitle = null;
            mRole1 = null;
            mRole2 = null;
            mRole3 = null;
            mName1 = null;
            mName2 = null;
            mName3 = null;
            mRoleBase = null;
            mPageLabel = null;
            mLeftButton = null;
            mRightButton = null;
            mCourseButton = null;
        }
        protected override void BeforeDestoryUI()
        {
            // Despawning runs before the base teardown, while the actors and mRoleBase still
            // exist.
            DespawnRole();
            base.BeforeDestoryUI();
        }
        protected override void OnCreateUI()
        {
            // Every time the window opens, it starts on the first period.
            mCurrentIndex = 0;
            // A request goes out when there is no cached list or the cached time is zero. The
            // cached time is passed as it stands, so it may be zero.
            if (LSingleton<MWarFame>.Instance.mBeforeTitles == null
                || LSingleton<MWarFame>.Instance.mBeforeTitles.Count == 0
                || LSingleton<MWarFame>.Instance.mLastBeforeTime == 0)
            {
                LSingleton<CWarFame>.Instance.WarFameBeforeReq(LSingleton<MWarFame>.Instance.mLastBeforeTime);
            }

            FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.TopLeft, new FVector4(1280, 720, 0, 0));
            FUIButton closeButton = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0, 0, 608, 318));
            // Enlarges the close button's hit area to 80 by 80. The handler plays the press
            // animation on press and closes on release.
            closeButton.BoxCollider.size = new Vector3(80, 80);
            closeButton.AddEvent(FEventType.OnPress, OnClose);

            mTitle = FUI.Label(Center, "", 13101415, UIWidget.Pivot.TopLeft, new FVector2(0, 323f));

            FUI.SpriteWithId(Center, 3235, UIWidget.Pivot.TopLeft, new FVector4(1233, 634, 0, -26));

            FUIButton returnButton = FUI.OneSpriteButtonWidthId(Center, 3059, new FVector4(220, 56, -490, -300));
            FUI.SpriteWithId(returnButton.GameObj, 7037, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -50, 0));
            FUI.AddLabelToButton(returnButton, LSingleton<MCsv>.Instance.Str("back"), 12102315, new FVector2(30, 0));
            returnButton.AddEvent(FEventType.OnClick, OnReturn);

            mCourseButton = FUI.OneSpriteButtonWidthId(Center, 3072, new FVector4(158, 68, 490, -300));
            FUI.AddLabelToButton(mCourseButton, LSingleton<MCsv>.Instance.Str("war_fame_19"), 11102315);
            mCourseButton.AddEvent(FEventType.OnPress, OnToCourse);
            // Starts disabled. RefreshData enables it once there is a period entry to show, which
            // is the entry OnToCourse reads.
            mCourseButton.Enable = false;

            FUIButton rewardButton = FUI.OneSpriteButtonWidthId(Center, 3072, new FVector4(158, 68, -500, 240));
            FUI.AddLabelToButton(rewardButton, LSingleton<MCsv>.Instance.Str("war_fame_36"), 11102315);
            rewardButton.AddEvent(FEventType.OnPress, OnToReward);

            GameObject topPanel = FUITool.GetAPanel(Center, "top panel").gameObject;
            topPanel.transform.localPosition = new Vector3(0, 0, -300);

            FUI.SpriteWithId(topPanel, 10082, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, 240));
            // Each role button passes its slot number (1, 2 or 3) as the event argument, and
            // OnClickRole uses it to pick role1, role2 or role3.
            FUIButton role1Button = FUI.OneSpriteButtonWidthId(topPanel, 3229, new FVector4(0, 0, 0, -250));
            role1Button.AddEvent(FEventType.OnClick, OnClickRole, 1);
            // Starts with a placeholder string; RefreshData writes the nickname here or restores
            // this same placeholder when the slot is empty.
            mName1 = FUI.Label(topPanel, LSingleton<MCsv>.Instance.Str("war_fame_39"), 10101815, UIWidget.Pivot.Center, new FVector2(-40, -248));

            FUIButton role2Button = FUI.OneSpriteButtonWidthId(topPanel, 3229, new FVector4(0, 0, 210, -126));
            role2Button.AddEvent(FEventType.OnClick, OnClickRole, 2);
            mName2 = FUI.Label(topPanel, LSingleton<MCsv>.Instance.Str("war_fame_40"), 10101815, UIWidget.Pivot.Center, new FVector2(170, -125));

            FUIButton role3Button = FUI.OneSpriteButtonWidthId(topPanel, 3229, new FVector4(0, 0, -190, -130));
            role3Button.AddEvent(FEventType.OnClick, OnClickRole, 3);
            mName3 = FUI.Label(topPanel, LSingleton<MCsv>.Instance.Str("war_fame_41"), 10101815, UIWidget.Pivot.Center, new FVector2(-230, -130));

            // Reads "0/0" until SetPageButtonEnable finds a non-empty list.
            mPageLabel = FUI.Label(Center, "0/0", 11102315, UIWidget.Pivot.TopLeft, new FVector2(0, -320));
            mLeftButton = FUI.OneSpriteButtonWidthId(Center, 3062, new FVector4(0, 0, -100, -320));
            mLeftButton.BoxCollider.size = new Vector3(60, 80);
            mLeftButton.AddEvent(FEventType.OnPress, OnLeftPage);
            mRightButton = FUI.OneSpriteButtonWidthId(Center, 3063, new FVector4(0, 0, 100, -320));
            mRightButton.BoxCollider.size = new Vector3(60, 80);
            mRightButton.AddEvent(FEventType.OnPress, OnRightPage);
            // Sets the page controls before the first draw; RefreshData calls it again each time.
            SetPageButtonEnable();
            RefreshData();
        }

        /// <summary>
        /// Always despawns first, so repeated calls never stack actors. If WindowParent is null or
        /// mCurrentIndex is past the list end, nothing new is drawn, and the title and name labels
        /// keep their previous text.
        /// </summary>
        public void RefreshData()
        {
            DespawnRole();
            if (WindowParent != null)
            {
                SetPageButtonEnable();
                if (LSingleton<MWarFame>.Instance.mBeforeTitles != null
                    && LSingleton<MWarFame>.Instance.mBeforeTitles.Count > mCurrentIndex)
                {
                    // Starts 1000 units up; the tween below moves it from (0,1000,0) to zero with
                    // BounceIn over 0.5 seconds, so the actors drop into place.
                    mRoleBase = FUITool.AddEmptyObject(WindowParent, "role base");
                    mRoleBase.transform.localPosition = new Vector3(
                        0, 1000, 0);

                    // Badges go on a panel inside mRoleBase rather than the window's own top
                    // panel, so DespawnRole's destroy removes them with the actors.
                    GameObject topPanel = FUITool.GetAPanel(mRoleBase, "top panel").gameObject;
                    topPanel.transform.localPosition = new Vector3(0, 0, -300);

                    var data = LSingleton<MWarFame>.Instance.mBeforeTitles[mCurrentIndex];
                    mTitle.text = LSingleton<MCsv>.Instance.Str("di") + " " + data.period + " " + LSingleton<MCsv>.Instance.Str("period");

                    if (data.role1 != null)
                    {
                        mRole1 = new EActor(data.role1.tid, false);
                        // Only the first-rank actor is enlarged, by 1.3 times its current avatar
                        // scale.
                        mRole1.avatar.scale *= 1.3f;
                        LSingleton<CActor>.Instance.UpdateAvatar(mRole1, data.role1.avatar);
                        // Each actor sits 10 units above its click button: this one at (0,-240)
                        // over the button at (0,-250), role2 at (210,-116) over (210,-126), and
                        // role3 at (-190,-120) over (-190,-130).
                        AssetManager<ActorManager>.Instance.UISpawn(mRole1, mRoleBase.transform,
                            new Vector2(0, -240));

                        FUI.SpriteWithId(topPanel, 2091, UIWidget.Pivot.TopLeft, new FVector4(0, 0,
                            -60, 120));
                        FUI.Label(topPanel, LSingleton<MCsv>.Instance.Str("war_fame_20"), 10111415, UIWidget.Pivot.TopRight, new FVector2(-60, 134));
                        mName1.text = data.role1.nick;
                    }
                    else
                    {
                        // Restoring the placeholder keeps a previous period's nickname from
                        // lingering on an empty slot.
                        mName1.text = LSingleton<MCsv>.Instance.Str("war_fame_39");
                    }

                    if (data.role2 != null)
                    {
                        mRole2 = new EActor(data.role2.tid, false);
                        LSingleton<CActor>.Instance.UpdateAvatar(mRole2, data.role2.avatar);
                        AssetManager<ActorManager>.Instance.UISpawn(mRole2, mRoleBase.transform,
                            new Vector2(210, -116));

                        FUI.SpriteWithId(topPanel, 2091, UIWidget.Pivot.TopLeft, new FVector4(0, 0,
                            140, 150));
                        FUI.Label(topPanel, LSingleton<MCsv>.Instance.Str("war_fame_21"), 10111815, UIWidget.Pivot.TopRight, new FVector2(140, 164));
                        mName2.text = data.role2.nick;
                    }
                    else
                    {
                        mName2.text = LSingleton<MCsv>.Instance.Str("war_fame_40");
                    }

                    if (data.role3 != null)
                    {
                        mRole3 = new EActor(data.role3.tid, false);
                        LSingleton<CActor>.Instance.UpdateAvatar(mRole3, data.role3.avatar);
                        AssetManager<ActorManager>.Instance.UISpawn(mRole3, mRoleBase.transform,
                            new Vector2(-190, -120));

                        FUI.SpriteWithId(topPanel, 2091, UIWidget.Pivot.TopLeft, new FVector4(0, 0,
                            -260, 150));
                        FUI.Label(topPanel, LSingleton<MCsv>.Instance.Str("war_fame_22"), 10112315, UIWidget.Pivot.TopRight, new FVector2(-260, 164));
                        mName3.text = data.role3.nick;
                    }
                    else
                    {
                        mName3.text = LSingleton<MCsv>.Instance.Str("war_fame_41");
                    }

                    // Enabled here because the course button needs a valid entry at mCurrentIndex,
                    // and this branch has just confirmed one.
                    if (mCourseButton.Enable == false)
                    {
                        mCourseButton.Enable = true;
                    }

                    UITweener.BeginTweenPosition(
                        mRoleBase,
                        new Vector3(0, 1000, 0), Vector3.zero,
                        true, null, null, 0.5f,
                        UITweener.Method.BounceIn, UITweener.Style.Once, 0);
                }
            }
        }

        /// <summary>
        /// Syncs the page label and arrow buttons with mCurrentIndex. Example: total 5 at index 4
        /// shows "5/5" with left enabled and right disabled. An empty list leaves the label
        /// unchanged and disables both, since 0 &lt; -1 is false. A null list also disables both.
        /// </summary>
        void SetPageButtonEnable()
        {
            if (WindowParent != null)
            {
                if (LSingleton<MWarFame>.Instance.mBeforeTitles != null)
                {
                    int total = LSingleton<MWarFame>.Instance.mBeforeTitles.Count;

                    if (total > 0)
                    {
                        mPageLabel.text = (mCurrentIndex + 1) + "/" + total;
                    }

                    if (mCurrentIndex == 0)
                    {
                        mLeftButton.Enable = false;
                    }
                    else
                    {
                        mLeftButton.Enable = true;
                    }

                    if (mCurrentIndex < (total - 1))
                    {
                        mRightButton.Enable = true;
                    }
                    else
                    {
                        mRightButton.Enable = false;
                    }
                }
                else
                {
                    mLeftButton.Enable = false;
                    mRightButton.Enable = false;
                }
            }
        }

        void OnLeftPage(object obj, object arg, object isPress)
        {
            // isPress is true on press-down, which only plays the button animation; the page
            // change happens on release.
            if (!(bool)isPress)
            {
                if (WindowParent != null)
                {
                    if (LSingleton<MWarFame>.Instance.mBeforeTitles != null)
                    {
                        // The lower bound is checked again here rather than relying on the
                        // button's enabled state.
                        if (mCurrentIndex > 0)
                        {
                            mCurrentIndex--;
                            RefreshData();
                        }
                    }
                }

            }
            else
            {
                FUITool.UIAnimation(((FUIButton)obj).transform);
            }
        }
        void OnRightPage(object obj, object arg, object isPress)
        {
            if (!(bool)isPress)
            {
                if (WindowParent != null)
                {
                    if (LSingleton<MWarFame>.Instance.mBeforeTitles != null)
                    {
                        // Moves forward only while a next entry exists, for example up to index 4
                        // when the list has 5 entries.
                        if (mCurrentIndex < (LSingleton<MWarFame>.Instance.mBeforeTitles.Count - 1))
                        {
                            mCurrentIndex++;
                            RefreshData();
                        }
                    }
                }

            }
            else
            {
                FUITool.UIAnimation(((FUIButton)obj).transform);
            }
        }

        void OnClose(object obj, object arg, object isPress)
        {
            if (!(bool)isPress)
            {
                // Marks the close as player-initiated before destroying the window.
                mIsPlayerClose = true;
                DestoryUI();
            }
            else
            {
                FUITool.UIAnimation(((FUIButton)obj).transform);
            }
        }

        /// <summary>
        /// Bound to OnClick and ignores its arguments; it opens the UIWarFame window and does
        /// nothing to this one.
        /// </summary>
        void OnReturn(object obj, object arg, object n)
        {
            UISingleton<UIWarFame>.Instance.CreateUI();
        }

        void OnToReward(object obj, object arg, object isPress)
        {
            if (!(bool)isPress)
            {
                // The reward tip's cache is cleared before it is created.
                TipsSingleton<UIWarFameCsvReward>.Instance.CleanCache();
                TipsSingleton<UIWarFameCsvReward>.Instance.CreateUI();
            }
            else
            {
                FUITool.UIAnimation(((FUIButton)obj).transform);
            }
        }

        void OnToCourse(object obj, object arg, object isPress)
        {
            if (!(bool)isPress)
            {
                if (LSingleton<MWarFame>.Instance.mBeforeTitles != null
                    && LSingleton<MWarFame>.Instance.mBeforeTitles.Count > mCurrentIndex)
                {
                    var data = LSingleton<MWarFame>.Instance.mBeforeTitles[mCurrentIndex];
                    // Opens the course view for the period of the entry currently shown.
                    TipsSingleton<UIWarFameCourse>.Instance.Show(data.period);
                }
            }
            else
            {
                FUITool.UIAnimation(((FUIButton)obj).transform);
            }
        }

        /// <summary>
        /// The slot number comes from arg, set when the role buttons were registered, and n is
        /// unused. An empty slot or a value outside 1 to 3 leaves rid at 0, so no detail request is
        /// sent. For example, clicking slot 2 when data.role2 is null does nothing.
        /// </summary>
        void OnClickRole(object obj, object arg, object n)
        {
            if (LSingleton<MWarFame>.Instance.mBeforeTitles != null
                && LSingleton<MWarFame>.Instance.mBeforeTitles.Count > mCurrentIndex)
            {
                var data = LSingleton<MWarFame>.Instance.mBeforeTitles[mCurrentIndex];
                int n1 = (int)arg;
                uint rid = 0;

                switch(n1)
                {
                    case 1:
                        rid = data.role1 != null ? data.role1.id : 0;
                        break;
                    case 2:
                        rid = data.role2 != null ? data.role2.id : 0;
                        break;
                    case 3:
                        rid = data.role3 != null ? data.role3.id : 0;
                        break;
                }

                if (rid != 0)
                {
                    LSingleton<CFriend>.Instance.RoleDetail(rid);
                }
            }
        }

}
