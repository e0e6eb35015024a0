// Stand-in for Autofac.Integration.WebApi (package Autofac.WebApi2, not served): registers the Web API
// controllers of an assembly and lets Web API create its services through the container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Http.Controllers;
using System.Web.Http.Dependencies;

namespace Autofac.Integration.WebApi
{
    public static class RegistrationExtensions
    {
        public static void RegisterApiControllers(this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            // Unlike Autofac's own method, this stub returns nothing and does not make controllers
            // per-request, so each resolve gives a new controller.
            builder.RegisterAssemblyTypes(controllerAssemblies)
                .Where(t => typeof(IHttpController).IsAssignableFrom(t) && t.Name.EndsWith("Controller"));
        }
    }

    public class AutofacWebApiDependencyResolver : IDependencyResolver
    {
        private readonly ILifetimeScope scope;

        public AutofacWebApiDependencyResolver(ILifetimeScope scope)
        {
            this.scope = scope;
        }

        public object GetService(Type serviceType)
        {
            return scope.ResolveOptional(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            var all = typeof(IEnumerable<>).MakeGenericType(serviceType);
            return ((IEnumerable<object>)scope.Resolve(all)).ToList();
        }

        public IDependencyScope BeginScope()
        {
            return new AutofacWebApiDependencyResolver(scope.BeginLifetimeScope());
        }

        public void Dispose()
        {
            scope.Dispose();
        }
    }
}
