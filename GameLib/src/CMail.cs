/*
 * Client side of the mail system: Register binds incoming message ids to the On handlers, and the
 * To methods send requests through CGateServer. Responses update the mail cache in MMail, keyed by
 * each mail's t field. A full list response rebuilds the cache and, when UIInteraction is open,
 * refreshes its mail list; a single mail response replaces one entry and refreshes its detail
 * view. Delete and claim responses only show a short message window, and the unread state read
 * back from the cache decides whether the mail tip is cleared.
 */
using CYDATO;
using SoulProtocol;
using System.Collections.Generic;

public class CMail : LSingleton<CMail>
{
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(50220, OnNewMailTip);
        LSingleton<MessageDispatcher>.Instance.Register(50221, OnMaillist);
        LSingleton<MessageDispatcher>.Instance.Register(50222, OnDeleteMails);
        LSingleton<MessageDispatcher>.Instance.Register(50223, OnGetMailItem);
        LSingleton<MessageDispatcher>.Instance.Register(50226, OnMailInfo);
    }

    /// <summary>
    /// Text wrapped in square brackets is a table key: the brackets are stripped and the key is
    /// looked up with the optional args, so "[abc]" looks up abc. Anything else, including null, is
    /// returned unchanged.
    /// </summary>
    public string SpecialTxt(string txt, List<string> args = null)
    {
        if (string.IsNullOrEmpty(txt) || !(txt.StartsWith("[") && txt.EndsWith("]")))
            return txt;
        else
            return LSingleton<MCsv>.Instance.Str(txt.Substring(1, txt.Length - 2), args == null ? null : args.ToArray());
    }

    /// <summary>
    /// The payload is not read; a new mail only flashes the main UI and plays the system tip voice.
    /// </summary>
    public void OnNewMailTip(byte[] msg)
    {
        MainSingleton<UIMain>.Instance.FuncFlicker();
        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.TIP_SYSTEM);
    }

    /// <summary>
    /// Only clears the mail tip, and only when no cached mail is unread; it never turns the tip on.
    /// </summary>
    public void CheckIsNeedSetTip()
    {
        if (!LSingleton<CMail>.Instance.IsStillHaveUnread())
        {
            LSingleton<CTip>.Instance.ToSetTip(EN_TIP_TYPE.mail, false);
        }
    }

    public void ToGetMaillist()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_GET_MAILLIST);
    }

    public void OnMaillist(byte[] msg)
    {
        // The cache is cleared before parsing, so a null response leaves it empty, and a later
        // mail with the same t overwrites an earlier one.
        LSingleton<MMail>.Instance.mails.Clear();

        MailGetListRsp rsp = ProtobufNet.Deserialize<MailGetListRsp>(msg);
        if (rsp != null)
        {
            for (int i = 0, cnt = rsp.mails.Count; i < cnt; ++i)
            {
                Mail mail = rsp.mails[i];
                if (mail == null)
                {
                    continue;
                }

                LSingleton<MMail>.Instance.mails[mail.t] = new EMail(mail);
            }
        }

        if (UISingleton<UIInteraction>.Instance.IsActive)
        {
            UISingleton<UIInteraction>.Instance.RefreshMailList();
        }
    }

    /// <summary>
    /// Uses the same request type as ToOpenMail and ToAcceptGuildInvite; only the message id tells
    /// the server which action is meant.
    /// </summary>
    public void ToGetMailInfo(uint id)
    {
        MailOpenReq req = new MailOpenReq();
        req.t = id;
        LSingleton<CGateServer>.Instance.RequestT<MailOpenReq>(req, SMsgDefine.MSG_GET_MAILINFO);
    }

    public void OnMailInfo(byte[] msg)
    {
        MailInfoRsp rsp = ProtobufNet.Deserialize<MailInfoRsp>(msg);
        // Replaces or adds just this one entry, so the rest of the cached list is kept.
        LSingleton<MMail>.Instance.mails[rsp.info.t] = new EMail(rsp.info);

        if (UISingleton<UIInteraction>.Instance.IsActive)
        {
            UISingleton<UIInteraction>.Instance.RefreshMailInfo(LSingleton<MMail>.Instance.mails[rsp.info.t]);
        }
    }

    /// <summary>
    /// Returns false for an empty cache, so the answer only means something after a list response
    /// has filled it.
    /// </summary>
    public bool IsStillHaveUnread()
    {
        foreach (EMail mail in LSingleton<MMail>.Instance.mails.Values)
        {
            if (!mail.is_read)
                return true;
        }
        return false;
    }

    public void ToDeleteMails(uint[] ids)
    {
        MailDeleteReq req = new MailDeleteReq();
        req.ts.AddRange(ids);
        LSingleton<CGateServer>.Instance.RequestT<MailDeleteReq>(req, SMsgDefine.MSG_DELETE_MAIL);
    }

    /// <summary>
    /// The response body is not read and the cache is not changed here, so deleted mails stay
    /// cached until the next list response.
    /// </summary>
    public void OnDeleteMails(byte[] msg)
    {
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("mailtip_deleted"), true, 1.5f);
    }

    public void ToGetMailItem(uint[] ids)
    {
        MailGetReq req = new MailGetReq();
        req.ts.AddRange(ids);
        LSingleton<CGateServer>.Instance.RequestT<MailGetReq>(req, SMsgDefine.MSG_GET_MAILITEM);
    }

    public void OnGetMailItem(byte[] msg)
    {
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("get_success"), true, 1.5f);
    }

    public void ToOpenMail(uint id)
    {
        MailOpenReq req = new MailOpenReq();
        req.t = id;
        LSingleton<CGateServer>.Instance.RequestT<MailOpenReq>(req, SMsgDefine.MSG_OPEN_MAIL);
    }
    
    public void ToAcceptGuildInvite(uint id)
    {
        MailOpenReq req = new MailOpenReq();
        req.t = id;
        LSingleton<CGateServer>.Instance.RequestT<MailOpenReq>(req, SMsgDefine.MSG_ACCEPT_GUILD_INVITE_MAIL);
    }
}
