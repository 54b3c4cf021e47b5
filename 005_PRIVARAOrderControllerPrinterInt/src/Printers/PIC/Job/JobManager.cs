/*
 * Tracks print jobs for one printer in a concurrent set, each tagged with a task ID, a page ID
 * within that task, and its copy number out of the total copies. A caller starts a task with
 * NewTask, takes page IDs from NewPage, registers each copy with Add and ends the task with
 * CloseTask, which stores a terminal entry holding only the task ID. Jobs are removed by printer
 * job ID and name as they go away. A task counts as completed when nothing but its terminal entry,
 * or nothing at all, is left for it. Once a task is closed, Add accepts no further entries for it.
 */
using PRIVARA.OrderController.PrinterInterface.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC.Job
{
    /// <summary>
    /// ジョブの管理を行います。
    /// </summary>
    /// <remarks>
    /// プリンターが空いていない時に複数ジョブが同時に実行される場合があります。<br />
    /// タスクとページIDは一意にするとともに、枚数分印刷を開始した時点でプリンターにジョブが登録されていない場合は印刷が終了したと判断していました。<br />
    /// (＝初枚目を印刷後、プリンターにジョブが登録されるまでの3秒以内にフォーカスを合わせると印刷が終了したと判断する)<br />
    /// これを回避するために登録したジョブが削除されたタイミングで印刷完了とすることで、処理の整理も兼ねています。
    /// </remarks>
    internal class JobManager
    {
        /// <summary>
        /// One registered copy; a terminal entry is a Job with every field except TaskID left at
        /// its default.
        /// </summary>
        private class Job
        {
            public int ID { get; set; }

            public string Name { get; set; }

            public long TaskID { get; set; }

            public long PageID { get; set; }


            public long CopyNo { get; set; }

            public long Copies { get; set; }


            // ID, Name, TaskID, PageID, CopyNo, Copiesの値が一致する場合は比較対象は等しいとする
            public bool Equals(Job in_job)
            {
                // IsClosed, IsCompleted and GetJobInfos use this overload to recognise a task's
                // terminal entry, by comparing each entry against a fresh TerminalJob.
                return ID == in_job.ID && Name == in_job.Name
                    && TaskID == in_job.TaskID && PageID == in_job.PageID
                    && CopyNo == in_job.CopyNo && Copies == in_job.Copies;
            }
        }


        // ジョブの一覧（重複は許さない）
        private readonly ConcurrentHashSet<Job> _jobs = new ConcurrentHashSet<Job>();

        // 現在のタスクID（初期値は0）
        private long _currentTaskID;

        // 現在のページID（初期値は0）
        private long _currentPageID;


        //========================================


        /// <summary>
        /// プリンターIDを取得します。
        /// </summary>
        public long PrinterID
        {
            get;
            private set;
        }

        //========================================

        /// <summary>
        /// プリンター管理オブジェクトのインスタンスを生成します。
        /// </summary>
        /// <param name="in_printerID">プリンターID</param>
        public JobManager(long in_printerID)
        {
            PrinterID = in_printerID;
        }

        //========================================

        /// <summary>
        /// 終端ジョブを取得します。
        /// </summary>
        /// <param name="in_taskID">タスクID</param>
        /// <returns>終端ジョブ</returns>
        /// <remarks>終端ジョブはTaskID以外の値をすべて初期値とします。</remarks>
        private Job TerminalJob(long in_taskID)
        {
            // A terminal entry has ID 0, a null Name, and zero page and copy values, so it is
            // matched only through Equals against another TerminalJob with the same task ID.
            return new Job()
            {
                TaskID = in_taskID
            };
        }

        /// <summary>
        /// ジョブを取得します。
        /// </summary>
        /// <param name="in_jobID">ジョブID</param>
        /// <param name="in_jobName">ジョブ名</param>
        /// <returns>ジョブ。一致するジョブが存在しない場合はnullを返す</returns>
        private Job GetJob(int in_jobID, string in_jobName)
        {
            // Matches by printer job ID and name only. If several entries share both, whichever
            // the set enumerates first is returned, and asking for ID 0 with a null name can
            // return a terminal entry.
            return _jobs.FirstOrDefault(j => j.ID == in_jobID && j.Name == in_jobName);
        }

        /// <summary>
        /// 新しいタスクIDとそれに応じたページIDのセットを払い出します。
        /// </summary>
        /// <returns>新しいタスクID</returns>
        public long NewTask()
        {
            // A current task that was never closed is closed before it is replaced, so it stops
            // accepting new entries; a value of 0 means no task has been started yet.
            if (_currentTaskID != 0 && !IsClosed(_currentTaskID))
            {
                CloseTask();
            }
            // Page numbering restarts with each task, so the first NewPage call after this returns
            // 1.
            _currentTaskID = KeyGenerator.UniqueID();
            _currentPageID = 0;

            return _currentTaskID;
        }

        /// <summary>
        /// 現在のタスクを終了します。
        /// </summary>
        public void CloseTask()
        {
            // Calling this again for the same task adds nothing, because Add skips tasks that are
            // already closed; before any NewTask call it closes task ID 0.
            Add(TerminalJob(_currentTaskID));
        }

        /// <summary>
        /// 印刷されなかったタスクをジョブ管理に残さないように削除します。
        /// </summary>
        /// <param name="in_taskID">タスクID</param>
        public void DeleteTask(long in_taskID)
        {
            // ToList takes a snapshot first, so entries are removed from the set only after the
            // query has finished. The terminal entry is removed too, leaving the task neither
            // closed nor holding jobs.
            _jobs.Where(j => j.TaskID == in_taskID).ToList().ForEach(j => Remove(j));
        }

        /// <summary>
        /// 新しいページIDを払い出します。
        /// </summary>
        /// <returns>払い出したページID</returns>
        public long NewPage()
        {
            // The pre-increment gives page IDs 1, 2, 3 and so on within the current task.
            return ++_currentPageID;
        }

        /// <summary>
        /// ジョブをジョブ管理に登録します。
        /// </summary>
        /// <param name="in_taskID">タスクID</param>
        /// <param name="in_pageID">ページID</param>
        /// <param name="in_copyNo">何枚目か</param>
        /// <param name="in_copies">枚数</param>
        /// <param name="in_jobID">ジョブID</param>
        /// <param name="in_jobName">ジョブ名</param>
        /// <see cref="Add(Job)"/>
        public void Add(long in_taskID, long in_pageID, long in_copyNo, long in_copies, int in_jobID, string in_jobName)
        {
            Add(new Job()
            {
                ID = in_jobID,
                Name = in_jobName,
                TaskID = in_taskID,
                PageID = in_pageID,
                CopyNo = in_copyNo,
                Copies = in_copies
            });
        }

        /// <summary>
        /// ジョブをジョブ管理に登録します。
        /// </summary>
        /// <param name="in_job">ジョブ</param>
        /// <remarks>
        /// すでに登録されているタスクの場合はジョブ管理に登録されません。<br />
        /// 初枚目でキャンセルするとplot setupでキャンセルされて、以降のタスクが募集を開始してしまうのを回避するために追加しています。
        /// </remarks>
        private void Add(Job in_job)
        {
            // 登録されたタスクでないことを確認
            if (!IsClosed(in_job.TaskID))
            {
                // コレクションにはスレッドセーフな操作でジョブを追加
                bool succeeded = _jobs.TryAdd(in_job);
                // Nothing is logged for entries rejected because their task is closed; a logged
                // succeeded=False comes from TryAdd itself.
                Trace.WriteLine(string.Format(@"Job Add. succeeded=""{0}"" [{1}:{2}], <{3}-{4}-{5}>", succeeded, in_job.ID, in_job.Name, PrinterID, in_job.TaskID, in_job.PageID));
            }
        }

        /// <summary>
        /// ジョブを削除します。
        /// </summary>
        /// <param name="in_jobID">ジョブID</param>
        /// <param name="in_jobName">ジョブ名</param>
        public void Remove(int in_jobID, string in_jobName)
        {
            // 削除対象を取得
            Job job = GetJob(in_jobID, in_jobName);
            // A job that is not registered gives null here, and Remove(Job) then does nothing.
            Remove(job);
        }

        /// <summary>
        /// ジョブを削除します。
        /// </summary>
        /// <param name="in_job">削除対象のジョブ。削除する対象がない場合はnull</param>
        private void Remove(Job in_job)
        {
            if (in_job != null)
            {
                // コレクションにはスレッドセーフな操作でジョブを削除
                bool succeeded = _jobs.TryRemove(in_job);
                // Uses the same [ID:name] <printer-task-page> layout as the Add log, so the two
                // log lines can be paired when tracing a job.
                Trace.WriteLine(string.Format(@"Job Remove. succeeded=""{0}"" [{1}:{2}], <{3}-{4}-{5}>", succeeded, in_job.ID, in_job.Name, PrinterID, in_job.TaskID, in_job.PageID));
            }
        }

        /// <summary>
        /// タスクが終了しているかを返します。
        /// </summary>
        /// <param name="in_taskID">タスクID</param>
        /// <returns>既に登録された印刷タスクならtrueを返す</returns>
        private bool IsClosed(long in_taskID)
        {
            // Add refuses a second terminal entry once a task is closed, so the count is 0 or 1,
            // and a count of 1 means closed.
            return _jobs.Count(j => j.Equals(TerminalJob(in_taskID))) == 1;
        }

        #region ジョブ状態取得


        /// <summary>
        /// ジョブIDとジョブ名からジョブが最初であるかを返します。
        /// </summary>
        /// <param name="in_jobID">ジョブID</param>
        /// <param name="in_jobName">ジョブ名</param>
        /// <returns>最初のジョブならtrueを返す</returns>
        public bool IsFirstCopy(int in_jobID, string in_jobName)
        {
            // 印刷するジョブを取得
            Job job = GetJob(in_jobID, in_jobName);

            // ジョブが存在していて、最初のジョブならtrue
            return job != null && job.CopyNo <= 1;
        }

        /// <summary>
        /// ジョブIDとジョブ名からジョブが最後であるかを返します。
        /// </summary>
        /// <param name="in_jobID">ジョブID</param>
        /// <param name="in_jobName">ジョブ名</param>
        /// <returns>最後のジョブならtrueを返す</returns>
        public bool IsLastCopy(int in_jobID, string in_jobName)
        {
            // 印刷するジョブを取得
            Job job = GetJob(in_jobID, in_jobName);

            // ジョブが存在していて、最後のジョブならtrue
            return job != null && job.CopyNo == job.Copies;
        }

        /// <summary>
        /// タスクの印刷が完了しているかを返します。
        /// </summary>
        /// <param name="in_taskID">タスクID</param>
        /// <returns>印刷が完了しているならtrueを返す</returns>
        public bool IsCompleted(long in_taskID)
        {
            // A closed task whose copies have all been removed leaves only its terminal entry, so
            // All returns true, and one remaining copy makes it false. All also returns true for a
            // task with no entries at all, such as an unknown ID or one cleared by DeleteTask.
            return _jobs.Where(j => j.TaskID == in_taskID)
                        .All(j => j.Equals(TerminalJob(in_taskID)));
        }

        /// <summary>
        /// ジョブIDとジョブ名からジョブが登録されているかを返します。
        /// </summary>
        /// <param name="in_jobID">ジョブID</param>
        /// <param name="in_jobName">ジョブ名</param>
        /// <returns>ジョブが登録されていたらtrueを返す</returns>
        /// <see cref="IsFirstCopy(int, string)" />
        public bool HasJob(int in_jobID, string in_jobName)
        {
            // Uses the same lookup as GetJob, so the same ID-and-name matching rules apply.
            return GetJob(in_jobID, in_jobName) != null;
        }

        /// <summary>
        /// ジョブIDとジョブ名からタスクIDとページIDを取得します。
        /// </summary>
        /// <param name="in_jobID">ジョブID</param>
        /// <param name="in_jobName">ジョブ名</param>
        /// <returns>指定したジョブが登録されていたらタスクIDとページID。登録されていない場合は(0, 0)を返す</returns>
        public Tuple<long, long> GetPrintIDs(int in_jobID, string in_jobName)
        {
            Job job = GetJob(in_jobID, in_jobName);
            if (job == null)
            {
                return Tuple.Create(0L, 0L);
            }
            return Tuple.Create(job.TaskID, job.PageID);
        }

        /// <summary>
        /// 指定したタスク内のジョブ情報一覧を返します。
        /// </summary>
        /// <param name="in_taskID">タスクID</param>
        /// <returns>ジョブ情報一覧</returns>
        public IEnumerable<Tuple<int, string>> GetJobInfos(long in_taskID)
        {
            // Excludes the terminal entry and orders by page, then by copy number, so copies 1 to
            // 3 of page 1 come before copy 1 of page 2. The query is lazy and reads the set only
            // when it is enumerated.
            return _jobs.Where(j => j.TaskID == in_taskID && !j.Equals(TerminalJob(in_taskID)))
                        .OrderBy(j => j.PageID)
                        .ThenBy(j => j.CopyNo)
                        .Select(j => Tuple.Create(j.ID, j.Name));
        }

        #endregion
    }
}
