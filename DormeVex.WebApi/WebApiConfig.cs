/*
 * Registers the attribute routes declared on the controllers first, then a conventional
 * api/{controller}/{id} route with an optional id.
 */
using System.Web.Http;

namespace DormeVex.WebApi
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API 配置和服务
            config.MapHttpAttributeRoutes();

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
