namespace DormeVex.Entity
{
    /// <summary>
    /// 费用实体
    /// </summary>
    public class FareEntity
    {
        /// <summary>
        /// 客户编号
        /// </summary>
        public long clientNo { get; set; }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string clientName { get; set; }

        /// <summary>
        /// 账目月
        /// </summary>
        public string fareMonth { get; set; }

        /// <summary>
        /// 抄表度数
        /// </summary>
        public string copyValue { get; set; }

        /// <summary>
        /// 计费量
        /// </summary>
        public string fareValue { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal fareBalance { get; set; }

        /// <summary>
        /// 违约金
        /// </summary>
        public decimal delayBalance { get; set; }

        /// <summary>
        /// 垃圾费
        /// </summary>
        public decimal rubbishBalance { get; set; }

        /// <summary>
        /// 客户余额
        /// </summary>
        public decimal balance { get; set; }

        /// <summary>
        /// 抄表计划标识
        /// </summary>
        public string writeFlag { get; set; }

        /// <summary>
        /// 上期指数
        /// </summary>
        public string lastDegree { get; set; }

        /// <summary>
        /// 本期指数
        /// </summary>
        public string currDegree { get; set; }

        /// <summary>
        /// 计费日期
        /// </summary>
        public string fareDate { get; set; }

    }
}
