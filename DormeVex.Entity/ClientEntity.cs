namespace DormeVex.Entity
{
    /// <summary>
    /// 客户号实体
    /// </summary>
    public class ClientEntity
    {
        /// <summary>
        /// 客户编号
        /// </summary>
        public long clientNo { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string clientName { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string mobile { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public string idCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string idCard { get; set; }

        /// <summary>
        /// 预存表内余额
        /// </summary>
        public decimal prepayBalance { get; set; }

        /// <summary>
        /// 计价类型
        /// </summary>
        public string fareTypeCode { get; set; }

        /// <summary>
        /// 营业所
        /// </summary>
        public int companyId { get; set; }

        /// <summary>
        /// 营销责任人
        /// </summary>
        public int userId { get; set; }

        /// <summary>
        /// 客户余额
        /// </summary>
        public decimal balance { get; set; }

        /// <summary>
        /// 抄表计划标识
        /// </summary>
        public string writeFlag { get; set; }
    }
}
