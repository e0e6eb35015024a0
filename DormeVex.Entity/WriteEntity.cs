namespace DormeVex.Entity
{
    /// <summary>
    /// 抄表实体
    /// </summary>
    public class WriteEntity
    {
        /// <summary>
        /// 客户编号
        /// </summary>
        public long clientNo { get; set; }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string clientName { get; set; }
    }
}
