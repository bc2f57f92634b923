// Stand-in for the game's high-score web service: runs it until shutdown (Ctrl+C).
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace ScoreServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
            WebApplication app = ScoreService.Start(url);
            Console.WriteLine("ScoreServer listening on " + url);
            app.WaitForShutdownAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
