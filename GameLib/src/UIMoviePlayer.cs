/*
 * Plays camera movies as chains of shots stored under consecutive integer keys from zero, where
 * each shot's start delegate gets PlayShot as its completion callback so that the next key plays
 * when the shot finishes. A movie comes from a table row, an array of shot IDs, prebuilt shots, or
 * manual pushes between StartPushShot and EndPushShot. CAMERA_INVERT entries and EndPushShot
 * reserve empty slots, which are filled with reversed shots as their source shots play. StartPlay
 * freezes the player role, AI, HP bars and camera, and can close the battle UI; PlayOver undoes
 * this according to the auto flags and then starts the next queued movie. Init must run first.
 */
using CYDATO;
using LitJson;
using System.Collections.Generic;

// 镜头电影管理
public class UIMoviePlayer
{
    public UIMovieShot movieShot;

    public void Init()
    {
        // Init must run before any playback or Clear, because both of them call into movieShot.
        movieShot = Main.Instance.camera.GetComponent<UIMovieShot>();
        movieShot.enabled = true;
        movieShot.Init();
    }

    // 是否正在播放电影
    public bool Playing()
    {
        if (movieShots == null)
            return false;
        if (movieQueue == null)
            return false;

        // A paused movie keeps its shots, so this stays true between EndPushShot and PopShot. It
        // becomes false only after PlayOver clears the shots and no movie is left in the queue.
        if (movieShots.Count == 0 && movieQueue.Count == 0)
            return false;

        return true;
    }

    // 清理
    public void Clear()
    {
        // 清理界面
        movieCallback = null;
        movieCallbackArg = null;

        movieShots.Clear();
        movieQueue.Clear();
        movieShot.Clear();

        // 表现恢复
        autoHideBattleUI = true;
        // Setter choices carry over from movie to movie; only this method puts them back to true.
        autoRestoreBattleUI = true;
        autoRestoreAi = true;
        autoDisableInput = true;
        autoRestoreBattleUI = true;
        autoRestoreHp = true;

        // 显示头顶
        UIHPBar.EnableDisplay(true);
    }

    // 设置自动关闭战场UI
    public void SetAutoHideBattleUI(bool auto)
    {
        autoHideBattleUI = auto;
    }

    // 设置自动恢复战场UI
    public void SetAutoRestoreBattleUI(bool auto)
    {
        autoRestoreBattleUI = auto;
    }

    // 设置自动恢复Ai
    public void SetAutoRestoreAi(bool auto)
    {
        autoRestoreAi = auto;
    }

    // 设置自动禁用引导
    public void SetAutoDisableInput(bool auto)
    {
        autoDisableInput = auto;
    }

    // 设置自动恢复血条
    public void SetAutoRestoreHp(bool auto)
    {
        autoRestoreHp = auto;
    }

    // 自动推入或手动推入
    public int PushShot(MovieShot shot)
    {
        // Keys run 0, 1, 2 and so on because every load clears the dictionary first, which makes
        // Count the next free key. PlayShot depends on this and stops at the first missing key.
        int index = movieShots.Count;
        movieShots[index] = shot;
        return index;
    }

    // 用于标记的空Shot
    public int PushNullShot()
    {
        // The null slot is filled by PlayShot with a reversed shot when the shot whose
        // invertShotIndex points here starts.
        return PushShot(null);
    }

    // 播放csv表 cb播放Over回调
    public void PlayMovie(ECsvMovie movie, MovieCallback callback = null, object arg = null)
    {
        // If shots are still held, playing or paused, a movie is busy, so this one waits in the
        // queue until PlayOver dequeues it.
        if (movieShots.Count != 0)
        {
            MovieContext context = new MovieContext(movie, callback, arg);
            movieQueue.Enqueue(context);
        }
        else
            PlayMovie(movie.c_shots, callback, arg);
    }

