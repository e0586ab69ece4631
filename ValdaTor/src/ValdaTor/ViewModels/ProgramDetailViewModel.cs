/*
 * Drives a programme detail page. It loads a programme's header data and its lesson list page by
 * page from CourseService, keeps a paged comment list, and lets the user play, select and queue
 * lessons for offline download. OnInitialize starts the first detail load and the first comment
 * load together. Paging, sorting and range jumps then move pageIndex or cmtPageIndex and call the
 * same loaders, which append to the bound collections. IsDouble decides whether lessons live in
 * the flat ItemList or in the grouped DoubleItemList, and most actions branch on it. payInfo,
 * filled by the detail loader, is shared by payment prompts, downloads and playback, while
 * IsWantPay puts playback and download behind payment.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RenraVex.Enums;
using RenraVex.Tables;
using RaldaVel;
using RaldaVel.Background;
using ShaneControl.Common;
using ShaneControl.DataBase;
using ShaneControl.Service;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MediaType = RenraVex.Enums.MediaType;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// IHandle lets the event aggregator deliver ProgramMessageTran messages to HandleAsync once
    /// the constructor has subscribed this instance.
    /// </summary>
    public class ProgramDetailViewModel : ViewModelBase, IHandle<ProgramMessageTran>
    {
        #region 列表指向index和数量
        /// <summary>
        /// 1-based page of the lesson list that LoadProgramDetail requests next. Page 1 also
        /// refreshes the header data and the range list.
        /// </summary>
        private int pageIndex = 1;
        /// <summary>
        /// 1-based page of comments that LoadProgramCommentList requests next.
        /// </summary>
        private int cmtPageIndex = 1;
        /// <summary>
        /// Total lesson pages, taken from the server on page 1. ListDataLoading compares pageIndex
        /// with it to detect the end of the list, and SortSwitch and PaySuccessOperate reset it to
        /// 0.
        /// </summary>
        private int pageCount;
        #endregion

        public ProgramDetailViewModel()
        {
            // Subscribes this instance so that ProgramMessageTran messages reach HandleAsync on
            // the thread they are published on.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        #region 数据对应
        /// <summary>
        /// Identifies the programme for every service call, database row and download. It has to be
        /// set before OnInitialize runs, because OnInitialize copies it into payInfo.PayId.
        /// </summary>
        public int ProgramId { get; set; }

        /// <summary>
        /// Chooses the branch in LoadProgramDetail: 1 uses the resource detail service, 2 uses the
        /// sync lesson service, and any other value loads no lessons. It is also stamped as
        /// ResourceType and ArticleLevel on downloaded content.
        /// </summary>
        public int ProgramDetailType { get; set; }

        /// <summary>
        /// Payment data for the programme. It is created in OnInitialize and filled from page 1 of
        /// LoadProgramDetail, and PayCourse, downloads and playback read it, so it is null before
        /// initialization.
        /// </summary>
        private PayContentInfo payInfo;
        #endregion

        #region 评论区域
        /// <summary>
        /// Comment page total, taken from the first comment page. It stays 0 when the programme has
        /// no comments.
        /// </summary>
        private int cmtPageCount;
        /// <summary>
        /// Comment id of the comment being answered. SelectedCommentInfo sets it and PublishComment
        /// sends it as ReplyId.
        /// </summary>
        private int replyId;
        /// <summary>
        /// Prefix placed in front of reply text. PublishComment treats text that still starts with
        /// it as a reply.
        /// </summary>
        private string replyPrefix;
        private string commentContent;
        public string CommentContent
        {
            get { return commentContent; }
            set
            {
                this.Set(ref commentContent, value);
            }
        }



        private bool isShowCommentArea;

        public bool IsShowCommentArea
        {
            get { return isShowCommentArea; }
            set
            {
                this.Set(ref isShowCommentArea, value);
            }
        }

        /// <summary>
        /// Set once cmtPageIndex reaches cmtPageCount, so the view can stop asking for more
        /// comments. PaySuccessOperate clears it.
        /// </summary>
        private bool isAllCmtDataLoaded;

        public bool IsAllCmtDataLoaded
        {
            get { return isAllCmtDataLoaded; }
            set { this.Set(ref isAllCmtDataLoaded, value); }
        }

        /// <summary>
        /// CommentListDataLoading pulses this true and then false after each extra page.
        /// </summary>
        private bool isCmtDataLoaded;

        public bool IsCmtDataLoaded
        {
            get { return isCmtDataLoaded; }
            set { this.Set(ref isCmtDataLoaded, value); }
        }

        /// <summary>
        /// Turns true when the first page returns comments or when a new comment is published. It
        /// is never set back to false here.
        /// </summary>
        private bool isExistsCommentList;

        public bool IsExistsCommentList
        {
            get { return isExistsCommentList; }
            set
            {
                this.Set(ref isExistsCommentList, value);
            }
        }

        /// <summary>
        /// Opens a fixed help web page by starting explorer.exe with its address.
        /// </summary>
        public void OpenCallCenter()
        {
            Process.Start("explorer.exe", "https://m.learning-site.example/about/kefu.html");
        }

        private BindableCollection<ProgramCommentInfoEx> commentList;

        public BindableCollection<ProgramCommentInfoEx> CommentList
        {
            get { return commentList; }
            set
            {
                this.Set(ref commentList, value);
            }
        }

        /// <summary>
        /// Likes a comment once. A null argument, or a comment whose IsPraise is not 0, is ignored.
        /// </summary>
        public async Task PraiseClick(MouseButtonEventArgs args, ProgramCommentInfoEx info)
        {
            // Marks the mouse event handled so the click does not bubble on to parent elements.
            args.Handled = true;
            if (info != null && info.CommentInfo.IsPraise == 0)
            {
                LoadingOperate("正在处理...");
                var result = await CourseService.ServiceInstance.PointPraiseInfo(1, info.CommentInfo.CommentId);
                // The server's message is shown whatever it says. An empty reply shows a failure
                // text instead.
                NotifyInfo(string.IsNullOrEmpty(result) ? "点赞失败" : result);
                // Only a message containing 成功 updates the row locally: the flag becomes 1, the
                // count is shown and raised by one (for example 4 becomes 5), and praise.png
                // replaces unpraise.png.
                if (result?.Contains("成功") == true)
                {
                    info.CommentInfo.IsPraise = 1;
                    info.IsShowPraiseNum = true;
                    info.IsPraiseImgUrl = "/Images/praise.png";
                    info.PraiseNum += 1;
                }
                LoadingOperate("");
            }
        }

        /// <summary>
        /// Hides the input area and empties the draft. PublishComment calls it after any non-null
        /// server answer.
        /// </summary>
        public void CancelComment()
        {
            IsShowCommentArea = false;
            CommentContent = "";
        }

        /// <summary>
        /// A leading "回复name:" prefix, inserted by SelectedCommentInfo, marks the text as a reply.
        /// Only text that starts with that prefix goes out as CommentType 1 with the stored replyId
        /// and everything after the prefix. Other text goes out as a top-level comment with an
        /// empty ReplyId.
        /// </summary>
        public async Task PublishComment()
        {
            // Empty text is refused with a prompt before any request is sent.
            if (string.IsNullOrEmpty(CommentContent)) { NotifyInfo("请输入评论信息"); return; }
            // Example: after choosing to reply to a user named X, the text "回复X:hi" starts with
            // the prefix, so strArr becomes ["回复X:", "hi"] and the request carries "hi",
            // CommentType 1 and replyId. If the user edits away part of the prefix, the whole text
            // goes out as a top-level comment.
            bool isReply = !string.IsNullOrEmpty(replyPrefix) && CommentContent.StartsWith(replyPrefix);
            var strArr = isReply ? new[] { replyPrefix, CommentContent.Substring(replyPrefix.Length) } : new[] { CommentContent };
            if (strArr.Length == 0) { return; }
            LoadingOperate("正在发布...");
            // When DataHandle yields null, the list update, the message and CancelComment are all
            // skipped. The draft stays open and only the busy text is cleared.
            var data = await DataHandle(() =>
             CourseService.ServiceInstance.WriteCommentContent(new ProgramCommentContentPara
             {
                 ProgramId = ProgramId,
                 CommentContent = strArr.Length > 1 ? strArr[1] : strArr[0],
                 ReplyId = strArr.Length > 1 ? replyId.ToString() : "",
                 CommentType = strArr.Length > 1 ? 1 : 0,
                 UserName = AppConfigDataInfo.UserName
             })
             , true);
            if (data != null)
            {
                if (data.Data != null)
                {
                    // The new comment goes to the top of the list and is mapped the same way
                    // LoadProgramCommentList maps server comments.
                    // The first comment of a programme starts the list.
                    IsExistsCommentList = true;
                    (CommentList ??= new BindableCollection<ProgramCommentInfoEx>()).Insert(0, new ProgramCommentInfoEx
                    {
                        CommentInfo = data.Data,
                        CommentDate = data.Data.CommentTime.ToCalculateTime(),
                        CommentReplyDate = data?.Data?.CommentReply?.CommentTime.ToCalculateTime(),
                        IsPraiseImgUrl = "/Images/" + (data.Data.IsPraise == 1 ? "" : "un") + "praise.png",
                        IsExistsReply = data?.Data?.CommentReply != null,
                        PraiseNum = data.Data.PraiseCount,
                        IsShowPraiseNum = data.Data.PraiseCount > 0
                    });
                }
                // Shows the server message, or its error text when the message is empty.
                NotifyInfo(string.IsNullOrEmpty(data.Msg) ? data.Error : data.Msg);
                CancelComment();
            }

            LoadingOperate("");
        }

        /// <summary>
        /// Opens the input area without touching the draft or the reply state.
        /// </summary>
        public void ToComment()
        {
            IsShowCommentArea = true;
        }

        /// <summary>
        /// Starts a reply. It stores the target comment id and pre-fills the input with "回复", the
        /// author's name and a colon, which PublishComment later recognises as the reply prefix.
        /// </summary>
        public void SelectedCommentInfo(ProgramCommentInfoEx info)
        {
            if (info != null)
            {
                replyId = info.CommentInfo.CommentId;
                replyPrefix = "回复" + info.CommentInfo.UserName + ":";
                CommentContent = replyPrefix;
                IsShowCommentArea = true;
            }
        }

        /// <summary>
        /// Loads the next comment page and appends it. Example with cmtPageCount 3: the second call
        /// loads page 3, and then 3 ≥ 3 sets IsAllCmtDataLoaded. With no comments cmtPageCount is
        /// 0, so the first call marks the end.
        /// </summary>
        public async Task CommentListDataLoading()
        {
            cmtPageIndex += 1;
            await LoadProgramCommentList();
            // Setting true and then false raises two change notifications, which tells bound view
            // logic that this page has finished. The flag rests at false.
            IsCmtDataLoaded = true;
            IsCmtDataLoaded = false;
            await Task.Delay(100);
            if (cmtPageIndex >= cmtPageCount)
            {
                IsAllCmtDataLoaded = true;
            }
        }
        #endregion

        #region 内容区域列表
        /// <summary>
        /// Set when pageIndex reaches pageCount. SortSwitch, SelectionInfo and PaySuccessOperate
        /// clear it.
        /// </summary>
        private bool isAllDataLoaded;

        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set { this.Set(ref isAllDataLoaded, value); }
        }

        private bool isDataLoaded;

        public bool IsDataLoaded
        {
            get { return isDataLoaded; }
            set { this.Set(ref isDataLoaded, value); }
        }

        /// <summary>
        /// True once page 1 yields any lessons in either list.
        /// </summary>
        private bool isExistsItemList;

        public bool IsExistsItemList
        {
            get { return isExistsItemList; }
            set
            {
                this.Set(ref isExistsItemList, value);
            }
        }

        /// <summary>
        /// Grouped lessons, used when IsDouble is true. Each entry holds one category and its own
        /// ItemList.
        /// </summary>
        private BindableCollection<ProgramDetailDataInfo> doubleItemList;

        public BindableCollection<ProgramDetailDataInfo> DoubleItemList
        {
            get { return doubleItemList; }
            set
            {
                this.Set(ref doubleItemList, value);
            }
        }

        /// <summary>
        /// Flat lesson list. Type 2 fills it only when IsDouble is false, while type 1 always fills
        /// it.
        /// </summary>
        private BindableCollection<ProgramDetailItemInfo> itemList;

        public BindableCollection<ProgramDetailItemInfo> ItemList
        {
            get { return itemList; }
            set
            {
                this.Set(ref itemList, value);
            }
        }

        /// <summary>
        /// Flips the sort order and reloads from page 1. Paging state, the range list and the
        /// active lesson list are reset so that page 1 replaces the old order instead of being
        /// appended to it. Page 1 also re-reads the header data and, for flat lists, rebuilds
        /// Selections.
        /// </summary>
        public async Task SortSwitch()
        {
            IsDesc = !IsDesc;
            pageIndex = 1;
            pageCount = 0;
            IsAllDataLoaded = false;
            Selections?.Clear();
            if (IsDouble)
            {
                DoubleItemList?.Clear();
            }
            else
            {
                ItemList?.Clear();
            }
            // LoadingDataOperateInfo shows the busy text while the load runs.
            await LoadingDataOperateInfo(LoadProgramDetail(), "加载中");
        }

        /// <summary>
        /// Loads the next lesson page into the active list and marks the end when pageIndex reaches
        /// pageCount. For example, with pageCount 4 the third call loads page 4 and sets
        /// IsAllDataLoaded.
        /// </summary>
        public async Task ListDataLoading()
        {
            pageIndex += 1;
            await LoadProgramDetail();
            // The same true-then-false pulse as in CommentListDataLoading, here for the lesson
            // list.
            IsDataLoaded = true;
            IsDataLoaded = false;
            await Task.Delay(100);
            if (pageIndex >= pageCount)
            {
                IsAllDataLoaded = true;
            }
        }
        #endregion

        #region 下载相关
        private bool isShowOperateBar;
        public bool IsShowOperateBar
        {
            get { return isShowOperateBar; }
            set
            {
                this.Set(ref isShowOperateBar, value);
            }
        }

        /// <summary>
        /// Shows the range picker that LoadContentItemList builds.
        /// </summary>
        private bool isShowSelections;

        public bool IsShowSelections
        {
            get { return isShowSelections; }
            set
            {
                this.Set(ref isShowSelections, value);
            }
        }

        /// <summary>
        /// Jumps to one range from Selections: the flat list is cleared and only that page is
        /// loaded. For SearchPage 3 the request asks for page 3 with size 20, which is lessons
        /// 41-60. pageIndex stays at that page, so a later ListDataLoading continues from there.
        /// </summary>
        public async Task SelectionInfo(ProgramSelectionsInfo info)
        {
            if (info != null)
            {
                IsAllDataLoaded = false;
                IsShowSelections = false;
                ItemList?.Clear();
                pageIndex = info.SearchPage;
                await LoadingDataOperateInfo(LoadProgramDetail(), "加载中");
            }
        }

        /// <summary>
        /// Marking the event handled keeps the click from reaching parent elements, and then the
        /// picker closes. A null argument still closes it.
        /// </summary>
        public void HideSelections(MouseButtonEventArgs args)
        {
            if (args != null)
            {
                args.Handled = true;
            }
            IsShowSelections = false;
        }

        public void ViewSelections()
        {
            IsShowSelections = true;
        }

        /// <summary>
        /// Range entries for the flat list, one per 20 lessons, built by LoadContentItemList.
        /// </summary>
        private BindableCollection<ProgramSelectionsInfo> selections;

        public BindableCollection<ProgramSelectionsInfo> Selections
        {
            get { return selections; }
            set
            {
                this.Set(ref selections, value);
            }
        }

        /// <summary>
        /// True while at least one lesson is selected. SetDownloadTextInfo sets it together with
        /// DownloadButtonText.
        /// </summary>
        private bool isHasDownloadData;

        public bool IsHasDownloadData
        {
            get { return isHasDownloadData; }
            set
            {
                this.Set(ref isHasDownloadData, value);
            }
        }

        private string downloadButtonText;

        public string DownloadButtonText
        {
            get { return downloadButtonText; }
            set
            {
                this.Set(ref downloadButtonText, value);
            }
        }

        /// <summary>
        /// Bound to the select-all box. AllSelectedClick reads it after the view has changed it.
        /// </summary>
        private bool isAllChecked;

        public bool IsAllChecked
        {
            get { return isAllChecked; }
            set
            {
                this.Set(ref isAllChecked, value);
            }
        }

        /// <summary>
        /// True while the lesson list is in download selection mode. Clicks then toggle selection
        /// instead of playing, and newly loaded pages show checkboxes.
        /// </summary>
        private bool isEnableDownload;

        public bool IsEnableDownload
        {
            get { return isEnableDownload; }
            set
            {
                this.Set(ref isEnableDownload, value);
            }
        }

        /// <summary>
        /// Set on page 1 of LoadProgramDetail when the programme has a positive score price and the
        /// user is not VIP. While true, starting a download or clicking a lesson without audition
        /// opens the payment prompt.
        /// </summary>
        private bool isWantPay;

        public bool IsWantPay
        {
            get { return isWantPay; }
            set
            {
                this.Set(ref isWantPay, value);
            }
        }


        /// <summary>
        /// Applies the select-all box. Each lesson not yet downloaded takes the box's value,
        /// downloaded lessons are always cleared, and the button text then shows the new count.
        /// </summary>
        public void AllSelectedClick()
        {
            if (IsDouble)
            {
                DoubleItemList?.ForEach(p => p.ItemList?.ForEach(l => l.IsSelected = !l.IsDownloaded && IsAllChecked));
                SetDownloadTextInfo(DoubleItemList.Sum(p => p.ItemList.Count(l => l.IsSelected)));
            }
            else
            {
                ItemList?.ForEach(p => p.IsSelected = !p.IsDownloaded && IsAllChecked);
                SetDownloadTextInfo(ItemList.Count(p => p.IsSelected));
            }
        }

        /// <summary>
        /// Leaves download mode. Selection and checkboxes are cleared on every lesson and the
        /// counter returns to 0. The range button comes back only for flat lists.
        /// </summary>
        public async Task CancelDownloadClick()
        {
            IsAllChecked = false;
            IsEnableDownload = false;
            IsHasAnthology = !IsDouble;
            await SetItemShowCheck(false);
            SetDownloadTextInfo(0);
        }

        /// <summary>
        /// Queues the checked lessons for offline download and stores their content locally first.
        /// </summary>
        public async Task StartDownloadClick()
        {
            LoadingOperate("正在处理");
            List<ProgramDetailItemInfo> itList = new List<ProgramDetailItemInfo>();
            if (IsDouble)
            {
                // In grouped mode, checked lessons from all categories are gathered in order.
                foreach (var db in DoubleItemList)
                {
                    foreach (var it in db.ItemList)
                    {
                        if (it.IsShowCheckBox && it.IsSelected)
                        {
                            itList.Add(it);
                        }
                    }
                }

            }
            else
            {
                itList = ItemList?.Where(p => p.IsShowCheckBox && p.IsSelected)?.ToList();
            }
            if (itList.Count > 0)
            {
                // One unsupported lesson (type 6, no play URL, or a .swf URL) rejects the whole
                // batch and ends download mode, so nothing is queued.
                if (itList.Count(p => p.ItemType == 6 || string.IsNullOrEmpty(p.ItemPlayUrl) || p.ItemPlayUrl.Contains(".swf")) > 0)
                {
                    NotifyInfo("部分文章本PC端不支持下载，请到移动端进行下载学习！");
                    await CancelDownloadClick();
                    LoadingOperate("");
                    return;
                }
                // count tallies only the lessons newly added to the download queue, and it feeds
                // the final message.
                int count = 0; Dictionary<int, ChapterDataInfo> cdList = new Dictionary<int, ChapterDataInfo>();
                List<UserAritcleTable> uatList = new List<UserAritcleTable>();
                List<Task> cDataTaskList = new List<Task>();
                // Chapter data for all lessons is fetched concurrently on the thread pool, so the
                // shared dictionary is locked while each task adds its entry. A null result is
                // stored as null.
                itList.ForEach(p =>
                {
                    cDataTaskList.Add(Task.Run(async () =>
                    {
                        var cdata = await GetChapterDataInfo(ProgramDetailType, p.ItemId, ProgramId);
                        if (cdata != null)
                        {
                            cdata.ResourceType = ProgramDetailType;
                        }
                        lock (cdList)
                        {
                            cdList.Add(p.ItemId, cdata);
                        }
                    }));
                });
                // Every fetch finishes before any rows are built, so each lesson finds its chapter
                // data in cdList.
                await Task.WhenAll(cDataTaskList);
                foreach (var item in itList)
                {
                    // Each selected lesson gets a local article row in Waiting state, with its
                    // chapter data converted by ConvertToEncryString. The rows are kept in uatList
                    // and written in one batch after the loop.
                    uatList.Add(new UserAritcleTable
                    {
                        ArticleId = item.ItemId,
                        AritcleName = item.ItemTitle,
                        ArticleType = item.ItemType,
                        DownloadUrl = item.ItemDownloadUrl,
                        ArticleLevel = ProgramDetailType,
                        AritcleContent =
                        (cdList?.ContainsKey(item.ItemId) ?? false) ? this.ConvertToEncryString(cdList[item.ItemId], true, true) : null,
                        ProgramId = ProgramId,
                        LastUpdateTime = DateTime.Now.DateTimeToUnixTime(),
                        DownloadStatus = (int)DownloadStatus.Waiting
                    });
                    // Makes sure a programme row exists, storing the title, image and bean price
                    // the first time a lesson of this programme is downloaded.
                    var data = await UserDBContext.Instance.GetEntityByWhere<UserProgramTable>(p => p.ProgramId == ProgramId);
                    if (data == null)
                    {
                        data = new UserProgramTable
                        {
                            ProgramId = ProgramId,
                            ProgramName = ProTitle,
                            ProgramImage = ProgramImage,
                            ProgramPrice = payInfo?.TotalBeans ?? 0,
                        };
                        await UserDBContext.Instance.AddEntity(data);
                    }
                    // Lessons already in DownloadList are neither queued again nor counted. This
                    // also keeps FileId unique, which SingleOrDefault relies on.
                    if (DownloadFileManager.Manager.DownloadList?.SingleOrDefault(p => p.FileId == item.ItemId.ToString()) == null)
                    {
                        // An ItemType above 4 is downloaded as video into the Video folder, and
                        // anything else as audio into Audio. For example, type 5 goes to Video and
                        // type 3 goes to Audio.
                        DownloadFileManager.Manager.DownloadList.Add(new BackgroundFileItem
                        {
                            FileId = item.ItemId.ToString(),
                            DownloadUrl = item.ItemDownloadUrl,
                            DownloadType = (item.ItemType > 4) ? (int)MediaType.Video : (int)MediaType.Audio,
                            DownloadDirectory = Path.Combine(AppConfigDataInfo.DownloadDirectory, (item.ItemType > 4) ? "Video" : "Audio")
                        });
                        // An article row stored by an earlier download is set back to Waiting so
                        // its status matches the new queue entry.
                        var aritcleData = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == item.ItemId);
                        if (aritcleData != null)
                        {
                            aritcleData.DownloadStatus = (int)DownloadStatus.Waiting;
                            await UserDBContext.Instance.UpdateEntity(aritcleData);
                        }
                        count += 1;
                    }
                }
                // Writes the article rows collected above in one call.
                await UserDBContext.Instance.AddMultipleEntity<UserAritcleTable>(uatList);
                //目的控制维护下载状态 重复监听多次下载消息
                if (!DownloadFileManager.Manager.IsStarted)
                {
                    DownloadFileManager.Manager.PlayDownload();
                }

                await CancelDownloadClick();
                // Example: with five lessons selected and two already queued, the message reports
                // 3.
                NotifyInfo($"{count}个任务已加入离线下载队伍中");
            }
            else
            {
                NotifyInfo("未选取任何内容");
            }
            LoadingOperate("");
        }

        /// <summary>
        /// Reacts to download progress. Only a finished item (100 percent or more) changes the
        /// list: the lesson with the matching id loses its checkbox and is marked downloaded. Ids
        /// are compared as strings because FileId holds ItemId.ToString(). In grouped mode the
        /// search stops at the first category that holds it.
        /// </summary>
        public override void DownloadCompleted(BackgroundFileItem item, UpDownProgressEventArgs e)
        {
            if (e.ProgressPercentage >= 100 && item != null)
            {
                if (IsDouble)
                {
                    foreach (var subitem in DoubleItemList)
                    {
                        ProgramDetailItemInfo node = subitem.ItemList?.FirstOrDefault(p => p.ItemId.ToString() == item?.FileId);
                        if (node != null)
                        {
                            node.IsShowCheckBox = false;
                            node.IsDownloaded = true;
                            break;
                        }
                    }
                }
                else
                {
                    ProgramDetailItemInfo node = ItemList?.FirstOrDefault(p => p.ItemId.ToString() == item?.FileId);
                    if (node != null)
                    {
                        node.IsShowCheckBox = false;
                        node.IsDownloaded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Enters download mode, or shows the payment prompt instead while IsWantPay is true.
        /// SetItemShowCheck runs first so download states are refreshed from the database before
        /// checkboxes appear, and then the range button is hidden.
        /// </summary>
        public async Task StartEnableDownload()
        {
            if (IsWantPay)
            {
                PayCourse();
                return;
            }
            await LoadingDataOperateInfo(SetItemShowCheck(true), "准备中...");
            IsEnableDownload = true;
            IsHasAnthology = false;
        }

        /// <summary>
        /// Recounts the selected lessons after a checkbox changes and updates the button text.
        /// </summary>
        public void ContentCheckClick()
        {
            SetDownloadTextInfo(IsDouble ?
                    DoubleItemList.Sum(p => p.ItemList.Count(l => l.IsSelected)) :
                    ItemList.Count(p => p.IsSelected));
        }

        private bool isHasSubscribe;

        public bool IsHasSubscribe
        {
            get { return isHasSubscribe; }
            set
            {
                this.Set(ref isHasSubscribe, value);
            }
        }

        private bool isSubscribe;

        public bool IsSubscribe
        {
            get { return isSubscribe; }
            set
            {
                this.Set(ref isSubscribe, value);
            }
        }


        /// <summary>
        /// A lesson click does one of three things. In download mode it toggles selection of a
        /// lesson not yet downloaded. On a paywalled programme, a lesson without audition opens
        /// payment. Otherwise the lesson opens in the player.
        /// </summary>
        public async Task SelectedItemInfo(ProgramDetailItemInfo info)
        {
            if (info != null)
            {
                if (IsEnableDownload)
                {
                    if (!info.IsDownloaded)
                    {
                        info.IsSelected = !info.IsSelected;
                        SetDownloadTextInfo(IsDouble ?
                        DoubleItemList.Sum(p => p.ItemList.Count(l => l.IsSelected)) :
                        ItemList.Count(p => p.IsSelected));
                    }
                }
                else if (IsWantPay && info.IsEnableAudition == false)
                {
                    PayCourse();
                }
                else
                {
                    // Type 6 lessons and missing or .swf URLs cannot be played here, so the user
                    // is told and nothing opens.
                    if (info.ItemType == 6 || string.IsNullOrEmpty(info.ItemPlayUrl) || info.ItemPlayUrl.Contains(".swf"))
                    {
                        NotifyInfo("该节目本PC端不支持播放，请到移动端进行学习！");
                        return;
                    }
                    // The player gets the whole visible list as its playlist, not just the clicked
                    // lesson.
                    var pList = ItemList?.Select(cl => new PlayerListContentInfo
                    {
                        MediaId = cl.ItemId,
                        MediaName = cl.ItemTitle,
                        MediaPlayUrl = cl.ItemPlayUrl,
                        MediaType = cl.ItemType,
                        PlayNum = cl.ItemHits,
                        IsWantPay = cl.IsPay,
                    })?.ToList();
                    // In grouped mode the playlist is rebuilt from every category in order,
                    // replacing anything taken from ItemList.
                    if (IsDouble)
                    {
                        if (pList == null)
                        {
                            pList = new List<PlayerListContentInfo>();
                        }
                        pList?.Clear();
                        foreach (var subitem in DoubleItemList)
                        {
                            foreach (var cl in subitem.ItemList)
                            {
                                pList.Add(new PlayerListContentInfo
                                {
                                    MediaId = cl.ItemId,
                                    MediaName = cl.ItemTitle,
                                    MediaPlayUrl = cl.ItemPlayUrl,
                                    MediaType = cl.ItemType,
                                    PlayNum = cl.ItemHits,
                                    IsWantPay = cl.IsPay,
                                });
                            }
                        }
                    }
                    // Opens the player in a new window with the clicked lesson, the playlist, the
                    // programme name and the bean price from payInfo.
                    await NavigationToMediaView(new CourseMediaViewModel()
                    {
                        MediaId = info.ItemId,
                        MediaName = info.ItemTitle,
                        PageMediaType = ProgramDetailType,
                        PlayList = pList?.ToBindableCollection(),
                        ProgramId = ProgramId,
                        ProgramName = ProTitle,
                        ProgramPrice = payInfo?.TotalBeans ?? 0,
                        IsNewWindow = true
                    });
                }
            }
        }

        /// <summary>
        /// Shows the range picker button. It is true only for flat lists and is hidden while in
        /// download mode.
        /// </summary>
        private bool isHasAnthology;

        public bool IsHasAnthology
        {
            get { return isHasAnthology; }
            set
            {
                this.Set(ref isHasAnthology, value);
            }
        }

        #endregion

        #region 辅助区域
        private string totalPriceText;

        public string TotalPriceText
        {
            get { return totalPriceText; }
            set
            {
                this.Set(ref totalPriceText, value);
            }
        }

        private string programCategoryName;

        public string ProgramCategoryName
        {
            get { return programCategoryName; }
            set
            {
                this.Set(ref programCategoryName, value);
            }
        }

        private int articleTotalNum;

        public int ArticleTotalNum
        {
            get { return articleTotalNum; }
            set
            {
                this.Set(ref articleTotalNum, value);
            }
        }

        private int subscribeValue;
        public int SubscribeValue
        {
            get { return subscribeValue; }
            set
            {
                this.Set(ref subscribeValue, value);
            }
        }

        private double hitsValue;

        public double HitsValue
        {
            get { return hitsValue; }
            set
            {
                this.Set(ref hitsValue, value);
            }
        }

        private int articleNum;

        public int ArticleNum
        {
            get { return articleNum; }
            set
            {
                this.Set(ref articleNum, value);
            }
        }

        private string programPrice;

        public string ProgramPrice
        {
            get { return programPrice; }
            set
            {
                this.Set(ref programPrice, value);
            }
        }

        private int programType;

        public int ProgramType
        {
            get { return programType; }
            set
            {
                this.Set(ref programType, value);
            }
        }

        private string programBrief;

        public string ProgramBrief
        {
            get { return programBrief; }
            set
            {
                this.Set(ref programBrief, value);
            }
        }

        private string programImage;

        public string ProgramImage
        {
            get { return programImage; }
            set
            {
                this.Set(ref programImage, value);
            }
        }

        private string proTitle;

        public string ProTitle
        {
            get { return proTitle; }
            set
            {
                this.Set(ref proTitle, value);
            }
        }

        private bool isDesc;

        public bool IsDesc
        {
            get { return isDesc; }
            set { this.Set(ref isDesc, value); }
        }

        private bool isDouble;

        public bool IsDouble
        {
            get { return isDouble; }
            set
            {
                this.Set(ref isDouble, value);
            }
        }

        /// <summary>
        /// Shows the payment prompt for the whole course using the shared payInfo, which must
        /// already exist from OnInitialize.
        /// </summary>
        public void PayCourse()
        {
            payInfo.PayType = (int)PaymentType.Course;
            this.ShowPayCoursePrompt(payInfo);
        }

        /// <summary>
        /// After a successful payment the whole page is reloaded from page 1 so IsWantPay and the
        /// per-lesson lock flags are recalculated.
        /// </summary>
        public override async void PaySuccessOperate()
        {
            // OnInitialize reloads page 1 of lessons and comments, so comments and ranges are
            // cleared here to keep them from being appended twice. OnInitialize replaces both
            // lesson lists itself.
            pageIndex = cmtPageIndex = 1;
            pageCount = 0;
            IsAllDataLoaded = IsAllCmtDataLoaded = false;
            Selections?.Clear();
            CommentList?.Clear();
            await OnInitialize();
        }


        /// <summary>
        /// Handles ProgramMessageTran messages from other views. A message asking for payment opens
        /// the prompt for this programme, and other messages are ignored.
        /// </summary>
        public async Task HandleAsync(ProgramMessageTran message, CancellationToken cancellationToken)
        {
            if (message?.IsWantPay ?? false)
            {
                PayCourse();
                await Task.Delay(1);
            }
        }

        /// <summary>
        /// LoadProgramDetail sets this to true for type 2 programmes, and it is never set to false
        /// here.
        /// </summary>
        private bool isShowBoutiqueProgram;

        public bool IsShowBoutiqueProgram
        {
            get { return isShowBoutiqueProgram; }
            set
            {
                this.Set(ref isShowBoutiqueProgram, value);
            }
        }

        /// <summary>
        /// LoadProgramDetail sets this to true for type 1 programmes, and it is never set to false
        /// here.
        /// </summary>
        private bool isShowGeneralProgram;

        public bool IsShowGeneralProgram
        {
            get { return isShowGeneralProgram; }
            set
            {
                this.Set(ref isShowGeneralProgram, value);
            }
        }
        #endregion

        #region 产品功能
        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                this.Set(ref title, value);
            }
        }

        /// <summary>
        /// Example: count 3 gives "下载(3)" and sets IsHasDownloadData, while count 0 clears it.
        /// </summary>
        private void SetDownloadTextInfo(int count)
        {
            DownloadButtonText = $"下载({count})";
            IsHasDownloadData = count > 0;
        }

        /// <summary>
        /// Fetches chapter data for one lesson, tags it with ProgramDetailType and adds it under
        /// the lesson id.
        /// </summary>
        private async Task GetChapterDataInfoTask(int id, Dictionary<int, ChapterDataInfo> dict)
        {
            if (dict == null)
            {
                dict = new Dictionary<int, ChapterDataInfo>();
            }
            var data = await GetChapterDataInfo(ProgramDetailType, id, ProgramId);
            if (data != null)
            {
                data.ResourceType = ProgramDetailType;
            }
            dict.Add(id, data);
        }

        /// <summary>
        /// With true, each lesson's IsDownloaded is re-read from the local article table one lesson
        /// at a time, and only lessons not downloaded get a cleared, visible checkbox. Downloaded
        /// lessons keep their current checkbox state. With false, every lesson is cleared and its
        /// checkbox hidden.
        /// </summary>
        private async Task SetItemShowCheck(bool isShow)
        {
            if (IsDouble)
            {
                foreach (var dItem in DoubleItemList)
                {
                    foreach (var subItem in dItem.ItemList)
                    {
                        if (isShow)
                        {
                            var data = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(d => d.ArticleId == subItem.ItemId);
                            // A lesson with no stored row reads as status 0, which is then
                            // compared with DownloadStatus.None.
                            subItem.IsDownloaded = (data?.DownloadStatus ?? 0) != (int)DownloadStatus.None;
                            if (!subItem.IsDownloaded)
                            {
                                subItem.IsSelected = false;
                                subItem.IsShowCheckBox = true;
                            }
                        }
                        else
                        {
                            subItem.IsSelected = false;
                            subItem.IsShowCheckBox = false;
                        }
                    }
                }
            }
            else
            {
                foreach (var item in ItemList)
                {
                    if (isShow)
                    {
                        var data = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(d => d.ArticleId == item.ItemId);
                        item.IsDownloaded = (data?.DownloadStatus ?? 0) != (int)DownloadStatus.None;
                        if (!item.IsDownloaded)
                        {
                            item.IsSelected = false;
                            item.IsShowCheckBox = true;
                        }
                    }
                    else
                    {
                        item.IsSelected = false;
                        item.IsShowCheckBox = false;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares a fresh page: empty lesson lists, a zero selection count and a new payInfo. It
        /// then starts the lesson page and comment page loads at once under one busy indicator.
        /// pageIndex and cmtPageIndex are used as they are, so callers reset them first, as
        /// PaySuccessOperate does.
        /// </summary>
        protected override Task OnInitialize()
        {
            DownloadButtonText = "下载(0)";
            IsShowOperateBar = true;
            IsHasAnthology = !IsDouble;
            ItemList = new BindableCollection<ProgramDetailItemInfo>();
            DoubleItemList = new BindableCollection<ProgramDetailDataInfo>();
            payInfo = new PayContentInfo { PayTitle = "开通全套课程", PayId = ProgramId };
            var taskList = new List<Task>
            {
                LoadProgramDetail(),
                LoadProgramCommentList()
            };
            return LoadingDataOperateInfo(Task.WhenAll(taskList), "加载中");
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// Builds the range list for flat lists, with 20 lessons per range. pageCount falls back to
        /// the lesson count when the server gave none. For example, Num 45 gives ceil(45/20) = 3
        /// and the ranges "1-20", "21-40" and "41-45". Entries are appended, so callers clear
        /// Selections before a rebuild.
        /// </summary>
        private void LoadContentItemList()
        {
            if (pageCount <= 0 && payInfo.Num > 0)
            {
                pageCount = (int)Math.Ceiling(payInfo.Num / 20.0);
            }
            if (Selections == null)
            {
                Selections = new BindableCollection<ProgramSelectionsInfo>();
            }
            for (var page = 0; page < pageCount; page++)
            {
                var p = page + 1;
                // end is the last lesson number of this range. The label caps it at Num so that
                // the final range stops at the real lesson count.
                var end = p * 20;
                Selections.Add(new ProgramSelectionsInfo
                {
                    Intervals = $"{(page * 20) + 1}-{(end < payInfo.Num ? end : payInfo.Num)}",
                    SearchPage = p
                });
            }
        }

        /// <summary>
        /// Loads one page of 20 comments and appends them, mapped for display. A page with no
        /// comments changes nothing.
        /// </summary>
        private async Task LoadProgramCommentList()
        {
            var data = await DataHandle(() => CourseService.ServiceInstance.GetProgramCommentList(ProgramId, cmtPageIndex, 20), true);
            if (data?.Data?.Count > 0)
            {
                if (CommentList == null)
                {
                    CommentList = new BindableCollection<ProgramCommentInfoEx>();
                }
                CommentList.AddRange(data.Data?.Select(p => new ProgramCommentInfoEx
                {
                    CommentInfo = p,
                    CommentDate = p.CommentTime.ToCalculateTime(),
                    CommentReplyDate = p?.CommentReply?.CommentTime.ToCalculateTime(),
                    IsPraiseImgUrl = "/Images/" + (p.IsPraise == 1 ? "" : "un") + "praise.png",
                    IsExistsReply = p.CommentReply != null,
                    IsShowPraiseNum = p.PraiseCount > 0,
                    PraiseNum = p.PraiseCount
                }).ToList());
                // Only the first page sets cmtPageCount and shows the list. Later pages only
                // append.
                if (cmtPageIndex == 1)
                {
                    if (CommentList?.Count > 0)
                    {
                        cmtPageCount = data.PageCount;
                        IsExistsCommentList = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches one page of 20 lessons for the current pageIndex and appends it to the list that
        /// matches the programme type and IsDouble. Page 1 also fills the header properties and
        /// payInfo.
        /// </summary>
        private async Task LoadProgramDetail()
        {
            switch (ProgramDetailType)
            {
                case 1:
                    IsShowGeneralProgram = true;
                    // The sort clause is sent as text: "inputtime desc" when IsDesc is true,
                    // otherwise "inputtime asc".
                    var data = await DataHandle(() => CourseService.ServiceInstance.GetResourceDetailListInfo(ProgramId, $"inputtime {(IsDesc ? "desc" : "asc")}", pageIndex, 20), true);
                    if (data?.Data != null)
                    {
                        // Header data and payment data come from page 1 only, so later pages never
                        // overwrite them.
                        if (pageIndex == 1)
                        {
                            pageCount = data.PageCount;
                            ProgramImage = data.Data.ProgramImgUrl;
                            payInfo.ProTitle = ProTitle = data.Data.ProgramTitle;
                            payInfo.TotalPrice = data.Data.ProgramPrice;
                            payInfo.TotalBeans = data.Data.ProgramScorePrice;
                            payInfo.Num = ArticleNum = data.Data.ArticleNum;
                            HitsValue = data.Data.Hits;
                            SubscribeValue = data.Data.SubscribeNum;
                            ProgramBrief = data.Data.ProgramDesc;
                            ProgramCategoryName = data.Data.ProgramCategoryName;
                            ArticleTotalNum = data.Data.ArticleTotalNum;
                            TotalPriceText = string.Format("{0:C}", data.Data.ProgramPrice);
                            // A positive score price for a non-VIP user sets IsWantPay. VIP users
                            // never get it here.
                            IsWantPay = data.Data.ProgramScorePrice > 0 && !AppConfigDataInfo.UserIsVIP;
                        }
                        // Relative play and download URLs are made absolute with this host after a
                        // leading slash is trimmed. For example, "/a/b.mp3" becomes the host
                        // followed by "a/b.mp3". URLs that already start with http stay as they
                        // are.
                        var PlayHost = CourseService.ServiceInstance.GetRequestHost().Item1;
                        if (data.Data.ArticleList?.Count > 0)
                        {
                            var itemInfoList = new List<ProgramDetailItemInfo>();
                            foreach (var item in data.Data.ArticleList)
                            {
                                if (item.PlayUrl != null && !item.PlayUrl.StartsWith("http") && !item.PlayUrl.StartsWith("https"))
                                {
                                    item.PlayUrl = PlayHost + item.PlayUrl?.TrimStart('/');
                                }
                                if (item.DownloadUrl != null && !item.DownloadUrl.StartsWith("http") && !item.DownloadUrl.StartsWith("https"))
                                {
                                    item.DownloadUrl = PlayHost + item.DownloadUrl?.TrimStart('/');
                                }

                                // Each lesson is looked up in the local article table, one at a
                                // time, to show whether it has been downloaded.
                                var model = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(d => d.ArticleId == item.ArticleId);
                                // IsShowCheckBox follows the current mode, so lessons loaded
                                // during download mode already show checkboxes. Audition is
                                // allowed only on a paywalled programme whose lesson free flag
                                // allows it. ItemHeight is NaN, which WPF treats as automatic
                                // height, when there is no image, and 92 otherwise.
                                itemInfoList.Add(
                                new ProgramDetailItemInfo
                                {
                                    ItemId = item.ArticleId,
                                    ItemTitle = item.ArticleTitle,
                                    ItemPlayUrl = item.PlayUrl,
                                    ItemDownloadUrl = item.DownloadUrl,
                                    ItemType = item.ArticleType,
                                    ItemImgUrl = item.ArticleImg,
                                    ItemHits = item.Hits,
                                    ItemDuration = item.AudioLen,
                                    UpdateTime = item.UpDatetime,
                                    IsPay = item.PlayScore > 0 && !AppConfigDataInfo.UserIsVIP,
                                    IsShowDuration = !string.IsNullOrEmpty(item.AudioLen) && item.AudioLen != "0",
                                    IsShowHits = item.Hits > 0,
                                    IsShowImage = !string.IsNullOrEmpty(item.ArticleImg),
                                    IsShowCheckBox = IsEnableDownload,
                                    IsEnableAudition = IsWantPay && item.IsFree == (int)EnableAudition.Allow,
                                    IsDownloaded = (model?.DownloadStatus ?? 0) != (int)DownloadStatus.None,
                                    ItemHeight = string.IsNullOrEmpty(item.ArticleImg) ? double.NaN : 92
                                });
                            }
                            ItemList.AddRange(itemInfoList);
                        }
                    }
                    break;
                case 2:
                    IsShowBoutiqueProgram = true;
                    // The sync lesson service takes the sort order and the grouping as flags and
                    // returns grouped or flat content to match.
                    var data1 = await DataHandle(() => CourseService.ServiceInstance.GetSyncLessonDetailDataInfo(ProgramId, IsDesc, IsDouble, pageIndex, 20), true);
                    if (data1?.Data != null)
                    {
                        if (pageIndex == 1)
                        {
                            pageCount = data1.PageCount;
                            ProgramImage = data1.Data.Videothumb;
                            payInfo.ProTitle = ProTitle = data1.Data.CatName;
                            payInfo.TotalPrice = data1.Data.Price;
                            payInfo.TotalBeans = data1.Data.PlayCost;
                            payInfo.Num = ArticleNum = data1.Data.Num;
                            // Besides the price data, type 2 also fills the planned issue count
                            // and the finished flag in payInfo.
                            payInfo.ArticleTotalNumText = $"预计更新{data1.Data.Total}期";
                            payInfo.IsFinished = data1.Data.IsFinish == 1;
                            HitsValue = data1.Data.Hits;
                            ProgramBrief = data1.Data.Intro;
                            ProgramPrice = $"{data1.Data.Price:C2}";
                            TotalPriceText = $"{data1.Data.Price:C}";
                            IsWantPay = data1.Data.PlayCost > 0 && !AppConfigDataInfo.UserIsVIP;
                        }
                        var PlayHost = CourseService.ServiceInstance.GetRequestHost().Item1;
                        // In grouped mode each category becomes one ProgramDetailDataInfo holding
                        // its own converted lessons, so categories keep the server's order.
                        if (IsDouble)
                        {
                            if (data1.Data.DoubleContentList?.Count > 0)
                            {
                                var cList = new List<ProgramDetailDataInfo>();
                                foreach (var item in data1.Data.DoubleContentList)
                                {
                                    var itemInfoList = new List<ProgramDetailItemInfo>();
                                    foreach (var subItem in item.CourseContentList)
                                    {
                                        if (subItem.PlayUrl != null && !subItem.PlayUrl.StartsWith("http") && !subItem.PlayUrl.StartsWith("https"))
                                        {
                                            subItem.PlayUrl = PlayHost + subItem.PlayUrl?.TrimStart('/');
                                        }
                                        if (subItem.Download != null && !subItem.Download.StartsWith("http") && !subItem.Download.StartsWith("https"))
                                        {
                                            subItem.Download = PlayHost + subItem.Download?.TrimStart('/');
                                        }

                                        var model = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(d => d.ArticleId == subItem.Id);
                                        itemInfoList.Add(
                                      new ProgramDetailItemInfo()
                                      {
                                          ItemId = subItem.Id,
                                          ItemTitle = subItem.Title,
                                          ItemPlayUrl = subItem.PlayUrl,
                                          ItemDownloadUrl = subItem.Download,
                                          ItemType = subItem.Type,
                                          ItemHits = subItem.Hits,
                                          UpdateTime = subItem.UpdateTime,
                                          ItemDuration = subItem.DurationText,
                                          IsPay = subItem.PlayCost > 0 && !AppConfigDataInfo.UserIsVIP,
                                          IsShowDuration = !string.IsNullOrEmpty(subItem.DurationText),
                                          IsShowHits = subItem.Hits > 0,
                                          IsShowCheckBox = IsEnableDownload,
                                          IsEnableAudition = IsWantPay && subItem.IsFree == (int)EnableAudition.Allow,
                                          IsDownloaded = (model?.DownloadStatus ?? 0) != (int)DownloadStatus.None
                                      });
                                    }
                                    cList.Add(new ProgramDetailDataInfo { DataId = item.CategoryId, DataTitle = item.CategoryName, ItemList = itemInfoList.ToBindableCollection() });
                                }
                                DoubleItemList.AddRange(cList);
                            }
                        }
                        else
                        {
                            if (data1.Data.ContentList?.Count > 0)
                            {
                                var itemInfoList = new List<ProgramDetailItemInfo>();
                                foreach (var item in data1.Data.ContentList)
                                {
                                    // In flat mode an .m3u8 mini play URL, when present, replaces
                                    // the normal play URL. Otherwise relative URLs are made
                                    // absolute as in type 1.
                                    if (!string.IsNullOrEmpty(item.MiNiPlayUrl) && item.MiNiPlayUrl.Contains(".m3u8"))
                                    {
                                        item.PlayUrl = item.MiNiPlayUrl;
                                    }
                                    else if (item.PlayUrl != null && !item.PlayUrl.StartsWith("http") && !item.PlayUrl.StartsWith("https"))
                                    {
                                        item.PlayUrl = PlayHost + item.PlayUrl?.TrimStart('/');
                                    }
                                    if (item.Download != null && !item.Download.StartsWith("http") && !item.Download.StartsWith("https"))
                                    {
                                        item.Download = PlayHost + item.Download?.TrimStart('/');
                                    }

                                    var model = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(d => d.ArticleId == item.Id);
                                    itemInfoList.Add(
                                    new ProgramDetailItemInfo()
                                    {
                                        ItemId = item.Id,
                                        ItemTitle = item.Title,
                                        ItemPlayUrl = item.PlayUrl,
                                        ItemDownloadUrl = item.Download,
                                        ItemType = item.Type,
                                        ItemHits = item.Hits,
                                        UpdateTime = item.UpdateTime,
                                        ItemDuration = item.DurationText,
                                        IsPay = item.PlayCost > 0 && !AppConfigDataInfo.UserIsVIP,
                                        IsShowDuration = !string.IsNullOrEmpty(item.DurationText),
                                        IsShowHits = item.Hits > 0,
                                        IsShowCheckBox = IsEnableDownload,
                                        IsEnableAudition = IsWantPay && item.IsFree == (int)EnableAudition.Allow,
                                        IsDownloaded = (model?.DownloadStatus ?? 0) != (int)DownloadStatus.None
                                    });
                                }
                                ItemList.AddRange(itemInfoList);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            // After page 1 of any type, a non-empty list turns on IsExistsItemList. The range list
            // is built only for flat lists.
            if (pageIndex == 1)
            {
                if (ItemList?.Count > 0 || DoubleItemList?.Count > 0)
                {
                    IsExistsItemList = true;
                    if (!IsDouble)
                        LoadContentItemList();
                }
            }
        }
        #endregion
    }
}
