/*
 * Carries extra display state for one unit of the maths synchronized practice: score, test
 * completion, whether the practice button shows, three flower icon paths, a tester count and three
 * avatar image paths. Every setter uses Set, so PropertyChanged fires only on an actual change. No
 * property is derived from another; Score and the flower icons, for instance, are stored
 * independently, so whatever sets the score must also set the icons.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 数学同步练单项内容扩展实体
    /// </summary>
    public class MathsSynchroPracticeUnitDetailInfoEx : PropertyChangedBase
    {
        #region 属性成员
        private int score;
        /// <summary>
        /// 测试得分
        /// </summary>
        public int Score
        {
            get { return score; }
            set { Set(ref score, value); }
        }

        private bool isShowPractice;
        /// <summary>
        /// 是否显示练习按钮
        /// </summary>
        public bool IsShowPractice
        {
            get { return isShowPractice; }
            set { Set(ref isShowPractice, value); }
        }

        private bool isTestFinished;
        /// <summary>
        /// 是否测试已经完成
        /// </summary>
        public bool IsTestFinished
        {
            get { return isTestFinished; }
            set { Set(ref isTestFinished, value); }
        }

        /// <summary>
        /// The three flower icons are separate strings, not a list, so a view binds each slot by
        /// name, and an unset slot stays null.
        /// </summary>
        private string imgFlower1;
        /// <summary>
        /// 第一朵花图标
        /// </summary>
        public string ImgFlower1
        {
            get { return imgFlower1; }
            set { Set(ref imgFlower1, value); }
        }

        private string imgFlower2;
        /// <summary>
        /// 第二朵花图标
        /// </summary>
        public string ImgFlower2
        {
            get { return imgFlower2; }
            set { Set(ref imgFlower2, value); }
        }

        private string imgFlower3;
        /// <summary>
        /// 第三朵花图标
        /// </summary>
        public string ImgFlower3
        {
            get { return imgFlower3; }
            set { Set(ref imgFlower3, value); }
        }
        private int people;
        /// <summary>
        /// 测试的人数
        /// </summary>
        public int People
        {
            get { return people; }
            set { Set(ref people, value); }
        }

        /// <summary>
        /// Like the flowers, the three avatars are fixed slots held apart from People, so a count
        /// above three still has only three images.
        /// </summary>
        private string headerImage1;
        /// <summary>
        /// 第一个头像
        /// </summary>
        public string HeaderImage1
        {
            get { return headerImage1; }
            set { Set(ref headerImage1, value); }
        }

        private string headerImage2;
        /// <summary>
        /// 第二个头像
        /// </summary>
        public string HeaderImage2
        {
            get { return headerImage2; }
            set { Set(ref headerImage2, value); }
        }

        private string headerImage3;
        /// <summary>
        /// 第三个头像
        /// </summary>
        public string HeaderImage3
        {
            get { return headerImage3; }
            set { Set(ref headerImage3, value); }
        }
        #endregion
    }
}
