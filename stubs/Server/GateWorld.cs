// Stand-in for the game server's world side: the role's tasks and chapter (section) rewards, the
// newbie guides it has done, and its moves and sight in a scene. Task chains, rewards and unlocks
// are read from the client's own tables (Task, Trigger, Todo, Section, ItemEffect): a task done
// makes the tasks its TaskDone triggers list acceptable and opens the functions they open, as the
// client does with the same rows.
using System;
using System.Collections.Generic;
using LitJson;
using SoulProtocol;

partial class StandInRole
{
	// task id -> state (the client's ETaskState numbers), for every task the role has been given
	public Dictionary<int, int> tasks = new Dictionary<int, int>();
	public Dictionary<int, uint> taskTimes = new Dictionary<int, uint>();
	// the main task the role is on (its last one once all are done)
	public int mainTask;
	// the newbie guides reported done
	public HashSet<int> guides = new HashSet<int>();
	// section id -> reward tiers claimed
	public Dictionary<int, int> sectionGot = new Dictionary<int, int>();
	// where the role stands in its scene, and the scene the others in sight were told of
	public float x, z;
	public uint sightScene;
}

partial class GateSession
{
	// ETaskState
	const int TaskLock = 1, TaskAccept = 2, TaskProgress = 3, TaskFinish = 4, TaskDone = 5;
	// ETaskType
	const string TaskMain = "Main", TaskSide = "Side";

	// errors shown from the ErrorStr table
	public const int ERR_TASK_STATE = -10200;		// the task is not in a state that allows this
	public const int ERR_TASK_LEVEL = -10201;		// the role's level is below the task's
	public const int ERR_SECTION_NOT_REACHED = -10207;	// the chapter reward tier is not reached, or taken

	partial void RegisterWorld()
	{
		handlers[SMsgDefine.MSG_TASK_ACCEPT] = body => TaskAcceptReq(Parse<TaskReq>(body).id);
		handlers[SMsgDefine.MSG_TASK_FINISH] = body => TaskFinishReq(Parse<TaskReq>(body).id);
		handlers[SMsgDefine.MSG_TASK_Done] = body => TaskDoneReq(Parse<TaskReq>(body).id);
		handlers[SMsgDefine.MSG_TASK_GIVEUP] = body => TaskGiveUpReq(Parse<TaskReq>(body).id);
		handlers[SMsgDefine.MSG_Section_Info] = body => SendSectionInfo();
		handlers[SMsgDefine.MSG_Section_Reward] = body => ClaimSectionReward(Parse<SectionRewardReq>(body));
		handlers[SMsgDefine.MSG_DONE_NEWBIEGUIDE] = body =>
		{
			DoneGuideReq req = Parse<DoneGuideReq>(body);
			lock (StandInState.Lock)
			{
				foreach (uint id in req.ids)
				{
					role.guides.Add((int)id);
				}
			}
		};
		handlers[SMsgDefine.MSG_MOVE_ID] = body => RoleMove(Parse<MoveReq>(body));
		onEnterWorld.Add(UpdateSight);
	}

	// the task lists, chapters and done guides of the task info sent on entering the world
	partial void FillTaskInfo(TaskMsg msg)
	{
		lock (StandInState.Lock)
		{
			StartTasks();
			foreach (KeyValuePair<int, int> t in role.tasks)
			{
				string type = Tables.Cell(Tables.Row("Task", t.Key), "type");
				if (t.Key == role.mainTask)
				{
					msg.main = PTaskOf(t.Key);
				}
				else if (type == TaskSide && t.Value != TaskDone)
				{
					msg.side.Add(PTaskOf(t.Key));
				}
			}
			msg.section.AddRange(Sections());
			msg.guide.AddRange(role.guides);
		}
	}

