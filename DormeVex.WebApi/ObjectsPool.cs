/*
 * Holds the application's Autofac container. InitIoC runs once at startup: it scans the sibling
 * interface, service and data-access assemblies and registers their types and the Web API
 * controllers. It then builds the container and installs it as Web API's dependency resolver.
 * Resolve and ResolveByName read from that static container afterwards.
 */
using Autofac;
using Autofac.Integration.WebApi;
using System;
using System.Reflection;
using System.Web.Http;

namespace DormeVex.WebApi
{
    //IOC容器
    public static class ObjectsPool
    {
        public static IContainer Container { get; private set; }

        public static T Resolve<T>()
        {
            // Container stays null until InitIoC has run.
            return Container.Resolve<T>();
        }
        public static T ResolveByName<T>(string name)
        {
            // An unregistered name yields default(T), which is null for reference types, instead
            // of an Autofac exception.
            if (Container.IsRegisteredWithName(name, typeof(T)))
            {
                return Container.ResolveNamed<T>(name);
            }
            else
            {
                return default(T);
            }
        }
        static ObjectsPool()
        {

        }

        public static void InitIoC()
        {
            ContainerBuilder builder = new ContainerBuilder();

            //service layer
            string eNamespace = MethodBase.GetCurrentMethod().DeclaringType.Namespace;
            // Assembly names come from this namespace, e.g. DormeVex.WebApi becomes
            // DormeVex.IService, DormeVex.Service and DormeVex.DBProvider; each must be loadable
            // or startup fails.
            Assembly iService = Assembly.Load(eNamespace.Replace(".WebApi", ".IService"));
            Assembly service = Assembly.Load(eNamespace.Replace(".WebApi", ".Service"));
            // Only types whose names end in 'Service' are registered, each under every interface
            // it implements.
            builder.RegisterAssemblyTypes(iService, service).
                Where(t => t.Name.EndsWith("Service")).
                AsImplementedInterfaces();

            //dataAccess layer
            Assembly dataAccess = Assembly.Load(eNamespace.Replace(".WebApi", ".DBProvider"));
            builder.RegisterAssemblyTypes(dataAccess)
                .Where(t => t.Namespace.EndsWith("SQLServer"))
                .AsImplementedInterfaces();


            //依赖注入 webapi  controllers
            builder.RegisterApiControllers(Assembly.GetExecutingAssembly());
            Container = builder.Build();

            HttpConfiguration config = GlobalConfiguration.Configuration;
            config.DependencyResolver = new AutofacWebApiDependencyResolver(Container);
        }

    }
}
