/*
 * Lists up to MAX_RECENT_TALKER people to chat with. Recent private talkers come first, and any
 * free slots are filled from world chat through GetSomeWorldTalker. A friend-list button is added
 * only when the Friend function is open, which moves the talker rows and enlarges the background.
 * Clicking a talker sets it as UIChat's target and closes the popup. The friend-list button opens
 * UIInteraction and leaves this popup open.
 */
using UnityEngine;
using CYDATO;
using System.Collections.Generic;

public class UIChat_recently : TipsSingleton<UIChat_recently>
{
   
    public const int MAX_RECENT_TALKER = 5;
    //---------------------------------------------------------
    protected override void OnCreateUI()
    {

		GameObject go = FUITool.AddEmptyObject(Center, "recently");
		go.transform.localPosition = new Vector3(0, -100, 0);

        FUISprite sprBg = FUISprite.Create(go, 3057, new FVector2(0, -169), FUI.Pivot.Bottom);
        // Base background height, with the first talker row at -120. When the friend button is
        // present it takes -120, talkers start at -52, and the base becomes 94.
        float fBg = 22.8f;
        float height = -120;

        if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Friend))
        {
			FUIButton btnFriendlist = new FUIButton(go, 3124, LSingleton<MCsv>.Instance.Str("haoyouliebiao"), 10101715);
            btnFriendlist.LocalPosition = new Vector3(0, -120);
            btnFriendlist.LocalScal = new Vector3(227, 66);
            btnFriendlist.AddEvent(FEventType.OnClick, OnClickFriendList);
            height = -52;
            fBg = 94;
        }

        
        List<EChat> talkers = new List<EChat>();
        int i = 0;
        // Takes at most 5 private talkers, in list order.
        for (; i < LSingleton<MChat>.Instance.PrivateTalkers.Count && i < MAX_RECENT_TALKER; ++i)
            talkers.Add(new EChat(CChat.CHANNEL_TYPE.private_talk, LSingleton<MChat>.Instance.PrivateTalkers[i]));

        if (LSingleton<MChat>.Instance.PrivateTalkers.Count < MAX_RECENT_TALKER)
        {
            // Asks for as many world talkers as there are free slots, for example 3 when there are
            // 2 private talkers. The current list is passed along too.
            List<EChat> list = LSingleton<CChat>.Instance.GetSomeWorldTalker(MAX_RECENT_TALKER - LSingleton<MChat>.Instance.PrivateTalkers.Count, talkers);
			foreach(EChat chat in list)
			{
				talkers.Add(chat);
			}
        }


        FUIButton btnTalker = null;
        EChat pTalker = null;
        for (i = 0; i < talkers.Count; ++i)
        {
            pTalker = talkers[i];

            btnTalker = new FUIButton(go, 3124, pTalker.nick, 11111010);
            // Rows stack upward in 68-unit steps. With the friend button they sit at -52, 16, 84
            // and so on.
            btnTalker.LocalPosition = new Vector3(0, height + i * 68);
            btnTalker.LocalScal = new Vector3(227, 66);
            btnTalker.AddEvent(FEventType.OnClick, OnClickItem, pTalker);
        }

        // Example: with the friend button and 5 talkers, 94 + 5 * 71.2 = 450. Without it and with
        // 3 talkers, 22.8 + 213.6 = 236.4.
        fBg += talkers.Count * 71.2f;
		sprBg.LocalScal = new Vector3(240, fBg);
    }


    //---------------------------------------------------------
    public void OnClickItem(object ReceiveObj, object Arguments, object backArg)
    {
        // The argument is the EChat registered on the button. If the cast fails, the popup still
        // closes.
        EChat pEchat = Arguments as EChat;
        if (pEchat != null)
        {
            UISingleton<UIChat>.Instance.SetTalkTo(pEchat);
        }

        DestoryUI();
    }

    public void OnClickFriendList(object ReceiveObj, object Arguments, object backArg)
    {
        // Does not call DestoryUI, so the recent list stays open behind the friend list.
        UISingleton<UIInteraction>.Instance.CreateUI();
    }

}