    // 播放csv字段 cb播放Over回调
    public void PlayMovie(int[] shots, MovieCallback callback = null, object arg = null)
    {
        if (shots == null)
            return;

        int length = shots.Length;
        if (length == 0)
            return;

        movieShots.Clear();

        // These span from the first to the last pushed shot of the camera range types. They are
        // not reset after an invert, so a later CAMERA_INVERT starts from the same first index
        // again.
        int startInvert = -1;
        int endInvert = -1;

        for (int i = 0; i < length; i++)
        {
            int shotID = shots[i];
            var shot = UIMovieShot.MakeShot(shotID);

            // INVERT之前
            if (shot.shotType != ECsvMovie.ShotType.CAMERA_INVERT)
            {
                int index = PushShot(shot);
                // The range check relies on the enum order between these two shot types.
                if ((shot.shotType >= ECsvMovie.ShotType.OUT_SKILL_CAMERA_ARROUND) && (shot.shotType <= ECsvMovie.ShotType.IN_START_CAMERA_ARRIVE))
                {
                    if (startInvert == -1)
                        startInvert = index;
                    endInvert = index;
                }
            }
            else
                NewInvertShots(startInvert, endInvert);
        }

        playIndex = 0;

        StartPlay(callback, arg);
    }

    // 创建反向镜头
    private void NewInvertShots(int start, int end)
    {
        // Placeholders are pushed from end down to start, so the reversed shots play in reverse
        // order. Example: start 0 and end 2 push slots 3, 4 and 5, giving shot 2 slot 3, shot 1
        // slot 4 and shot 0 slot 5. Shots in between that are outside the range types are reversed
        // too.
        for (int i = end; i > start - 1; i--)
        {
            // 创建反向Shot
            int index = PushNullShot();
            movieShots[i].invertShotIndex = index;
        }
    }

    // 播放Shot
    public void PlayMovie(MovieShot[] shots, MovieCallback callback = null, object arg = null)
    {
        movieShots.Clear();
        for (int i = 0, imax = shots.Length; i < imax; i++)
            PushShot(shots[i]);
        playIndex = 0;
        StartPlay(callback, arg);
    }

    // 开始推入
    public void StartPushShot()
    {
        movieShots.Clear();
    }

    // 结束推入
    public void EndPushShot(MovieCallback callback = null, object arg = null)
    {
        int lenth = movieShots.Count;
        if (lenth == 0)
            return ;

        int last = lenth - 1;

        // The chain first stops after the last pushed shot and holds that view. Example: with
        // shots 0 to 2, the first run plays 0, 1 and 2 and pauses; PopShot then plays slots 3, 4
        // and 5, the reversed shots 2, 1 and 0.
        movieShots[last].pause = true;

        // 创建关闭
        NewInvertShots(0, last);

        playIndex = 0;

        StartPlay(callback, arg);
    }

    // 播放一个出栈
    public void PopShot(MovieCallback callback = null, object arg = null)
    {
        if (movieShots.Count == 0)
            return;


        // playIndex is not reset, so playback resumes right after the paused shot, and StartPlay
        // clears pause.
        StartPlay(callback, arg);
    }

    // 开始播放
    private void StartPlay(MovieCallback callback = null, object arg = null)
    {
        movieCallback = callback;
        movieCallbackArg = arg;

        // 播放开始
        movieShot.Start();

        // Touch input from the guide finger stays off until PlayOver restores it.
        if (autoDisableInput)
            UINewbieGuide.Instance.Do(UINewbieGuide.EGuideDo.FingerUnEnable);

        // Role 停止
        if (MRole.Instance.eRole != null && MRole.Instance.eRole.ctrl != null)
        {
            MRole.Instance.eRole.ctrl.ForceIdle();
            MRole.Instance.eRole.ctrl.ClearActionCache();
        }

        // AI 停止
        (CAI.Instance as CAI).PauseAll(true);

        // 关闭头顶
        UIHPBar.EnableDisplay(false);

        // 关闭门提示箭头
        UIBattleDoorCtrl.Instance.HideArrows();

        // 相机控制关闭
        MRole.Instance.camera.SetCameraState(UIRoleCamera.CameraState.MANUAL);

        // 关闭战场UI
        if (autoHideBattleUI)
            Main.MsgProducerEx(SMsgDefine_Local.MSG_UI_BATTLE_DESTROY, null);

        // This reset is required for PopShot; otherwise PlayShot would end at once on the previous
        // pause.
        pause = false;

        // 开始播放
        PlayShot();
    }

    // pause
    private bool pause = false;

