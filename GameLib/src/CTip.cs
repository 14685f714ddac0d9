/*
 * Keeps per-type marker flags in MTip.Dict in step with the server, and draws or removes a marker
 * sprite on each button mapped to a type. ToSetTip and ForceSetTip send a flag change, and the
 * replies arrive in OnTip, which updates the flag and its markers, or OnTipList, which updates
 * flags only. Map registers a button under a type in MTip.tips and draws the marker at once if the
 * flag is already set. SetTip changes a flag and its markers locally with no server request.
 * Buttons whose game object or transform is gone are pruned whenever a list is walked.
 */
using System;
using System.Collections.Generic;
using SoulProtocol;
using CYDATO;
using UnityEngine;

/// <summary>
/// 系统推送更新
/// </summary>
public class CTip : LSingleton<CTip>
{

    /*
    当前系统推送功能现已存在湖 MTip 中 

    记得在 MTip 中设置好默认的 EN_TIP_TYPE 

    示例流程：

    1. 设置标记
    LSingleton<CTip>.Instance.ToSetTip(EN_TIP_TYPE.skill, true);
    LSingleton<CTip>.Instance.ToSetTip(EN_TIP_TYPE.skill, false);

    2. 添加标记到对应的按钮上(可灵活设置图标、按钮偏移位置)
    CTip.Instance.Map(EN_TIP_TYPE.skill, button);

    注：
    设置标记 和 添加标记 无明确先后关系，任一方式使用后都会自动检查并显示对应的标记内容

    */

