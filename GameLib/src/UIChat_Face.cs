using UnityEngine;
using System;
using CYDATO;

/// <summary>
/// Describe: chat face choice
/// </summary>
public class UIChat_Face : TipsSingleton<UIChat_Face>
{
    /// <summary>
    /// Invoked with the index (0 to 46) of the face chosen by the player, its sprite id less 8101; null means clicks only
    /// close the picker.
    /// </summary>
    public OnFace onSelected = null;
    public delegate void OnFace(int spriteID);


    protected override void OnCreateUI()
    {
        // Keeps the current z so the window stays in its layer while it moves to the picker's
        // screen spot.
        WindowParent.transform.localPosition = new Vector3(-500, -198, WindowParent.transform.localPosition.z);

        FUISprite bg = FUISprite.Create(this.Center, 5003);
        bg.Type = UISprite.Type.Sliced;
        bg.LocalPosition = new Vector3(275.4f, 121.8f);
        bg.LocalScal = new Vector3(673.2f, 330.9f);
        bg.AddCollider();

        int iFaceID = 0;
        FUIButton btn = null;
        // 47 faces laid out ten per row, 60 units apart; face i sits at column i%10, row i/10, so
        // i=23 lands at (180, 120).
        for(int i = 0; i < 47; ++i )
        {
            iFaceID = 8101 + i;

            btn = new FUIButton(this.Center, iFaceID, "", -1);
            btn.LocalPosition = new Vector3((i % 10) * 60, 240 - (i / 10) * 60);
            // This face is wider than tall, so it gets a flat 44x20 scale instead of the square
            // 44x44.
            if(iFaceID == 8135)
            {
                btn.LocalScal = new Vector3(44, 20);
            }
            else
            {
                btn.LocalScal = new Vector3(44, 44);
            }

            btn.BoxCollider.size = new Vector3(48, 48, 1);
            // Passes the loop index, not the sprite id; the callback adds 8101 back.
            btn.AddEvent(FEventType.OnClick, OnFaceCB, i);
        }
    }

    //---------------------------------------------------------
    public void OnFaceCB(object ReceiveObj, object Arguments, object backArg)
    { 
        if(onSelected != null)
            onSelected((int)Arguments);

        // The picker closes after every click, with or without a listener.
        DestoryUI();
    }
}
