/*
 * Links customer numbers to the logged-in member. Binding first asks the external service at
 * IfsHostUrl whether the customer exists, then refuses a duplicate for the current user. It copies
 * contact and identity fields from the first customer returned and saves the binding. Query passes
 * the external result straight through, while the list and unbinding work only on the local
 * bindings of CurrentUserId. The class declares no HandlerLogin of its own, so the base class's
 * enforced login applies to every action.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using UpCore.Util;
using DormeVex.Entity;
using DormeVex.IService;

namespace DormeVex.WebApi.Controllers
{
    /// <summary>
    /// 客户号查询绑定
    /// </summary>
    public class ClientBindController : ApiControllerBase
    {
        IClientBindService clientService;

        public ClientBindController()
        {
            clientService = ObjectsPool.Resolve<IClientBindService>();
        }

        /// <summary>
        /// 绑定
        /// </summary>
        /// <returns></returns>
        [Route("client/bind"), HttpPost]
        public HttpResponseMessage ClientBind(ClientBindEntity clientModel)
        {
            try
            {
                //根据客户号查询IFS获取客户实体信息
                string strParams = string.Format("data={0}", clientModel.ToJson());
                // The request model is sent as JSON in a form field named data. A reply code other
                // than "00" is taken to mean the customer number does not exist.
                string strResult = HttpMethods.HttpPost(ConfigHelper.GetValue("IfsHostUrl").TrimEnd('/') + "/client/query", strParams, null);
                ResponeEntity result = strResult.ToObject<ResponeEntity>();
                if (result.code != "00")
                {
                    return Error("当前客户号不存在！");
                }

                //检查客户是否已绑定
                if (clientService.Exists(this.CurrentUserId, clientModel.clientNo))
                {
                    return Error("当前客户号已绑定！");
                }

                // data is re-serialized with ToString and parsed as a list, and only its first
                // entry is used. That entry's mobile, ID card type, ID card and address overwrite
                // whatever the caller sent.
                ClientEntity clientEntity = result.data.ToString().ToObject<List<ClientEntity>>().FirstOrDefault();
                // The owner comes from the login token, not from the request body.
                clientModel.userId = CurrentUserId;
                clientModel.mobile = clientEntity.mobile;
                clientModel.idCardType = clientEntity.idCardType;
                clientModel.idCard = clientEntity.idCard;
                clientModel.address = clientEntity.address;

                clientService.Bind(clientModel);//保存绑定记录

                return Success("绑定成功");
            }
            catch (Exception ex)
            {
                return Error(string.Format("绑定失败:{0}", ex.Message));
            }
        }

        /// <summary>
        /// 客户账号查询
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("client/query")]
        public HttpResponseMessage ClientQuery(ClientEntity clientModel)
        {
            try
            {
                //根据客户号查询IFS获取客户实体信息
                string strParams = string.Format("data={0}", clientModel.ToJson());
                string strResult = HttpMethods.HttpPost(ConfigHelper.GetValue("IfsHostUrl").TrimEnd('/') + "/client/query", strParams, null);
                ResponeEntity result = strResult.ToObject<ResponeEntity>();
                if (result.code == "00")
                {
                    // data is returned as received from the external service, without being
                    // parsed.
                    return Success("查询成功", result.data);
                }
                return Error("查询失败");
            }
            catch (Exception ex)
            {
                return Error(string.Format("绑定失败:{0}", ex.Message));
            }
        }

        /// <summary>
        /// 客户账号查询列表
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("client/queryList")]
        public HttpResponseMessage ClientQueryList()
        {
            try
            {
                // Lists only the bindings of the user behind the token.
                return Success("获取成功", clientService.GetList(CurrentUserId));
            }
            catch (Exception ex)
            {
                return Error(string.Format("获取失败:{0}", ex.Message));
            }
        }

        /// <summary>
        /// 解绑
        /// </summary>
        /// <returns></returns>
        [Route("client/untying"), HttpPost]
        public HttpResponseMessage Untying()
        {
            try
            {
                string clientNo = GetRequestForm("clientNo");
                // A blank customer number is rejected before the service is called. The binding
                // removed belongs to the current user.
                if (clientNo.IsEmpty())
                {
                    return Error("客户号不能为空");
                }
                clientService.Untying(CurrentUserId, clientNo);

                return Success("解除绑定成功");
            }
            catch (Exception ex)
            {
                return Error(string.Format("解除绑定失败:{0}", ex.Message));
            }
        }
    }
}
