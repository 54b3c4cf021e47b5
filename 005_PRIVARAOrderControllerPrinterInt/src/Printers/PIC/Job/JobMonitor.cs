/*
 * Polls print jobs handed over as PrintSystemJobInfo, keyed by queue full name and job ID, and
 * reports their progress to subscribers of Progress. A timer, whose interval comes from the
 * JobMonitorInterval setting, runs only while there is at least one subscriber and at least one
 * job. Subscribing and Add both try to start it, while unsubscribing and each tick try to stop it.
 * On each tick every JobInfo is refreshed and Progress is raised for those that report a change.
 * Jobs that have reached Printed, Canceled or Error are then dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Printing;
using System.Timers;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC.Job
{
    /// <summary>
    /// ジョブの印刷中のジョブの状態の監視を行います。
    /// </summary>
    internal class JobMonitor : IDisposable
    {
        public delegate void ProgressEventHandler(string in_printerName, int in_jobID, string in_jobName, JobStatus in_status, int in_unsent, int in_sent, int in_unSentToSent);

        public event ProgressEventHandler Progress
        {
            add
            {
                // A handler already in the invocation list is not added again, so subscribing
                // twice still gives one call per change.
                if (_progress == null || !_progress.GetInvocationList().Contains(value))
                {
                    _progress += value;
                }
                MonitoringStart();
            }
            remove
            {
                _progress -= value;
                // The timer stops here only when this was the last subscriber or no jobs are left.
                MonitoringStop();
            }
        }

        private event ProgressEventHandler _progress;

        public void MonitoringStart()
        {
            // The Enabled check keeps a timer that is already running from being started again.
            if (_progress != null && _jobs.Count > 0 && !_timer.Enabled)
            {
                _timer.Start();
            }
        }

        public void MonitoringStop()
        {
            if (_progress == null || _jobs.Count == 0)
            {
                _timer.Stop();
            }
        }

        /// <summary>
        /// 印刷キューの名前とジョブIDをキーとした、ジョブ情報の辞書。
        /// ConcurrentDictionary(TKey, TValue)は非ブロックのスレッドセーフな辞書です。
        /// </summary>
        /// <remarks>
        /// 進捗状態通知用のタイマーから参照されるジョブの一覧です。
        /// - ジョブの進捗通知に利用している。
        /// - ジョブの登録にはAdd(PrintSystemJobInfo)関数を利用する。
        /// </remarks>
        private readonly IDictionary<Tuple<string, int>, JobInfo> _jobs = new ConcurrentDictionary<Tuple<string, int>, JobInfo>();

        /// <summary>
        /// 印刷中ジョブの状態監視用タイマー。
        /// </summary>
        private readonly Timer _timer = new Timer();

        public JobMonitor()
        {
            _timer.Interval = Properties.Settings.Default.JobMonitorInterval.TotalMilliseconds;
            // Elapsed runs on a thread-pool thread, so Add may change the dictionary while this
            // handler runs; ConcurrentDictionary allows that during enumeration.
            _timer.Elapsed += (sender, e) =>
            {
                var stopwatch = Stopwatch.StartNew();
                foreach (var kvp in _jobs)
                {
                    var printerName = kvp.Key.Item1;
                    var info = kvp.Value;
                    info.Refresh();
                    // Progress is raised only when Refresh reports a change, not on every tick.
                    if (info.IsChanged)
                    {
                        Trace.WriteLine(string.Format(@"<-- Progress : PrinterName[{0}], JobID[{1}], JobName[{2}], Status[{3}], UnSentCount[{4}], SentCount[{5}], UnSentToSentCount[{6}]", printerName, info.ID, info.Name, info.Status, info.UnSentCount, info.SentCount, info.UnSentToSentCount));
                        _progress(printerName, info.ID, info.Name, info.Status, info.UnSentCount, info.SentCount, info.UnSentToSentCount);
                    }
                }

                // 完了したジョブ（Statusが Printed, Canceled, Error の物）
                var completedJobs = _jobs.Where(j => j.Value.Status == JobStatus.Printed || j.Value.Status == JobStatus.Canceled || j.Value.Status == JobStatus.Error)
                                         .Select(j => j.Key);
                // 印刷中ジョブの情報から完了したジョブの情報を削除
                foreach (var job in completedJobs)
                {
                    // Removing keys while the lazy completedJobs query is still walking the
                    // ConcurrentDictionary does not throw.
                    _jobs.Remove(job);
                }

                // 印刷中ジョブが無くなったらタイマーを止める
                MonitoringStop();
                stopwatch.Stop();
            };
        }

        ~JobMonitor()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Stops and releases the timer, then drops all jobs and subscribers; the finalizer
            // calls this as well.
            _timer.Stop();
            _timer.Close();
            _jobs.Clear();
            _progress = null;
        }

        public void Add(PrintSystemJobInfo in_job)
        {
            var key = Tuple.Create(in_job.HostingPrintQueue.FullName, in_job.JobIdentifier);
            // A job that is already being watched keeps its existing JobInfo, so adding it again
            // only checks whether the timer should start.
            if (!_jobs.ContainsKey(key))
            {
                _jobs.Add(key, new JobInfo(in_job));
            }
            MonitoringStart();
        }
    }
}
