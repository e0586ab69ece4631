namespace RenraVex
{
    /// <summary>
    /// Members take implicit values from 0 upward in declaration order, so QuitApp is 0 and each
    /// later member is one more than the previous. Inserting, removing or reordering a member
    /// renumbers everything after it, which breaks any stored, logged or cast integer value. A new
    /// member is safest appended at the end. The region blocks group members for reading only and
    /// have no effect on their values. Several members share the same summary text, such as 课程详情,
    /// 课程排名 and 我的作品, yet they are distinct values, so the member name rather than the summary
    /// identifies the target. Because no member is marked as a default, default(MainMessageType)
    /// equals QuitApp. A switch or dictionary lookup that receives an uninitialised value therefore
    /// falls through to the QuitApp case instead of failing. Code that converts an int to this type
    /// is not range-checked by the language, so a number above the last member still converts
    /// without error and should be tested with Enum.IsDefined.
    /// </summary>
    public enum MainMessageType
    {
        /// <summary>
        /// 关闭应用
        /// </summary>
        QuitApp,

        /// <summary>
        /// 应用启动
        /// </summary>
        Loading,

        /// <summary>
        /// 文本提示
        /// </summary>
        TextPrompt,

        /// <summary>
        /// 返回上一级
        /// </summary>
        Back,

        /// <summary>
        /// 网络切换
        /// </summary>
        NetworkSwitch,

        /// <summary>
        /// 收银台
        /// </summary>
        Payment,

        /// <summary>
        /// 屏幕状态
        /// </summary>
        ScreenState,

        /// <summary>
        /// 鼠标状态
        /// </summary>
        CursorHide,

        /// <summary>
        /// 登录
        /// </summary>
        LoginView,

        /// <summary>
        /// 注册视图
        /// </summary>
        RegisterView,

        /// <summary>
        /// 重置密码
        /// </summary>
        RetrievePassword,

        /// <summary>
        /// 首页视图
        /// </summary>
        HomeView,

        /// <summary>
        /// 课程详情
        /// </summary>
        ProgramDetail,

        /// <summary>
        /// 课程评论
        /// </summary>
        Comment,

        /// <summary>
        /// 课程详情-视频
        /// </summary>
        MediaDetailPlay,

        /// <summary>
        /// 关闭音频
        /// </summary>
        CloseAudio,

        /// <summary>
        /// 小红弹窗
        /// </summary>
        PayPrompt,

        #region 万人团

        /// <summary>
        /// 会员中心
        /// </summary>
        VIPCenter,

        /// <summary>
        /// 开通弹窗
        /// </summary>
        VIPPrompt,

        /// <summary>
        /// 本周首次开通弹窗
        /// </summary>
        VIPCountPrompt,

        #endregion

        #region 动态跟练

        /// <summary>
        /// 动态跟练场次
        /// </summary>
        DynamicPlace,

        #endregion

        #region 我的作品

        /// <summary>
        /// 我的作品
        /// </summary>
        MyWorks,

        /// <summary>
        /// 作品详情
        /// </summary>
        WorkDetail,

        #endregion


        #region 口语测评

        /// <summary>
        ///    课程准备
        /// </summary>
        SpeakingPrepare,

        /// <summary>
        /// 课程排名
        /// </summary>
        SpeakingRank,

        /// <summary>
        /// 课程成绩详情
        /// </summary>
        SpeakingTestDetail,

        #endregion


        #region 核心思考力


        #region 共用
        /// <summary>
        /// 课程详情
        /// </summary>
        SynchroExplainContent,
        /// <summary>
        /// 课程详情 - 跟练确认
        /// </summary>
        SynchroExplainTesting,
        /// <summary>
        /// 课程详情 - 报告
        /// </summary>
        SynchroExplainTestingReport,
        #endregion

        /// <summary>
        /// 课程报告详情
        /// </summary>
        ReadTestingDetail,
        /// <summary>
        /// 课程排名
        /// </summary>
        RankList,

        /// <summary>
        /// 专属错题本
        /// </summary>
        TestingErrorBook,
        /// <summary>
        /// 专属错题本 - 分类
        /// </summary>
        TestingErrorCategory,
        /// <summary>
        /// 专属错题本 - 详情
        /// </summary>
        TestingErrorDetail,

        /// <summary>
        /// 数学思维对齐同步课
        /// 课程系列选择
        /// </summary>
        MathsBookSelected,
        /// <summary>
        /// 数学思维对齐同步课
        /// 单元视图
        /// </summary>
        MathsSynchroTestUnitDetail,
        /// <summary>
        /// 数学思维对齐同步课
        /// 排名视图
        /// </summary>
        MathsSynchroTestRank,
        /// <summary>
        /// 数学思维对齐同步课
        /// 报告视图
        /// </summary>
        MathsSynchroTestDetail,

        /// <summary>
        /// 语文思维对齐同步课
        /// 课程系列选择
        /// </summary>
        ChineseBookSelected,


        #endregion


        /// <summary>
        /// 选择课程
        /// </summary>
        AddCourse,

        /// <summary>
        /// 有声点读
        /// </summary>
        ClickReadDetail,

        /// <summary>
        /// 绘本一
        /// </summary>
        PictureBookDetail,

        /// <summary>
        /// 绘本二
        /// </summary>
        MagnanimityVideoDetail,

        /// <summary>
        /// 精品课程
        /// </summary>
        BoutiqueCourseDetail,

        /// <summary>
        /// 听力练习
        /// </summary>
        ListenPracticeDetail,


        #region 同步检测


        /// <summary>
        /// 同步检测 - 课本选择视图
        /// </summary>
        SynchroTestingBookSelected,

        /// <summary>
        /// 同步检测 - 单元视图
        /// </summary>
        SynchroTestingUnitDetail,

        /// <summary>
        /// 同步检测 - 报告视图
        /// </summary>
        SynchroTestingDetail,

        #endregion


        #region 记单词
        /// <summary>
        /// 闯关等级弹窗
        /// </summary>
        ReciteWordLevelPrompt,

        /// <summary>
        /// 课本课程列表
        /// </summary>
        BookLevelWordList,

        /// <summary>
        /// 课程详情
        /// </summary>
        ReciteWordDetail,

        /// <summary>
        /// 课本词汇表
        /// </summary>
        BookWordTable,

        /// <summary>
        /// 课程排名
        /// </summary>
        BookWordRank,

        /// <summary>
        /// 课本管理
        /// </summary>
        BookWordManager,

		#endregion


		#region 跟看练

		/// <summary>
		/// 我的作品
		/// </summary>
		ChineseCourseReadWorks,
		/// <summary>
		/// 跟看课程
		/// </summary>
		ChineseCourseReadPrepare,

		/// <summary>
		/// 跟看成绩
		/// </summary>
		ChineseCourseReadResult,

		/// <summary>
		/// 报告详情
		/// </summary>
		ChineseCourseReadWorkResult,

		/// <summary>
		/// 课程排行
		/// </summary>
		ChineseCourseReadRank,
		#endregion

		/// <summary>
		/// 同步检测 - 错题分类
		/// </summary>
		SynchroTestingErrorCategory,

		/// <summary>
		/// 同步检测 - 错题详情
		/// </summary>
		SynchroTestingErrorDetail,

	}

    /// <summary>
    /// Values run Login 0, Register 1, RetrievePassword 2 in that order. An uninitialised field
    /// therefore reads as Login. RetrievePassword also exists in MainMessageType under a different
    /// numeric value, so the two types must not be cast into each other.
    /// </summary>
    public enum PrepareMessageType
    {
        /// <summary>
        /// 登录
        /// </summary>
        Login,
        /// <summary>
        /// 注册
        /// </summary>
        Register,
        /// <summary>
        /// 重置密码
        /// </summary>
        RetrievePassword
    }
}
