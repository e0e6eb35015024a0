/*
 * Answers fee and balance queries by calling the external service at IfsHostUrl. fareList forwards
 * one customer number and returns the parsed fee list. fareChange walks the current user's
 * bindings and, for each, makes two calls in turn: a customer query for the address and a fee
 * query for the balance. It builds one result row per binding. Any reply other than "00" from
 * either call ends the whole request with that reply's message, discarding rows already built. The
 * class declares no HandlerLogin, so the base class's enforced login applies.
 */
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
    /// 综合查询
    /// </summary>
    public class IntegratedQueryController : ApiControllerBase
    {
        ICustomApplyService customApplyService;
        IClientBindService clientBindService;

        public IntegratedQueryController()
        {
            customApplyService = ObjectsPool.Resolve<ICustomApplyService>();
            clientBindService = ObjectsPool.Resolve<IClientBindService>();
        }

        /// <summary>
        /// 电费查询
        /// </summary>
        /// <param name="clientNo"></param>
        /// <returns></returns>
        [HttpGet, Route("fare/query")]
        public HttpResponseMessage fareList(string clientNo)
        {
            try
            {
                // Unlike the customer query, the fee endpoint takes a plain clientNo form field
                // rather than JSON in data.
                string strParams = string.Format("clientNo={0}", clientNo);
                string strResult = HttpMethods.HttpPost(ConfigHelper.GetValue("IfsHostUrl").TrimEnd('/') + "/fare/query", strParams, null);
                ResponeEntity result = strResult.ToObject<ResponeEntity>();
                if (result.code == "00")
                {
                    // data is re-serialized and parsed into the list handed back to the caller.
                    List<FareEntity> fareList = result.data.ToString().ToObject<List<FareEntity>>();
                    return Success("成功!", fareList);
                }
                // On failure the external service's message becomes this reply's message.
                return Error(result.message);
            }
            catch (Exception ex)
            {
                return Error("异常:" + ex.Message);
            }
        }
        /// <summary>
        /// 电费余额查询
        /// </summary>
        /// <returns></returns>
        [HttpGet, Route("fare/change")]
        public HttpResponseMessage fareChange()
        {
            try
            {
                var bindList = clientBindService.GetList(this.CurrentUserId);
                var resultList = new List<ClientEntity>();
                // Bindings are handled one at a time with two external requests each, so n
                // bindings cost 2n calls.
                foreach (var v in bindList)
                {
                    //获取用户缴费场所
                    ClientEntity client = new ClientEntity();
                    client.clientNo = v.clientNo;
                    client.clientName = v.clientName;
                    string clientParams = string.Format("data={0}", client.ToJson());
                    string clientResult = HttpMethods.HttpPost(ConfigHelper.GetValue("IfsHostUrl").TrimEnd('/') + "/client/query", clientParams, null);
                    ResponeEntity clientObj = clientResult.ToObject<ResponeEntity>();
                    if (clientObj.code == "00")
                    {
                        var clientList = clientObj.data.ToString().ToObject<List<ClientEntity>>();

                        // Only the first customer's address is used; an empty or missing list
                        // gives an empty address.
                        if (clientList != null && clientList.Count > 0)
                        {
                            client.address = clientList[0].address;
                        }
                        else
                        {
                            client.address = "";
                        }
                    }
                    else
                    {
                        // This returns at once, so one failing binding loses the rows of all
                        // earlier ones.
                        return Error(clientObj.message);
                    }

                    //获取用户余额信息
                    string fareParams = string.Format("clientNo={0}", v.clientNo);
                    string fareResult = HttpMethods.HttpPost(ConfigHelper.GetValue("IfsHostUrl").TrimEnd('/') + "/fare/query", fareParams, null);
                    ResponeEntity fareObj = fareResult.ToObject<ResponeEntity>();
                    if (fareObj.code == "00")
                    {
                        List<FareEntity> rsFareList = fareObj.data.ToString().ToObject<List<FareEntity>>();
                        if (rsFareList != null && rsFareList.Count > 0)
                        {
                            // Only entries flagged as not written off are summed. For example,
                            // such entries of -20 and 5 plus a written-off 30 give -15, which
                            // keeps the not-written-off flag. A sum of 0 or more switches the flag
                            // to written off.
                            decimal rsBalance = rsFareList.Where(p => p.writeFlag == "未销账").Select(x => x.balance).Sum();
                            client.balance = rsBalance;
                            client.writeFlag = "未销账";
                            if (rsBalance >= 0)
                            {
                                client.writeFlag = "已销账";
                            }
                        }
                        else
                        {
                            // An empty fee list gives balance 0 and an empty flag rather than
                            // either status.
                            client.balance = 0;
                            client.writeFlag = "";
                        }
                    }
                    else
                    {
                        return Error(fareObj.message);
                    }
                    resultList.Add(client);
                }
                return Success("成功!", resultList);
            }
            catch (Exception ex)
            {
                return Error("异常:" + ex.Message);
            }
        }
    }
}
