/*
 * A collapsible group: a title button above a "members" container whose children are stacked
 * downward with a fixed gap. Clicking the title toggles the members container and reports the new
 * state through onTitleCallBack. In HIDE_TITLE mode, opening hides the title and raises the
 * members container by the title's height. Each new member is placed from the last entry in
 * mMembers or, for the first, from the title's position and height. GetNextPos tells the caller
 * where a following group should start, which FUIGroups uses for stacking.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDATO
{
    public class FUIGroup : FUIBase
    {
        /// <summary>
        /// Kept in insertion order; the last entry is the reference point for placing the next
        /// member.
        /// </summary>
        private List<GameObject> mMembers = new List<GameObject>();
        private FUIButton mBtnTitle = null;
        private float mGap;
        public GameObject goMembers;

        public enum EN_GROUP_TYPE
        { 
            DEFAULT,
            HIDE_TITLE,
        }
        private EN_GROUP_TYPE mType = EN_GROUP_TYPE.DEFAULT;

        /// <summary>
        /// Places the group at pos and sizes a newly created title button to size.
        /// </summary>
        public FUIGroup(GameObject parent, int buttonSprID,Vector2 pos,Vector2 size,
            EN_GROUP_TYPE groupType = EN_GROUP_TYPE.DEFAULT, string name = "new group", float gap = 10)
        {
            mType = groupType;
            gameObj = FUITool.AddEmptyObject(parent, name);
            gameObj.transform.localPosition = pos;
            goMembers = FUITool.AddEmptyObject(gameObj, "members");

            mBtnTitle = new FUIButton(gameObj, buttonSprID);
            mBtnTitle.LocalScal = size;
            mBtnTitle.AddEvent(FEventType.OnClick, OnTitle);

            mGap = gap;
        }

        /// <summary>
        /// Reparents an existing button as the title; unlike the other constructor, it does not set
        /// the group's position.
        /// </summary>
        public FUIGroup(GameObject parent,FUIButton btnTitle, 
            EN_GROUP_TYPE groupType = EN_GROUP_TYPE.DEFAULT, string name = "new group", float gap = 10)
        {
            mType = groupType;
            gameObj = FUITool.AddEmptyObject(parent, name);
            goMembers = FUITool.AddEmptyObject(gameObj, "members");

            mBtnTitle = btnTitle;
            mBtnTitle.Parent = this.gameObj;
            mBtnTitle.AddEvent(FEventType.OnClick, OnTitle);

            mGap = gap;
        }

        public bool MemberEnable
        {
            get { return goMembers.activeSelf; }
            set {
                if (mType == EN_GROUP_TYPE.HIDE_TITLE)
                {
                    // Opening raises the container by the title's height before hiding the title;
                    // closing shows the title again but leaves the container where it is.
                    if (value) goMembers.transform.localPosition = mBtnTitle.LocalPosition + new Vector3(0, mBtnTitle.LocalScal.y, 0);
                    mBtnTitle.Active = !value;
                }
                goMembers.SetActive(value); 
            }
        }

        public delegate void OnTitleCallBack(FUIGroup g, bool isEnable);
        public OnTitleCallBack onTitleCallBack = null;

        /// <summary>
        /// Set by FUIGroups.AddGroup to the group's position in its list and used there to tell
        /// groups apart.
        /// </summary>
        public int index = 0;
        /// <summary>
        /// The member objects are destroyed and the list is emptied, so new entries start again
        /// below the title.
        /// </summary>
        public void Clear()
        {
            foreach (GameObject m in mMembers)
            {
                UnityEngine.GameObject.DestroyImmediate(m);
            }
            mMembers.Clear();
        }

        /// <summary>
        /// The first member is centred below the title: title at y = 0, height 40, member height 20
        /// and gap 10 give y = -(20 + 10 + 10) = -40. Each later member goes the previous member's
        /// height plus the gap below it, so the next one sits at -70.
        /// </summary>
        public void AddMember(GameObject obj, float xOffset = 0)
        {
            obj.transform.parent = goMembers.transform;
            float y = GetNewY(FUITool.GetObjScal(obj).y);
            obj.transform.localPosition = new Vector3(xOffset, y, obj.transform.localPosition.z);
            mMembers.Add(obj);
        }

        /// <summary>
        /// Positioned by GetNewPos, which keeps the title's x; with the title at (0, 0), height 40
        /// and gap 10, the first label goes to (0, -50).
        /// </summary>
        public void AddLabel(string text, int fontId)
        {
            FUIButton fl = new FUIButton(goMembers, text, fontId);
            fl.transform.localPosition = GetNewPos(fl.GameObj);
            mMembers.Add(fl.GameObj);
        }

        /// <summary>
        /// 当前所有成员和标题的尺寸
        /// </summary>
        public Vector3 GetScaleOfAllMembers()
        {
            // The bounds cover the title and the members, and the result is also stored in
            // localScal.
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(gameObj.transform);
            Vector3 localScale = gameObj.transform.localScale;
            b.min = Vector3.Scale(b.min, localScale);
            b.max = Vector3.Scale(b.max, localScale);
            localScal = new Vector3(b.max.x - b.min.x, b.max.y - b.min.y, 1);
            return localScal;
        }

        /// <summary>
        /// 标题尺寸
        /// </summary>
        public Vector3 GetScaleOfTitle()
        {
            return mBtnTitle.LocalScal;
        }

        /// <summary>
        /// Starts at the group's own position and goes down by its full height when open, or by the
        /// title height when closed; a closed group at y = -100 with a 40-high title gives y =
        /// -140.
        /// </summary>
        public Vector3 GetNextPos()
        {
            Vector3 p = Vector3.zero;
            p = gameObj.transform.localPosition;
            if (goMembers.activeSelf)
                p.y -= GetScaleOfAllMembers().y;
            else
                p.y -= GetScaleOfTitle().y;
            

            return p;
        }

        /// <summary>
        /// 从上一个成员中得到下一个坐标
        /// </summary>
        private Vector2 GetNewPos(GameObject Obj)
        {
            Vector2 p = mBtnTitle.LocalPosition;
            if (mMembers.Count != 0)
            {
                GameObject go = mMembers[mMembers.Count - 1];
                p = go.transform.localPosition;
                Vector3 objScal = FUITool.GetObjScal(go);
                p.y -= (objScal.y + mGap);
            }
            else
            {
                p.y = p.y - (mBtnTitle.LocalScal.y + mGap);
            }

            return p;
        }

        private float GetNewY(float scaleY = 0)
        {
            float y = mBtnTitle.LocalPosition.y;
            if (mMembers.Count != 0)
            {
                GameObject go = mMembers[mMembers.Count - 1];
                y = go.transform.localPosition.y;
                Vector3 objScal = FUITool.GetObjScal(go);
                y -= (objScal.y + mGap);
            }
            else
            {
                y -= mBtnTitle.LocalScal.y / 2 + scaleY / 2 + mGap;
            }

            return y;
        }

        /// <summary>
        /// The event arguments are ignored; the click only flips MemberEnable and then reports the
        /// resulting active state.
        /// </summary>
        private void OnTitle(object obj, object arg, object isPress)
        {
            MemberEnable = !MemberEnable;
            if (onTitleCallBack != null) onTitleCallBack(this, goMembers.activeSelf);
        }




    }
}
