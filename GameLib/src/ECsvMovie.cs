using LitJson;
using System;

/// <summary>
/// One movie of Movie.csv: the MovieShot ids it plays in order.
/// </summary>
public class ECsvMovie : ECsvBase
{
	private uint m_id;
	private int[] m_c_shots;

	public override uint id
	{
		get { return m_id; }
	}

	public int[] c_shots
	{
		get { return m_c_shots; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("c_shots"):
			m_c_shots = ToArray_Int32(obj);
			break;
		}
	}

	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case ("id"):
				return new ECsvData(m_id);
			case ("c_shots"):
				return new ECsvData(m_c_shots);
			}
			return null;
		}
	}

	/// <summary>
	/// Shot kinds named by a shot's "act". The invertible camera shots lie between
	/// OUT_SKILL_CAMERA_ARROUND and IN_START_CAMERA_ARRIVE; ADD_SKIP is the last one with a handler
	/// (it sizes the handler table) and END, after it, means no shot is running.
	/// </summary>
	public enum ShotType
	{
		SHAKE, FLASH, VORTEX, CONTENT, PAUSE, VFX, VFX_MOVE, VFX_DEL,
		NPC_CREATE, NPC_APPEAR, NPC_MOVE, NPC_TALK, NPC_LEAVE, NPC_SCALE, NPC_ROTATE, NPC_STOP_AI, NPC_JOIN_TEAM, NPC_ACT, NPC_ALPHA, NPC_FOLLOW_ROLE, NPC_HIDE, NPC_UNSET_FOLLOW_ID, NPC_FORCE_IDLE, NPC_DIE, NPC_FACE_TO, NPC_CAST_SKILL,
		CAMERA_OPEN, CAMERA_SET_UPDATE, SET_CAMERA_STATE, MONTAGE, CAMERA_SET_BLUR, CAMERA_ZOOM, CAMERA_LOOK_AT_NPC, CAMERA_CLOSE_UP_NPC, CAMERA_SET_DEPTH, PLAY_CAMERA_MOVIE, CAMERA_INVERT,
		OUT_SKILL_CAMERA_ARROUND, CAMERA_MOVE, CAMERA_LOOK_AT, CAMERA_ROTATE, CAMERA_AROUD, IN_START_CAMERA_ARRIVE,
		SET_NPC_MOVIE, RIPPLE, SHOW_OBJECT,
		ROLE_AUTO_ATTACK, ROLE_APPEAR, ROLE_MOVE, ROLE_ACT, ROLE_CHANGE_WEAR, ROLE_FACE_TO, ROLE_ROLL, ROLE_CAST_SKILL, SET_ROLE_ROLL_CD,
		FRAME_ADD, FRAME_DEL, PAUSE_AI, ADD_BUFF, CLEAR_FX,
		MOVIE_AUTO_HIDE_BATTLE_UI, MOVIE_AUTO_RESTORE_BATTLE_UI, MOVIE_AUTO_RESTORE_AI, MOVIE_AUTO_RESTORE_HP, MOVIE_AUTO_DISABLE_INPUT,
		SHOW_SCENE_TIPS, DESTROY_SCENE_TIPS, SPAWN_MONSTER, PLAY_AUDIO, HIDE_RAIN, SET_SKILL_DELAY, SHOW_BATTLE_ARROW, SET_MAIN_PAUSE,
		ADD_SKIP,
		END,
	}

	/// <summary>
	/// The shot kind a shot's "act" names (case ignored); an unknown name throws.
	/// </summary>
	public static ShotType GetShotType(string act)
	{
		return (ShotType)Enum.Parse(typeof(ShotType), act, true);
	}
}
