/*
 * Lists the user records saved for one work order, looked up by its task id. The task id is the
 * Guid string assigned when the order was created through khfw/apply. The class declares no
 * HandlerLogin, so the base class's enforced login applies.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using UpCore.Util;
using DormeVex.Entity;
using DormeVex.IService;

namespace DormeVex.WebApi.Controllers
{
    /// <summary>
    /// 过户时到位用户记录控制器
    /// </summary>
    public class UsersRecordController : ApiControllerBase
    {
        IUsersRecordService usersRecordService;

        public UsersRecordController()
        {
            usersRecordService = ObjectsPool.Resolve<IUsersRecordService>();
        }
        /// <summary>
        /// 用户到位记录列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, Route("usersRecord/list")]
        public HttpResponseMessage GetUserList(string taskId)
        {
            try
            {
                IEnumerable<UsersRecordEntity> model = usersRecordService.FindList(taskId);
                return Success("获取成功！", model);
            }
            catch (Exception ex)
            {
                return Error(string.Format("二维码生成失败:{0}", ex.Message));
            }
        }
    }
}