    // 播放一个镜头
    private void PlayShot(object arg = null)
    {
        // The chain ends past the last key, or when the shot that just called back was marked
        // pause.
        if (!movieShots.ContainsKey(playIndex) || pause)
        {
            // CALL BACK 
            PlayOver(); 
        }
        else
        {
            var shot = movieShots[playIndex++];
            if (shot.invertShotIndex != -1)
            {
                // 创建反向镜头
                var invert = UIMovieShot.MakeInvertShot(shot);
                // Reserved slots always come after their source shot, so each one is filled before
                // playback reaches it.
                movieShots[shot.invertShotIndex] = invert;
            }

            // This is read on the next callback, so a pause shot still plays in full before the
            // chain halts.
            pause = shot.pause;

            try
            {
                // Passing PlayShot as the callback links the shots: each shot advances the chain
                // by calling it when it finishes.
                shot.shotStart.Invoke(shot.shotParam, PlayShot, null);
            }
            catch (System.Exception e)
            {
                LUtil.LogError(e.ToString());
            }
        }
    }

    // 播放结束
    private void PlayOver()
    {
        // Input comes back on both paused and finished endings; the camera, UI, AI and queue are
        // handled only when not paused.
        Main.Instance.SetFingerActive(true);
        UINewbieGuide.Instance.Do(UINewbieGuide.EGuideDo.RestoreFinger);

        if (!pause)
        {
            //// 镜头复原
            MRole.Instance.camera.SetCameraState(UIRoleCamera.CameraState.AUTO_OVERLOOK_FOLLOW);

            /// UI 恢复 (a city keeps its UIMain, which the movie does not close)
            if (MScene.Instance.SceneType != ESceneType.UNKNOWN && MScene.Instance.SceneType != ESceneType.World && MScene.Instance.SceneType != ESceneType.City)
            {
                if (!UIBattleDone.Instance.IsActive && !UIBattleFinishReward.Instance.IsActive && autoRestoreBattleUI)
                    UIBattle.Instance.CreateUI();
            }

            movieShots.Clear();

            // CALL BACK
            if (movieCallback != null)
                movieCallback(movieCallbackArg);
            // The callback started another movie, so AI and HP stay paused for it and the queue
            // waits.
            if (movieShots.Count != 0)
                return;

            // AI 恢复
            if (autoRestoreAi)
            {
                (CAI.Instance as CAI).PauseAll(false);
            }

            // 显示头顶
            if (autoRestoreHp)
                UIHPBar.EnableDisplay(true);

            // 播放下一个movie
            if (movieQueue.Count > 0)
            {
                var context = movieQueue.Dequeue();
                // Dequeued only when idle, after the shots are cleared, so PlayMovie with a table
                // row would otherwise have queued it again.
                PlayMovie(context.movie.c_shots, context.callback, context.callbackArg);
            }
        }
        else
        {
            // CALL BACK
            if (movieCallback != null)
                movieCallback(movieCallbackArg);
        }
    }

    // 播放结束回调
    private MovieCallback movieCallback = null;
    private object movieCallbackArg = null;

    // 播放路线
    private bool autoHideBattleUI = true;
    private bool autoRestoreBattleUI = true;
    private bool autoRestoreAi = true;
    private bool autoDisableInput = true;
    private bool autoRestoreHp = true; 

    // Movie 队列 Over的时候 播放下一个MMovie
    private Queue<MovieContext> movieQueue = new Queue<MovieContext>();
    /// <summary>
    /// Keyed by play order rather than held in a list, so reserved slots can be assigned out of
    /// order.
    /// </summary>
    private Dictionary<int, MovieShot> movieShots = new Dictionary<int, MovieShot>();
    private int playIndex = -1;

    public delegate bool ShotRun(float deltaTime);
    public class MovieShot
    {
        public ECsvMovie.ShotType shotType;              // Shot类型;
        public ShotStart shotStart;         // 开始时的回调
        public JsonData shotParam;          // 参数
        public bool pause;                  // 停止
        public int invertShotIndex;         // 该shot反向后的Shot要放的位置;

        public MovieShot(ShotStart start, JsonData param, ECsvMovie.ShotType type)
        {
            shotStart = start;
            shotParam = param;
            shotType = type;
            pause = false;
            // -1 means no reversed shot is built for this shot.
            invertShotIndex = -1;
        }
    }

    // 播放完成回调
    public delegate void MovieCallback(object arg);
    /// <summary>
    /// Implementations must invoke callback with callbackArg when the shot ends, or playback never
    /// advances.
    /// </summary>
    public delegate void ShotStart(JsonData args, MovieCallback callback, object callbackArg);

    // 电影上下文
    private class MovieContext
    {
        public ECsvMovie movie;
        public MovieCallback callback;
        public object callbackArg;

        public MovieContext(ECsvMovie m, MovieCallback cb, object arg)
        {
            movie = m;
            callback = cb;
            callbackArg = arg;
        }
    }
}
