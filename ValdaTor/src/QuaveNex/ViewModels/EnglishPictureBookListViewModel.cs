/*
 * Shows the picture books of one album, and downloads a book the first time it is picked before
 * opening it in a detail window. On initialization the list is read from a local cache keyed by
 * the album id. It is then replaced by the server's list when that list is non-empty. Each entry
 * is wrapped with its local download state and a card width. Picking a book that is not yet local
 * masks the view and downloads it into a "PictureBook" folder under the app's base directory,
 * showing progress on the item. The file's presence is confirmed before navigating. AlbumId must
 * be set before initialization, since it picks both the cache key and the server request.
 */
using QuaroDor;
using ValdaTor;
using RenraVex;
using ShaneControl.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;

namespace QuaveNex.ViewModels
{
    public class EnglishPictureBookListViewModel : ViewModelBase
    {
        /// <summary>
        /// 专辑编号
        /// </summary>
        public int AlbumId { get; set; }
        /// <summary>
        /// 遮罩状态
        /// </summary>
        private bool isShowMask;

        public bool IsShowMask
        {
            get { return isShowMask; }
            set { Set(ref isShowMask, value); }
        }
        /// <summary>
        /// 绘本列表
        /// </summary>
        private BindableCollection<EnglishPictureBookInfoEx> pictureBookList;

        public BindableCollection<EnglishPictureBookInfoEx> PictureBookList
        {
            get { return pictureBookList; }
            set { Set(ref pictureBookList, value); }
        }
        /// <summary>
        /// 专辑名称
        /// </summary>
        private string albumName;
        public string AlbumName
        {
            get { return albumName; }
            set { Set(ref albumName, value); }
        }

        /// <summary>
        /// 选择绘本信息
        /// </summary>
        public async Task SelectedPictureBookInfo(EnglishPictureBookInfoEx info)
        {
            if (info != null)
            {
                try
                {
                    // IsDownloadBook comes from the local file check made when the list was built.
                    // It is set true below after a confirmed download, so a second pick of the
                    // same book goes straight to navigation.
                    if (info.IsDownloadBook == false)
                    {
                        IsShowMask = true;
                        info.IsShowDownloadBook = true;
                        await RaldaVel.FileService.ServiceInstance.DownloadFile(info.BookInfo.Download, info.BookInfo.Id.ToString(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PictureBook"), (s, e) =>
                          {
                              // The progress callback writes the percentage onto the item itself,
                              // so only that book's card shows the download moving.
                              info.PercentValue = (int)e.ProgressPercentage;
                          }
                        , true);
                        // The book is there once its unpacked database file (named by the MD5 of its id) exists.
                        if (!CheckLocalIsDownloadBook(info.BookInfo.Id))
                            throw new Exception("Download Fail");
                        else
                        {
                            // The progress and overlay state is cleared only after the file check
                            // passes, so a failed download never marks the book as downloaded.
                            info.PercentValue = 0;
                            info.IsShowDownloadBook = false;
                            info.IsDownloadBook = true;
                            IsShowMask = false;
                        }
                    }
                    // The detail view gets the picked id and a copy of the current list, or null
                    // if no list was loaded.
                    await NavigationToWindow(new EnglishPictureBookDetailViewModel() { PictureBookId = info.BookInfo.Id, BookList = PictureBookList?.ToList() }, true);
                }
                catch (Exception ex)
                {
                    // This catches failures from the download, the file check and the navigation
                    // alike. IsDownloadBook stays false, so the next pick tries the download
                    // again. PercentValue is left at its last value.
                    Logger.Error(ex, $"{this}___{ex.Message}");
                    info.IsShowDownloadBook = false;
                    IsShowMask = false;
                    NotifyInfo("下载错误,请重试");
                }

            }
        }

        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadEnglishPictureBookList(), "加载中");
        }

        /// <summary>
        /// 校验本地是否已经下载绘本
        /// </summary>
        /// <param name="id">绘本编号</param>
        /// <returns></returns>
        public static bool CheckLocalIsDownloadBook(int id)
        {
            string localPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PictureBook");
            // The folder is created as a side effect, so the first check also prepares the
            // download target.
            if (!Directory.Exists(localPath))
                Directory.CreateDirectory(localPath);
            // The file name is whatever Common.MD5EncryptString returns for the id's decimal text;
            // for example, id 42 is passed as "42".
            return File.Exists(Path.Combine(localPath, Common.MD5EncryptString(id + "")));
        }

        /// <summary>
        /// 获取英语绘本列表
        /// </summary>
        private async Task LoadEnglishPictureBookList()
        {
            // The cached list is the fallback. If the server returns null or an empty list, the
            // cached copy is shown. If both are missing, PictureBookList becomes null.
            var pList = await GetContentInfo<List<EnglishPictureBookInfo>>($"PictureBook{AlbumId}");
            var result = await DataHandle(() =>
            {
                return RaldaVel.CourseService.ServiceInstance.GetEnglishPictureBookList(AlbumId);
            });

            if (result?.Data?.Count > 0)
            {
                pList = result.Data;
                await SaveContentInfo(result.Data, $"PictureBook{AlbumId}");
            }

            // Width is fixed when the list is built. With an ActualWidth of 1200 it is 1200/4 −
            // 36.5 = 263.5, and at 920 or less it is 262.
            PictureBookList = pList?.Select(p => new EnglishPictureBookInfoEx() { BookInfo = p, IsDownloadBook = CheckLocalIsDownloadBook(p.Id), Width = CurrentView.ActualWidth > 920 ? ((CurrentView.ActualWidth / 4) - 36.5) : 262 }).ToBindableCollection();

        }
    }
}
