/*
 * Models one second-level type in the synchronous test tree, linked upward by ParentTypeId. It
 * carries title, editor and teacher text, a score, three flower image paths, a finished flag,
 * video settings and a layout width. Every property sits behind Set, so bound views refresh only
 * when a value changes. Score, the flower images and IsTestFinished are separate fields. Setting
 * Score neither picks the images nor marks the type finished, so each one that applies has to be
 * set on its own.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 同步测试类型 第二层-类型分类（如课文、字母等）
    /// </summary>
    public class SynchroTestingUnitTypeInfo : PropertyChangedBase
    {
        /// <summary>
        /// 区分不同类型的ID
        /// </summary>
        private int typeId;

        /// <summary>
        /// 区分不同类型的ID
        /// </summary>
        public int TypeId
        {
            get { return typeId; }
            set { this.Set(ref typeId, value, nameof(TypeId)); }
        }

        /// <summary>
        /// 父类型ID
        /// </summary>
        private int parentTypeId;

        /// <summary>
        /// 父类型ID
        /// </summary>
        public int ParentTypeId
        {
            // Only the parent's id is stored, with no reference to the parent object, so moving up
            // the tree needs a lookup by id.
            get { return parentTypeId; }
            set { this.Set(ref parentTypeId, value, nameof(ParentTypeId)); }
        }

        /// <summary>
        /// 类型名称
        /// </summary>
        private string typeTitle;

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeTitle
        {
            get => typeTitle;
            set => Set(ref typeTitle, value, nameof(TypeTitle));
        }

        private string editor;
        /// <summary>
        /// 编辑
        /// </summary>
        public string Editor
        {
            get => editor;
            set => Set(ref editor, value, nameof(Editor));
        }

        private string teacher;
        /// <summary>
        /// 教师
        /// </summary>
        public string Teacher
        {
            get => teacher;
            set => Set(ref teacher, value, nameof(Teacher));
        }

        /// <summary>
        /// 该类型得分情况
        /// </summary>
        private int score;
        /// <summary>
        /// 该类型得分情况
        /// </summary>
        public int Score
        {
            get { return score; }
            set { this.Set(ref score, value, nameof(Score)); }
        }

        /// <summary>
        /// 是否是单元测试（顶级父类型测试项目）
        /// </summary>
        private bool isUnitTest;
        /// <summary>
        /// 是否是单元测试（顶级父类型测试项目）
        /// </summary>
        public bool IsUnitTest
        {
            get { return isUnitTest; }
            set { this.Set(ref isUnitTest, value, nameof(IsUnitTest)); }
        }

        /// <summary>
        /// The flower images are path strings. Nothing here maps Score to which flowers appear.
        /// </summary>
        private string imgFlower1;

        /// <summary>
        /// 代表分数的向日葵1
        /// </summary>
        public string ImgFlower1
        {
            get => imgFlower1;
            set => Set(ref imgFlower1, value, nameof(ImgFlower1));
        }

        private string imgFlower2;

        /// <summary>
        /// 代表分数的向日葵2
        /// </summary>
        public string ImgFlower2
        {
            get => imgFlower2;
            set => Set(ref imgFlower2, value, nameof(ImgFlower2));
        }

        private string imgFlower3;

        /// <summary>
        /// 代表分数的向日葵3
        /// </summary>
        public string ImgFlower3
        {
            get => imgFlower3;
            set => Set(ref imgFlower3, value, nameof(ImgFlower3));
        }

        /// <summary>
        /// Set independently of Score, so IsTestFinished true with Score 0 is a valid combination
        /// here.
        /// </summary>
        private bool isTestFinished;

        /// <summary>
        /// 与得分关联，代表知道该项类型做完了但不知道做得如何
        /// </summary>
        public bool IsTestFinished
        {
            get => isTestFinished;
            set => Set(ref isTestFinished, value, nameof(IsTestFinished));
        }

        /// <summary>
        /// 视频资源的参数
        /// </summary>
        private bool isVideo;
        /// <summary>
        /// 视频资源的参数
        /// </summary>
        public bool IsVideo
        {
            get { return isVideo; }
            set { this.Set(ref isVideo, value, nameof(IsVideo)); }
        }

        /// <summary>
        /// 视频资源总数
        /// </summary>
        private int videoNum;
        /// <summary>
        /// 视频资源总数
        /// </summary>
        public int VideoNum
        {
            // Not tied to IsVideo, so a count may be stored while IsVideo is false.
            get { return videoNum; }
            set { this.Set(ref videoNum, value, nameof(VideoNum)); }
        }
        /// <summary>
        /// 视频是否双课时一条的
        /// </summary>
        private bool videoIsDouble;
        /// <summary>
        /// 视频是否双课时一条的
        /// </summary>
        public bool VideoIsDouble
        {
            // Only records the flag; no count is halved or doubled here, so VideoNum 6 stays 6
            // whether this is true or false.
            get { return videoIsDouble; }
            set { this.Set(ref videoIsDouble, value, nameof(VideoIsDouble)); }
        }

        private double typeWidth;

        /// <summary>
        /// A layout width held as a double, with no minimum checked, so 0 or negative widths are
        /// stored as given.
        /// </summary>
        public double TypeWidth
        {
            get => typeWidth;
            set => Set(ref typeWidth, value, nameof(TypeWidth));
        }
    }
}
