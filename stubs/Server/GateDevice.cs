// Stand-in for the game server's device side: the push notice plan the server sends a role on
// entering the world (MSG_PUSH_INFO_RSP), which the client hands to the device's notice service.
using System;
using SoulProtocol;

partial class StandInRole
{
	public DateTime createdAt = DateTime.Now;
}

partial class GateSession
{
	// the client's notice slots (CPush.TYPE): team, hunter, venus, return, partner, credit, stamina, second day
	const int PushSlots = 8;
	const int PushFitness = 6;
	const int PushSecondDay = 7;
	// seconds one stamina point takes to come back
	const int StaminaSeconds = 360;

	partial void RegisterDevice()
	{
		handlers[SMsgDefine.MSG_PUSH_REQ_INFO] = body => SendPushInfo();
		onEnterWorld.Add(SendPushInfo);
	}

	// each slot's time in seconds from now, -1 where the role has nothing due: stamina full again
	// when it is not, and for a role made today, ten o'clock the next day; the stand-in runs none of
	// the timed events of the other slots (the client plans the return slot itself)
	void SendPushInfo()
	{
		PushMsg msg = new PushMsg();
		DateTime now = DateTime.Now;
		lock (StandInState.Lock)
		{
			for (int i = 0; i < PushSlots; i++)
			{
				PushMsg.PushSingleMsg slot = new PushMsg.PushSingleMsg();
				slot.index = i;
				slot.time = -1;
				if (i == PushFitness && role.ep < role.epmax)
				{
					slot.time = (role.epmax - role.ep) * StaminaSeconds;
				}
				else if (i == PushSecondDay && role.createdAt.Date == now.Date)
				{
					slot.time = (int)Math.Round((now.Date.AddDays(1).AddHours(10) - now).TotalSeconds);
				}
				msg.push.Add(slot);
			}
		}
		Send(SMsgDefine.MSG_PUSH_INFO_RSP, msg);
	}
}
