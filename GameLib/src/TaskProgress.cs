/*
 * Plain data records for a task's state, accept history and keyed progress, and for a section's
 * id, counters and state.
 */
using System.Collections.Generic;

public class TaskProgress
{
    public int task_id = 0;     //任务id
    public ETaskState state = ETaskState.None;  //状态
    public uint last_accept_time = 0;   //最后一次接取时间
    public int cycle_accept_num = 0;    //周期内接取次数
    public Dictionary<int, int> progress = new Dictionary<int, int>();  //任务进度
}

public class SectionProgress
{
    public static int GetMax = 3;
    public uint id;
    public int get;
    public int cur;
    public int state;
}
