/// <summary>
/// シーケンサ（リソース制約のあるモバイル向けに簡易実装）
/// フェードに使ってください
/// 半透明を点滅させたりとかそういうのはまだ無理かも
/// 
/// コルーチンでやれば？
/// っていう意見があってもいいと思うけど
/// Invokeと違ってAddした順番にまとめてシーケンシャルで処理できるメリットもあるので残しておく
/// </summary>
public class Sequencer
{
    /// <summary>
    /// Tag used by the overloads that take no tag.
    /// </summary>
    private const string DEFAULT_TAG = "DEFAULT_TAG";

    /// <summary>
    /// One queue per tag. Update only ever runs the head task of each queue, so the tasks in one
    /// tag run one after another while different tags advance side by side.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, Sequence> _tasks = new System.Collections.Generic.Dictionary<string, Sequence>();

    private class Sequence
    {
        /// <summary>
        /// While this is set, Update(tag) skips the queue entirely, so the head's elapsed time
        /// keeps growing and it may finish on the first frame after Resume.
        /// </summary>
        public bool paused;
        public System.Collections.Generic.List<TaskBase> tasks;

        public Sequence()
        {
            tasks = new System.Collections.Generic.List<TaskBase>();
        }

        public void Add(TaskBase task)
        {
            tasks.Add(task);
        }

        public int Count
        {
            get
            {
                return tasks.Count;
            }
        }

        public TaskBase this[int i]
        {
            get
            {
                return tasks[i];
            }
        }

        public void Remove(TaskBase task)
        {
            tasks.Remove(task);
        }
    }

    public class Task : TaskBase
    {}

    public abstract class TaskBase
    {
        public float startTimeSec;
        public float durationSec { get; set; }
        public bool isStarted;
        public bool isRunning;
        public bool isFinished;

        /// <summary>
        /// Callbacks default to no-ops, so a task can set only the ones it needs.
        /// </summary>
        public System.Action onStart = () => { };
        public System.Action<float> onUpdate = (time) => { };
        public System.Action onFinished = () => { };

        public void RunOnStart()
        {
            onStart();
        }

        public void RunOnUpdate(float time)
        {
            onUpdate(time);
        }

        public void RunOnFinished()
        {
            onFinished();
        }

        /// <summary>
        /// タスクが終わってるかどうか取得
        /// </summary>
        public bool IsFinished(float currentTimeSec)
        {
            // Uses a strict comparison: a task started at 2.0 with a duration of 0.5 is still
            // running at exactly 2.5 and finishes on the first frame after that.
            return (startTimeSec + durationSec) < currentTimeSec;
        }
    }
    /// <summary>
    /// Starts true and is cleared by any Add that carries tasks. IsFinished() sets it again once
    /// every queue is empty, and while it is set, Update, IsFinished(tag) and the force-finish
    /// methods return at once.
    /// </summary>
    private static bool allStopped = true;

    static void l(string str)
    {
        System.Console.WriteLine(str);
    }

    /// <summary>
    /// 強制終了用
    /// </summary>
    private class ForceFinishTask : TaskBase
    {}

    /// <summary>
    /// リセット
    /// </summary>
    public static void Reset(string tag)
    {
        // Drops the tag's queued tasks without calling their onFinished.
        _tasks[tag] = new Sequence();
    }

    public static void Reset()
    {
        // Discards every tag but leaves allStopped as it was.
        _tasks = new System.Collections.Generic.Dictionary<string, Sequence>();
    }

    /// <summary>
    /// タスク登録
    /// </summary>
    public static void Add(string tag, params TaskBase[] tasks)
    {
        if (!_tasks.ContainsKey(tag))
        {
            _tasks[tag] = new Sequence();
        }

        // An empty call still creates the tag's queue, which Pause and Resume rely on, but it
        // leaves allStopped untouched.
        if (tasks.Length == 0)
        {
            return;
        }

        foreach (var task in tasks)
        {
            _tasks[tag].Add(task);
        }
        allStopped = false;
    }

    /// <summary>
    /// タスク登録（tag付けなし）
    /// </summary>
    public static void Add(params TaskBase[] tasks)
    {
        Add(DEFAULT_TAG, tasks);
    }

    /// <summary>
    /// デフォルトのtagにActionを詰める
    /// </summary>
    public static void Add(float durationSec, System.Action onFinished)
    {
        Add(DEFAULT_TAG, new []{
            new Sequencer.Task() { durationSec = durationSec, onFinished = onFinished }
        });
    }

    /// <summary>
    /// Actionをtag付きで追加
    /// </summary>
    public static void Add(string tag, float durationSec, System.Action onFinished)
    {
        Add(tag, new []{
            new Sequencer.Task() { durationSec = durationSec, onFinished = onFinished }
        });
    }

    /// <summary>
    /// 終了してるか
    /// </summary>
    public static bool IsFinished()
    {
        // Returns true while any tag still has queued tasks and false once all are empty; at that
        // point allStopped is set, so the per-frame Update calls become no-ops.
        if (allStopped)
        {
            return false;
        }

        foreach (var task in _tasks)
        {
            if (task.Value.Count != 0)
            {
                return true;
            }
        }
        allStopped = true;
        return false;
    }

