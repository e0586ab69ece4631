/*
 * Holds one shared download queue and works through it one item at a time. Every PlayDownload
 * overload marks items Waiting and starts RunAsync if it is not already running. RunAsync takes
 * the first Waiting item and downloads it through FileService. It then raises DownloadCompleted,
 * unless the item was deleted or paused before finishing. Pause and delete change an item's
 * status, and ask FileService to pause when that item is the one in progress. RunAsync clears that
 * pause flag after each download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ShaneControl.Service;

namespace RaldaVel.Background
{
    /// <summary>
    /// 后台下载队列：按加入顺序逐个下载到 DownloadDirectory\FileName，暂停的项留在队列里可继续下载
    /// </summary>
    public class DownloadFileManager
    {
        public static DownloadFileManager Manager { get; } = new DownloadFileManager();

        public List<BackgroundFileItem> DownloadList { get; } = new List<BackgroundFileItem>();

        public bool IsStarted { get; private set; }

        /// <summary>
        /// 下载进度，sender 为 BackgroundFileItem
        /// </summary>
        public event EventHandler<UpDownProgressEventArgs> DownloadProgressChanged;

        /// <summary>
        /// 下载结束，sender 为 BackgroundFileItem；ProgressPercentage 为 -1 表示失败
        /// </summary>
        public event EventHandler<UpDownProgressEventArgs> DownloadCompleted;

        // 建立队列的（界面）线程：从后台线程开始下载时，事件仍在该线程上触发
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        /// <summary>
        /// The item RunAsync is downloading. It becomes null when the loop finds no Waiting item.
        /// Pause and delete compare against it.
        /// </summary>
        private BackgroundFileItem current;
        /// <summary>
        /// Delete awaits this, so the file is removed only after the download in progress has
        /// stopped.
        /// </summary>
        private Task currentTask = Task.CompletedTask;

        public void PlayDownload() => PlayDownload("");

        /// <summary>
        /// 编号为空时开始队列中等待的项，否则继续下载该项
        /// </summary>
        public void PlayDownload(string fileId)
        {
            // Resuming by id sets every entry with that id back to Waiting.
            if (!string.IsNullOrEmpty(fileId))
                DownloadList.Where(p => p.FileId == fileId).ToList().ForEach(p => p.Status = DownloadStatus.Waiting);
            // IsStarted keeps a single loop running. Further calls only change statuses, which the
            // running loop picks up.
            if (!IsStarted)
            {
                IsStarted = true;
                // Started here when there is no captured context or the call is already on it.
                // Otherwise it is posted, so the loop and its events run on the captured context.
                if (context == null || context == SynchronizationContext.Current) _ = RunAsync();
                else context.Post(_ => _ = RunAsync(), null);
            }
        }

        public void PlayDownload(List<BackgroundFileItem> list)
        {
            // A null list adds nothing but still starts the queue.
            foreach (var item in list ?? new List<BackgroundFileItem>())
            {
                var old = DownloadList.FirstOrDefault(p => p.FileId == item.FileId);
                // An id already queued is not added again. The existing entry is set back to
                // Waiting and keeps its own URL and directory.
                if (old == null) DownloadList.Add(item);
                else old.Status = DownloadStatus.Waiting;
            }
            PlayDownload("");
        }

        public void PauseDownload(string fileId)
        {
            // Status is set before the service is paused. When the download returns, RunAsync sees
            // Pause and, if no 100% report arrived, skips the completion event.
            DownloadList.Where(p => p.FileId == fileId).ToList().ForEach(p => p.Status = DownloadStatus.Pause);
            if (current?.FileId == fileId) FileService.ServiceInstance.SetPauseDownload(true);
        }

        public void PauseAllDownload()
        {
            DownloadList.ForEach(p => p.Status = DownloadStatus.Pause);
            if (current != null) FileService.ServiceInstance.SetPauseDownload(true);
        }

        public Task DeleteDownload(string fileId) => Delete(DownloadList.Where(p => p.FileId == fileId).ToList());

        public Task DeleteAllDownload() => Delete(DownloadList.ToList());

        /// <summary>
        /// 移出队列，停下正在下载的项，删除已下载的部分文件
        /// </summary>
        private async Task Delete(List<BackgroundFileItem> items)
        {
            // Status None makes RunAsync skip reporting when the stopped download returns. Removal
            // from the list keeps the item from being picked again.
            items.ForEach(p => { p.Status = DownloadStatus.None; DownloadList.Remove(p); });
            if (current != null && items.Any(p => p.FileId == current.FileId))
            {
                FileService.ServiceInstance.SetPauseDownload(true);
                // Any exception from the stopped download is ignored, so deletion still goes
                // ahead.
                try { await currentTask; } catch (Exception) { }
            }
            // A null directory gives a path relative to the current directory.
            foreach (var path in items.Select(p => Path.Combine(p.DownloadDirectory ?? "", p.FileName)))
            {
                if (File.Exists(path)) File.Delete(path);
            }
        }

        private async Task RunAsync()
        {
            // Each pass takes the first Waiting item in list order, so a resumed item keeps its
            // place in the queue.
            while ((current = DownloadList.FirstOrDefault(p => p.Status == DownloadStatus.Waiting)) != null)
            {
                var item = current;
                item.Status = DownloadStatus.Downloading;
                // Other entries with the same id are dropped, so the same file is not fetched
                // twice.
                DownloadList.RemoveAll(p => p != item && p.FileId == item.FileId);
                UpDownProgressEventArgs done = null;
                currentTask = FileService.ServiceInstance.DownloadFile(item.DownloadUrl, item.FileName, item.DownloadDirectory, (s, e) =>
                {
                    // A report of 100% or more is held back for DownloadCompleted instead of being
                    // raised as progress.
                    if (e.ProgressPercentage >= 100) done = e;
                    else DownloadProgressChanged?.Invoke(item, e);
                });
                // A failed download is caught here. done stays null, and -1 is reported below.
                try { await currentTask; } catch (Exception) { }
                // Clears any pause flag set by pause or delete, so the next item can download.
                FileService.ServiceInstance.SetPauseDownload(false);
                // 删除的项、未完成就暂停的项不报告
                if (item.Status == DownloadStatus.None || (done == null && item.Status == DownloadStatus.Pause)) continue;
                // The finished or failed item leaves the queue. A paused, unfinished item stays in
                // the queue to be resumed.
                DownloadList.RemoveAll(p => p.FileId == item.FileId);
                DownloadCompleted?.Invoke(item, done ?? new UpDownProgressEventArgs(-1, 0, 0));
            }
            // Reset once no Waiting item remains, so a later PlayDownload starts a new loop.
            IsStarted = false;
        }
    }
}