    //注册协议
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(50240, OnTip);
        LSingleton<MessageDispatcher>.Instance.Register(50241, OnTipList);
    }

    /// <summary>
    /// 客户端调用设置，置为 true 时会主动 与 服务端交互，置为 false 时，只会上报服务端一次
    /// </summary>
    /// <param name="enType">Tip类型</param>
    /// <param name="bIs">标记值</param>
    public void ToSetTip(EN_TIP_TYPE enType, bool bIs)
    {
        // Nothing is sent for a type missing from MTip.Dict, or for one whose stored flag already
        // equals bIs. The local flag is not changed here; only the reply handled in OnTip updates
        // it.
        bool bFind = false;

        //检测是否配置 tip 类型，字典中未配置则不显示
        if(LSingleton<MTip>.Instance.Dict.TryGetValue(enType, out bFind))
        {
            //标记未发生变动则不处理(防止重复设置)
            if (bFind == bIs) return;

            //向服务器发送消息推送
            string strTmp = Enum.GetName(typeof(EN_TIP_TYPE), enType);
            // The type goes over the wire as its enum name, which OnTip and OnTipList parse back
            // with ToEnum.
            ReqSetTip reqTip = new ReqSetTip();
            reqTip.str_type = strTmp;
            reqTip.b_is = bIs;
            LSingleton<CGateServer>.Instance.RequestT(reqTip, SMsgDefine.MSG_SET_TIP_REQ);
        }
    }

    public void ForceSetTip(EN_TIP_TYPE enType, bool bIs)
    {
        // Builds the same request as ToSetTip but skips the dictionary check, so it is sent even
        // for an unconfigured type or an unchanged flag.
        string strTmp = Enum.GetName(typeof(EN_TIP_TYPE), enType);
        ReqSetTip reqTip = new ReqSetTip();
        reqTip.str_type = strTmp;
        reqTip.b_is = bIs;
        LSingleton<CGateServer>.Instance.RequestT(reqTip, SMsgDefine.MSG_SET_TIP_REQ);
    }

    #region 消息处理

    //收到单个推送
    public void OnTip(byte[] msg)
    {
        TipRsp rspTip = ProtobufNet.Deserialize<TipRsp>(msg);

        //检查非法字符串
        EN_TIP_TYPE enTip = EN_TIP_TYPE.none;
        // If ToEnum throws for the type name, the whole message is dropped with no state change.
        try
        {
            enTip = ECsvBase.ToEnum<EN_TIP_TYPE>(rspTip.tip.str_type);
        }
        catch (Exception)
        {
            return;
        }
        

        //更新状态
        LSingleton<MTip>.Instance.Dict[enTip] = rspTip.tip.b_is;


        //更新对应标记
        List<TipButton> listTB = null;
        if(LSingleton<MTip>.Instance.tips.TryGetValue(enTip, out listTB))
        {
            for(int i = 0; i < listTB.Count; ++i)
            {
                var item = listTB[i];
                // Entries whose button, game object or transform is gone are removed in place. The
                // --i makes the loop revisit the index that now holds the next entry.
                if (item.btn == null || item.btn.GameObj == null || item.btn.transform == null)
                {
                    listTB.RemoveAt(i);
                    --i;
                    continue;
                }
                // Entries already in the requested state are skipped, so a repeated true never
                // stacks a second sprite. An icon of 0 falls back to 3060.
                if (item.isMark == rspTip.tip.b_is) continue;

                if(rspTip.tip.b_is == true)
                    item.spr = FUI.SpriteWithId(item.btn.GameObj, item.icon == 0 ? 3060 : item.icon, UIWidget.Pivot.TopLeft, new FVector4(36, 36, item.xOffset, item.yOffset));
                else
                {
                    if (item.spr != null) item.spr.Destroy();
                }
                item.isMark = rspTip.tip.b_is;
            }
        }
    }

    //收到全部推送
    public void OnTipList(byte[] msg)
    {
        TipListRsp rspTips = ProtobufNet.Deserialize<TipListRsp>(msg);

        // Only flags are stored here, and buttons mapped earlier are not redrawn. Each entry is
        // parsed separately, so a bad type name skips just that entry.
        for(int i = 0; i < rspTips.tips.Count; ++i)
        {
            var rspItem = rspTips.tips[i];

            //检查非法字符串
            try
            {
                LSingleton<MTip>.Instance.Dict[ECsvBase.ToEnum<EN_TIP_TYPE>(rspItem.str_type)] = rspItem.b_is;
            }
            catch (Exception)
            {
                LUtil.UseVariable(null);
            }
        }
    }
    #endregion

    #region 前端接受调用
    /// <summary>
    /// 当前版本，支持设置多种系统推送类型
    /// </summary>
    /// <param name="tipTypes">推送类型数组</param>
    /// <param name="btnIn">显示标记的按钮</param>
    /// <param name="xOffset">x位置偏移</param>
    /// <param name="yOffset">y位置偏移</param>
    public void Map(EN_TIP_TYPE[] tipTypes, FUIButton btnIn, float xOffset = 40, float yOffset = 40)
    {
        foreach(EN_TIP_TYPE enTip in tipTypes)
        {
            Map(enTip, btnIn, xOffset, yOffset);
        }
    }

    /// <summary>
    /// 当前版本，支持设置单个系统推送类型
    /// </summary>
    /// <param name="tipType">推送类型</param>
    /// <param name="icon">显示的标记图标</param>
    /// <param name="xOffset">x位置偏移</param>
    /// <param name="yOffset">y位置偏移</param>
    public void Map(EN_TIP_TYPE tipType, FUIButton btnIn, float xOffset = 40, float yOffset = 40, int icon = 3060)
    {
        //查询已标记
        bool bFind = false;
        // A type missing from Dict leaves bFind false, so the button is registered without a
        // marker. The skill, exskill, section, daily, venus and explore types are not mapped at
        // all while their feature is closed.
        LSingleton<MTip>.Instance.Dict.TryGetValue(tipType, out bFind);

        //系统推送开启后才进行主界面显示
        if (tipType == EN_TIP_TYPE.skill && !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Skill))
            return;
        if (tipType == EN_TIP_TYPE.exskill && !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.SkillWuShuang))
            return;
        if (tipType == EN_TIP_TYPE.section && !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.TaskSection))
            return;
        if (tipType == EN_TIP_TYPE.daily && !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Daily))
            return;
        if (tipType == EN_TIP_TYPE.venus && !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.VenusLove))
            return;
        if (tipType == EN_TIP_TYPE.explore && !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Explore))
            return;

        //初始化字典
        var dict = LSingleton<MTip>.Instance.tips;
        List<TipButton> listTB = null;
        if (!dict.TryGetValue(tipType, out listTB))
        {
            listTB = new List<TipButton>();
            dict[tipType] = listTB;
        }
        else
        {
            // Stale entries are pruned before the new one is added. No duplicate check is made, so
            // mapping the same button twice gives two entries.
            for (int i = 0; i < listTB.Count; ++i)
            {
                if (listTB[i].btn == null || listTB[i].btn.GameObj == null || listTB[i].btn.transform == null)
                {
                    listTB.RemoveAt(i);
                    --i;
                }
            }
        }

        // The entry keeps its offsets and icon so OnTip and SetTip can redraw the marker later.
        // isMark records whether a sprite was drawn now.
        TipButton tip = new TipButton();
        if (bFind)
            tip.spr = FUI.SpriteWithId(btnIn.GameObj, icon, UIWidget.Pivot.TopLeft, new FVector4(36, 36, xOffset, yOffset));
        tip.btn = btnIn;
        tip.xOffset = xOffset;
        tip.yOffset = yOffset;
        tip.isMark = bFind;
        tip.icon = icon;

        listTB.Add(tip);
    }

    /// <summary>
    /// 设置 Tip 显示(支持模拟显示)
    /// </summary>
    /// <param name="enTipType"></param>
    /// <param name="isShow"></param>
    public void SetTip(EN_TIP_TYPE enTipType,bool isShow)
    {
        //更新状态
        LSingleton<MTip>.Instance.Dict[enTipType] = isShow;

        //更新对应标记
        List<TipButton> listTB = null;
        // The flag and markers change exactly as in OnTip, but no request is sent and no type
        // parsing is needed.
        if (LSingleton<MTip>.Instance.tips.TryGetValue(enTipType, out listTB))
        {
            for (int i = 0; i < listTB.Count; ++i)
            {
                var item = listTB[i];
                if (item.btn == null || item.btn.GameObj == null || item.btn.transform == null)
                {
                    listTB.RemoveAt(i);
                    --i;
                    continue;
                }
                if (item.isMark == isShow) continue;

                if (isShow == true)
                    item.spr = FUI.SpriteWithId(item.btn.GameObj, item.icon == 0 ? 3060 : item.icon, UIWidget.Pivot.TopLeft, new FVector4(36, 36, item.xOffset, item.yOffset));
                else
                {
                    if (item.spr != null) item.spr.Destroy();
                }
                item.isMark = isShow;
            }
        }
    }


    #endregion
}
