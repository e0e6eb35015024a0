using UpCore.DapperMap;


namespace DormeVex.Entity
{
    /// <summary>
    /// O2O回访人员档案表
    /// </summary>
    [Table("OC_USERS_RECORD")]
    [PrimaryKey("RECORD_ID", autoIncrement = false)]
    public class UsersRecordEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        [Column("RECORD_ID")]
        public int recordId { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        [Column("TASK_ID")]
        public string taskId { get; set; }

        /// <summary>
        /// 业务编号
        /// </summary>
        [Column("TASK_NO")]
        public string taskNo { get; set; }

        /// <summary>
        /// 客户号
        /// </summary>
        [Column("CLIENT_NO")]
        public int clientNo { get; set; }

        /// <summary>
        /// 身份证号码
        /// </summary>
        [Column("ID_CARD")]
        public string idCard { get; set; }

        /// <summary>
        /// 经办人
        /// </summary>
        [Column("ID_NAME")]
        public string idName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [Column("REMARK")]
        public string remark { get; set; }
    }
}
