/*
 * Plays an English picture book whose pages live in a local per-book database, and moves between
 * the books in BookList. LoadPictureBookDB opens that database under the "PictureBook" folder,
 * naming it with the MD5 of PictureBookId. LoadPictureBookPageInfo then builds each page from its
 * image, its concatenated audio bytes and its decrypted click-read regions. Moving to the next or
 * previous book downloads it first if needed, then sets PictureBookId, drops the open database and
 * reopens the new one. When a book finishes, the neighbouring books are worked out with
 * wrap-around, and leaving the page drops the database alongside the base back operation.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using RenraVex;
using ValdaTor;
using RenraVex.Tables;
using QuaroDor;
using RaldaVel;
using ShaneControl.DataBase;
using System.Collections.Generic;
using ShaneControl.Service;
using ShaneControl.Common;
using System.Linq;
using System.IO;

namespace QuaveNex.ViewModels
{
    public class EnglishPictureBookDetailViewModel : ViewModelBase
    {
        private bool isQuit;
        private bool isShowMask;
        private EnglishPictureBookInfoEx nextBookInfo;
        private EnglishPictureBookInfoEx previousBookInfo;
        private EnglishPictureBookInfoEx currentBookInfo;
        private bool isFinishedBook;
        private BindableCollection<PictureBookPageItemInfo> picureBookPageList;

        /// <summary>
        /// Identifies both the current book and its database file, so it must be set before
        /// LoadPictureBookDB runs.
        /// </summary>
        public int PictureBookId { get; set; }

        /// <summary>
        /// The ordered list that next and previous books are chosen from. It wraps around at both
        /// ends.
        /// </summary>
        public List<EnglishPictureBookInfoEx> BookList { get; set; }

        public bool IsQuit
        {
            get { return isQuit; }
            set { Set(ref isQuit, value); }
        }

        public bool IsShowMask
        {
            get { return isShowMask; }
            set { Set(ref isShowMask, value); }
        }

        public EnglishPictureBookInfoEx NextBookInfo
        {
            get { return nextBookInfo; }
            set { Set(ref nextBookInfo, value); }
        }

        public EnglishPictureBookInfoEx PreviousBookInfo
        {
            get { return previousBookInfo; }
            set { Set(ref previousBookInfo, value); }
        }

        public EnglishPictureBookInfoEx CurrentBookInfo
        {
            get { return currentBookInfo; }
            set { Set(ref currentBookInfo, value); }
        }

        public bool IsFinishedBook
        {
            get { return isFinishedBook; }
            set { Set(ref isFinishedBook, value); }
        }

        public BindableCollection<PictureBookPageItemInfo> PicureBookPageList
        {
            get { return picureBookPageList; }
            set { Set(ref picureBookPageList, value); }
        }

        public void ViewClosed()
        {
            CollectMediaMemory(false);
        }

        public void QuitPictureBook()
        {
            IsQuit = true;
        }

        /// <summary>
        /// The order matters: download first, then switch PictureBookId, then reload with
        /// isReplaceDB true. That way the reopened database belongs to the newly chosen book.
        /// </summary>
        public async Task NextBookPlay()
        {
            if (NextBookInfo != null)
            {
                await DownloadPictureBook(NextBookInfo);
                PictureBookId = NextBookInfo.BookInfo.Id;
                await ReLoadBookInfo(true);
            }
        }

        public async Task PreviousBookPlay()
        {
            if (PreviousBookInfo != null)
            {
                await DownloadPictureBook(PreviousBookInfo);
                PictureBookId = PreviousBookInfo.BookInfo.Id;
                await ReLoadBookInfo(true);
            }
        }

        /// <summary>
        /// Replays the current book without reopening its database. Only the page list is rebuilt.
        /// </summary>
        public async Task CurrentBookPlay()
        {
            await ReLoadBookInfo(false);
        }

        public async void PictureBookFinished()
        {
            // The index is -1 when BookList is null or does not contain the current book. In that
            // case no neighbours are set.
            var index = BookList?.FindIndex(p => p.BookInfo.Id == PictureBookId) ?? -1;
            if (index > -1)
            {
                if (BookList?.Count > 0)
                {
                    IsFinishedBook = true;
                    // IsFinishedBook is raised before the neighbours are assigned, with a 200 ms
                    // pause in between.
                    await Task.Delay(200);
                    CurrentBookInfo = BookList[index];
                    // Example with three books: at index 0, the previous book is the last one
                    // (index 2) and the next is index 1. At index 2, the next book wraps to index
                    // 0.
                    PreviousBookInfo = index - 1 > -1 ? BookList[index - 1] : BookList.LastOrDefault();
                    NextBookInfo = index + 1 < BookList.Count ? BookList[index + 1] : BookList.FirstOrDefault();
                }
            }
        }

        protected override Task BackPageOperate()
        {
            // The database drop and the base back operation run concurrently, and the returned
            // task completes when both have finished.
            return Task.WhenAll(new List<Task> { PictureBookDBContext.Instance.DropDataBase(), base.BackPageOperate() });
        }

        protected override async Task OnInitialize()
        {
            await LoadPictureBookDB();
            await LoadPictureBookPageInfo();
        }

        /// <summary>
        /// Books already marked as downloaded skip this method. While downloading, the mask blocks
        /// the view and the callback copies the progress percentage into PercentValue.
        /// </summary>
        private async Task DownloadPictureBook(EnglishPictureBookInfoEx info)
        {
            if (info != null && !info.IsDownloadBook)
            {
                IsShowMask = true;
                info.IsShowDownloadBook = true;
                await FileService.ServiceInstance.DownloadFile(info.BookInfo.Download,
                    info.BookInfo.Id.ToString(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PictureBook"), new EventHandler<UpDownProgressEventArgs>((s, e) =>
                      {
                          info.PercentValue = (int)e.ProgressPercentage;
                      }), true, "");
                // The book is marked downloaded once its unpacked database file exists. The progress
                // is then reset to 0 so the bar does not stay full.
                if (EnglishPictureBookListViewModel.CheckLocalIsDownloadBook(info.BookInfo.Id))
                {
                    info.PercentValue = 0;
                    info.IsShowDownloadBook = false;
                    info.IsDownloadBook = true;
                }
                // The mask is cleared even if the check fails. In that case the book stays marked
                // as not downloaded.
                IsShowMask = false;
            }
        }

        /// <summary>
        /// When isReplaceDB is true, the open database is dropped and the one for the current
        /// PictureBookId is opened. The page list is cleared and rebuilt in both cases.
        /// </summary>
        private async Task ReLoadBookInfo(bool isReplaceDB)
        {
            IsFinishedBook = false;
            if (isReplaceDB)
            {
                LoadingOperate("正在加载");
                await PictureBookDBContext.Instance.DropDataBase();
                await LoadPictureBookDB();
            }
            PicureBookPageList?.Clear();
            await LoadPictureBookPageInfo();
            LoadingOperate("");
        }

        /// <summary>
        /// Reads the click regions for one page, decrypting every stored field. A page with no rows
        /// gets an empty collection rather than null.
        /// </summary>
        private async Task<BindableCollection<ClickReadLocationInfo>> GetLocationList(int pageId)
        {
            var locationInfo = await PictureBookDBContext.Instance.GetEntityListByWhere<PictureBookContentTable>(p => p.PageId == pageId);
            if (locationInfo != null && locationInfo.Count() > 0)
            {
                return locationInfo.Select(p =>
                {
                    // The decrypted location is split on '|' into top, left, width and height, in
                    // that order.
                    var arr = Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, p.Location, true, true).Split('|');
                    var startTime = Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, p.StartTime, true, true);
                    var endTime = Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, p.EndTime, true, true);
                    return new ClickReadLocationInfo
                    {
                        Top = Convert.ToDouble(arr[0]),
                        Left = Convert.ToDouble(arr[1]),
                        Width = Convert.ToDouble(arr[2]),
                        Height = Convert.ToDouble(arr[3]),
                        CnText = Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, p.CnContent, true, true),
                        StartTime = string.IsNullOrEmpty(startTime) ? 0 : (Convert.ToDouble(startTime) * 1000),
                        EndTime = string.IsNullOrEmpty(endTime) ? 0 : (Convert.ToDouble(endTime) * 1000),
                        Id = p.Id
                    };
                }).ToBindableCollection();
            }
            return new BindableCollection<ClickReadLocationInfo>();
        }

        /// <summary>
        /// Joins the AudioData of every row with this album id into one array, in the order the
        /// rows are returned. If there are no rows, the result is an empty array.
        /// </summary>
        private async Task<byte[]> LoadAudioInfo(string albumId)
        {
            var audioList = await PictureBookDBContext.Instance.GetEntityListByWhere<PictureBookAudioTable>(p => p.AlbumId == albumId);
            var newBytes = new List<byte>();
            audioList?.ForEach(p => { newBytes.AddRange(p.AudioData); });
            return newBytes.ToArray();
        }

        private async Task LoadPictureBookPageInfo()
        {
            // Pages are sorted by PageIndex before the page items are built.
            var pageInfo = (await PictureBookDBContext.Instance.GetAllEntity<PictureBookPageTable>())?.OrderBy(p => p.PageIndex)?.ToList();
            if (pageInfo?.Count > 0)
            {
                // TotalPage is the highest PageIndex after sorting. For example, pages 1 to 12
                // give 12, and every item carries the same value.
                var pIndex = pageInfo.LastOrDefault()?.PageIndex ?? 0;
                var bookPageList = new List<PictureBookPageItemInfo>();
                foreach (var p in pageInfo)
                {
                    bookPageList.Add(new PictureBookPageItemInfo
                    {
                        ImageInfo = p.Image,
                        AudioInfo = await LoadAudioInfo(p.AlbumId),
                        LocationList = await GetLocationList(p.Id),
                        BookPage = p.PageIndex,
                        TotalPage = pIndex,
                        AudioSpeed = 1
                    });
                }
                // The collection is assigned once, after every page has been built, so the view
                // receives the whole book in a single property change.
                PicureBookPageList = bookPageList?.ToBindableCollection();
            }
        }

        private async Task LoadPictureBookDB()
        {
            try
            {
                // The database name depends only on PictureBookId, so each book opens its own file
                // in the "PictureBook" folder.
                PictureBookDBContext.Instance.CreateDataBase(Common.MD5EncryptString(PictureBookId.ToString()), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PictureBook"));
                await PictureBookDBContext.Instance.InitTableMapping(IoC.GetAll<IPictureBookTableMapping>());
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so OnInitialize still goes on to load
                // pages.
                Logger.Error(ex, $"{this}___{ex.Message}");
            }
        }
    }
}
