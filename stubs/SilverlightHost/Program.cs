/*
 * Stand-in for the browser page that hosts the Silverlight plug-in: starts Beegger.App in
 * PluginHost and takes the player's commands, one a line, from standard input.
 */
using System;
using System.Windows;

namespace SilverlightHost
{
    public static class Program
    {
        public static void Main()
        {
            PluginHost host = new PluginHost(Console.Out);
            host.Start(typeof(Beegger.App));
            host.Run(Console.In);
        }
    }
}
