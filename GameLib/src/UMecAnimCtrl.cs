using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the actor controllers (UActorCtrl, UIPartnerFollow), and the one a model in a window
/// carries (ActorManager.UICreateCallBack adds it): keeps the current animation state
/// in mAnimData, plays it on the model's Animator (and on the pendant and mount animators), and
/// calls the handlers registered with RegisterAnimEvent when a state begins or its clip ends.
/// Clip ends are timed here (normalized time grows by deltaTime / clip length), so the events
/// come even when the Animator has no clips.
/// </summary>
public class UMecAnimCtrl : MonoBehaviour
{
	public delegate void AnimEvent(AnimData animData);
	public delegate void OnForceEnd(bool isCut);

	//各状态动作的名字哈希, InitHashs 里生成
	protected static int[] IdleHashs;
	protected static int[] MoveHashs;
	protected static int[] SeekHashs;
	protected static int[] HitHashs;
	protected static int[] DieHashs;
	protected static int[] ReliveHashs;
	protected static int[] ShowHashs;
	private const int MAX_ACT = 10;
	protected static int[] AttackHashs;
	protected static int[] SkillHashs;
	protected static int[] RestoreHashs;

	protected Animator animator;
	protected Animator pendentAnimator;
	protected Animator mountAnimator;
	protected Vector3 mountOffset = Vector3.zero;
	protected int mountKind = 0;

	protected AnimData mAnimData = new AnimData();
	protected bool mIsDie = false;
	protected bool isBattleField = false;

	private Dictionary<UState, AnimEvent> mBeginEvents = new Dictionary<UState, AnimEvent>();
	private Dictionary<UState, AnimEvent> mEndEvents = new Dictionary<UState, AnimEvent>();
	private bool mBeginPending = false;
	private bool mEndSent = false;

	// Clips played by name with PlayForce, one after another.
	private string[] mForceClips = null;
	private int mForceIndex = 0;
	private float mForceTime = 0f;
	private OnForceEnd mForceEnd = null;

	/// <summary>
	/// Builds the name hashes once for every controller (Main calls it at start).
	/// </summary>
	public static void InitHashs()
	{
		IdleHashs = MakeHashs(Enum.GetNames(typeof(UIdle)), "Idle_");
		MoveHashs = MakeHashs(Enum.GetNames(typeof(UMove)), "Move_");
		SeekHashs = MakeHashs(Enum.GetNames(typeof(USeek)), "Seek_");
		HitHashs = MakeHashs(Enum.GetNames(typeof(UHit)), "Hit_");
		DieHashs = MakeHashs(Enum.GetNames(typeof(URelive)), "Die_");
		ReliveHashs = MakeHashs(Enum.GetNames(typeof(URelive)), "Relive_");
		ShowHashs = MakeHashs(Enum.GetNames(typeof(UShow)), "Show_");
		string[] acts = new string[MAX_ACT];
		for (int i = 0; i < MAX_ACT; i++)
		{
			acts[i] = i.ToString();
		}
		AttackHashs = MakeHashs(acts, "Attack_");
		SkillHashs = MakeHashs(acts, "Skill_");
		RestoreHashs = MakeHashs(acts, "Restore_");
	}

	private static int[] MakeHashs(string[] names, string prefix)
	{
		int[] hashs = new int[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			hashs[i] = Animator.StringToHash(prefix + names[i]);
		}
		return hashs;
	}

	private static int HashOf(int[] hashs, int act)
	{
		if (hashs == null)
		{
			InitHashs();
			return 0;
		}
		return (act >= 0 && act < hashs.Length) ? hashs[act] : 0;
	}

	void Awake()
	{
		_AwakeEvent();
	}

	protected virtual void _AwakeEvent()
	{
		if (IdleHashs == null)
		{
			InitHashs();
		}
	}

	/// <summary>
	/// Finds the model's Animator and starts from idle, alive.
	/// </summary>
	public void Init()
	{
		animator = GetComponent<Animator>();
		if (animator == null)
		{
			animator = GetComponentInChildren<Animator>();
		}
		if (animator == null)
		{
			animator = gameObject.AddComponent<Animator>();
		}
		mIsDie = false;
		mBeginEvents.Clear();
		mEndEvents.Clear();
		mAnimData.Set(UState.Idle, (int)UIdle.Idle, HashOf(IdleHashs, (int)UIdle.Idle));
	}

	/// <summary>
	/// isBegin true: called when the state starts (next LateUpdate); false: called once when its
	/// clip has played through (NormalizedTime >= 1).
	/// </summary>
	protected void RegisterAnimEvent(UState state, bool isBegin, AnimEvent callback)
	{
		if (isBegin)
		{
			mBeginEvents[state] = callback;
		}
		else
		{
			mEndEvents[state] = callback;
		}
	}

	public bool IsMoving
	{
		get { return mAnimData.State == UState.Move; }
	}

	public bool IsDie
	{
		get { return mIsDie; }
	}

	public bool IsHit
	{
		get { return mAnimData.State == UState.Hit; }
	}

	public bool IsSkilling
	{
		get { return mAnimData.State == UState.Skill || mAnimData.State == UState.Attack; }
	}

	/// <summary>
	/// Playback speed of the model (1 normal).
	/// </summary>
	public void SetSpeed(float speed)
	{
		if (animator != null)
		{
			animator.speed = speed;
		}
	}

	public bool CanSkill
	{
		get
		{
			return !mIsDie && (mAnimData.State == UState.Idle || mAnimData.State == UState.Move);
		}
	}

	#region Play

	public virtual void PlayIdle()
	{
		PlayIdle(isBattleField ? UIdle.Fight : UIdle.Idle);
	}

	public void PlayIdle(UIdle idle, float fade = 0.1f)
	{
		Play(UState.Idle, (int)idle, HashOf(IdleHashs, (int)idle), fade);
	}

