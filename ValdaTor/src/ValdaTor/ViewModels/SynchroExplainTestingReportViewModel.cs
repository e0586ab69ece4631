/*
 * Backs a chapter test report screen: once ChapterId and ProgramId are assigned, initialization
 * fetches the chapter's report data from CourseService under a loading message and copies it into
 * bindable properties. The average score sets both the three star images and CorrectPercent. The
 * total used time is split into minutes and seconds, and Rank and TopicNum are copied as they
 * come. Every bindable property stores its value through the base class Set method.
 */
using RenraVex;
using RaldaVel;
using System;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    public class SynchroExplainTestingReportViewModel : ViewModelBase
    {


        /// <summary>
        /// 章节Id
        /// </summary>
        public int ChapterId { set; get; }

        /// <summary>
        /// 课程Id
        /// </summary>
        public int ProgramId { set; get; }

        private int topicNum;
        /// <summary>
        /// 题目
        /// </summary>
        public int TopicNum
        {
            get => topicNum;
            set => Set(ref topicNum, value);
        }


        private int rank; 
        /// <summary>
        /// 击败同学
        /// </summary>
        public int Rank { 
            get => rank; 
            set => Set(ref rank, value); 
        }


        private double correctPercent;
        /// <summary>
        /// 正确率
        /// </summary>
        public double CorrectPercent { 
            get => correctPercent; 
            set => Set(ref correctPercent, value); }


        private int useSecond;

        /// <summary>
        /// 用时秒
        /// </summary>
        public int UseSecond
        {
            get => useSecond;
            set => Set(ref useSecond, value);
        }


        private int useMinute;
        /// <summary>
        /// 用时分钟
        /// </summary>
        public int UseMinute
        {
            get => useMinute;
            set => Set(ref useMinute, value);
        }

        private string imgFlower3; 
        /// <summary>
        /// 分数之89分图片路径
        /// </summary>
        public string ImgFlower3 { 
            get => imgFlower3; 
            set => Set(ref imgFlower3, value); 
        }


        private string imgFlower2;
        /// <summary>
        /// 分数之74分图片路径
        /// </summary>
        public string ImgFlower2 { get => imgFlower2; 
            set => Set(ref imgFlower2, value); }


        private string imgFlower1;
        /// <summary>
        /// 分数之69分图片路径
        /// </summary>
        public string ImgFlower1 { get => imgFlower1;
            set => Set(ref imgFlower1, value); }


        private string chapterName; 
        /// <summary>
        /// 章节名称
        /// </summary>
        public string ChapterName { get => chapterName;
            set => Set(ref chapterName, value); }

        /// <summary>
        /// LoadCourseReportDetailInfo() runs up to its first await before LoadingDataOperateInfo
        /// receives the task, so the request is already under way when the loading wrapper starts.
        /// </summary>
        protected override Task OnInitialize()
        {
        
           return LoadingDataOperateInfo(LoadCourseReportDetailInfo(), "加载中");
        }

        /// <summary>
        /// 载入 课程详情报告(章节详情)
        /// </summary>
        /// <returns></returns>
        private async Task LoadCourseReportDetailInfo()
        {

            // ChapterId and ProgramId are read here, so they must be set before initialization;
            // otherwise their int default of zero is sent.
            var dataResponse = await DataHandle(async () => await CourseService.ServiceInstance.GetCourseReportDataInfo(this.ChapterId,this.ProgramId), true);
            // When no data comes back, every report property keeps its earlier value.
            if (dataResponse.Data != null)
            {

                // Thresholds use a strict greater-than: an AvgPoint of 74 lights the first star
                // (74 > 69) but leaves the second and third grey.
                ImgFlower1 = $@"/Images/score{(dataResponse.Data.AvgPoint > 69 ? @"" : @"un")}star.png"; //不超过69分显示暗灰色的星星 
                ImgFlower2 = $@"/Images/score{(dataResponse.Data.AvgPoint > 74 ? @"" : @"un")}star.png"; //不超过74分显示暗灰色的星星 
                ImgFlower3 = $@"/Images/score{(dataResponse.Data.AvgPoint > 89 ? @"" : @"un")}star.png"; //不超过89分显示暗灰色的星星 

                // TotalMinutes counts whole hours as minutes too:
                // 3725 seconds gives 62 minutes 5 seconds.
                TimeSpan timeSpan = TimeSpan.FromSeconds(Convert.ToDouble(dataResponse.Data.UsedTimeAll));
                UseMinute = (int)timeSpan.TotalMinutes;
                // Seconds is only the 0 to 59 remainder, so together with UseMinute it covers the
                // whole span.
                UseSecond = timeSpan.Seconds;


                // CorrectPercent reuses AvgPoint, the same value that chose the star images above.
                CorrectPercent = dataResponse.Data.AvgPoint;
                Rank = dataResponse.Data.Rank;
                TopicNum = dataResponse.Data.SyncExamNum;

            }


        }


      


    }
}
