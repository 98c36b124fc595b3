using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 逻辑定时器：Schedule 的动作在经过 delay 秒（Tick 传入的时间，即游戏时间）后执行一次。
/// </summary>
public class LogicScheduler
{
    class Task
    {
        public float time;
        public Action action;
    }

    private float now;
    private List<Task> tasks = new List<Task>();

    /// <summary>
    /// 延迟 delay 秒后执行一次 action。没有调用方依赖 key，同 key 不做替换。
    /// </summary>
    public void Schedule(Action action, float delay, string key = "")
    {
        tasks.Add(new Task { time = now + delay, action = action });
    }

    /// <summary>
    /// 推进 dt 秒，按到期先后执行到期的动作（同时到期的按加入顺序）。
    /// 动作里新加的定时留到以后的 Tick。
    /// </summary>
    public void Tick(float dt)
    {
        now += dt;
        List<Task> due = tasks.Where(t => t.time <= now).OrderBy(t => t.time).ToList();
        if (due.Count == 0)
        {
            return;
        }
        tasks.RemoveAll(t => t.time <= now);
        foreach (Task t in due)
        {
            t.action();
        }
    }
}
