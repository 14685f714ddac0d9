/*
 * Shows a number as a row of clipped digit columns that can roll into place. Each SetText call
 * destroys the old columns and builds one column per character, each holding the labels 0 to 9
 * stacked upward. A digit is shown by shifting its column down by that many digit heights. Without
 * rolling, the columns jump straight to their digits. With rolling, RunAnimation loops every
 * column, the OnUpdate event turns each loop into a single pass that stops at the digit, and
 * AnimationOver fades in the final color, rolling the last column one extra time first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDATO
{
    //滚动数字标签
    public class FUIScrollLabel : FUIBase
    {
        UIPanel mPanel = null;
        List<FUIPanel> mLabelPanelList = new List<FUIPanel>();
        string mText = "0";
        /// <summary>
        /// Two font ids indexed by Dir: up uses the first and down the second. Dir affects only
        /// which font the digit labels use, not the direction of motion.
        /// </summary>
        int[] mFonts = new int[2];
        float mPadding = 0f;
        float mFontWidth = 0f;
        float mFontHeigh = 0f;
        Dir mDir = Dir.up;
        Color mFinialColor = default(Color);
        /// <summary>
        /// Maps each column's position tween to that column's index in mLabelPanelList. OnUpdate
        /// and AnimationOver index it with the tween they receive.
        /// </summary>
        Dictionary<object, int> mTweenMap = new Dictionary<object, int>();
        /// <summary>
        /// Lets the last column roll once more before its color fade. It is set again on every
        /// rebuild and cleared after the extra roll.
        /// </summary>
        bool mRunAgain = true;

        public enum Dir
        {
            up = 0,
            down = 1,
        }

        public FUIScrollLabel(GameObject parent, float padding, Vector4 clipRange, int upfont, int downfont, Color finialCorlor)
        {
            gameObj = FUITool.AddEmptyObject(parent, "scrolllabel");

            mPanel = gameObj.AddComponent<UIPanel>();
            mPanel.clipRange = clipRange;
            mPanel.clipping = UIDrawCall.Clipping.SoftClip;
            mPanel.clipSoftness = new Vector2(1f, 1f);

            // The update handler starts disabled. RunAnimation enables it, and OnUpdate disables
            // it again on its first call, so it acts once per roll.
            IFOnUpdate onUpdate = (IFOnUpdate)FUITool.AddEvent(mPanel.gameObject, FEventType.OnUpdate, OnUpdate, null, null);
            onUpdate.enabled = false;
            onUpdate.Times = 1.5f;

            mFonts[0] = upfont;
            mFonts[1] = downfont;
            mFinialColor = finialCorlor;
            mPadding = padding;

            //测量单个数字的尺寸
            FUILabel sizeLabel = new FUILabel(gameObj, "1", 11111010, (FVector2)null, UIWidget.Pivot.Center);
            // Width and height of one digit, measured from a throwaway label in a fixed font that
            // is then destroyed. The height is the step used to shift columns between digits.
            mFontWidth = sizeLabel.LocalScal.x;
            mFontHeigh = sizeLabel.LocalScal.y;
            UnityEngine.Object.DestroyImmediate(sizeLabel.transform.gameObject);
        }

        void Repostion(string text, bool roll, Dir dir)
        {
            mDir = dir;
            mText = text;

            // Old columns are destroyed immediately, so they are gone before the new ones are
            // added under the same panel.
            foreach (FUIPanel panel in mLabelPanelList)
            {
                if (panel.GameObj != null)
                    UnityEngine.Object.DestroyImmediate(panel.GameObj);
            }

            mLabelPanelList.Clear();

            mRunAgain = true;

            float offsetX = 0f;
            for (int i = 0; i < mText.Length; ++i)
            {
                FUIPanel panel = new FUIPanel(mPanel.gameObject, "labellist" + i.ToString(), new Vector3(0f, 0f));

                // Column x starts one digit width to the right of the clip's left edge and moves
                // right by mPadding per character. For example, clip x 0, clip width 200, digit
                // width 20 and padding 25 put three columns at -80, -55 and -30.
                float posX = mPanel.clipRange.x - mPanel.clipRange.z / 2f + mFontWidth + offsetX;
                float posY = 0f;

                offsetX += mPadding;

                //0到9的数字列
                float labelY = 0f;
                for (int num = 0; num < 10; ++num)
                {
                    FUILabel label = new FUILabel(panel.GameObj, num.ToString(), mFonts[(int)mDir], new FVector2(0f, labelY), UIWidget.Pivot.Center);
                    // Rows go upward, so digit n sits n row heights above the column's base.
                    labelY += label.LocalScal.y;
                }

                Vector3 scal = FUITool.GetObjScal(panel.GameObj);
                // Centres the column vertically on the clip using its measured height.
                posY = mPanel.clipRange.y - scal.y / 2f;

                panel.LocalPosition = new Vector3(posX, posY);

                if (!roll)
                {
                    // Subtracting 48, the code of '0', gives the digit value, so '7' moves the
                    // column down 7 digit heights and row 7 sits at the panel's origin. This y
                    // replaces posY on the transform. The text should hold only digits, because
                    // other characters give offsets outside the ten rows.
                    int charCode = Convert.ToInt32(mText[i]);
                    panel.transform.localPosition = new Vector3(panel.LocalPosition.x, -(charCode - 48) * mFontHeigh);

                    UITweener.BeginTweenColor(panel.GameObj, default(Color), mFinialColor, true, null, null, 0f, UITweener.Method.EaseInOut, UITweener.Style.Once, 0f);
                }

                mLabelPanelList.Add(panel);
            }

            if (roll)
            {
                mTweenMap.Clear();

                RunAnimation();
            }
            else
                mPanel.gameObject.GetComponent<IFOnUpdate>().enabled = false;
        }

        void RunAnimation()
        {
            // Nine digit heights is the offset that brings row 9 to the origin, so a loop from
            // -topY to 0 passes every digit.
            float topY = 9f * mFontHeigh;
            float delay = 0f;

            mPanel.gameObject.GetComponent<IFOnUpdate>().enabled = true;

            for (int i = 0; i < mLabelPanelList.Count; ++i)
            {
                TweenPosition tween = UITweener.BeginTweenPosition(mLabelPanelList[i].GameObj,
                    new Vector3(mLabelPanelList[i].LocalPosition.x, -topY),
                    new Vector3(mLabelPanelList[i].LocalPosition.x, 0f),
                    false, null, null, 1f, UITweener.Method.EaseOut, UITweener.Style.Loop, delay);

                mTweenMap[tween] = i;

                // Each column starts 0.1 later than the one to its left, so four digits start at
                // 0, 0.1, 0.2 and 0.3.
                delay += 0.1f;
            }
        }

        void OnUpdate(object obj, object args, object backargs)
        {
            mPanel.gameObject.GetComponent<IFOnUpdate>().enabled = false;

            // Collects the running loops under the given object. Each one must be a key of
            // mTweenMap, because the dictionary lookup below throws otherwise.
            UITweener[] tweens = ((GameObject)obj).GetComponentsInChildren<UITweener>();

            float topY = 9f * mFontHeigh;

            foreach (UITweener tween in tweens)
            {
                tween.enabled = false;

                int index = mTweenMap[tween];
                int charCode = Convert.ToInt32(mText[index]);

                // Replaces the loop with one pass from the top row down to the column's digit, and
                // calls AnimationOver when that pass ends.
                UITweener.BeginTweenPosition(mLabelPanelList[index].GameObj,
                    new Vector3(mLabelPanelList[index].LocalPosition.x, -topY),
                    new Vector3(mLabelPanelList[index].LocalPosition.x, -(charCode - 48) * mFontHeigh),
                    false, AnimationOver, null, 1f, UITweener.Method.EaseOut, UITweener.Style.Once, 0f);
            }
        }

        void AnimationOver(UITweener tween, object arg)
        {
            // Relies on the finishing tween being a key of mTweenMap to find its column.
            int index = mTweenMap[tween];

            // Only the rightmost column gets the extra roll; every other column fades straight to
            // the final color.
            if (index == mText.Length - 1)
            {
                //最后一位再滚动一次
                if (mRunAgain)
                {
                    float topY = 9f * mFontHeigh;
                    int charCode = Convert.ToInt32(mText[index]);

                    UITweener.BeginTweenPosition(mLabelPanelList[index].GameObj,
                        new Vector3(mLabelPanelList[index].LocalPosition.x, -topY),
                        new Vector3(mLabelPanelList[index].LocalPosition.x, -(charCode - 48) * mFontHeigh),
                        false, AnimationOver, null, 1f, UITweener.Method.EaseOut, UITweener.Style.Once, 0f);

                    mRunAgain = false;
                }
                else
                    UITweener.BeginTweenColor(mLabelPanelList[index].GameObj, default(Color), mFinialColor, true, null, null, 0f, UITweener.Method.EaseInOut, UITweener.Style.Once, 0f);
            }
            else
                UITweener.BeginTweenColor(mLabelPanelList[index].GameObj, default(Color), mFinialColor, true, null, null, 0f, UITweener.Method.EaseInOut, UITweener.Style.Once, 0f);
        }

        /// <summary>
        /// Public entry point. By default it rolls and uses the up font.
        /// </summary>
        public void SetText(string text, bool roll = true, Dir dir = Dir.up)
        {
            Repostion(text, roll, dir);
        }
    }
}
