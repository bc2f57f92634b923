using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using Beegger;
using Microsoft.AspNetCore.Builder;

// Runs Beegger.App in the plug-in host, as the console program does, on virtual time.
public class GameRun
{
    public readonly StringWriter Output = new StringWriter();
    public readonly PluginHost Host;

    public GameRun(string levelData = null)
    {
        Host = new PluginHost(Output) { RealTime = false };
        string levelFile = Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "Data", "LevelData.xml");
        string original = File.ReadAllText(levelFile);
        try
        {
            if (levelData != null)
            {
                File.WriteAllText(levelFile, levelData);
            }
            Host.Start(typeof(App));
        }
        finally
        {
            File.WriteAllText(levelFile, original);
        }
    }

    public ThePage Page
    {
        get { return (ThePage)Host.Root; }
    }

    public BeeggerGameManager Game
    {
        get { return BeeggerGameManager.Instance; }
    }

    public void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
    }

    // The newest visible element of that type on the game canvas.
    public T Shown<T>() where T : UIElement
    {
        return Page.GameSpace.Children.OfType<T>().LastOrDefault(e => e.Visibility == Visibility.Visible);
    }

    // Starts the score service stand-in and points the web requests at it, as http_proxy does.
    public static WebApplication StartScores(int port)
    {
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        return ScoreServer.ScoreService.Start("http://127.0.0.1:" + port);
    }

    // Lets real time pass too, until a network reply has arrived and been handled.
    public static void WaitFor(PluginHost host, Func<bool> condition)
    {
        host.RealTime = true;
        for (int i = 0; i < 100 && !condition(); i++)
        {
            host.Wait(50);
        }
        host.RealTime = false;
    }
}
