// Stand-in for the game server's hunt-devil card board (竞技团队): a board of 24 face-down cards a
// day, each hiding a Huntdevil_team.csv row (spread over the rows the role's level allows by their
// weight); turning one takes a turn of the day's turns: a reward card gives its items at once, a
// dungeon card opens its team for half an hour.
using System;
using System.Collections.Generic;
using LitJson;
using SoulProtocol;

partial class StandInRole
{
	// the day's board and turns left; the board is dealt again when the day changes
	public PHuntdevilCard[] huntCards;
	public uint[] huntHidden;
	public int huntTurns;
	public DateTime huntDay;
}

partial class GateSession
{
	const int HuntCards = 24;
	// PHuntdevilCard.state (HDT_CARD_STATE) and PHuntdevilOnState.state (ECardOpState)
	const int HuntClosed = 0, HuntOpened = 2, HuntFinished = 4;
	const int HuntDone = 0, HuntAlreadyOpen = 1, HuntNoCount = 4, HuntNotOpen = 5;
	// the Function.csv row whose battle_times the client shows as the turns a day (MMakeHuntdevil)
	const int HuntCountRow = 18;

	void RegisterHuntdevil()
	{
		handlers[SMsgDefine.PHuntdevilInit] = body => HuntInit();
		handlers[SMsgDefine.PHuntdevilClose] = body => { };
		handlers[SMsgDefine.PHuntdevilOpenCard] = body => HuntOpen(Parse<PHuntdevilOpenCard>(body).index);
	}

	// today's board, dealt when the day begins
	void HuntDeal()
	{
		if (role.huntCards != null && role.huntDay == Now().Date)
		{
			return;
		}
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		int total = 0;
		foreach (Dictionary<string, string> row in Tables.Rows("Huntdevil_team"))
		{
			if (Tables.Int(row, "limit_lv") <= role.level && Tables.Int(row, "weight") > 0)
			{
				rows.Add(row);
				total += Tables.Int(row, "weight");
			}
		}
		role.huntDay = Now().Date;
		role.huntTurns = Tables.Int(Tables.Row("Function", HuntCountRow), "battle_times");
		role.huntCards = new PHuntdevilCard[HuntCards];
		role.huntHidden = new uint[HuntCards];
		for (int i = 0; i < HuntCards; i++)
		{
			PHuntdevilCard card = new PHuntdevilCard();
			card.index = (uint)i;
			card.creater = "";
			role.huntCards[i] = card;
			// the card's place in the weights, spread evenly over the board
			int at = total == 0 ? 0 : i * 7 % total;
			foreach (Dictionary<string, string> row in rows)
			{
				at -= Tables.Int(row, "weight");
				if (at < 0)
				{
					role.huntHidden[i] = (uint)Tables.Int(row, "id");
					break;
				}
			}
		}
	}

	// when the stand-in's day ends, on the machine's clock (the board counts down with it)
	static uint HuntNextDay()
	{
		return (uint)(new DateTimeOffset(Now().Date.AddDays(1)).ToUnixTimeSeconds() - ClockOffset);
	}

	// the board opens: the turns left, then the cards
	void HuntInit()
	{
		PHuntdevilOnInit init = new PHuntdevilOnInit();
		PHuntdevilOnCards cards = new PHuntdevilOnCards();
		lock (StandInState.Lock)
		{
			HuntDeal();
			init.haveCount = (uint)role.huntTurns;
			cards.cards.AddRange(role.huntCards);
			cards.nextTime = HuntNextDay();
		}
		Send(SMsgDefine.PHuntdevilOnInit, init);
		Send(SMsgDefine.PHuntdevilOnCards, cards);
	}

	// turning a card: refused while the mode is shut, when the card is turned already or no turn
	// is left; else the turn is taken, the card shows its row and a reward card pays its items
	void HuntOpen(uint index)
	{
		PHuntdevilOnState state = new PHuntdevilOnState();
		PHuntdevilCard card = null;
		Dictionary<string, string> row = null;
		lock (StandInState.Lock)
		{
			HuntDeal();
			if (!ModeOpen(FuncTeam))
			{
				state.state = HuntNotOpen;
			}
			else if (index >= HuntCards || role.huntCards[index].state != HuntClosed)
			{
				state.state = HuntAlreadyOpen;
			}
			else if (role.huntTurns <= 0)
			{
				state.state = HuntNoCount;
			}
			else
			{
				role.huntTurns--;
				card = role.huntCards[index];
				row = Tables.Row("Huntdevil_team", role.huntHidden[index]);
				card.csvID = role.huntHidden[index];
				card.creater = role.nick;
				card.teamId = (uint)role.id * 100 + index;
				card.startTime = (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset);
				card.state = Tables.Int(row, "scene_id") > 0 ? HuntOpened : HuntFinished;
			}
		}
		if (card != null)
		{
			if (Tables.Int(row, "scene_id") <= 0)
			{
				foreach (JsonData item in JsonMapper.ToObject(Tables.Cell(row, "reward")))
				{
					GiveItem((int)item["id"], (int)item["num"]);
				}
			}
			PHuntdevilOnRefresh refresh = new PHuntdevilOnRefresh();
			refresh.info = card;
			Send(SMsgDefine.PHuntdevilOnRefresh, refresh);
			PHuntdevilOnInit init = new PHuntdevilOnInit();
			init.haveCount = (uint)role.huntTurns;
			Send(SMsgDefine.PHuntdevilOnInit, init);
		}
		Send(SMsgDefine.PHuntdevilOnState, state);
	}
}
