// Stand-in for the game server's purgatory road (晶火之路): the map's state (the last building
// passed, the runs left) and entering a building's battle, a Team scene fought alone.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	// runs left on the purgatory road; -1 until the role first opens it
	public int purgatoryRuns = -1;
}

partial class GateSession
{
	// PPurgatoryOnState.state (MMakePurgatory.State)
	const int PurgatoryPrevNotOk = 1, PurgatoryNoCount = 2;
	// the Function.csv row whose battle_times the client shows as the runs a day (MMakePurgatory)
	const int PurgatoryCountRow = 16;

	void RegisterPurgatory()
	{
		handlers[SMsgDefine.PPurgatoryInit] = body => PurgatoryInit();
		handlers[SMsgDefine.PPurgatoryEnter] = body => PurgatoryEnter(Parse<PPurgatoryReqEnter>(body).id);
	}

	int PurgatoryRuns()
	{
		if (role.purgatoryRuns < 0)
		{
			role.purgatoryRuns = Tables.Int(Tables.Row("Function", PurgatoryCountRow), "battle_times");
		}
		return role.purgatoryRuns;
	}

	// the last building passed: the highest Purgatory.csv row whose battle the role has won
	uint PurgatoryPassed()
	{
		uint cur = 0;
		foreach (Dictionary<string, string> row in Tables.Rows("Purgatory"))
		{
			uint id = (uint)Tables.Int(row, "id");
			if (id > cur && ModeWins((uint)Tables.Int(row, "scene_id") * 10) > 0)
			{
				cur = id;
			}
		}
		return cur;
	}

	// the map opens: the role's stage progress (the buildings' scene limits), then its state
	void PurgatoryInit()
	{
		SendStageProgress();
		PPurgatoryOnInit msg = new PPurgatoryOnInit();
		lock (StandInState.Lock)
		{
			msg.curId = PurgatoryPassed();
			msg.haveCount = (uint)PurgatoryRuns();
		}
		Send(SMsgDefine.PPurgatoryOnInit, msg);
	}

	// a building is entered when the one before it is passed and the role has runs left; a run is
	// taken and the role fights the building's scene (stage scene * 10, first zone scene * 100, as
	// the client counts a Team scene)
	void PurgatoryEnter(uint id)
	{
		Dictionary<string, string> row = Tables.Row("Purgatory", id);
		PPurgatoryOnState state = new PPurgatoryOnState();
		uint scene;
		lock (StandInState.Lock)
		{
			scene = (uint)Tables.Int(row, "scene_id");
			if (row == null || id > PurgatoryPassed() + 1)
			{
				state.state = PurgatoryPrevNotOk;
			}
			else if (PurgatoryRuns() <= 0)
			{
				state.state = PurgatoryNoCount;
			}
			else
			{
				role.purgatoryRuns--;
			}
		}
		if (state.state != 0)
		{
			Send(SMsgDefine.PPurgatoryOnState, state);
			return;
		}
		ModeFight(scene, scene * 10, scene * 100);
	}
}
