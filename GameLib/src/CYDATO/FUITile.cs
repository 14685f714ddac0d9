/*
 * Static helpers place a run of sprites or buttons under one parent. They start at local (0, 0)
 * and step each next item along a direction chosen from the pivot. getAddOffset turns the pivot
 * into a unit step. getNextPos advances the position by the size of the item just placed plus a
 * fixed gap along that step. Each returned array holds the items in placement order.
 */
using UnityEngine;

namespace CYDATO
{
    public class FUITile
    {
        public FUITile(){}

#region Function
        /// <summary>
        /// 某个容器内平铺一种精灵
        /// </summary>
        /// <param name="parent">父容器</param>
        public static FUISprite[] OneSprite(GameObject parent, UIWidget.Pivot pivot, int spriteID,int number, float offset)
        {   
            //建立精灵
            FUISprite[] sprites = new FUISprite[number];
            // Each step is as long as the item just placed plus offset. A number of 0 returns an
            // empty array, and a negative one makes the array allocation throw.
            FVector2 nextPos = new FVector2(0, 0);
            Vector2 addOff = getAddOffset(pivot);
            for (int i = 0; i < number; i++)
            {
                sprites[i] = FUISprite.Create(parent, spriteID, nextPos, pivot);
                nextPos = getNextPos(nextPos, sprites[i].LocalScal, offset, addOff);
            }
            return sprites;
        }

        public static FUISprite[] OneSprite(GameObject parent, UIWidget.Pivot pivot, int[] spriteIDs, float offset)
        {
            // A null array fails here. Otherwise one sprite is placed per ID, in array order.
            int num = spriteIDs.Length;
            //建立精灵
            FUISprite[] sprites = new FUISprite[num];
            FVector2 nextPos = new FVector2(0, 0);
            Vector2 addOff = getAddOffset(pivot);
            for (int i = 0; i < num; i++)
            {
                sprites[i] = FUISprite.Create(parent, spriteIDs[i], nextPos, pivot);
                nextPos = getNextPos(nextPos, sprites[i].LocalScal, offset, addOff);
            }
            return sprites;
        }

        public static FUIButton[] OneSpriteButton(GameObject parent, UIWidget.Pivot pivot, int[] spriteIDs,float offset)
        {
            int num = spriteIDs.Length;
            FUIButton[] buttons = new FUIButton[num];  
            FVector2 nextPos = new FVector2(0, 0);
            Vector2 addOff = getAddOffset(pivot);

            for (int i = 0; i < num; i++)
            {
                // The constructor gets no position, so pivot and position are set right after. The
                // step then reads the button's LocalScal.
                buttons[i] = new FUIButton(parent, spriteIDs[i], "");
                buttons[i].Pivot = pivot;
                buttons[i].LocalPosition = new Vector3(nextPos.X, nextPos.Y, 0);
                nextPos = getNextPos(nextPos, buttons[i].LocalScal, offset, addOff);
            }
            return buttons;
        }

        public static FUIButton[] TwoSpriteButton(GameObject parent, UIWidget.Pivot pivot, int backSpriteID, int[] frontSpriteIDs, float offset)
        {
            int num = frontSpriteIDs.Length;
            FUIButton[] buttons = new FUIButton[num];
            FVector2 nextPos = new FVector2(0, 0);
            Vector2 addOff = getAddOffset(pivot);

            for (int i = 0; i < num; i++)
            {
                // Every button gets backSpriteID, and the second ID comes from the array entry.
                buttons[i] = new FUIButton(parent, backSpriteID,frontSpriteIDs[i], "");
                buttons[i].Pivot = pivot;
                buttons[i].LocalPosition = new Vector3(nextPos.X, nextPos.Y, 0);
                nextPos = getNextPos(nextPos, buttons[i].LocalScal, offset, addOff);
            }
            return buttons;
        }
        public static FUIButton[] ThreeSpriteButton(GameObject parent, UIWidget.Pivot pivot, int backSpriteID, int[] MiddleSpriteIDs, int frontSpriteID, float offset)
        {
            int num = MiddleSpriteIDs.Length;
            FUIButton[] buttons = new FUIButton[num];
            FVector2 nextPos = new FVector2(0, 0);
            Vector2 addOff = getAddOffset(pivot);
            for (int i = 0; i < num; i++)
            {
                buttons[i] = new FUIButton(parent, backSpriteID, MiddleSpriteIDs[i],frontSpriteID, "");
                buttons[i].Pivot = pivot;
                buttons[i].LocalPosition = new Vector3(nextPos.X, nextPos.Y, 0);
                // Each button's front sprite starts hidden. Back and front IDs are the same for
                // every button, and only the middle ID varies.
                buttons[i].FrontSprite.Active = false;
                nextPos = getNextPos(nextPos, buttons[i].LocalScal, offset, addOff);
            }
            return buttons;
        }
        private static Vector2 getAddOffset(UIWidget.Pivot pivot)
        {
            // The z of 1 is dropped when the result converts to Vector2.
            Vector3 addOff = new Vector3(0, 0, 1);
            // Bottom pivots step up and Center steps right. Right steps left, while Top, TopRight
            // and Left step down. TopLeft gives no step, so items with that pivot all stay at the
            // origin.
            switch (pivot)
            {
                case UIWidget.Pivot.BottomLeft:
                case UIWidget.Pivot.Bottom:
                case UIWidget.Pivot.BottomRight:
                    addOff.x = 0;
                    addOff.y = 1;
                    break;
                case UIWidget.Pivot.TopLeft:
                    addOff.x = 0;
                    addOff.y = 0;
                    break;
                case UIWidget.Pivot.Center:
                    addOff.x = 1;
                    addOff.y = 0;
                    break;
                case UIWidget.Pivot.Right:
                    addOff.x = -1;
                    addOff.y = 0;
                    break;
                case UIWidget.Pivot.Top:
                case UIWidget.Pivot.TopRight:
                case UIWidget.Pivot.Left:
                    addOff.x = 0;
                    addOff.y = -1;
                    break;
            }
            return addOff;
        }
        
        private static FVector2 getNextPos(FVector2 nextPos, Vector3 localScal, float offset, Vector2 addOff)
        {
            // With Center, an 80 by 40 item and offset 5, X grows by 80 + 5 = 85 and Y by 0. With
            // Bottom, Y grows by 40 + 5 = 45.
            nextPos.X += localScal.x * addOff.x + offset * addOff.x;
            nextPos.Y += localScal.y * addOff.y + offset * addOff.y;
            return nextPos;
        }
#endregion
    }
}
