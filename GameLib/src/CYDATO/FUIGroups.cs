/*
 * Stacks FUIGroup objects vertically with a gap and restacks them when a title is clicked. In
 * MULTI mode groups open independently, and only the groups below the clicked one move. In SINGLE
 * mode, opening a group closes the one opened before, and every group after the first is
 * restacked. AddGroup hooks each group's title callback and sets its index, so only groups added
 * through it take part.
 */
using UnityEngine;
using System.Collections.Generic;


namespace CYDATO
{
    public class FUIGroups : FUIBase
    {
        public enum EN_GROUP_SHOW_TYPE
        { 
            MULTI,
            SINGLE,
        }

        /// <summary>
        /// List order is stacking order, and each group's index equals its position here.
        /// </summary>
        private List<FUIGroup> mGroup = new List<FUIGroup>();
        private EN_GROUP_SHOW_TYPE mType = EN_GROUP_SHOW_TYPE.MULTI;
        private float mOffset = 10;

        /// <summary>
        /// In SINGLE mode, the group last clicked, or the first group added while open.
        /// </summary>
        private FUIGroup mLastActiveGroup = null;

        public FUIGroups(GameObject parent, EN_GROUP_SHOW_TYPE type = EN_GROUP_SHOW_TYPE.MULTI, string name = "new groups", float offset = 10)
        {
            mType = type;
            mOffset = offset;
            gameObj = FUITool.AddEmptyObject(parent, name);
        }

        public void AddGroup(FUIGroup group)
        {
            // In SINGLE mode, a group added open while another one is already tracked is closed at
            // once.
            if (mType == EN_GROUP_SHOW_TYPE.SINGLE)
            {
                if (mLastActiveGroup == null)
                {
                    if (group.MemberEnable)
                        mLastActiveGroup = group;
                }
                else
                {
                    if (group.MemberEnable)
                        group.MemberEnable = false;
                }
            }

            group.onTitleCallBack = OnGroupTitle;
            group.index = mGroup.Count;
            // The first group keeps its position; each later one is placed mOffset below the
            // previous group's GetNextPos, e.g. a closed group at y = 0 with a 40-high title puts
            // the next at y = -50.
            if (mGroup.Count > 0)
            {
                FUIGroup g = mGroup[mGroup.Count - 1];
                group.transform.localPosition = g.GetNextPos() - new Vector3(0, mOffset, 0);
            }
            mGroup.Add(group);
        }


        /// <summary>
        /// The groups are destroyed and removed from the list, so later AddGroup calls start a new
        /// stack.
        /// </summary>
        public void Clear()
        {
            foreach (FUIGroup g in mGroup)
            {
                UnityEngine.GameObject.DestroyImmediate(g.GameObj);
            }
            mGroup.Clear();
            mLastActiveGroup = null;
        }

        private void OnGroupTitle(FUIGroup g, bool isEnable)
        { 
            FUIGroup lastGroup = g;
            switch (mType)
            {
                case EN_GROUP_SHOW_TYPE.SINGLE:
                    // The comparison uses index, so clicking the tracked group again does not
                    // close it a second time.
                    if (mLastActiveGroup != null && mLastActiveGroup.index != g.index)
                        mLastActiveGroup.MemberEnable = false;
                    
                    // Restacks from the first group, because the closed group may sit above or
                    // below the clicked one.
                    lastGroup = mGroup[0];
                    for (int i = 1; i < mGroup.Count; i++)
                    {
                        FUIGroup group = mGroup[i];
                        group.transform.localPosition = lastGroup.GetNextPos() - new Vector3(0, mOffset, 0);
                        lastGroup = group;
                    }
                    mLastActiveGroup = g;
                    break;
                case EN_GROUP_SHOW_TYPE.MULTI:
                    // Groups above the clicked one keep their places, so only the ones after it
                    // move.
                    for (int i = g.index + 1; i < mGroup.Count; i++)
                    {
                        FUIGroup group = mGroup[i];
                        group.transform.localPosition = lastGroup.GetNextPos() - new Vector3(0, mOffset, 0);
                        lastGroup = group;
                    }
                    break;
            }
        }

    }
}