	// a new role's tasks: every task no other task's completion unlocks is open to accept; the
	// main task is the first of them
	void StartTasks()
	{
		if (role.tasks.Count > 0)
		{
			return;
		}
		HashSet<int> unlocked = new HashSet<int>();
		foreach (Dictionary<string, string> trigger in Tables.Rows("Trigger"))
		{
			foreach (JsonData todo in Todos(trigger, "TaskDone"))
			{
				foreach (string kind in new[] { "AcceptableTask", "AcceptTask" })
				{
					if (todo.Keys.Contains(kind))
					{
						for (int i = 0; i < todo[kind].Count; i++)
						{
							unlocked.Add((int)todo[kind][i]);
						}
					}
				}
			}
		}
		foreach (Dictionary<string, string> row in Tables.Rows("Task"))
		{
			int id = Tables.Int(row, "id");
			if (unlocked.Contains(id))
			{
				continue;
			}
			role.tasks[id] = TaskAccept;
			if (Tables.Cell(row, "type") == TaskMain && (role.mainTask == 0 || id < role.mainTask))
			{
				role.mainTask = id;
			}
		}
	}

	PTask PTaskOf(int id)
	{
		PTask t = new PTask();
		t.id = id;
		t.state = role.tasks[id];
		uint time;
		t.time = role.taskTimes.TryGetValue(id, out time) ? time : 0;
		t.num = -1;
		return t;
	}

	int TaskState(int id)
	{
		int state;
		return role.tasks.TryGetValue(id, out state) ? state : 0;
	}

