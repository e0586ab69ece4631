/*
 * A textbook entry for book lists. It combines catalogue data (ids, type codes, names, image,
 * grade, download link) with download and edit state for the view. Each setter uses Set and raises
 * PropertyChanged only when the value changes. No property is computed from another, so the status
 * text, percentage and flags must be kept in step by whoever updates them.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 课本及其下载状态
    /// </summary>
    public class CourseInfoEx : PropertyChangedBase
    {
        private int courseId;
        public int CourseId
        {
            get => courseId;
            set => Set(ref courseId, value);
        }

        /// <summary>
        /// CourseBDCType, CourseKouYuType and CourseSaleType are raw int codes, stored as given
        /// with no check against a known set.
        /// </summary>
        private int courseBDCType;
        public int CourseBDCType
        {
            get => courseBDCType;
            set => Set(ref courseBDCType, value);
        }

        private int courseKouYuType;
        public int CourseKouYuType
        {
            get => courseKouYuType;
            set => Set(ref courseKouYuType, value);
        }

        private int courseSaleType;
        public int CourseSaleType
        {
            get => courseSaleType;
            set => Set(ref courseSaleType, value);
        }

        private int courseSort;
        public int CourseSort
        {
            get => courseSort;
            set => Set(ref courseSort, value);
        }

        /// <summary>
        /// Not clamped, so a value below 0 or above 100 is stored as is. For example, 150 stays
        /// 150.
        /// </summary>
        private int percentValue;
        public int PercentValue
        {
            get => percentValue;
            set => Set(ref percentValue, value);
        }

        private string courseName;
        public string CourseName
        {
            get => courseName;
            set => Set(ref courseName, value);
        }

        private string courseShortName;
        public string CourseShortName
        {
            get => courseShortName;
            set => Set(ref courseShortName, value);
        }

        private string courseImage;
        public string CourseImage
        {
            get => courseImage;
            set => Set(ref courseImage, value);
        }

        private string downloadUrl;
        public string DownloadUrl
        {
            get => downloadUrl;
            set => Set(ref downloadUrl, value);
        }

        private string gradeName;
        public string GradeName
        {
            get => gradeName;
            set => Set(ref gradeName, value);
        }

        /// <summary>
        /// Plain text, not tied to IsDownload or IsDownloadPause, so it has to be set along with
        /// them.
        /// </summary>
        private string downloadStatusText;
        public string DownloadStatusText
        {
            get => downloadStatusText;
            set => Set(ref downloadStatusText, value);
        }

        /// <summary>
        /// The four CourseIsEnable flags are independent, and any combination, including all false,
        /// can be stored.
        /// </summary>
        private bool courseIsEnableRead;
        public bool CourseIsEnableRead
        {
            get => courseIsEnableRead;
            set => Set(ref courseIsEnableRead, value);
        }

        private bool courseIsEnableExam;
        public bool CourseIsEnableExam
        {
            get => courseIsEnableExam;
            set => Set(ref courseIsEnableExam, value);
        }

        private bool courseIsEnableBDC;
        public bool CourseIsEnableBDC
        {
            get => courseIsEnableBDC;
            set => Set(ref courseIsEnableBDC, value);
        }

        private bool courseIsEnableKouYu;
        public bool CourseIsEnableKouYu
        {
            get => courseIsEnableKouYu;
            set => Set(ref courseIsEnableKouYu, value);
        }

        /// <summary>
        /// IsDownload and IsDownloadPause are separate flags, so both can be true at once unless
        /// the caller prevents it.
        /// </summary>
        private bool isDownload;
        public bool IsDownload
        {
            get => isDownload;
            set => Set(ref isDownload, value);
        }

        private bool isDownloadPause;
        public bool IsDownloadPause
        {
            get => isDownloadPause;
            set => Set(ref isDownloadPause, value);
        }

        private bool isShowDownload;
        public bool IsShowDownload
        {
            get => isShowDownload;
            set => Set(ref isShowDownload, value);
        }

        /// <summary>
        /// IsAdd and IsEdit are likewise independent, and both may be true together.
        /// </summary>
        private bool isAdd;
        public bool IsAdd
        {
            get => isAdd;
            set => Set(ref isAdd, value);
        }

        private bool isEdit;
        public bool IsEdit
        {
            get => isEdit;
            set => Set(ref isEdit, value);
        }
    }
}
