/*
 * Drives a level map for word recitation. On initialization it checks that the course supports
 * reciting, then syncs per-course level progress from a local cache, refreshing it from the course
 * service at most about once a day. It then groups local word rows by unit and level into zigzag
 * rows of two or three level tiles. A tile click goes through LevelMouseLeftButtonUp, which may
 * first raise a weak-word review prompt, and then NextLevelOp opens the level's word list in a new
 * window. Results come back as ReciteWordLevelTran messages to HandleAsync, which either opens the
 * following level or records flowers, unlocks the next tile and saves progress; levelInfo and
 * levelShowPos are the state these steps share.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace QuaveNex.ViewModels
{
    public class ReciteWordsLevelViewModel : ViewModelBase, IHandle<ReciteWordLevelTran>
    {

        #region Property

        /// <summary>
        /// Per-course progress record holding the pass pointer, per-level flower counts and flower
        /// totals. SyncWordLevelInfo loads or refreshes it, CreateLevelInfo reads it when tiles are
        /// built, and HandleAsync updates and saves it after a level is finished. It can be null
        /// when neither the cache nor the service returned data.
        /// </summary>
        private WordLevelDataInfo levelInfo;

        /// <summary>
        /// Highest LevelId among the local word rows, set at the end of LoadWordsLevelInfo.
        /// HandleAsync opens a following level only while the current id is below it, so finishing
        /// the highest level leads back a page instead.
        /// </summary>
        private int totalLevelCount;
        /// <summary>
        /// The prompt flags are raised in groups: CheckErrorWordReview sets this one together with
        /// PromptIsShowClose and IsShowReciteWordLevelPrompt, while NextLevelOp sets
        /// IsLockLevelShow with IsShowReciteWordLevelPrompt. ClosePrompt clears all four.
        /// </summary>
        public bool IsReviewLevelShow
        {
            get => isReviewLevelShow;
            set
            {
                Set(ref isReviewLevelShow, value, nameof(IsReviewLevelShow));
            }
        }

        public bool IsLockLevelShow
        {
            get => isLockLevelShow;
            set
            {
                Set(ref isLockLevelShow, value, nameof(IsLockLevelShow));
            }
        }

        public bool PromptIsShowClose
        {
            get => promptIsShowClose;
            set
            {
                Set(ref promptIsShowClose, value, nameof (PromptIsShowClose));
            }
        }

        public bool IsShowReciteWordLevelPrompt
        {
            get => isShowReciteWordLevelPrompt;
            set
            {
                Set(ref isShowReciteWordLevelPrompt, value, nameof(IsShowReciteWordLevelPrompt));
            }
        }

        /// <summary>
        /// 展开/收起 状态
        /// </summary>
        public bool IsShowMoreContent
        {
            get => isShowMoreContent;
            set
            {
                Set(ref isShowMoreContent, value, nameof(IsShowMoreContent));
            }
        }

        /// <summary>
        /// Unit holding the next level to play (pass pointer plus one), chosen by SetLevelPosItem
        /// after the map is built; that unit's RowIndex is set to the row containing the level.
        /// </summary>
        public UnitGroupInfo UnitLevelItem
        {
            get => unitLevelItem;
            set
            {
                Set(ref unitLevelItem, value, nameof(UnitLevelItem));
            }
        }

        /// <summary>
        /// Flower totals mirrored from levelInfo. TotalFlower is set only during sync, while
        /// MyFlower is also refreshed after each finished level.
        /// </summary>
        public int TotalFlower
        {
            get => totalFlower;
            set
            {
                Set(ref totalFlower, value, nameof(TotalFlower));
            }
        }

        public int MyFlower
        {
            get => myFlower;
            set
            {
                Set(ref myFlower, value, nameof(MyFlower));
            }
        }

        public string BookName
        {
            get => bookName;
            set
            {
                Set(ref bookName, value, nameof(BookName));
            }
        }

        public BindableCollection<UnitGroupInfo> UnitList
        {
            get => unitList;
            set
            {
                Set(ref unitList, value, nameof (UnitList));
            }
        }

        /// <summary>
        /// Set by LoadWordsLevelInfo when the first course version row reports reciting support,
        /// and never cleared here.
        /// </summary>
        public bool IsSupportReciteWords
        {
            get => isSupportReciteWords;
            set
            {
                Set(ref isSupportReciteWords, value, nameof (IsSupportReciteWords));
            }
        }

        /// <summary>
        /// Alternates between 1 and 2 after every row that GetLevelRowList adds, producing the
        /// zigzag: 1 puts a row's first (highest) level on the left, and 2 puts it on the right. As
        /// a field it carries over from one unit to the next, and LoadWordsLevelInfo reads it to
        /// place each unit's header. Example: a unit that starts at 1 and adds three rows leaves it
        /// at 2 for the next unit.
        /// </summary>
        private int levelShowPos = 1;

        private int totalFlower;

        private int myFlower;

        private string bookName;

        private BindableCollection<UnitGroupInfo> unitList;

        private bool isReviewLevelShow;

        private bool isLockLevelShow;

        private bool promptIsShowClose;

        private bool isShowReciteWordLevelPrompt;

        private bool isShowMoreContent;

        private UnitGroupInfo unitLevelItem;

        private bool isSupportReciteWords;

        #endregion

        #region View Operates

        /// <summary>
        /// Subscribing here is what routes ReciteWordLevelTran messages to HandleAsync, delivered
        /// on the thread that published them.
        /// </summary>
        public ReciteWordsLevelViewModel()
        {
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// <summary>
        /// Closes the weak-word prompt before opening the error-word review in its own window. Like
        /// the other navigation methods here, the new window starts maximized when the current host
        /// window is wider than 920 units.
        /// </summary>
        public async Task ToErrorWordReview()
        {
            ClosePrompt();

            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new ReciteWordDetailViewModel() { IsErrorWordReview = true, IsNewWindow = true },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920d
            }, true);
        }

        /// <summary>
        /// Hides whichever prompt CheckErrorWordReview or NextLevelOp raised.
        /// </summary>
        public void ClosePrompt()
        {
            PromptIsShowClose = false;
            IsLockLevelShow = false;
            IsReviewLevelShow = false;
            IsShowReciteWordLevelPrompt = false;
        }

        /// <summary>
        /// Each of these menu navigations first collapses the more menu through
        /// RootMouseLeftButtonUp, then opens its page in a new window.
        /// </summary>
        public async Task ToWordTable()
        {
            RootMouseLeftButtonUp();
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new ReciteBookWordTableViewModel() { IsEnableReciteWord = true, IsNewWindow = true },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920d
            }, true);
        }

        public async Task ToWordRank()
        {
            RootMouseLeftButtonUp();
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new ReciteBookWordRankViewModel() { IsNewWindow = true },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920d
            }, true);
        }

        public async Task ToWordManager()
        {
            RootMouseLeftButtonUp();
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new ReciteBookWordManagerViewModel() { IsNewWindow = true },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920d
            }, true);
        }

        /// <summary>
        /// Opens the comments page for the current course, keyed by AppConfigDataInfo.CourseId,
        /// with image upload enabled.
        /// </summary>
        public async Task ToComment()
        {
            RootMouseLeftButtonUp();
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new CommentViewModel()
                {
                    CommentId = AppConfigDataInfo.CourseId,
                    CommentTitle = "评论",
                    CommentType = 11,
                    WatermarkText = "课程满足你的期待吗?说说你学到了什么吧!",
                    ShowUploadImage = true,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920d
            }, true);
        }

        /// <summary>
        /// Tile click entry point; without a network connection nothing happens.
        /// CheckErrorWordReview returns true when it has just shown the weak-word prompt, and the
        /// click stops there. The reviewed flag is set only on the path where the check passes, so
        /// a click that showed the prompt leaves the flag false, and the next click checks again.
        /// </summary>
        public async Task LevelMouseLeftButtonUp(LevelRowInfo rInfo, int lPos)
        {
            if (Common.CheckNetWorkConnection() && !(await CheckErrorWordReview()))
            {
                AppConfigDataInfo.ReciteWordsIsReviewed = true;
                await NextLevelOp(rInfo, lPos);
            }
        }

        /// <summary>
        /// Collapses the more menu; the navigation methods also call it before opening their
        /// windows.
        /// </summary>
        public void RootMouseLeftButtonUp()
        {
            IsShowMoreContent = false;
        }

        /// <summary>
        /// Marking the click handled stops WPF from routing it on to ancestor elements.
        /// </summary>
        public void ToMore(MouseButtonEventArgs e)
        {
            e.Handled = true;
            IsShowMoreContent = !IsShowMoreContent;
        }

        #endregion

        #region Prvate Methods

        /// <summary>
        /// Returns true only after raising the review prompt. That happens when the session flag is
        /// still false and the course's cached word book, written by SyncWordLevelInfo, holds at
        /// least one word with Mastery below 3. A missing cache gives a null sequence, the null
        /// count compares as false, and the method returns false.
        /// </summary>
        private async Task<bool> CheckErrorWordReview()
        {
            if (!AppConfigDataInfo.ReciteWordsIsReviewed)
            {
                var syncWordBookName = $"{AppConfigDataInfo.CourseId}ReciteWordBook";
                var oriCachedWords = await GetContentInfo<List<ReciteWordBookCacheItemInfo>>(syncWordBookName);
                var cachedWords = oriCachedWords?.Where(p => p.Mastery < 3);

                if (cachedWords?.Count() > 0)
                {
                    IsShowReciteWordLevelPrompt = true;
                    PromptIsShowClose = true;
                    IsReviewLevelShow = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the whole load, sync included, through LoadingDataOperateInfo with a loading
        /// caption.
        /// </summary>
        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadWordsLevelInfo(), "加载中");
        }

        /// <summary>
        /// Handles results posted by the level pages: IsNextLevel opens the level after
        /// message.LevelId, and IsFinishLevel records the outcome of message.LevelId. Both locate a
        /// tile by searching UnitList twice, first for the unit whose rows contain the id and then
        /// for that row. SingleOrDefault throws if the id appears in more than one unit or row, so
        /// level ids must be unique across the map.
        /// </summary>
        public async Task HandleAsync(ReciteWordLevelTran message, System.Threading.CancellationToken cancellationToken)
        {
            if(message != null)
            {
                if (message.IsNextLevel)
                {
                    // Only ids from 1 up to totalLevelCount - 1 have a following level. Example:
                    // with 10 levels, LevelId 4 opens level 5, while LevelId 10 or 0 goes back a
                    // page.
                    if (message.LevelId > 0 && message.LevelId < totalLevelCount)
                    {
                        var lId = message.LevelId + 1;
                        var levelRInfo = UnitList.SingleOrDefault(
                            p => p.LevelRowList?.SingleOrDefault(r => r.LeftLevelInfo?.LevelId == lId ||
                                                                     r.CenterLevelInfo?.LevelId == lId ||
                                                                     r.RightLevelInfo?.LevelId == lId) != null)
                                                                     ?.LevelRowList?.SingleOrDefault(p =>
                                                                     p.LeftLevelInfo?.LevelId == lId ||
                                                                     p.CenterLevelInfo?.LevelId == lId ||
                                                                     p.RightLevelInfo?.LevelId == lId);
                        
                        // The slot holding lId gives lPos: left 1, center 2, right 3. If the row
                        // is not found or the network is down, nothing happens.
                        if (levelRInfo != null && Common.CheckNetWorkConnection())
                        {
                            await NextLevelOp(levelRInfo,
                                levelRInfo.LeftLevelInfo?.LevelId == lId
                                ? 1
                                : levelRInfo.CenterLevelInfo?.LevelId == lId
                                ? 2
                                : levelRInfo.RightLevelInfo?.LevelId == lId
                                ? 3
                                : 0);
                        }
                    }
                    else
                    {
                        await BackPageOperate();
                    }
                }
                else if (message.IsFinishLevel)
                {
                    // Finds the finished tile so its flowers and passed state update in place,
                    // without rebuilding the map.
                    var levelRInfo = UnitList.SingleOrDefault(
                            p => p.LevelRowList?.SingleOrDefault(r =>
                            r.LeftLevelInfo?.LevelId == message.LevelId ||
                            r.CenterLevelInfo?.LevelId == message.LevelId ||
                            r.RightLevelInfo?.LevelId == message.LevelId
                            ) != null)
                            ?.LevelRowList?.SingleOrDefault(r =>
                            r.LeftLevelInfo?.LevelId == message.LevelId ||
                            r.CenterLevelInfo?.LevelId == message.LevelId ||
                            r.RightLevelInfo?.LevelId == message.LevelId
                            );

                    if (levelRInfo != null)
                    {
                        var levelItem = levelRInfo.LeftLevelInfo?.LevelId == message.LevelId
                            ? levelRInfo.LeftLevelInfo
                            : levelRInfo.CenterLevelInfo?.LevelId == message.LevelId
                            ? levelRInfo.CenterLevelInfo
                            : levelRInfo.RightLevelInfo?.LevelId == message.LevelId
                            ? levelRInfo.RightLevelInfo
                            : null;

                        levelItem.RedFlowerCount = message.LevelFlower;
                        // Image k is lit when at least k flowers were earned, the same rule
                        // CreateLevelInfo uses. Example: LevelFlower 2 lights images 1 and 2 and
                        // leaves image 3 unlit.
                        levelItem.RedFlowerImg1 = $"/Images/level{(message.LevelFlower > 0 ? "" : "un")}flower.png";
                        levelItem.RedFlowerImg2 = $"/Images/level{(message.LevelFlower > 1 ? "" : "un")}flower.png";
                        levelItem.RedFlowerImg3 = $"/Images/level{(message.LevelFlower > 2 ? "" : "un")}flower.png";
                        levelItem.IsPassed = true;
                    }

                    // Unlocks the tile of the following level with the same two-step search. If no
                    // tile has that id, as after the last level, nothing changes.
                    var lId = message.LevelId + 1;
                    var dt = UnitList.SingleOrDefault(
                         p => p.LevelRowList?.SingleOrDefault(r =>
                         r.LeftLevelInfo?.LevelId == lId ||
                         r.CenterLevelInfo?.LevelId == lId ||
                         r.RightLevelInfo?.LevelId == lId
                         ) != null);

                    levelRInfo = dt?.LevelRowList?.SingleOrDefault(r =>
                            r.LeftLevelInfo?.LevelId == lId ||
                            r.CenterLevelInfo?.LevelId == lId ||
                            r.RightLevelInfo?.LevelId == lId
                            );

                    if (levelRInfo != null)
                    {
                        if (levelRInfo.LeftLevelInfo?.LevelId == lId)
                        {
                            levelRInfo.LeftLevelInfo.IsUnlock = true;
                        }
                        else if (levelRInfo.CenterLevelInfo?.LevelId == lId)
                        {
                            levelRInfo.CenterLevelInfo.IsUnlock = true;
                        }
                        else if (levelRInfo.RightLevelInfo?.LevelId == lId)
                        {
                            levelRInfo.RightLevelInfo.IsUnlock = true;
                        }
                    }

                    // Progress keeps the best result per level. Example: a stored 1 flower beaten
                    // by 3 adds 2 to MyFlowerNum and stores 3, while a later 2 changes nothing. A
                    // first finish adds a record and its full count.
                    var myLevel = levelInfo.LevelInfoList?.SingleOrDefault(p => p.LevelId == message.LevelId);
                    if (myLevel != null)
                    {
                        if (myLevel.FlowerNum < message.LevelFlower)
                        {
                            levelInfo.MyFlowerNum += message.LevelFlower - myLevel.FlowerNum;
                            myLevel.FlowerNum = message.LevelFlower;
                        }
                    }
                    else
                    {
                        levelInfo.LevelInfoList ??= new List<WordLevelInfo>();
                        levelInfo.LevelInfoList.Add(new WordLevelInfo() { LevelId = message.LevelId, FlowerNum = message.LevelFlower });
                        levelInfo.MyFlowerNum += message.LevelFlower;
                    }

                    // The pass pointer only moves forward to the finished level, and it decides which levels
                    // CreateLevelInfo unlocks on the next load.
                    if (message.LevelId > levelInfo.PassLevelNum)
                    {
                        levelInfo.PassLevelNum = message.LevelId;
                    }
                    // Refreshes the bound total and persists the record under the same key
                    // SyncWordLevelInfo reads, so the cache holds this result.
                    MyFlower = levelInfo?.MyFlowerNum ?? 0;
                    await SaveContentInfo(levelInfo, $"ReciteWordLevelData{AppConfigDataInfo.CourseId}");
                }
            }
        }

        /// <summary>
        /// Fire-and-forget (async void): it waits 200 ms, then selects the unit holding level
        /// PassLevelNum + 1 and writes the matching row index into that unit's RowIndex. Clearing
        /// UnitLevelItem first makes the setter raise a change even when the same unit is chosen
        /// again, since Set skips notification for an equal value. Example: PassLevelNum 0 targets
        /// level 1; if every level is passed, no unit matches and UnitLevelItem stays null.
        /// </summary>
        private async void SetLevelPosItem()
        {
            await Task.Delay(200);
            UnitLevelItem = null;
            UnitLevelItem = UnitList?.SingleOrDefault(p =>
            {
                var lInd = p.LevelRowList?.FindIndex(r => new int[] { r.LeftLevelInfo?.LevelId ?? -1, r.CenterLevelInfo?.LevelId ?? -1, r.RightLevelInfo?.LevelId ?? -1 }.Contains((levelInfo?.PassLevelNum ?? 0) + 1));
                if (lInd > -1)
                {
                    p.RowIndex = lInd.Value;
                }
                return lInd > -1;
            });
        }

        /// <summary>
        /// Builds one tile from stored progress. With no pass pointer, only level 1 is unlocked;
        /// otherwise every level up to one past the pointer is. Example: PassLevelNum 4 unlocks
        /// levels 1 to 5 and marks 1 to 4 passed, and a stored FlowerNum of 1 lights only the first
        /// flower image.
        /// </summary>
        private WordLevelItemInfo CreateLevelInfo(int levelId, int sectionId, bool isReview)
        {
            var passLId = levelInfo?.PassLevelNum ?? 0;
            var red1 = levelInfo?.LevelInfoList?.SingleOrDefault(p => p.LevelId == levelId)?.FlowerNum ?? 0;
            return new WordLevelItemInfo()
            {
                LevelId = levelId,
                SectionId =  sectionId,
                IsReviewLevel = isReview,
                IsUnlock = passLId == 0 ? levelId == 1 : levelId <= passLId + 1,
                IsPassed = passLId >= levelId,
                RedFlowerImg1 = $"/Images/level{(red1 > 0 ? "" : "un")}flower.png",
                RedFlowerImg2 = $"/Images/level{(red1 > 1 ? "" : "un")}flower.png",
                RedFlowerImg3 = $"/Images/level{(red1 > 2 ? "" : "un")}flower.png"
            };
        }

        /// <summary>
        /// Opens a tile given its row and slot (1 left, 2 center, 3 right). Any other slot, an
        /// empty slot or a null row does nothing, and a locked tile raises the lock prompt instead
        /// of opening.
        /// </summary>
        private async Task NextLevelOp(LevelRowInfo rInfo, int lPos)
        {
            if (rInfo != null && lPos > 0)
            {
                WordLevelItemInfo wordLevelInfo = null;

                switch (lPos)
                {
                    case 1:
                        wordLevelInfo = rInfo.LeftLevelInfo;
                        break;
                    case 2:
                        wordLevelInfo = rInfo.CenterLevelInfo;
                        break;
                    case 3:
                        wordLevelInfo = rInfo.RightLevelInfo;
                        break;
                }

                if (wordLevelInfo != null)
                {
                    if (!wordLevelInfo.IsUnlock)
                    {
                        IsShowReciteWordLevelPrompt = true;
                        IsLockLevelShow = true;
                        return;
                    }

                    // RowNo is the unit's index plus one and is shared by every row of that unit,
                    // so matching it finds the unit the tile belongs to. UnitId falls back to 0 if
                    // no unit matches.
                    var dt = UnitList.SingleOrDefault(
                         p => p.LevelRowList?.Count(r => 
                         r.RowNo == rInfo.RowNo
                         ) > 0);

                    await NavigationToWindow(new OtherContentViewModel()
                    {
                        ShowViewModel = new ReciteBookLevelWordListViewModel()
                        {
                            LevelId = wordLevelInfo.LevelId,
                            UnitId = dt?.UnitId ?? 0,
                            SectionId = wordLevelInfo.SectionId,
                            IsReviewLevel = wordLevelInfo.IsReviewLevel,
                            IsPassLevel = wordLevelInfo.IsPassed,
                            IsNewWindow = true
                        },
                        IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920d
                    }, true);
                }
            }
        }

        /// <summary>
        /// Lays one unit's levels, ordered by LevelId descending, into rows. Leftover levels go
        /// into leading two-tile rows so that the rest divides by three: count % 3 == 2 gives one
        /// pair, == 1 gives two pairs, and 0 gives none. Example: 7 levels give two pairs (4
        /// levels) and one triple, while 8 give one pair and two triples. Fewer than two levels
        /// return null.
        /// </summary>
        private BindableCollection<LevelRowInfo> GetLevelRowList(IEnumerable<(int SectionId, int LevelId, int IsReview)> levelList, int index)
        {
            if (levelList != null && levelList.Count() > 1)
            {
                BindableCollection<LevelRowInfo> res = new BindableCollection<LevelRowInfo>();
                var odd = levelList.Count() % 3;
                var oddNum = odd == 2 ? 2 : odd == 1 ? 4 : 0;                

                for (int i = 0; i < oddNum / 2; i++)
                {
                    var l1LInfo = CreateLevelInfo(levelList.ElementAtOrDefault(i * 2).LevelId,
                        levelList.ElementAtOrDefault(i * 2).SectionId,
                        levelList.ElementAtOrDefault(i * 2).IsReview == 1);
                    var l2LInfo = CreateLevelInfo(levelList.ElementAtOrDefault(i * 2 + 1).LevelId,
                        levelList.ElementAtOrDefault(i * 2 + 1).SectionId,
                        levelList.ElementAtOrDefault(i * 2 + 1).IsReview == 1);

                    // Whatever i is, levelShowPos alone decides the order within a pair: 1 puts
                    // the earlier (higher) level on the left, and 2 puts it on the right. The
                    // bottom connectors are left off the row containing level 1, and the left top
                    // connector is left off in the first unit.
                    if (new int[] { 1, 2 }.Contains(levelShowPos))
                    {
                        res.Add(new LevelRowInfo()
                        {
                            RowNo = index + 1,
                            LevelNum = 2,
                            IsTwoLevelRow = true,
                            LeftLevelInfo = i % 2 == 1 ? levelShowPos == 1 ? l1LInfo : l2LInfo : levelShowPos == 1 ? l1LInfo : l2LInfo,
                            RightLevelInfo = i % 2 == 1 ? levelShowPos == 1 ? l2LInfo : l1LInfo : levelShowPos == 1 ? l2LInfo : l1LInfo,
                            IsShowLeftTopLine = levelShowPos == 1 && index != 0,
                            IsShowLeftBottomLine = levelShowPos == 2 && l1LInfo.LevelId != 1 && l2LInfo.LevelId != 1,
                            IsShowRightTopLine = levelShowPos == 2,
                            IsShowRightBottomLine = levelShowPos == 1 && l1LInfo.LevelId != 1 && l2LInfo.LevelId != 1
                        });
                        // Flips after every row so that the next row starts from the other side.
                        levelShowPos = levelShowPos == 1 ? 2 : 1;
                    }
                }

                // Rows of three take the remaining levels. The middle level of each triple is the
                // center tile, and only the outer two swap sides with levelShowPos.
                var levelListNew = levelList.Skip(oddNum); 

                for (int i = 0; i < levelListNew.Count() / 3; i++)
                {
                    var l1LInfo = CreateLevelInfo(levelListNew.ElementAtOrDefault(i * 3).LevelId,
                        levelListNew.ElementAtOrDefault(i * 3).SectionId,
                        levelListNew.ElementAtOrDefault(i * 3).IsReview == 1);
                    var l3LInfo = CreateLevelInfo(levelListNew.ElementAtOrDefault(i * 3 + 2).LevelId,
                        levelListNew.ElementAtOrDefault(i * 3 + 2).SectionId,
                        levelListNew.ElementAtOrDefault(i * 3 + 2).IsReview == 1);

                    if (new int[] { 1, 2 }.Contains(levelShowPos))
                    {
                        res.Add(new LevelRowInfo()
                        {
                            RowNo = index + 1,
                            LevelNum = 3,
                            IsThreeLevelRow = true,
                            LeftLevelInfo = i % 2 == 1 ? levelShowPos == 1 ? l1LInfo : l3LInfo : levelShowPos == 1 ? l1LInfo : l3LInfo,
                            CenterLevelInfo = CreateLevelInfo(levelListNew.ElementAtOrDefault(i * 3 + 1).LevelId,
                        levelListNew.ElementAtOrDefault(i * 3 + 1).SectionId,
                        levelListNew.ElementAtOrDefault(i * 3 + 1).IsReview == 1),
                            RightLevelInfo = i % 2 == 1 ? levelShowPos == 1 ? l3LInfo : l1LInfo : levelShowPos == 1 ? l3LInfo : l1LInfo,
                            IsShowLeftTopLine = levelShowPos == 1 && index != 0,
                            IsShowLeftBottomLine = levelShowPos == 2 && l1LInfo.LevelId != 1 && l3LInfo.LevelId != 1,
                            IsShowRightTopLine = levelShowPos == 2,
                            IsShowRightBottomLine = levelShowPos == 1 && l1LInfo.LevelId != 1 && l3LInfo.LevelId != 1
                        });
                        levelShowPos = levelShowPos == 1 ? 2 : 1;
                    }
                }

                return res;
            }
            return null;
        }

        /// <summary>
        /// Loads the course's progress record from the cache. It refreshes the record from the
        /// course service when the stored sync time is more than a day old or missing (treated as
        /// two days ago), or when the cached record lacks a CourseName. Example: a sync 30 hours
        /// ago gives TotalDays 1.25 and refreshes. A refresh also rebuilds the cached word book
        /// read by CheckErrorWordReview and the weak-word topic list.
        /// </summary>
        private async Task SyncWordLevelInfo()
        {
            if (levelInfo == null)
            {
                levelInfo = new WordLevelDataInfo();
            }

            var syncDataName = $"ReciteWordLevelData{AppConfigDataInfo.CourseId}";
            var newWordBookCacheName = $"{AppConfigDataInfo.CourseId}ReciteWordBook";
            var newWordBookTopicCacheName = $"{AppConfigDataInfo.CourseId}TopicReciteWordBook";
            levelInfo = await GetContentInfo<WordLevelDataInfo>(syncDataName);
            var tt = await GetContentInfo<string>("ReciteWordSyncTime");
            var tNow = (DateTime.Now - (!string.IsNullOrEmpty(tt) ? DateTime.Parse(tt) : DateTime.Now.AddDays(-2)));
            if (tNow.TotalDays > 1 || string.IsNullOrEmpty(levelInfo?.CourseName))
            {
                var res = await DataHandle(() => CourseService.ServiceInstance.GetReciteWordsLevelInfo(AppConfigDataInfo.CourseId), true);
                levelInfo = res?.Data;
                await SaveContentInfo(res?.Data, syncDataName);

                var res1 = await DataHandle(() => CourseService.ServiceInstance.GetReciteWordsBookDetailInfo(AppConfigDataInfo.CourseId), true);

                // Each served word is matched to one local word row whose section has Type 0.
                // Words without a match are left out of both caches, and a duplicate match makes
                // SingleOrDefault throw.
                if (res1.Data?.WordList?.Count > 0)
                {
                    List<ReciteWordBookCacheItemInfo> wbList = new List<ReciteWordBookCacheItemInfo>();
                    var dtWords = await CourseDBContext.Instance.GetAllEntity<CourseWordsTable>();
                    var dtWsec = await CourseDBContext.Instance.GetAllEntity<CourseWordsSectionTable>();

                    List<LevelWordTopicInfo> errorTopicList = new List<LevelWordTopicInfo>();

                    foreach (var item in res1.Data.WordList)
                    {
                        var cl = dtWords.SingleOrDefault(p => p.WordId == item.WordId && dtWsec.SingleOrDefault(s => s.Type == 0 && p.SectionId == s.Id) != null);
                        if (cl == null)
                        {
                            continue;
                        }

                        wbList.Add(new ReciteWordBookCacheItemInfo()
                        {
                            Word = item.Word,
                            Spell = cl.UKPronunciation,
                            Meaning = Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, cl.ShortMeaning, true, true),
                            Mastery = item.Level,
                            Voice = cl.UKVoice,
                            AddDate = item.CreateTime
                        });

                        //ErrorType
                        if (item.Level < 3)
                        {
                            // ErrorType is a bit set: its binary digits are read as a decimal
                            // number and padded to 14 characters, so character i stands for bit 13
                            // - i, and topic type 14 - i is the bit position plus one. Example:
                            // ErrorType 5 is 101, padded to 00000000000101, and yields topic types
                            // 1 and 3.
                            var binaryVals = Convert.ToInt64(Convert.ToString(item.ErrorType, 2)).ToString("D14");

                            for (int i = binaryVals.Length - 1; i >= 0; i--)
                            {
                                if (binaryVals[i] != '1')
                                {
                                    continue;
                                }

                                // Types 1 to 3 and 10 to 14 parse from the word row alone, while
                                // types 4 to 9 also receive the full word and section tables.
                                if (14 - i <= 3)
                                {
                                    errorTopicList.Add(new WordRandomTopicInfo() { TopicType = 14 - i }.Parse(cl, "ReciteWord\\", null, null));
                                }
                                else if (14 - i <= 9)
                                {
                                    errorTopicList.Add(new WordRandomTopicInfo() { TopicType = 14 - i }.Parse(cl, "ReciteWord\\", dtWords, dtWsec));
                                }
                                else if (14 - i <= 14)
                                {
                                    errorTopicList.Add(new WordRandomTopicInfo() { TopicType = 14 - i }.Parse(cl, "ReciteWord\\", null, null));
                                }
                            }
                        }                        
                    }

                    await SaveContentInfo(wbList, newWordBookCacheName);
                    await SaveContentInfo(errorTopicList, newWordBookTopicCacheName);
                }

                // The time is written after the refresh regardless of what the service returned. A
                // record still lacking CourseName triggers another refresh on the next load.
                await SaveContentInfo(DateTime.Now, "ReciteWordSyncTime");
            }

            // BookName comes from app config, not from the synced record, and the flower totals
            // fall back to 0 when no record exists.
            BookName = AppConfigDataInfo.CourseName;
            MyFlower = levelInfo?.MyFlowerNum ?? 0;
            TotalFlower = levelInfo?.TotalFlowerNum ?? 0;
        }

        /// <summary>
        /// Builds UnitList when the first course version row reports reciting support. Local word
        /// rows are grouped by unit, and within a unit by (SectionId, LevelId) with LevelId
        /// descending. Each group becomes a tuple whose third value is the section's Type (-1 when
        /// no section matches), and GetLevelRowList treats Type 1 as a review level.
        /// </summary>
        private async Task LoadWordsLevelInfo()
        {
            var cv = await CourseDBContext.Instance.GetAllEntity<CourseVersionTable>();

            if(cv?.FirstOrDefault()?.IsSupportReciteWord > 0)
            {
                IsSupportReciteWords = true;

                await SyncWordLevelInfo();

                var dtWsec = await CourseDBContext.Instance.GetAllEntity<CourseWordsSectionTable>();
                var dtWords = await CourseDBContext.Instance.GetAllEntity<CourseWordsTable>();

                var levelList = dtWords.GroupBy(p => p.UnitId).OrderBy(u => u.Key).Select(u => new
                {
                    UnitId = u.Key,
                    UnitName = dtWsec.FirstOrDefault(p => p.UnitId == u.Key)?.Section,
                    List = u.GroupBy(p => new { p.SectionId, p.LevelId }).OrderByDescending(p => p.Key.LevelId).Select(p => (p.Key.SectionId, p.Key.LevelId, dtWsec.SingleOrDefault(w => w.Id == p.Key.SectionId)?.Type ?? -1))
                });

                if (levelList != null && levelList.Count() > 0)
                {
                    // Units are then listed from the highest UnitId down, so idx 0 is the top
                    // unit, marked IsEndUnit and placed on the left.
                    levelList = levelList.OrderByDescending(p => p.UnitId);

                    UnitList ??= new BindableCollection<UnitGroupInfo>();
                    int idx = 0;

                    foreach (var item in levelList)
                    {
                        // ShowPos and LineShowPos are evaluated before LevelRowList in this
                        // initializer. They therefore use levelShowPos as the previous unit left
                        // it, before this unit's rows toggle it.
                        UnitList.Add(new UnitGroupInfo()
                        {
                            UnitId = item.UnitId,
                            UnitName = item.UnitName,
                            IsEndUnit = idx == 0,
                            ShowPos = levelShowPos == 2 || idx == 0 ? HorizontalAlignment.Left : HorizontalAlignment.Right,
                            LineShowPos = levelShowPos == 2 || idx == 0 ? HorizontalAlignment.Right : HorizontalAlignment.Left,
                            LevelRowList = GetLevelRowList(item.List, idx),

                        });
                        idx++;
                    }

                    // The 400 ms wait, plus SetLevelPosItem's own 200 ms, delays the selection
                    // until after the list is filled; SetLevelPosItem is not awaited.
                    await Task.Delay(400);
                    SetLevelPosItem();
                }

                // Computed over all local word rows, so it is the highest level id in the course.
                totalLevelCount = dtWords.Max(p => p.LevelId);
            }
        }

        #endregion
    }
}