    /// <summary>
    /// 終了してるか
    /// </summary>
    public static bool IsFinished(string tag)
    {
        if (allStopped)
        {
            return false;
        }

        // True only when the tag exists and has at least one queued task.
        return !(!_tasks.ContainsKey(tag) || _tasks[tag] == null || _tasks[tag].Count == 0);
    }

    /// <summary>
    /// 毎フレーム読んでね
    /// </summary>
    public static void Update(string tag, float currentTimeSec)
    {
        if (allStopped)
        {
            return;
        }

        if (!IsFinished(tag))
        {
            return;
        }

        if (_tasks[tag].paused)
        {
            return;
        }

        // A pending force-finish marker takes priority over the normal stepping of the head.
        if (CheckForceFinish(tag))
        {
            return;
        }

        var head = _tasks[tag][0];
        // The starting frame only records the start time and runs onStart; onUpdate begins on the
        // next frame.
        if (!head.isStarted)
        {
            head.isStarted = true;
            head.isRunning = true;
            head.startTimeSec = currentTimeSec;
            head.RunOnStart();
            return;
        }

        if (!head.IsFinished(currentTimeSec))
        {
            // Passes the elapsed fraction of the duration: for a task started at 1.0 with a
            // duration of 2.0, a call at 2.0 passes 0.5.
            var time = (currentTimeSec - head.startTimeSec) / head.durationSec;
            head.RunOnUpdate(time);
        }
        else
        {
            head.isRunning = false;
            head.isFinished = true;
            head.RunOnFinished();
            // The next task becomes the head but does not start until the following Update call.
            _tasks[tag].Remove(head);
        }
    }

    /// <summary>
    /// 毎フレーム読んでね
    /// </summary>
    public static void Update(float currentTimeSec)
    {
        if (allStopped)
        {
            return;
        }

        // Iterates over a snapshot because a task callback may add a new tag to _tasks during the
        // loop.
        foreach (var tag in System.Linq.Enumerable.ToArray(_tasks))
        {
            if (tag.Value.Count != 0)
            {
                Update(tag.Key, currentTimeSec);
            }
        }
    }

    /// <summary>
    /// Tagを指定して強制終了
    /// </summary>
    public static void SetForceFinish(string tag)
    {
        if (allStopped)
        {
            return;
        }

        if (!IsFinished(tag))
        {
            return;
        }

        // The marker goes at the end, so every task queued before this call is finished at the
        // tag's next Update, while tasks added later stay queued.
        _tasks[tag].Add(new ForceFinishTask());
    }

    /// <summary>
    /// デフォルトのtagを指定して強制終了
    /// </summary>
    public static void SetForceFinish()
    {
        SetForceFinish(DEFAULT_TAG);
    }

    /// <summary>
    /// 登録されている全てのtagを強制終了
    /// </summary>
    public static void SetAllForceFinish()
    {
        if (allStopped)
        {
            return;
        }

        foreach (var tag in _tasks)
        {
            // 終了していないものだけ
            if (IsFinished(tag.Key))
            {
                _tasks[tag.Key].Add(new ForceFinishTask());
            }
        }
    }

    /// <summary>
    /// 強制終了タスクがあればそこまでのタスクを終了させる（二重にRunOnUpdate呼ばれても良いから）
    /// </summary>
    private static bool CheckForceFinish(string tag)
    {
        // 後ろから探す
        var forceFinishIndex = -1;
        // Searching from the back finds the last marker, so one pass clears everything queued
        // before it, including earlier markers.
        for (var i = _tasks[tag].Count - 1; 0 <= i; i--)
        {
            if (_tasks[tag][i] is ForceFinishTask)
            {
                forceFinishIndex = i;
                break;
            }
        }

        // もし見つかっていなければ何もしない
        if (forceFinishIndex == -1)
        {
            return false;
        }

        // 強制終了時のタスクまで実行
        for (var i = 0; i <= forceFinishIndex; i++)
        {
            // Tasks that never started still get onFinished, but they never get onStart or
            // onUpdate.
            _tasks[tag][i].RunOnFinished();
        }
        for (var i = forceFinishIndex; 0 <= i; i--)
        {
            // Removes from the back so that the indices of the entries still to be removed do not
            // shift.
            _tasks[tag].Remove(_tasks[tag][i]);
        }

        return true;
    }

    public static void Pause(string tag)
    {
        // Makes sure the tag has a queue so that setting paused cannot fail on a missing key.
        Add(tag);
        _tasks[tag].paused = true;
    }

    public static void Resume(string tag)
    {
        Add(tag);
        _tasks[tag].paused = false;
    }

    public static void Pause()
    {
        foreach (var task in _tasks)
        {
            task.Value.paused = true;
        }
    }

    public static void Resume()
    {
        foreach (var task in _tasks)
        {
            task.Value.paused = false;
        }
    }
}
