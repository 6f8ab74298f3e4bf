[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SyvaLio.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Threading;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.Extensions.Hosting;

    // Starts the player as the plug-in does, with the licence service stand-in on this machine.
    internal static class Player
    {
        private const string PageAddress = "http://games.example:8080/clips/player.html";

        public static readonly StringWriter Log = new StringWriter();

        static Player()
        {
            WebApplication service = LicenceService.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" }, TextWriter.Synchronized(Log));
            service.Start();
            Environment.SetEnvironmentVariable("HTTP_PROXY", service.Urls.First());
            Environment.SetEnvironmentVariable("http_proxy", service.Urls.First());
        }

        public static PluginHost Start(string initParams = "", params string[] actions)
        {
            PluginHost host = Load(initParams);
            Dispatcher.Run();
            foreach (string action in actions)
            {
                host.Do(action);
            }
            return host;
        }

        // The plug-in's start with the dispatcher not run yet: no download or reply is in.
        public static PluginHost Load(string initParams)
        {
            return new PluginHost(initParams, PageAddress);
        }

        // A clip of MapClips.xml opened and played; the licence reply (0) is already in.
        public static PluginHost Playing(string initParams = "")
        {
            return Start(initParams, "click img_1", "media opened 00:02:00", "click PlayButton");
        }
    }
}
