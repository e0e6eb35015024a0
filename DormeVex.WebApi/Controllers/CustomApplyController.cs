/*
 * Takes customer service work orders and lists them with their attachments. The apply action
 * copies the posted model into a new entity, gives it a fresh Guid task id and a task number from
 * the service, and tags it with the current user and the source "PC". It then saves the entity and
 * stores the posted user list for category 3001. Finally it passes the new task id and the posted
 * batch id to the upload service. The list action returns the current user's orders, each filled
 * with the uploads found by its task id. The class sets HandlerLogin Ignore, so requests without a
 * token also reach these actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using UpCore.Util;
using DormeVex.IService;
using DormeVex.Entity;
using System.Collections;
using DormeVex.WebApi.Models;

namespace DormeVex.WebApi.Controllers
{
    /// <summary>
    /// 客户服务申请工单
    /// </summary>
    [HandlerLogin(LoginMode.Ignore)]
    public class CustomApplyController : ApiControllerBase
    {
        ICustomApplyService service;
        ICustomUploadService uploadService;
        IUsersRecordService usersRecordService;

        public CustomApplyController()
        {
            service = ObjectsPool.Resolve<ICustomApplyService>();
            uploadService = ObjectsPool.Resolve<ICustomUploadService>();
            usersRecordService = ObjectsPool.Resolve<IUsersRecordService>();
        }

        /// <summary>
        /// Returns a fixed reply with no service calls.
        /// </summary>
        [HttpGet, Route("test")]
        public HttpResponseMessage test()
        {
            return Success("okok");
        }
        /// <summary>
        /// 客户服务申请工单
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("khfw/apply")]
        public HttpResponseMessage workOrderApply(CustomApplyModel model)
        {
            try
            {
                CustomApplyEntity cae = new CustomApplyEntity();
                cae.projectName = model.projectName;
                cae.ladderNum = model.ladderNum;
                cae.tel = model.tel;
                cae.idCard = model.idCard;
                cae.taxNo = model.taxNo;
                cae.newClientName = model.newClientName;
                cae.newRelation = model.newRelation;
                cae.newMobile = model.newMobile;
                cae.newIdCard = model.newIdCard;
                cae.newTel = model.newTel;
                cae.newTaxNo = model.newTaxNo;
                cae.newLadderNum = model.newLadderNum;
                cae.repairReason = model.repairReason;
                cae.reportType = model.reportType;
                cae.suggestion = model.suggestion;
                // The task id is generated here rather than taken from the model. It is the key
                // that links user records and uploads to this order.
                cae.taskId = Guid.NewGuid();
                cae.batchId = model.batchId;
                cae.categoryId = model.categoryId;
                cae.clientName = model.clientName;
                cae.clientNo = model.clientNo;
                cae.address = model.address;
                cae.relation = model.relation;
                cae.mobile = model.mobile;
                cae.newAddress = model.newAddress;
                cae.repairType = model.repairType;
                // Because the controller ignores login, a request without a token reaches this
                // point and records staffId 0.
                cae.staffId = this.CurrentUserId;
                cae.remark = model.remark;
                cae.dataSource = "PC";
                cae.taskNo = service.GetTaskNo();
                // For category 5001 the posted repairType is replaced by a fixed value.
                if (model.categoryId == 5001)
                {
                    cae.repairType = "自助抄表";
                }
                // The order is inserted before the dependent records, so their task id refers to a
                // saved order.
                service.Insert(cae);
                //过户时到位用户的记录保存
                if (cae.categoryId == 3001 && model.userList != null)
                {
                    usersRecordService.Insert(model.userList, cae.taskId.ToString(), cae.clientNo);
                }
                // The batch id is the same value that khfw/upload stores with each file, which
                // lets the service match those files to this task.
                uploadService.Update(cae.taskId.ToString(), cae.batchId);
                return Success("提交成功!");
            }
            catch (Exception ex)
            {
                return Error("提交失败:" + ex.Message);
            }
        }

        /// <summary>
        /// 所有添加时返回CAIPS进度查询
        /// </summary>
        /// <returns></returns>
        [HttpGet, Route("khfw/caips")]
        public HttpResponseMessage workOrderList()
        {
            try
            {
                // With no token, CurrentUserId is 0, so the list is looked up for user 0.
                IEnumerable<CustomApplyEntity> list = service.findList(this.CurrentUserId);
                if (list != null && list.Count() > 0)
                {
                    foreach (CustomApplyEntity _t in list)
                    {
                        if (!_t.taskId.ToString().IsEmpty())
                        {
                            // The entities are filled in place, so the list sent back carries each
                            // order's upload list.
                            _t.uploadList = uploadService.findList(_t.taskId.ToString());
                        }
                    }
                }
                return Success("成功!", list);
            }
            catch (Exception ex)
            {
                return Error("提交失败:" + ex.Message);
            }
        }
    }
}
