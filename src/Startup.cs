/*
 * Sets up the web host and builds the connector. The constructor loads appsettings.json and
 * environment variables. ConfigureServices then finds controller feature providers in the entry
 * assembly and registers MVC with them. It builds an Autofac container from the framework services
 * plus the modules in Connector.json and resolves the IConnector. Configure adds exception
 * handling, any MiddleWares types and MVC, and starts the Optimus link once the host has started.
 * ConfigureServices must run before Configure, because Configure uses the Connector property that
 * ConfigureServices sets.
 */
using Autofac;
using Autofac.Configuration;
using Autofac.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Veldedor.Optimus.Connector
{
    public class Startup
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static and settable from outside; when it is null or empty, no extra middleware is
        /// added, otherwise each type is added in collection order before MVC.
        /// </summary>
        public static ICollection<Type> MiddleWares { get; set; }

        /// <summary> Startup constructor </summary>
        public Startup(IHostingEnvironment env)
        {
            IConfigurationBuilder builder = new ConfigurationBuilder()
                .SetBasePath(env.ContentRootPath)
                .AddJsonFile("appsettings.json", optional: true, reloadOnChange: true)
                 .AddEnvironmentVariables();

            Configuration = builder.Build();
        }
        public IContainer ApplicationContainer { get; private set; }


        public IConfiguration Configuration { get; }

        public IServiceProvider ConfigureServices(IServiceCollection services)
        {
            // Keeps only concrete, closed classes with a public parameterless constructor, so
            // Activator.CreateInstance can build each one; a null entry assembly yields null and
            // the loop below is skipped.
            var providers = Assembly.GetEntryAssembly()?.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null) != null);

            var features = new List<IApplicationFeatureProvider<ControllerFeature>>();
            if (providers != null)
                foreach (Type providerType in providers)
                {
                    try
                    {
                        // Every matching class is constructed just to test its type, so the
                        // constructors of unrelated classes also run here.
                        if (Activator.CreateInstance(providerType) is IApplicationFeatureProvider<ControllerFeature> obj)
                        {
                            features.Add(obj);
                        }
                    }
                    catch (Exception e)
                    {
                        // Debug.Fail acts only in debug builds; in release builds a failing type
                        // is skipped silently.
                        Debug.Fail(e.ToString());
                    }
                }

            // Endpoint routing is turned off so that the UseMvc call in Configure can be used.
            services.AddMvc(o => o.EnableEndpointRouting = false)
                .SetCompatibilityVersion(CompatibilityVersion.Version_2_1)
                .ConfigureApplicationPartManager(p => features.ForEach(p.FeatureProviders.Add));

            // Connector.json is not optional here, so a missing file throws during startup.
            IConfigurationRoot builder = new ConfigurationBuilder()
                .AddJsonFile("Connector.json")
                .Build();

            var module = new ConfigurationModule(builder);
            var containerBuilder = new ContainerBuilder();

            // Framework services are registered before the module, so for the same service the
            // module's registration is the one that wins.
            containerBuilder.Populate(services);
            containerBuilder.RegisterModule(module);
            ApplicationContainer = containerBuilder.Build();
            // Throws if no module in Connector.json registers an IConnector.
            Connector = ApplicationContainer.Resolve<IConnector>();

            // Returning this provider makes Autofac the container for the whole application.
            return new Autofac.Extensions.DependencyInjection.AutofacServiceProvider(ApplicationContainer);
        }

        /// <summary> This method gets called by the runtime. Use this method to configure the HTTP
        /// request pipeline. </summary>
        public void Configure(IApplicationBuilder app, IHostingEnvironment env)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseHsts();
            }

            // These run ahead of MVC, so they see each request before any controller.
            if (MiddleWares != null && MiddleWares.Any())
            {
                foreach (Type middle in MiddleWares)
                {
                    app.UseMiddleware(middle);
                }
            }

            app.UseMvc();

            // The platform link starts once the host listens, so the platform can call back at once.
            app.ApplicationServices.GetRequiredService<Microsoft.Extensions.Hosting.IHostApplicationLifetime>().ApplicationStarted.Register(() => Task.Run(() =>
            {
                // The start runs on a pool thread, and failures are only logged, so a failed
                // connection does not stop the host.
                try
                {
                    Connector.OptimusContext.Start();
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Error connecting to Optimus");
                }
            }));
        }

        /// <summary>
        /// Stays null until ConfigureServices has run.
        /// </summary>
        public IConnector Connector { get; private set; }
    }
}
