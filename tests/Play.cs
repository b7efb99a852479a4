using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The example's scene, started as a new run of the program, driven by the example's commands.
/// </summary>
public class Play
{
    public Scene scene = new Scene();
    public Host host;
    public GameLogic game => scene.game;

    public Play()
    {
        host = new Host(scene);
        Run("wait 1.5");
    }

    /// <summary>
    /// A first start with the given saved name, or with no cfg file at all.
    /// </summary>
    public static Play Start(string savedName = null)
    {
        ConfigFile.filePath = Path.Combine(Path.GetTempPath(), "ballgame-tests-cfg");
        File.Delete(ConfigFile.filePath);
        if (savedName != null)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(ConfigFile.filePath)))
            {
                writer.Write(savedName);
            }
        }
        LeaderboardScreen.firstOpen = true;
        LeaderboardScreen.updateOnOpen = false;
        return new Play();
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Run(line);
        }
    }

    public string OpenWindows()
    {
        return string.Join(" ", scene.windows.Where(w => w && w.activeInHierarchy).Select(w => w.name));
    }

    /// <summary>
    /// A round that ends with the given number of gems taken; the run's first press shows help.
    /// </summary>
    public void Round(int gems)
    {
        Run("button GameLogic.NewGame");
        if (!game.gameActive)
        {
            Run("button GameLogic.NewGame");
        }
        Run("wait 0.7");
        for (int i = 0; i < gems; i++)
        {
            game.AddPoint();
        }
        Run("fall", "wait 0.1");
    }

    /// <summary>
    /// Points the standard proxy at a free port on this machine, with the leaderboard stand-in
    /// listening there or nothing.
    /// </summary>
    public static void Server(bool running)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        if (running)
        {
            new LeaderboardServer(port);
        }
    }

    public static byte[] Post(string page, string name, string duid, int points = 0, int pads = 0)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", name, Encoding.ASCII);
        form.AddField("duid", duid, Encoding.ASCII);
        form.AddField("pnts", points);
        form.AddField("pads", pads);
        return new WWW("http://leaderboard.example/game/" + page, form).bytes;
    }
}