	public void PlayMove(UMove move = UMove.Run, float fade = 0.1f)
	{
		Play(UState.Move, (int)move, HashOf(MoveHashs, (int)move), fade);
	}

	public void PlaySeek(USeek seek, float fade = 0.1f)
	{
		Play(UState.Move, (int)seek, HashOf(SeekHashs, (int)seek), fade);
	}

	public void PlayAttack(int atkAnim, int index)
	{
		Play(UState.Attack, atkAnim, HashOf(AttackHashs, atkAnim), 0f);
	}

	public void PlaySkill(int atkAnim, uint skillStageId)
	{
		Play(UState.Skill, atkAnim, HashOf(SkillHashs, atkAnim), 0f);
	}

	public void PlayRestore(int atkPost)
	{
		Play(UState.Restore, atkPost, HashOf(RestoreHashs, atkPost), 0.05f);
	}

	public void PlayHit(UHit hit, float fade = 0.05f)
	{
		Play(UState.Hit, (int)hit, HashOf(HitHashs, (int)hit), fade);
	}

	public void PlayDie(URelive kind = URelive.Revive, float fade = 0.1f)
	{
		mIsDie = true;
		Play(UState.Die, (int)kind, HashOf(DieHashs, (int)kind), fade);
	}

	public virtual void PlayRelive()
	{
		PlayRelive(URelive.Revive);
	}

	public void PlayRelive(URelive kind)
	{
		mIsDie = false;
		Play(UState.Relive, (int)kind, HashOf(ReliveHashs, (int)kind), 0.1f);
	}

	public void PlayShow(UShow show, float fade = 0.1f)
	{
		Play(UState.Show, (int)show, HashOf(ShowHashs, (int)show), fade);
	}

	/// <summary>
	/// Plays the named clips (e.g. "Skill.ShieldA") one after another in the skill state; onEnd
	/// gets false when the last one has played, true when another state cut them short.
	/// </summary>
	public void PlayForce(string[] clips, OnForceEnd onEnd)
	{
		CutForce();
		if (clips == null || clips.Length == 0)
		{
			if (onEnd != null)
				onEnd(false);
			return;
		}
		mForceClips = clips;
		mForceIndex = 0;
		mForceTime = 0f;
		mForceEnd = onEnd;
		PlayForceClip();
	}

	private void PlayForceClip()
	{
		int hash = Animator.StringToHash(mForceClips[mForceIndex]);
		mAnimData.Set(UState.Skill, mForceIndex, hash);
		mBeginPending = true;
		CrossFade(animator, hash, 0.1f);
		CrossFade(pendentAnimator, hash, 0.1f);
	}

	private void CutForce()
	{
		if (mForceClips == null)
			return;
		OnForceEnd end = mForceEnd;
		mForceClips = null;
		mForceEnd = null;
		if (end != null)
			end(true);
	}

	private void Play(UState state, int act, int hash, float fade)
	{
		CutForce();
		mAnimData.Set(state, act, hash);
		mBeginPending = true;
		CrossFade(animator, hash, fade);
		CrossFade(pendentAnimator, hash, fade);
		// The mount only walks or stands.
		if (state == UState.Move || state == UState.Idle)
		{
			CrossFade(mountAnimator, hash, fade);
		}
	}

	private static void CrossFade(Animator anim, int hash, float fade)
	{
		if (anim == null || hash == 0)
		{
			return;
		}
		if (fade > 0f)
		{
			anim.CrossFade(hash, fade);
		}
		else
		{
			anim.Play(hash);
		}
	}

	#endregion

	#region Pendant / Mount

	public void SetPendentAnimator(Transform xform)
	{
		pendentAnimator = (xform == null) ? null : xform.GetComponentInChildren<Animator>();
	}

	public void SetMountAnimator(Transform xform, int kind, Vector3 offset)
	{
		mountKind = kind;
		mountOffset = offset;
		mountAnimator = (xform == null) ? null : xform.GetComponentInChildren<Animator>();
	}

	#endregion

	/// <summary>
	/// Length in seconds of the clip of a state, for the end events.
	/// </summary>
	protected virtual float ClipLength(UState state)
	{
		switch (state)
		{
			case UState.Hit:
			case UState.Restore:
				return 0.5f;
			case UState.Show:
				return 1.5f;
			default:
				return 1f;
		}
	}

	void LateUpdate()
	{
		AnimEvent callback;
		// A state set again (by Play or by a handler through AnimData.Set) starts at 0.
		if (mAnimData.NormalizedTime == 0f)
		{
			mEndSent = false;
		}
		if (mBeginPending)
		{
			mBeginPending = false;
			if (mBeginEvents.TryGetValue(mAnimData.State, out callback) && callback != null)
			{
				callback(mAnimData);
			}
		}

		if (mForceClips != null)
		{
			mForceTime += Time.deltaTime;
			if (mForceTime >= ClipLength(UState.Skill))
			{
				mForceTime = 0f;
				mForceIndex++;
				if (mForceIndex < mForceClips.Length)
				{
					PlayForceClip();
				}
				else
				{
					OnForceEnd end = mForceEnd;
					mForceClips = null;
					mForceEnd = null;
					if (end != null)
						end(false);
				}
			}
			return;
		}

		UState state = mAnimData.State;
		float length = ClipLength(state);
		float t = mAnimData.NormalizedTime + ((length > 0f) ? Time.deltaTime / length : 1f);
		mAnimData.SetNormalizedTime(t);
		if (t >= 1f && !mEndSent && mEndEvents.TryGetValue(state, out callback) && callback != null)
		{
			// Sent once per played state; a handler that plays another state resets it.
			mEndSent = true;
			callback(mAnimData);
		}
	}
}
