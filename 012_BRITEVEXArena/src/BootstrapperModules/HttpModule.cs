/*
 * Autofac module that wires the HTTP stack: one shared client factory and handler factory, a new
 * HttpClient on each resolution, an HttpService fed by a client factory that adds a tracing
 * handler when a debugger is attached, one shared throttler, and scoped settings.
 */
using System;
using System.Net.Http;
using Autofac;
using Autofac.Core;
using Core.Http;
using Core.Http.Dev;
using BRITEVEX.Shared.Utils.Http;
using Debugger = System.Diagnostics.Debugger;

namespace BRITEVEX.Arena.BootstrapperModules
{
    public class HttpModule : Module
    {
        protected override void Load ( ContainerBuilder builder )
        {
            builder.RegisterType<HttpClientHandlerFactory>().As<IHttpMessageHandlerFactory>().SingleInstance();
            builder.RegisterType<HttpClientFactory>().SingleInstance();

            builder.Register( c => c.Resolve<HttpClientFactory>().Create() );
            builder.Register( c =>
            {
                var factory = c.Resolve<HttpClientFactory>();
                // Debugger.IsAttached is checked each time this client is resolved, so attaching a
                // debugger later affects only clients created afterwards.
                return Debugger.IsAttached ? factory.Create( new TracingHttpClientHandler() ) : factory.Create();
            } ).Named<HttpClient>( "WithDebugTraceHandler" );

            // HttpService receives a Func over the named registration, so each call of that Func
            // builds a new client.
            builder.RegisterType<HttpService>().WithParameter(ResolvedParameter.ForNamed<Func<HttpClient>>("WithDebugTraceHandler")).InstancePerDependency();
            builder.Register( c => new HttpThrottler( HttpServiceMode.SequencialRequests, 1 ) ).SingleInstance();

            builder.RegisterType<HttpSettingsProvider>()
                .As<IHttpSettingsProvider>()
                .InstancePerLifetimeScope();

            builder.RegisterType<NullDelegatingHandlerFactory>().As<IDelegatingHandlerFactory>().SingleInstance();
        }
    }
}
