namespace DormeVex.Entity
{
    /// <summary>
    /// 滞纳金实体类
    /// </summary>
    public class DelayFareEntity
    {
        /// <summary>
        /// 客户号
        /// </summary>
        public long clientNo { get; set; }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string clientName { get; set; }
    }
}
