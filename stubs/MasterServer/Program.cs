// Stand-in for the game's master server: starts the SignalR hub at /api where --urls says.
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace MasterServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        /// <summary>
        /// The server, not yet started; tests start it on a loopback port of their own.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSignalR();
            builder.Services.AddSingleton<MasterState>();

            WebApplication app = builder.Build();
            app.MapHub<MasterHub>("/api");
            return app;
        }
    }
}
