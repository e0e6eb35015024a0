using UpCore.DapperMap;
using System;
using System.Collections.Generic;

namespace DormeVex.Entity
{
    /// <summary>
    /// O2O应用表
    /// </summary>
    [Table("OC_CUSTOM_APPLY")]
    public class CustomApplyEntity
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        [Column("TASK_ID")]
        public Guid taskId { get; set; }

        /// <summary>
        /// 业务编号
        /// </summary>
        [Column("TASK_NO")]
        public string taskNo { get; set; }

        /// <summary>
        /// 业务名称
        /// </summary>
        [Column("PROJECT_NAME")]
        public string projectName { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        [Column("CATEGORY_ID")]
        public int categoryId { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        [Column("APPLY_DATE")]
        public DateTime applyDate { get; set; }

        /// <summary>
        /// 客户编号
        /// </summary>
        [Column("CLIENT_NO")]
        public int clientNo { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Column("CLIENT_NAME")]
        public string clientName { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        [Column("ADDRESS")]
        public string address { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        [Column("ID_CARD_TYPE")]
        public string idCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        [Column("ID_CARD")]
        public string idCard { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        [Column("TEL")]
        public string tel { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        [Column("MOBILE")]
        public string mobile { get; set; }

        /// <summary>
        /// 与客户关系
        /// </summary>
        [Column("RELATION")]
        public string relation { get; set; }

        /// <summary>
        /// 户主客户编号
        /// </summary>
        [Column("MAST_CLIENT_NO")]
        public int mastClientNo { get; set; }

        /// <summary>
        /// 税号
        /// </summary>
        [Column("TAX_NO")]
        public string taxNo { get; set; }

        /// <summary>
        /// 梯价户数
        /// </summary>
        [Column("LADDER_NUM")]
        public int ladderNum { get; set; }

        /// <summary>
        /// 改后客户名称
        /// </summary>
        [Column("NEW_CLIENT_NAME")]
        public string newClientName { get; set; }

        /// <summary>
        /// 改后地址
        /// </summary>
        [Column("NEW_ADDRESS")]
        public string newAddress { get; set; }

        /// <summary>
        /// 改后证件类型
        /// </summary>
        [Column("NEW_ID_CARD_TYPE")]
        public string newIdCardType { get; set; }

        /// <summary>
        /// 改后证件号码
        /// </summary>
        [Column("NEW_ID_CARD")]
        public string newIdCard { get; set; }

        /// <summary>
        /// 改后联系电话
        /// </summary>
        [Column("NEW_TEL")]
        public string newTel { get; set; }

        /// <summary>
        /// 改后手机
        /// </summary>
        [Column("NEW_MOBILE")]
        public string newMobile { get; set; }

        /// <summary>
        /// 改后与客户关系
        /// </summary>
        [Column("NEW_RELATION")]
        public string newRelation { get; set; }

        /// <summary>
        /// 改后税号
        /// </summary>
        [Column("NEW_TAX_NO")]
        public string newTaxNo { get; set; }

        /// <summary>
        /// 改后梯价户数
        /// </summary>
        [Column("NEW_LADDER_NUM")]
        public int newLadderNum { get; set; }

        /// <summary>
        /// 申请理由
        /// </summary>
        [Column("REASON")]
        public string reason { get; set; }

        /// <summary>
        /// 报修类型
        /// </summary>
        [Column("REPAIR_TYPE")]
        public string repairType { get; set; }

        /// <summary>
        /// 报装类型
        /// </summary>
        [Column("REPORT_TYPE")]
        public string reportType { get; set; }

        /// <summary>
        /// 校表类型
        /// </summary>
        [Column("CHECK_METER_TYPE")]
        public string checkMeterType { get; set; }

        /// <summary>
        /// 申请类型
        /// </summary>
        [Column("APPLY_TYPE")]
        public string applyType { get; set; }

        /// <summary>
        /// 报修原因
        /// </summary>
        [Column("REPAIR_REASON")]
        public string repairReason { get; set; }

        /// <summary>
        /// 意见
        /// </summary>
        [Column("Suggestion")]
        public string suggestion { get; set; }

        /// <summary>
        /// 客户要求
        /// </summary>
        [Column("REQUIRE")]
        public string require { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [Column("REMARK")]
        public string remark { get; set; }

        /// <summary>
        /// 备用字段
        /// </summary>
        [Column("REMARK2")]
        public string remark2 { get; set; }

        /// <summary>
        /// 备用字段
        /// </summary>
        [Column("REMARK3")]
        public string remark3 { get; set; }

        /// <summary>
        /// 备用字段
        /// </summary>
        [Column("REMARK4")]
        public string remark4 { get; set; }

        /// <summary>
        /// 备用字段
        /// </summary>
        [Column("REMARK5")]
        public string remark5 { get; set; }

        /// <summary>
        /// 备用字段
        /// </summary>
        [Column("REMARK6")]
        public string remark6 { get; set; }

        /// <summary>
        /// 办理人
        /// </summary>
        [Column("CREATE_NAME")]
        public string createName { get; set; }

        /// <summary>
        /// 办理人证件号码
        /// </summary>
        [Column("CREATE_ID_CARD")]
        public string createIdCard { get; set; }

        /// <summary>
        /// 办理人手机
        /// </summary>
        [Column("CREATE_MOBILE")]
        public string createMobile { get; set; }

        /// <summary>
        /// 数据来源
        /// </summary>
        [Column("DATA_SOURCE")]
        public string dataSource { get; set; }

        /// <summary>
        /// 来源ID
        /// </summary>
        [Column("SOURCE_ID")]
        public string sourceId { get; set; }

        /// <summary>
        /// 申请状态
        /// </summary>
        [Column("APPLY_STATUS")]
        public byte applyStatus { get; set; }

        /// <summary>
        /// 状态时间
        /// </summary>
        [Column("STATUS_DATE")]
        public DateTime statusDate { get; set; }

        /// <summary>
        /// 业务员Staff ID
        /// </summary>
        [Column("STAFF_ID")]
        public int staffId { get; set; }

        /// <summary>
        /// 申请被拒绝的理由
        /// </summary>
        [Column("STATUS_REASON")]
        public string statusReason { get; set; }

        /// <summary>
        /// 是否关注
        /// </summary>
        [Column("IS_LOOK")]
        public bool isLook { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        [Column("IS_DEL")]
        public bool isDel { get; set; }

        /// <summary>
        /// API URL
        /// </summary>
        public string apiUrl { get; set; }

        /// <summary>
        /// 是否发送短信
        /// </summary>
        public bool isSendSms { get; set; }

        /// <summary>
        /// 发送短信的OPENID
        /// </summary>
        public string openId { get; set; }

        /// <summary>
        /// 批次ID
        /// </summary>
        public string batchId { get; set; }

        /// <summary>
        /// 业务类型名称
        /// </summary>
        public string categoryName { get; set; }

        /// <summary>
        /// 上传附件列表
        /// </summary>
        public string uploadFiles { get; set; }

        /// <summary>
        /// 材料列表
        /// </summary>
        public IEnumerable<CustomUploadEntity> uploadList { get; set; }

        /// <summary>
        /// 回访人员姓名
        /// </summary>
        public IEnumerable<UsersRecordEntity> userList { get; set; }
    }
}
