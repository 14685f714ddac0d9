/*
 * Builds a region picker from the app config JSON and stores the chosen index under the
 * PlayerPrefs key "country". OnCreateUI makes one button per configured entry. OnSet either stores
 * a first choice at once or routes a change through a hint window to OnOKButton, and the picker
 * closes after any pick.
 */
using System;
using UnityEngine;
using CYDATO;
using LitJson;
using Pivot = UIWidget.Pivot;

public class UICountry : UISingleton<UICountry>
{

    protected override void OnCreateUI()
    {
        FUISprite sprite = FUISprite.Create(Center, 5009, Pivot.Left, new FVector2(0, 50));
        sprite.LocalScal = new Vector3(400, 500);
        FUIButton btnExit = new FUIButton(Center, 3222, "");
        btnExit.LocalPosition = new Vector3(167, 259);
        btnExit.AddEvent(FEventType.OnPress, OnClose, null);
        // Entries are read as "country0", "country1" and so on, up to countryselectCount minus
        // one. They are spaced 80 units down from y = 120, so index 2 sits at y = -40.
        for (int i = 0; i < AppConf.ConfJson["countryselectCount"].ToInt32(); i++)
        {
            FUIButton btnSet1 = new FUIButton(Center, 7044, AppConf.ConfJson["country" + i].ToString(), 11101514);
            btnSet1.LocalPosition = new Vector3(0, 120 - 80 * i);
            btnSet1.LocalScal = new Vector3(360, 70);
            btnSet1.AddEvent(FEventType.OnClick, OnSet, i);

            // The entry whose index equals the stored value gets sprite 3158.
            if (PlayerPrefs.HasKey("country") && PlayerPrefs.GetInt("country") == i)
            {
                FUI.SpriteWithId(btnSet1.GameObj, 3158, Pivot.Center, new FVector4(50, 50, 114, 0));
            }
        }
        string gameDesc = MCsv.Instance.Str("GM_Describe");

        FUILabel text = new FUILabel(Center, AppConf.ConfJson["countryselect"].ToString(), 12101610);
        text.LocalPosition = new Vector3(0, 200);
    }

    public void OnSet(object obj, object args, object backargs)
    {
        Int32 selectId = (Int32)args;
        // A confirmation is shown only when a different region is already stored; when nothing is
        // stored, the choice is saved without a prompt.
        if (PlayerPrefs.HasKey("country") && PlayerPrefs.GetInt("country") != selectId)
        {
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("selCountry"), OnOKButton, selectId);
        }
        else if (!PlayerPrefs.HasKey("country"))
        {
            PlayerPrefs.SetInt("country", selectId);
        }
        DestoryUI();
    }

    private void OnOKButton(object obj, object args, object isPress)
    {
        Int32 selectId = (Int32)args;
        // The new index is stored only when the hint window reports true; otherwise the earlier
        // choice is kept.
        if ((bool)isPress)
        {
            PlayerPrefs.SetInt("country", selectId);
        }
    }

    private void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        // Closes on release, when the press flag is false.
        if (!(bool)backArg)
        {
            DestoryUI();
        }
    }
}
