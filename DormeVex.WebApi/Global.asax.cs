/*
 * Sets up the Web API application. It requires session state on each request, answers CORS
 * preflight OPTIONS requests before routing, and at startup registers routes and then builds the
 * dependency container.
 */
using System;
using System.Web;
using System.Web.Http;
using System.Web.Routing;
using System.Web.SessionState;

namespace DormeVex.WebApi
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        public override void Init()
        {
            // Runs after authentication on every request, so controllers get read-write session
            // state.
            PostAuthenticateRequest += (sender, e) => HttpContext.Current.SetSessionStateBehavior(SessionStateBehavior.Required);
            base.Init();
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            HttpResponse response = HttpContext.Current.Response;
            HttpRequest request = HttpContext.Current.Request;
            // Preflight requests end here with status 200 and the allowed headers and methods; End
            // stops the pipeline so no controller runs.
            if (request.HttpMethod == "OPTIONS")
            {
                response.AppendHeader("Access-Control-Allow-Headers", "Content-Type, X-CSRF-Token, X-Requested-With, Accept, Accept-Version, Content-Length, Content-MD5, Date, X-Api-Version, X-File-Name,Cookie");
                response.AppendHeader("Access-Control-Allow-Methods", "POST,GET,PUT,PATCH,DELETE,OPTIONS");
                response.StatusCode = 200;
                response.End();
            }
        }
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);

            ObjectsPool.InitIoC();
        }
    }
}