	void TaskAcceptReq(int id)
	{
		Dictionary<string, string> row = Tables.Row("Task", id);
		TaskAcceptMsg msg = new TaskAcceptMsg();
		lock (StandInState.Lock)
		{
			if (row == null || TaskState(id) != TaskAccept)
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_TASK_STATE, "task " + id + " can't be accepted");
				return;
			}
			if (Tables.Int(row, "level_limit") > role.level)
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_TASK_LEVEL, "level " + role.level + " below task " + id);
				return;
			}
			role.tasks[id] = TaskProgress;
			role.taskTimes[id] = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			msg.id = id;
			msg.time = role.taskTimes[id];
		}
		Send(SMsgDefine.RSP_TASK_ACCEPT, msg);
	}

	// the role has done what a story task asks (talked to its NPC): it can be handed in; asked
	// again for a task already finished, the answer is the same
	void TaskFinishReq(int id)
	{
		lock (StandInState.Lock)
		{
			int state = TaskState(id);
			if (state != TaskProgress && state != TaskFinish)
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_TASK_STATE, "task " + id + " is not under way");
				return;
			}
			role.tasks[id] = TaskFinish;
		}
		SendTask(SMsgDefine.RSP_TASK_DONE, id);
	}

	// a task's id (TaskDoneMsg) under the message id
	void SendTask(ushort msgId, int task)
	{
		TaskDoneMsg msg = new TaskDoneMsg();
		msg.id = task;
		Send(msgId, msg);
	}

	// hands a finished task in: its gold, exp and the career's items are added, and what its
	// TaskDone triggers unlock opens
	void TaskDoneReq(int id)
	{
		Dictionary<string, string> row = Tables.Row("Task", id);
		JsonData items;
		int exp;
		lock (StandInState.Lock)
		{
			if (row == null || TaskState(id) != TaskFinish)
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_TASK_STATE, "task " + id + " is not finished");
				return;
			}
			role.tasks[id] = TaskDone;
			role.gold += Tables.Int(row, "gold");
			exp = Tables.Int(row, "exp");
			items = Json(Tables.Cell(row, "reward" + role.career));
			foreach (JsonData todo in Todos(id))
			{
				if (todo.Keys.Contains("AcceptableTask"))
				{
					for (int i = 0; i < todo["AcceptableTask"].Count; i++)
					{
						OpenTask((int)todo["AcceptableTask"][i], TaskAccept);
					}
				}
				if (todo.Keys.Contains("AcceptTask"))
				{
					for (int i = 0; i < todo["AcceptTask"].Count; i++)
					{
						OpenTask((int)todo["AcceptTask"][i], TaskProgress);
					}
				}
				if (todo.Keys.Contains("OpenFunc"))
				{
					role.funcs.Add((int)todo["OpenFunc"]);
				}
			}
		}
		SendTask(SMsgDefine.RSP_TASK_GETED, id);
		for (int i = 0; items != null && i < items.Count; i++)
		{
			GiveItem((int)items[i]["id"], (int)items[i]["num"]);
		}
		FightGive(new FightReward { exp = exp });
	}

	void OpenTask(int id, int state)
	{
		if (TaskState(id) != 0)
		{
			return;
		}
		role.tasks[id] = state;
		if (Tables.Cell(Tables.Row("Task", id), "type") == TaskMain)
		{
			role.mainTask = id;
		}
	}

	// a side task under way goes back to be accepted again
	void TaskGiveUpReq(int id)
	{
		TaskFailMsg msg = new TaskFailMsg();
		lock (StandInState.Lock)
		{
			if (TaskState(id) != TaskProgress || Tables.Cell(Tables.Row("Task", id), "type") != TaskSide)
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_TASK_STATE, "task " + id + " can't be given up");
				return;
			}
			role.tasks[id] = TaskAccept;
			role.taskTimes.Remove(id);
			msg.id = id;
			msg.state = TaskAccept;
		}
		Send(SMsgDefine.RSP_TASK_GIVEUP, msg);
	}

	// the todos of the TaskDone triggers of a task
	IEnumerable<JsonData> Todos(int taskId)
	{
		foreach (Dictionary<string, string> trigger in Tables.Rows("Trigger"))
		{
			JsonData on = Json(Tables.Cell(trigger, "trigger"));
			if (on != null && on.IsObject && on.Keys.Contains("TaskDone") && (int)on["TaskDone"] == taskId)
			{
				foreach (JsonData todo in Todos(trigger, "TaskDone"))
				{
					yield return todo;
				}
			}
		}
	}

	// the todo objects of a trigger row that fires on the named event
	static IEnumerable<JsonData> Todos(Dictionary<string, string> trigger, string on)
	{
		JsonData when = Json(Tables.Cell(trigger, "trigger"));
		JsonData ids = Json(Tables.Cell(trigger, "todo"));
		if (when == null || !when.IsObject || !when.Keys.Contains(on) || ids == null || !ids.IsArray)
		{
			yield break;
		}
		for (int i = 0; i < ids.Count; i++)
		{
			JsonData todo = Json(Tables.Cell(Tables.Row("Todo", (int)ids[i]), "todo"));
			if (todo != null && todo.IsObject)
			{
				yield return todo;
			}
		}
	}

	// each chapter: its stars are the main tasks of it the role has done; the chapter of the main
	// task under way is the one being played (Accept), those before it are done
	List<PSection> Sections()
	{
		int current = Tables.Int(Tables.Row("Task", role.mainTask), "section");
		List<PSection> list = new List<PSection>();
		foreach (Dictionary<string, string> row in Tables.Rows("Section"))
		{
			PSection s = new PSection();
			s.id = Tables.Int(row, "id");
			s.cur = Stars(s.id);
			int got;
			s.get = role.sectionGot.TryGetValue(s.id, out got) ? got : 0;
			s.state = s.id == current ? TaskAccept : s.id < current ? TaskDone : TaskLock;
			list.Add(s);
		}
		return list;
	}

	int Stars(int section)
	{
		int stars = 0;
		foreach (KeyValuePair<int, int> t in role.tasks)
		{
			Dictionary<string, string> row = Tables.Row("Task", t.Key);
			if (t.Value == TaskDone && Tables.Cell(row, "type") == TaskMain && Tables.Int(row, "section") == section)
			{
				stars++;
			}
		}
		return stars;
	}

	void SendSectionInfo()
	{
		SectionInfoMsg msg = new SectionInfoMsg();
		lock (StandInState.Lock)
		{
			msg.section.AddRange(Sections());
		}
		Send(SMsgDefine.RSP_Section_Info, msg);
	}

	// claims a chapter's next reward tier (offset counts from 1): refused unless it is the next one
	// and the chapter's stars reach it; the tier's ItemEffect diamonds and gold are added
	void ClaimSectionReward(SectionRewardReq req)
	{
		SectionRewardMsg msg = new SectionRewardMsg();
		msg.id = req.id;
		msg.offset = req.offset;
		lock (StandInState.Lock)
		{
			Dictionary<string, string> row = Tables.Row("Section", req.id);
			JsonData stars = Json(Tables.Cell(row, "stars"));
			JsonData rewards = Json(Tables.Cell(row, "rewards"));
			int got;
			role.sectionGot.TryGetValue((int)req.id, out got);
			if (row == null || stars == null || rewards == null || req.offset != got + 1 || req.offset > stars.Count
				|| req.offset > rewards.Count || Stars((int)req.id) < (int)stars[req.offset - 1])
			{
				msg.ret = ERR_SECTION_NOT_REACHED;
			}
			else
			{
				role.sectionGot[(int)req.id] = req.offset;
				Dictionary<string, string> effect = Tables.Row("ItemEffect", (int)rewards[req.offset - 1]);
				role.diamond += First(Json(Tables.Cell(effect, "diamond")));
				role.gold += First(Json(Tables.Cell(effect, "gold")));
			}
		}
		Send(SMsgDefine.RSP_Section_Reward, msg);
		if (msg.ret != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, msg.ret, "section " + req.id + " tier " + req.offset + " not reached");
			return;
		}
		SendEconomy();
	}

	static int First(JsonData list)
	{
		return list != null && list.IsArray && list.Count > 0 ? (int)list[0] : 0;
	}

	// a move in the scene: the others in the same scene see it
	void RoleMove(MoveReq req)
	{
		lock (StandInState.Lock)
		{
			role.x = req.endPos.x;
			role.z = req.endPos.y;
		}
		UpdateSight();
		MoveMsg msg = new MoveMsg();
		msg.id = req.id;
		msg.startPos = req.startPos;
		msg.endPos = req.endPos;
		foreach (GateSession other in InSight())
		{
			other.Send(SMsgDefine.RSP_ROLE_MOVE, msg);
		}
	}

	// the other roles in the world in the same scene as this one
	List<GateSession> InSight()
	{
		List<GateSession> list = new List<GateSession>();
		lock (All)
		{
			foreach (GateSession other in All)
			{
				if (other != this && other.inWorld && other.role != null && role != null && other.role.sceneId == role.sceneId)
				{
					list.Add(other);
				}
			}
		}
		return list;
	}

	// once the role is in a scene it has not been seen in: the others there and this role see
	// each other come into sight, those of the scene it left see it go
	void UpdateSight()
	{
		if (role == null || role.sightScene == role.sceneId)
		{
			return;
		}
		if (role.sightScene != 0)
		{
			OutSightMsg leave = new OutSightMsg();
			leave.obj_id = (uint)role.id;
			lock (All)
			{
				foreach (GateSession other in All)
				{
					if (other != this && other.inWorld && other.role != null && other.role.sceneId == role.sightScene)
					{
						other.Send(SMsgDefine.RSP_SIGHT_LEAVE, leave);
					}
				}
			}
		}
		role.sightScene = role.sceneId;
		if (role.x == 0 && role.z == 0)
		{
			float[] born = SceneTable.Born(role.sceneId);
			role.x = born[0];
			role.z = born[1];
		}
		foreach (GateSession other in InSight())
		{
			other.Send(SMsgDefine.RSP_SIGHT_ENTER, SightOf(role));
			Send(SMsgDefine.RSP_SIGHT_ENTER, SightOf(other.role));
		}
	}

	static EnterSightMsg SightOf(StandInRole r)
	{
		EnterSightMsg msg = new EnterSightMsg();
		msg.id = (uint)r.id;
		msg.nick = r.nick;
		msg.tid = (uint)Tables.Int(Tables.Row("InitRole", r.career), "asset");
		msg.speed = 5000;
		msg.avatar = DefaultAvatar();
		msg.curPos = new PVector2();
		msg.curPos.x = r.x;
		msg.curPos.y = r.z;
		msg.desPos = msg.curPos;
		msg.dir = new PVector2();
		msg.dir.y = 1;
		msg.guild_name = GuildName(r);
		return msg;
	}

	static JsonData Json(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		try
		{
			return JsonMapper.ToObject(text);
		}
		catch (Exception)
		{
			return null;
		}
	}
}
