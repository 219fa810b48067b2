using Autofac;

namespace DalvoZo.Core.Infrastructure
{
    public static class DependencyInjection
    {
        public static IContainer Container { get; private set; }

        /// <summary>
        /// Builds the container once; later calls (every App constructor) keep it.
        /// </summary>
        public static void Initialize()
        {
            if (Container != null)
            {
                return;
            }

            var builder = new ContainerBuilder();
            var assembly = typeof(DependencyInjection).Assembly;

            // REST client (I*ApiService) and service layer (I*Service, AccountService also as IAccountApiService):
            // one instance each, since they keep their RestClient and tokens.
            builder.RegisterAssemblyTypes(assembly)
                .Where(t => t.Name.EndsWith("Service") && t.Namespace != null &&
                            (t.Namespace.StartsWith("DalvoZo.Core.ApiClient.Services") ||
                             t.Namespace.StartsWith("DalvoZo.Core.Services")))
                .AsImplementedInterfaces()
                .SingleInstance();

            // View models: a new one for every page that resolves it.
            builder.RegisterAssemblyTypes(assembly)
                .Where(t => t.Name.EndsWith("ViewModel") && t.Namespace != null &&
                            t.Namespace.StartsWith("DalvoZo.Core.ViewModels"))
                .AsSelf();

            Container = builder.Build();
        }

        public static T Resolve<T>() => Container.Resolve<T>();
    }
}
