using System.Collections.Generic;
using SoulProtocol;

		
/// <summary>
/// 邮件玩家
/// </summary>
/// <returns></returns>
public class EMailPlayer
{
    /// <summary>
    /// 玩家id
    /// </summary>
    public uint id;

    /// <summary>
    /// 玩家昵称
    /// </summary>
    public string nick;

    public EMailPlayer()
    {

    }

    /// <summary>
    /// A null arg throws NullReferenceException.
    /// </summary>
    public EMailPlayer(MailPlayer arg)
    {
        id = arg.id;

        nick = arg.nick;
    }
}

/// <summary>
/// 邮件道具
/// </summary>
/// <returns></returns>
public class EMailItem
{
    /// <summary>
    /// 道具id
    /// </summary>
    public uint id;

    /// <summary>
    /// 道具数量
    /// </summary>
    public int count;

    public EMailItem()
    {

    }

    public EMailItem(MailItem arg)
    {
        id = arg.id;

        count = arg.amount;
    }
}

/// <summary>
/// 邮件
/// </summary>
/// <returns></returns>
public class EMail
{
    /// <summary>
    /// 发送者
    /// </summary>
    public EMailPlayer sender;

    /// <summary>
    /// 接收者
    /// </summary>
    public EMailPlayer receiver;

    /// <summary>
    /// 已读未读
    /// </summary>
    public bool is_read;

    /// <summary>
    /// 邮件标题
    /// </summary>
    public string title;

    /// <summary>
    /// 邮件发送时间
    /// </summary>
    public uint t;

    /// <summary>
    /// 道具
    /// </summary>
    public List<EMailItem> items;

    /// <summary>
    /// 邮件内容 
    /// </summary>
    public string content;

    /// <summary>
    /// 参数
    /// </summary>
    public List<string> args;

    /// <summary>
    /// 公会邀请玩家的ID
    /// </summary>
    public uint  guildInviter;

	/// <summary>
	/// 附件里的货币
	/// </summary>
	public int gold;

    public int diamond;
	/// <summary>
	/// 是否已经领取
	/// </summary>
	public bool is_got;

	/// <summary>
	/// 邮件保留时间
	/// </summary>
	public uint overtime;

    /// <summary>
    /// Every reference field starts non-null, so callers can add items and args straight away.
    /// </summary>
    public EMail()
    {
        sender = new EMailPlayer();

        receiver = new EMailPlayer();

        items = new List<EMailItem>();

        args = new List<string>();
    }

    /// <summary>
    /// arg.sender and arg.receiver must not be null, or the EMailPlayer constructor throws.
    /// </summary>
    public EMail(Mail arg)
    {
        sender = new EMailPlayer(arg.sender);

        receiver = new EMailPlayer(arg.receiver);

        is_read = arg.is_read;

        title = arg.title;

        t = arg.t;
        
        items = new List<EMailItem>();

        // Items are copied into new EMailItem objects, so changing this list leaves arg unchanged.
        for(int i = 0, j = arg.items.Count; i < j; i++)
            items.Add(new EMailItem(arg.items[i]));

        content = arg.content;

        // This takes the same list object as arg.args, so changes made through one are seen
        // through the other.
        args = arg.args;

        guildInviter = arg.guild_inviter;

		// With no money block, gold and diamond stay at 0.
		if (arg.money != null)
		{
			gold = arg.money.gold;
            diamond = arg.money.diamond;
		}

		is_got = arg.is_got;

		overtime = arg.overtime;
    }
}
