using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using NLog;
using System;
using System.Collections.Generic;

namespace Veldedor.Optimus.Connector
{
    /// <summary>
    /// It accepts additional urls and middlewares to add additonal api and things. 
    /// </summary>
    public interface IWebHostBuilderInjector
    {
        /// <summary>
        /// Extra addresses the web host listens on besides its own.
        /// </summary>
        ICollection<string> AdditionalUrls { get;  }
        /// <summary>
        /// Configure the web host builder
        /// </summary>
        /// <param name="logger">logger</param>
        /// <param name="webHostBuilder">webHostBuilder</param>
        void ProcessWebHostBuilder(Logger logger, IWebHostBuilder webHostBuilder);
        /// <summary>
        /// Receives the certificate name and password for setting up HTTPS on Kestrel.
        /// </summary>
        void ProcessKestrelOptions(Logger logger, KestrelServerOptions webHostBuilder, string certificateName, string password);
        /// <summary>
        /// Middleware types added to the web host pipeline.
        /// </summary>
        ICollection<Type> Middlewares { get; }

    }
}
