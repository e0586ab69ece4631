/*
 * Bindable model for one payment offer: titles, package count, price and bean totals, preformatted
 * price texts, payment options, VIP privilege and validity texts, a countdown end time and a list
 * of price choices. Every setter goes through Set, so PropertyChanged is raised only when the
 * stored value changes. Numbers and their display texts are held apart, for example TotalPrice and
 * TotalPriceText, and nothing here keeps them in step, so code that changes a number must also
 * refresh its text.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 支付的内容的集合实体
    /// </summary>
    public class PayContentInfo : PropertyChangedBase
    {
        #region 属性成员
        private int payId;
        /// <summary>
        /// 付款Id
        /// </summary>
        public int PayId
        {
            get { return payId; }
            set { Set(ref payId, value); }
        }

        private string payTitle;
        /// <summary>
        /// 付款标题
        /// </summary>
        public string PayTitle
        {
            get { return payTitle; }
            set { Set(ref payTitle, value); }
        }

        private string proTitle;
        /// <summary>
        /// 套餐名称
        /// </summary>
        public string ProTitle
        {
            get { return proTitle; }
            set { Set(ref proTitle, value); }
        }

        private int num;
        /// <summary>
        /// 套餐份数
        /// </summary>
        public int Num
        {
            get { return num; }
            set { Set(ref num, value); }
        }

        private bool isFinished;
        /// <summary>
        /// 是否当前程序已完成付费
        /// </summary>
        public bool IsFinished
        {
            get { return isFinished; }
            set { Set(ref isFinished, value); }
        }

        /// <summary>
        /// TotalPrice is a double, so sums of prices can carry binary rounding; the separate
        /// TotalPriceText is what the view shows without formatting it again.
        /// </summary>
        private double totalPrice;
        /// <summary>
        /// 总的价格
        /// </summary>
        public double TotalPrice
        {
            get { return totalPrice; }
            set { Set(ref totalPrice, value); }
        }

        /// <summary>
        /// Held as double while SolnoRoBeans is int, so copying between them needs an explicit
        /// cast that drops the fraction, e.g. 12.7 becomes 12.
        /// </summary>
        private double totalBeans;
        /// <summary>
        /// 总共的可可豆
        /// </summary>
        public double TotalBeans
        {
            get { return totalBeans; }
            set { Set(ref totalBeans, value); }
        }

        private string unitPriceText;
        /// <summary>
        /// 单价(文本)
        /// </summary>
        public string UnitPriceText
        {
            get { return unitPriceText; }
            set { Set(ref unitPriceText, value); }
        }

        private string totalPriceText;
        /// <summary>
        /// 总价(文本)
        /// </summary>
        public string TotalPriceText
        {
            get { return totalPriceText; }
            set { Set(ref totalPriceText, value); }
        }

        private string articleTotalNumText;
        /// <summary>
        /// 书本总数量文本
        /// </summary>
        public string ArticleTotalNumText
        {
            get { return articleTotalNumText; }
            set { Set(ref articleTotalNumText, value); }
        }

        /// <summary>
        /// PayType is a plain int with no meaning attached in this class; its values come from the
        /// code that sets it.
        /// </summary>
        private int payType;
        /// <summary>
        /// 支付类型
        /// </summary>
        public int PayType
        {
            get { return payType; }
            set { Set(ref payType, value); }
        }

        private int solnoroBeans;
        /// <summary>
        /// 可可豆
        /// </summary>
        public int SolnoRoBeans
        {
            get { return solnoroBeans; }
            set { Set(ref solnoroBeans, value); }
        }

        /// <summary>
        /// IsShowSolnoroBeans only controls display; SolnoRoBeans and TotalBeans keep their values
        /// whether it is true or false.
        /// </summary>
        private bool isShowSolnoroBeans;
        /// <summary>
        /// 是否显示可可豆
        /// </summary>
        public bool IsShowSolnoroBeans
        {
            get { return isShowSolnoroBeans; }
            set { Set(ref isShowSolnoroBeans, value); }
        }

        private bool isEnableWeixinPay;
        /// <summary>
        /// 是否当前付费信息可以使用微信
        /// </summary>
        public bool IsEnableWeixinPay
        {
            get { return isEnableWeixinPay; }
            set { Set(ref isEnableWeixinPay, value); }
        }

        private string privilegeText;
        /// <summary>
        /// VIP付费项的权限信息
        /// </summary>
        public string PrivilegeText
        {
            get { return privilegeText; }
            set { Set(ref privilegeText, value); }
        }

        private string validityTime;
        /// <summary>
        /// VIP付费项的有效期限
        /// </summary>
        public string ValidityTime
        {
            get { return validityTime; }
            set { Set(ref validityTime, value); }
        }

        /// <summary>
        /// EndTime is only stored: this class does not tick it or compare it with the clock, so any
        /// countdown must read it and compute the remaining time elsewhere.
        /// </summary>
        private long endTime;
        /// <summary>
        /// 结束时间戳(用于计算逆行倒计时)
        /// </summary>
        public long EndTime 
        {
            get { return endTime; }
            set { Set(ref endTime, value); }
        }

        /// <summary>
        /// Assigning a new PriceList raises PropertyChanged only when the reference differs from
        /// the current one; adding or removing items raises the collection's own change events
        /// instead. The field is null until a list is assigned.
        /// </summary>
        private BindableCollection<PayPriceInfo> priceList;
        /// <summary>
        /// 价格列表
        /// </summary>
        public BindableCollection<PayPriceInfo> PriceList
        {
            get { return priceList; }
            set { Set(ref priceList, value); }
        }

        /// <summary>
        /// SelectedTypeIndex is kept apart from PriceList and is not checked against its count, so
        /// a caller indexing PriceList with it must keep it in range, e.g. 0 to 2 for a three-item
        /// list.
        /// </summary>
        private int selectedTypeIndex;
        /// <summary>
        /// 选择的类型Id
        /// </summary>
        public int SelectedTypeIndex
        {
            get { return selectedTypeIndex; }
            set { Set(ref selectedTypeIndex, value); }
        }

        private string gradeDesc;
        /// <summary>
        /// 年级描述
        /// </summary>
        public string GradeDesc
        {
            get { return gradeDesc; }
            set { Set(ref gradeDesc, value); }
        }

        private bool isOnlyEnglish;
        /// <summary>
        /// 是否是只有英思的
        /// </summary>
        public bool IsOnlyEnglish
        {
            get { return isOnlyEnglish; }
            set { Set(ref isOnlyEnglish, value); }
        }

        /// <summary>
        /// PromptHeight is a double, so it can bind directly to a layout height; it starts at 0
        /// because no initializer sets it.
        /// </summary>
        private double promptHeight;
        /// <summary>
        /// 提示框的高度
        /// </summary>
        public double PromptHeight
        {
            get { return promptHeight; }
            set { Set(ref promptHeight, value); }
        }

        /// <summary>
        /// Separate from IsShowSolnoroBeans; neither flag sets the other.
        /// </summary>
        private bool isSupportKeKebeans;
        /// <summary>
        /// 是否支持可可豆打折优惠
        /// </summary>
        public bool IsSupportKeKebeans
        {
            get { return isSupportKeKebeans; }
            set { Set(ref isSupportKeKebeans, value); }
        }
        #endregion
    }
}
