using System.Collections.Generic;

/// <summary>
/// The mailbox: mails keyed by their send time t (the id the server deletes and opens them by).
/// CMail fills it.
/// </summary>
public class MMail : LSingleton<MMail>
{
	public Dictionary<uint, EMail> mails = new Dictionary<uint, EMail>();
}
