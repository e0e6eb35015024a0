using System;
using UpCore.DapperMap;

namespace DormeVex.Entity
{
    /// <summary>
    /// O2O材料级别表
    /// </summary>
    [Table("OC_CUSTOM_UPLOAD")]
    [PrimaryKey("UPLOAD_ID", autoIncrement = false)]
    public class CustomUploadEntity
    {
        /// <summary>
        /// 自增长局部ID
        /// </summary>
        [Column("UPLOAD_ID")]
        public int uploadId { get; set; }

        /// <summary>
        /// 营业业务任务ID
        /// </summary>
        [Column("TASK_ID")]
        public Guid taskId { get; set; }

        /// <summary>
        /// 文件模型ID
        /// </summary>
        [Column("UPLOAD_FILE_ID")]
        public int uploadFileId { get; set; }

        /// <summary>
        /// 批次ID
        /// </summary>
        [Column("BATCH_ID")]
        public string batchId { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        [Column("FILE_NAME")]
        public string fileName { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        [Column("UPLOAD_FILE")]
        public string uploadFile { get; set; }

        /// <summary>
        /// 预览图标识
        /// </summary>
        [Column("FILE_TAG")]
        public string fileTag { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        [Column("CREATE_TIME")]
        public DateTime createTime { get; set; }

        /// <summary>
        /// 操作人Staff ID 
        /// </summary>
        [Column("CREATE_STAFF_ID")]
        public int createStaffId { get; set; }

        /// <summary>
        /// Unlike every other property here, this one has no Column attribute, so no column of
        /// OC_CUSTOM_UPLOAD is declared for it. Its name pairs it with fileTag, but nothing in this
        /// class sets or derives it, so whoever builds the entity must fill it.
        /// </summary>
        public string fileTagName { get; set; }        
    }
}
