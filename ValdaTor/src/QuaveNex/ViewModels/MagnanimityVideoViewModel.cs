/*
 * Backs a course video page: it loads a programme's paged video list and comment list, plays the
 * chosen video, queues selected videos for offline download, and posts comments, replies and
 * praise. OnInitialize and RetryPlayInfo load both lists together. The paging commands add later
 * pages, and SortSwitch and ReLoadedData rebuild the video list from page 1. LoadProgramVideoList
 * fills ResourcePlayList and then LoadContentItemList adds one SelectionList entry per new
 * resource, so position i in both lists is the same video; StartDownload relies on that when it
 * indexes ResourcePlayList by the selection's Id. Page-1 video data also fills payInfo, which
 * PayCourse shows and ReLoadedData reads after a payment.
 */
using QuaroDor;
using ValdaTor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using RaldaVel.Background;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace QuaveNex.ViewModels
{
	public class MagnanimityVideoViewModel : ViewModelBase
	{
		#region Fields

		/// <summary>
		/// One-based page number of the video list; LoadContentItemList uses it with pageSize to
		/// find which resources the last load added.
		/// </summary>
		private int pageIndex = 1;
		private int pageSize = 20;
		/// <summary>
		/// One-based page number of the comment list, advanced by CommentListDataLoading.
		/// </summary>
		private int cmtPageIndex = 1;
		/// <summary>
		/// Index of the resource now playing, or -1 before any is played; SelectedResouceInfo moves
		/// the selection back to it when a paid item is picked.
		/// </summary>
		private int currentSelectIndex = -1;

		#endregion

		#region Properties

		public int ProgramId { get; set; }
		public PlayerListContentInfo PlayInfo { get; set; }
		private int pageCount;
		private PayContentInfo payInfo;
		private int cmtPageCount;
		private string catImg;
		/// <summary>
		/// Comment id that a reply made through SelectedCommentInfo is sent against.
		/// </summary>
		private int replyId;
		/// <summary>
		/// Prefix put into CommentContent for a reply; PublishComment uses it to tell a reply from
		/// a plain comment.
		/// </summary>
		private string replyPrefix;
		private bool isExistsList;
		public bool IsExistsList
		{
			get { return isExistsList; }
			set
			{
				Set(ref isExistsList, value);
			}
		}

		private string downloadText;
		public string DownloadText
		{
			get { return downloadText; }
			set
			{
				Set(ref downloadText, value);
			}
		}

		private string allSelectedText;
		public string AllSelectedText
		{
			get { return allSelectedText; }
			set
			{
				Set(ref allSelectedText, value);
			}
		}

		private Caliburn.Micro.BindableCollection<ProgramSelectionsInfo> selectionList;
		public Caliburn.Micro.BindableCollection<ProgramSelectionsInfo> SelectionList
		{
			get { return selectionList; }
			set
			{
				Set(ref selectionList, value);
			}
		}

		private string commentContent;
		public string CommentContent
		{
			get { return commentContent; }
			set
			{
				Set(ref commentContent, value);
			}
		}

		private bool isShowCommentArea;
		public bool IsShowCommentArea
		{
			get { return isShowCommentArea; }
			set
			{
				Set(ref isShowCommentArea, value);
			}
		}

		private bool isAllCmtDataLoaded;
		public bool IsAllCmtDataLoaded
		{
			get { return isAllCmtDataLoaded; }
			set
			{
				Set(ref isAllCmtDataLoaded, value);
			}
		}

		private bool isCmtDataLoaded;
		public bool IsCmtDataLoaded
		{
			get { return isCmtDataLoaded; }
			set
			{
				Set(ref isCmtDataLoaded, value);
			}
		}

		private bool isExistsCommentList;
		public bool IsExistsCommentList
		{
			get { return isExistsCommentList; }
			set
			{
				Set(ref isExistsCommentList, value);
			}
		}

		private Caliburn.Micro.BindableCollection<ProgramCommentInfoEx> commentList;
		public Caliburn.Micro.BindableCollection<ProgramCommentInfoEx> CommentList
		{
			get { return commentList; }
			set
			{
				Set(ref commentList, value);
			}
		}

		private bool isClose;
		public bool IsClose
		{
			get { return isClose; }
			set
			{
				Set(ref isClose, value);
			}
		}

		private string playVideoUrl;
		public string PlayVideoUrl
		{
			get { return playVideoUrl; }
			set
			{
				Set(ref playVideoUrl, value);
			}
		}

		private string playVideoName;
		public string PlayVideoName
		{
			get { return playVideoName; }
			set
			{
				Set(ref playVideoName, value);
			}
		}

		private int playVideoId;
		public int PlayVideoId
		{
			get { return playVideoId; }
			set
			{
				Set(ref playVideoId, value);
			}
		}

		private Caliburn.Micro.BindableCollection<PlayerListContentInfo> playList;
		public Caliburn.Micro.BindableCollection<PlayerListContentInfo> PlayList
		{
			get { return playList; }
			set
			{
				Set(ref playList, value);
			}
		}

		private int selectedResourceIndex = -1;
		public int SelectedResourceIndex
		{
			get { return selectedResourceIndex; }
			set
			{
				Set(ref selectedResourceIndex, value);
			}
		}

		private bool isAllDataLoaded;
		public bool IsAllDataLoaded
		{
			get { return isAllDataLoaded; }
			set
			{
				Set(ref isAllDataLoaded, value);
			}
		}

		private bool isDataLoaded;
		public bool IsDataLoaded
		{
			get { return isDataLoaded; }
			set
			{
				Set(ref isDataLoaded, value);
			}
		}

		private bool isExistsPlayList;
		public bool IsExistsPlayList
		{
			get { return isExistsPlayList; }
			set
			{
				Set(ref isExistsPlayList, value);
			}
		}

		private Caliburn.Micro.BindableCollection<ResourceItemInfoEx> resourcePlayList;
		public Caliburn.Micro.BindableCollection<ResourceItemInfoEx> ResourcePlayList
		{
			get { return resourcePlayList; }
			set
			{
				Set(ref resourcePlayList, value);
			}
		}

		private bool isWantPay;
		public bool IsWantPay
		{
			get { return isWantPay; }
			set
			{
				Set(ref isWantPay, value);
			}
		}

		private int articleTotalNum;
		public int ArticleTotalNum
		{
			get { return articleTotalNum; }
			set
			{
				Set(ref articleTotalNum, value);
			}
		}

		private int articleNum;
		public int ArticleNum
		{
			get { return articleNum; }
			set
			{
				Set(ref articleNum, value);
			}
		}

		private string totalPriceText;
		public string TotalPriceText
		{
			get { return totalPriceText; }
			set
			{
				Set(ref totalPriceText, value);
			}
		}

		private string programThumb;
		public string ProgramThumb
		{
			get { return programThumb; }
			set
			{
				Set(ref programThumb, value);
			}
		}

		private string programCategoryName;
		public string ProgramCategoryName
		{
			get { return programCategoryName; }
			set
			{
				Set(ref programCategoryName, value);
			}
		}

		private int programType;
		public int ProgramType
		{
			get { return programType; }
			set
			{
				Set(ref programType, value);
			}
		}

		private string programBrief;
		public string ProgramBrief
		{
			get { return programBrief; }
			set
			{
				Set(ref programBrief, value);
			}
		}

		private string proTitle;
		public string ProTitle
		{
			get { return proTitle; }
			set
			{
				Set(ref proTitle, value);
			}
		}

		private bool isDesc;
		public bool IsDesc
		{
			get { return isDesc; }
			set
			{
				Set(ref isDesc, value);
			}
		}


		#endregion

		#region Commands

		/// <summary>
		/// Clears the brief, both page numbers and all four lists, then repeats the first load.
		/// </summary>
		public async Task RetryPlayInfo()
		{
			ProgramBrief = "";
			pageIndex = 1;
			cmtPageIndex = 1;

			PlayList?.Clear();
			ResourcePlayList?.Clear();
			CommentList?.Clear();
			SelectionList?.Clear();

			await OnInitialize();
		}

		/// <summary>
		/// 离线下载
		/// </summary>
		/// <returns></returns>
		public async Task DownloadItem()
		{
			// A missing list and an empty selection both fail this test and show the notice.
			if (!(SelectionList?.Where(p => p.IsSelected)?.Count() > 0))
			{
				NotifyInfo("您还没有选择下载章节");
				return;
			}

			// When the programme still needs paying for, the pay prompt replaces the download and
			// every selection is cleared, so the counter text goes back to 0.
			if (IsWantPay)
			{
				//跳转到开通课程界面
				PayCourse();

				//取消之前的选择
				SelectionList?.Where(p => p.IsSelected)?.ForEach(p =>
				{
					p.IsSelected = false;
					p.BorderColor = "#FFE9E9E9";
					p.IsDownload = false;
				});

				AllSelectedText = "全选";

				DownloadText = $"立即下载({SelectionList?.Where(p => p.IsSelected)?.Count() ?? 0})";
				return;
			}

			// StartDownload does database and queue work for every selected item, so it runs
			// through Task.Run.
			await Task.Run(() => StartDownload());
		}

		/// <summary>
		/// 全选
		/// </summary>
		public void AllSelectedItem()
		{
			// The button text holds the state: while it contains 取消, items are deselected and the
			// text turns back to 全选; otherwise they are selected. Finished downloads are skipped,
			// so they are never selected. For example, five items with one finished gives a count
			// of 4 after selecting all.
			SelectionList?.ForEach(p =>
			{
				if (p?.IsFinished != true)
				{
					p.IsSelected = !AllSelectedText.Contains("取消");
					p.BorderColor = p.IsSelected ? "#FFF89533" : "#FFE9E9E9";
				}
			});

			AllSelectedText = AllSelectedText.Contains("取消") ? "全选" : "取消全选";

			DownloadText = $"立即下载({SelectionList?.Where(p => p.IsSelected)?.Count() ?? 0})";
		}

		/// <summary>
		/// 选择相关下载项
		/// </summary>
		public void SelectedSelectionInfo(ProgramSelectionsInfo info)
		{
			// Finished downloads cannot be toggled; any other item flips its selection and border
			// colour, and the counter is recounted over the whole list.
			if (info?.IsFinished != true)
			{
				info.IsSelected = !info.IsSelected;
				info.BorderColor = info.IsSelected ? "#FFF89533" : "#FFE9E9E9";

				DownloadText = $"立即下载({SelectionList?.Where(p => p.IsSelected)?.Count() ?? 0})";
			}
		}

		public async Task PraiseClick(System.Windows.Input.MouseButtonEventArgs args, ProgramCommentInfoEx info)
		{
			// Marking the routed mouse event handled stops it from also reaching parent elements,
			// such as a click handler on the comment row.
			args.Handled = true;

			// Only comments not yet praised (IsPraise 0) send a request, so repeat clicks do
			// nothing.
			if (info?.CommentInfo.IsPraise == 0)
			{
				LoadingOperate("正在处理");

				//执行点赞操作
				var result = await CourseService.ServiceInstance.PointPraiseInfo(1, info.CommentInfo.CommentId);
				NotifyInfo(string.IsNullOrEmpty(result) ? "点赞失败" : result);
				// The local praise state changes only when the returned message contains 成功; any
				// other text is only shown to the user.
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
		/// 取消评论
		/// </summary>
		public void CancelComment()
		{
			IsShowCommentArea = false;
			CommentContent = "";
		}

		/// <summary>
		/// 发布评论
		/// </summary>
		/// <returns></returns>
		public async Task PublishComment()
		{
			if (string.IsNullOrEmpty(CommentContent))
			{
				NotifyInfo("请输入评论信息");
				return;
			}

			// The reply prefix set by SelectedCommentInfo ends in a colon. Only text that starts
			// with that prefix counts as a reply, and everything after the prefix is sent.
			bool isReply = !string.IsNullOrEmpty(replyPrefix) && CommentContent.StartsWith(replyPrefix);
			// Example: with prefix "回复Ann:" and content "回复Ann:hi", the array is the prefix and
			// "hi", and "hi" is sent as a type 1 reply with replyId. If the user edits the prefix
			// away, the whole text goes out as a type 0 comment with an empty ReplyId.
			var strArr = isReply ? new[] { replyPrefix, CommentContent.Substring(replyPrefix.Length) } : new[] { CommentContent };

			if (strArr.Length == 0)
				return;

			LoadingOperate("正在发布");
			var result = await DataHandle(() => CourseService.ServiceInstance.WriteCommentContent(new ProgramCommentContentPara
			{
				ProgramId = ProgramId,
				CommentContent = strArr.Length > 1 ? strArr[1] : strArr[0],
				ReplyId = strArr.Length > 1 ? replyId.ToString() : "",
				CommentType = strArr.Length > 1 ? 1 : 0,
				UserName = AppConfigDataInfo.UserName
			}));

			// A null result leaves the comment area open and the text kept, so the user can try
			// again.
			if (result != null)
			{
				if (result.Data != null)
				{
					// The new comment goes at the top of the list, ahead of loaded pages.
					// The first comment of a programme starts the list.
					IsExistsCommentList = true;
					(CommentList ??= new Caliburn.Micro.BindableCollection<ProgramCommentInfoEx>()).Insert(0, new ProgramCommentInfoEx
					{
						CommentInfo = result.Data,
						CommentDate = result.Data.CommentTime.ToCalculateTime(),
						CommentReplyDate = result.Data.CommentReply?.CommentTime.ToCalculateTime(),
						IsPraiseImgUrl = $"/Images/{(result.Data.IsPraise == 1 ? "" : "un")}praise.png",
						IsExistsReply = result.Data.CommentReply != null,
						PraiseNum = result.Data.PraiseCount,
						IsShowPraiseNum = result.Data.PraiseCount > 0
					});
				}

				// The server message is shown, or the error when there is no message.
				NotifyInfo(string.IsNullOrEmpty(result.Msg) ? result.Error : result.Msg);

				//发布评论之后就取消
				CancelComment();
			}

			LoadingOperate("");
		}

		/// <summary>
		/// 弹出评论
		/// </summary>
		public void ToComment()
		{
			IsShowCommentArea = true;//打开评论
		}

		/// <summary>
		/// 回复评论
		/// </summary>
		/// <param name="info"></param>
		public void SelectedCommentInfo(ProgramCommentInfoEx info)
		{
			// Pre-fills the editor with the reply prefix and opens it; PublishComment later strips
			// the prefix again.
			if (info != null)
			{
				replyId = info.CommentInfo.CommentId;
				replyPrefix = "回复" + info.CommentInfo.UserName + ":";
				CommentContent = replyPrefix;
				IsShowCommentArea = true;
			}
		}

		public async Task CommentListDataLoading()
		{
			// The page number goes up before the request, so each call fetches the next comment
			// page.
			cmtPageIndex++;

			await LoadProgramCommentList();

			// Setting the flag to true and straight back to false signals one finished load while
			// it always ends false.
			IsCmtDataLoaded = true;
			IsCmtDataLoaded = false;

			await Task.Delay(100);
			// Example: with 3 comment pages, the second call brings cmtPageIndex to 3 and marks
			// all comments loaded.
			if (cmtPageIndex >= cmtPageCount)
			{
				IsAllCmtDataLoaded = true;
			}
		}

		public void PayCourseClick()
		{
			PayCourse();
		}

		public void NextContentPlay(SolnoroBaseEventArgs args)
		{
			if (args != null)
			{
				// Finds the resource by the article id carried in the event; an id not in the list
				// leaves playback unchanged.
				int index = ResourcePlayList?.FindIndex(p => p.ArticleId == args.IntValue) ?? -1;
				if (index > -1)
				{
					SelectedResourceIndex = index;

					SelectedResouceInfo();
				}
			}
		}

		/// <summary>
		/// 选择了相关资源
		/// </summary>
		public void SelectedResouceInfo()
		{
			if (SelectedResourceIndex > -1)
			{
				// A paid item is not played: the selection goes back to the previous index, which
				// is -1 if nothing has played yet, and the pay prompt opens.
				if (ResourcePlayList[SelectedResourceIndex].IsWantPay)
				{
					//要求开通专辑的提示
					SelectedResourceIndex = currentSelectIndex;
					PayCourse();
					return;
				}

				currentSelectIndex = SelectedResourceIndex;

				PlayVideoId = ResourcePlayList[SelectedResourceIndex].ArticleId;
				PlayVideoName = ResourcePlayList[SelectedResourceIndex].ArticleName;
				// Replace swaps every "https" in the URL for "http", not only the scheme.
				PlayVideoUrl = ResourcePlayList[SelectedResourceIndex].ArticlePlayUrl.Replace("https", "http");
			}
		}

		/// <summary>
		/// 视频列表加载
		/// </summary>
		/// <returns></returns>
		public async Task ListDataLoading()
		{
			// Same paging pattern as CommentListDataLoading: advance the page, load, signal, then
			// compare with the page count from page 1.
			pageIndex++;

			await LoadProgramVideoList();

			IsDataLoaded = true;
			IsDataLoaded = false;

			await Task.Delay(100);
			if (pageIndex >= pageCount)
			{
				IsAllDataLoaded = true;
			}
		}

		/// <summary>
		/// 切换排序方式
		/// </summary>
		/// <returns></returns>
		public async Task SortSwitch()
		{
			// Changing the order makes already loaded pages invalid, so paging restarts and both
			// linked lists are emptied before IsDesc flips and page 1 is fetched in the new order.
			// The comment list is left as it is.
			pageIndex = 1;

			IsAllDataLoaded = false;

			SelectionList?.Clear();
			ResourcePlayList?.Clear();

			IsDesc = !IsDesc;

			await LoadProgramVideoList();
		}
		#endregion

		#region Override Func

		protected override Task BackPageOperate()
		{
			// IsClose is raised before the base class handles the back navigation.
			IsClose = true;

			return base.BackPageOperate();
		}

		public override async void PaySuccessOperate()
		{
			await ReLoadedData();
		}

		protected override async Task OnInitialize()
		{
			//是不是存在可以播放的列表
			IsExistsList = true;

			// Both lists load at the same time under one loading indicator.
			DownloadText = $"立即下载(0)";
			AllSelectedText = "全选";
			payInfo = new PayContentInfo { PayTitle = "开通全套课程" };
			await LoadingDataOperateInfo(Task.WhenAll(new List<Task> { LoadProgramVideoList(), LoadProgramCommentList() }), "加载中");

			if (ResourcePlayList?.Count > 0)
			{
				// Prefers the video passed in through PlayInfo and falls back to the first
				// resource. SingleOrDefault throws if two resources share that article id.
				PlayVideoId = ResourcePlayList?.SingleOrDefault(p => p.ArticleId == PlayInfo?.MediaId)?.ArticleId ?? ResourcePlayList[0].ArticleId;

				PlayList = ResourcePlayList?.Select(p => new PlayerListContentInfo
				{
					MediaId = p.ArticleId,
					MediaName = p.ArticleName
				})?.ToBindableCollection();
			}
			else
			{
				// With no video list, the page plays the single item from PlayInfo, or the fixed
				// URL when there is none, and IsExistsList tells the view there is no list.
				if (PlayInfo != null)
				{
					IsExistsList = false;
					PlayVideoId = PlayInfo.MediaId;
					PlayVideoName = PlayInfo.MediaName;
					PlayVideoUrl = PlayInfo.MediaPlayUrl.Replace("https", "http");
				}
				else
				{
					IsExistsList = false;
					PlayVideoUrl = "http://mp4.media-host.example/error.mp4";
				}
			}
		}


		#endregion

		#region Private Methods

		private async Task ReLoadedData()
		{
			// PayType 4 only sets the VIP flag. Any other type, such as the 5 that PayCourse sets,
			// reloads the video list from page 1 so the per-item and programme pay flags are
			// fetched again.
			if (payInfo.PayType == 4)
			{
				AppConfigDataInfo.UserIsVIP = true;
			}
			else
			{
				//重置页码、重置是否加载完成状态
				pageIndex = 1;
				IsAllDataLoaded = false;

				IsExistsPlayList = false;
				SelectedResourceIndex = -1;

				SelectionList?.Clear();
				ResourcePlayList?.Clear();

				await LoadProgramVideoList();
			}
		}

		/// <summary>
		/// 开始下载列表
		/// </summary>
		/// <returns></returns>
		private async Task StartDownload()
		{
			// The query is not stored as a list, so each use reads IsSelected again at that
			// moment.
			var list = SelectionList?.Where(p => p.IsSelected);
			if (list?.Count() > 0)
			{
				int count = 0;
				foreach (var p in list)
				{
					// Selection Id is the matching position in ResourcePlayList, set in
					// LoadContentItemList.
					var item = ResourcePlayList[p.Id];
					if (item != null)
					{
						// An article row is written for every selected item, and a programme row
						// only when none exists yet for that ProgramId, priced from payInfo.
						await DBExtension.AddEntity(UserDBContext.Instance, new UserAritcleTable
						{
							ArticleId = item.ArticleId,
							AritcleName = item.ArticleName,
							ArticleType = item.ArticleType,
							DownloadUrl = item.ArticleDownloadUrl,
							ProgramId = item.ProgramId,
							LastUpdateTime = DateTime.Now.DateTimeToUnixTime()
						});

						var program = await DBExtension.GetEntityByWhere<UserProgramTable>(UserDBContext.Instance, p => p.ProgramId == item.ProgramId);
						if (program == null)
						{
							program = new UserProgramTable
							{
								ProgramId = item.ProgramId,
								ProgramName = item.ProgramName,
								ProgramImage = item.ProgramImage,
								ProgramPrice = payInfo?.TotalBeans ?? 0
							};
							await DBExtension.AddEntity(UserDBContext.Instance, program);
						}

						// Items already in the download queue, matched by article id as text, are
						// not queued again or counted; new ones are queued as type 2 into the
						// Video subfolder and their article row is set to status 1.
						var downloadItem = DownloadFileManager.Manager.DownloadList?.SingleOrDefault(p => p.FileId == item.ArticleId.ToString());
						if (downloadItem == null)
						{
							DownloadFileManager.Manager.DownloadList?.Add(new BackgroundFileItem
							{
								FileId = item.ArticleId.ToString(),
								DownloadUrl = item.ArticleDownloadUrl,
								DownloadType = 2,
								DownloadDirectory = Path.Combine(AppConfigDataInfo.DownloadDirectory, "Video")
							});

							var entity = await DBExtension.GetEntityByWhere<UserAritcleTable>(UserDBContext.Instance, p => p.ArticleId == item.ArticleId);
							if (entity != null)
							{
								entity.DownloadStatus = 1;
								await DBExtension.UpdateEntity(UserDBContext.Instance, entity);
							}

							count++;
						}
					}
				}

				// The manager is started only if it is not already running, so queued items are
				// picked up.
				if (!DownloadFileManager.Manager.IsStarted)
				{
					DownloadFileManager.Manager.PlayDownload("");
				}

				// Items handled here are marked as downloading and deselected, so the counter text
				// drops to 0.
				list?.ForEach(p =>
				{
					p.IsSelected = false;
					p.BorderColor = "#FFE9E9E9";
					p.IsDownload = true;
				});

				AllSelectedText = "全选";

				DownloadText = $"立即下载({SelectionList?.Where(p => p.IsSelected)?.Count() ?? 0})";

				// The count reports only newly queued tasks, not every selected item.
				NotifyInfo($"{count}个任务已加入离线下载队伍中");
			}
		}

		/// <summary>
		/// 加载下载选择项列表
		/// </summary>
		/// <returns></returns>
		private async Task LoadContentItemList()
		{
			if (ResourcePlayList?.Count > 0)
			{
				if (SelectionList == null)
				{
					SelectionList = new Caliburn.Micro.BindableCollection<ProgramSelectionsInfo>();
				}

				//计算跳转
				int count = (pageIndex - 1) * pageSize;
				int index = 0;
				foreach (var item in ResourcePlayList.Skip(count))
				{
					var entity = await DBExtension.GetEntityByWhere<UserAritcleTable>(UserDBContext.Instance, p => p.ArticleId == item.ArticleId);
					SelectionList?.Add(new ProgramSelectionsInfo
					{
						Id = count + index,
						Intervals = !IsDesc ? (count + index + 1).ToString() : (ArticleNum - index - (pageIndex - 1) * pageSize).ToString(),
						BgColor = "Transparent",
						BorderColor = "#FFE9E9E9",
						IsDownload = !new int[] { 0, 5 }.Contains(entity?.DownloadStatus ?? 0),
						IsFinished = entity?.DownloadStatus == 5
					});

					index++;
				}
			}
		}

		/// <summary>
		/// 加载评论列表
		/// </summary>
		/// <returns></returns>
		private async Task LoadProgramCommentList()
		{
			// Asks for 20 comments per page; an empty or failed page changes nothing.
			var commentResult = await DataHandle(() => CourseService.ServiceInstance.GetProgramCommentList(ProgramId, cmtPageIndex, 20));

			if (commentResult?.Data?.Count > 0)
			{
				if (CommentList == null)
				{
					CommentList = new Caliburn.Micro.BindableCollection<ProgramCommentInfoEx>();
				}

				CommentList.AddRange(commentResult.Data?.Select(p => new ProgramCommentInfoEx
				{
					CommentInfo = p,
					CommentDate = p.CommentTime.ToCalculateTime(),
					CommentReplyDate = p.CommentReply?.CommentTime.ToCalculateTime(),
					IsPraiseImgUrl = $"/Images/{(p.IsPraise == 1 ? "" : "un")}praise.png",
					IsExistsReply = p.CommentReply != null,
					IsShowPraiseNum = p.PraiseCount > 0,
					PraiseNum = p.PraiseCount
				}).ToList());

				// The page count and the list-exists flag are taken only from page 1.
				if (cmtPageIndex == 1)
				{
					if (CommentList?.Count > 0)
					{
						cmtPageCount = commentResult.PageCount;
						IsExistsCommentList = true;
					}
				}
			}
		}

		/// <summary>
		/// 开通课程
		/// </summary>
		public void PayCourse()
		{
			//已经确定好的数据，只需弹出开通课程面板即可
			payInfo.PayType = 5;

			ShowPayCoursePrompt(payInfo);
		}

		/// <summary>
		/// 加载节目视频列表
		/// </summary>
		/// <returns></returns>
		private async Task LoadProgramVideoList()
		{
			// The sort text is "inputtime desc" or "inputtime asc" depending on IsDesc, with 20
			// items per page.
			var videoResult = await DataHandle(() => CourseService.ServiceInstance.GetResourceDetailListInfo(ProgramId, $"inputtime {(IsDesc ? "desc" : "asc")}", pageIndex, 20));

			if (videoResult?.Data != null)
			{
				if (ResourcePlayList == null)
				{
					ResourcePlayList = new Caliburn.Micro.BindableCollection<ResourceItemInfoEx>();
				}

				// Programme-level data and the pay details come from page 1 only. The programme
				// needs paying for when its score price is above 0, and {0:C} formats the price in
				// the current culture's currency.
				if (pageIndex == 1)
				{
					catImg = videoResult.Data.ProgramImgUrl;
					payInfo.PayId = ProgramId;
					payInfo.ProTitle = videoResult.Data.ProgramTitle;
					payInfo.TotalPrice = videoResult.Data.ProgramPrice;
					payInfo.TotalBeans = videoResult.Data.ProgramScorePrice;
					payInfo.Num = ArticleNum = videoResult.Data.ArticleNum;
					ProgramBrief = videoResult.Data.ProgramDesc;
					ProgramThumb = videoResult.Data.VideoThumbUrl;
					ProgramCategoryName = videoResult.Data.ProgramCategoryName;
					ArticleTotalNum = videoResult.Data.ArticleTotalNum;
					TotalPriceText = string.Format("{0:C}", videoResult.Data.ProgramPrice);
					IsWantPay = videoResult.Data.ProgramScorePrice > 0;
				}

				// catImg was set on page 1, so every mapped item gets that programme image.
				ResourcePlayList.AddRange(videoResult.Data?.ArticleList?.Select(p =>
				{
					var (PlayUrlHost, DownloadUrlHost) = CourseService.ServiceInstance.GetRequestHost();
					// Missing URLs, URLs that are already absolute, type 6 items and type 1 items
					// with switch 0 are used as they are. Everything else gets the host prefixed,
					// e.g. "/a/b.mp4" becomes host + "a/b.mp4".
					bool isPlayUrlHttp = p.PlayUrl == null || p.PlayUrl.StartsWith("http") || p.PlayUrl.StartsWith("https") || p.ArticleType == 6 || (p.ArticleType == 1 && p.ArticleSwitch == 0);
					bool isDownUrlHttp = p.DownloadUrl == null || p.DownloadUrl.StartsWith("http") || p.DownloadUrl.StartsWith("https") || p.ArticleType == 6 || (p.ArticleType == 1 && p.ArticleSwitch == 0);
					return new ResourceItemInfoEx
					{
						ArticleId = p.ArticleId,
						ArticleName = p.ArticleTitle,
						ArticleVideoImgUrl = string.IsNullOrEmpty(p.ArticleVideoImg) ? p.CatImage : p.ArticleVideoImg,
						ArticleType = p.ArticleType,
						ArticleLevel = p.DirType,
						ArticlePlayUrl = isPlayUrlHttp ? p.PlayUrl : PlayUrlHost + p.PlayUrl?.TrimStart('/'),
						YouKuVideoId = isPlayUrlHttp ? p.PlayUrl : "",
						ArticleDownloadUrl = isDownUrlHttp ? p.DownloadUrl : DownloadUrlHost + p.DownloadUrl?.TrimStart('/'),
						IsWantPay = p.PlayScore > 0,
						IsPurchased = p.PlayScore == -1,
						PayPrice = p.PlayScore,
						IsM3U8Video = p.ArticleType == 6 || new string[] { ".m3u8", ".m3u" }.Contains(Path.GetExtension(p.PlayUrl)?.ToLower()),
						ArticlePubTime = p.UpDatetime,
						ProgramId = p.CatId,
						ProgramName = p.CatName,
						ProgramImage = catImg
					};
				}));

				if (pageIndex == 1)
				{
					if (ResourcePlayList?.Count > 0)
					{
						IsExistsPlayList = true;
						// The video page count is recorded only from page 1, when it brought any
						// items.
						pageCount = videoResult.PageCount;
					}
				}

				// Adds selection entries for just the resources this call appended, keeping both
				// lists aligned.
				await LoadContentItemList();
			}
		}

		#endregion
	}
}
