// Stand-in of the game's leaderboard server (Register.php, UploadScore.php, GetScores.php): it keeps
// players and scores in memory while it runs and answers each form the way src/GameOverScreen.cs
// and src/LeaderboardScreen.cs read it: '#', a code, then BinaryWriter data.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;

public class LeaderboardServer
{
    private const int rowsPerPage = 14;

    private class Player
    {
        public string name;
        public string duid;
        public bool scored;
        public int points;
        public int pads;
    }

    private List<Player> players = new List<Player>();
    private HttpListener listener = new HttpListener();

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new LeaderboardServer(port);
        Console.WriteLine("Leaderboard stand-in listening on port " + port);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Takes requests for any host on the port, as a proxy sends them, from this machine only.
    /// </summary>
    public LeaderboardServer(int port)
    {
        listener.Prefixes.Add("http://+:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            MemoryStream reply = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(reply);
            writer.Write('#');
            string page = Path.GetFileName(context.Request.Url.AbsolutePath);
            if (!context.Request.IsLocal)
            {
                context.Response.StatusCode = 403;
            }
            else if (page == "Register.php")
            {
                Register(form["name"], form["duid"], writer);
            }
            else if (page == "UploadScore.php")
            {
                UploadScore(form["name"], form["duid"], int.Parse(form["pnts"]), int.Parse(form["pads"]), writer);
            }
            else if (page == "GetScores.php")
            {
                GetScores(form, writer);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close(reply.ToArray(), false);
        }
    }

    private Player Find(string name)
    {
        return players.FirstOrDefault(p => p.name == name);
    }

    /// <summary>
    /// '1' and the stored name; '2' taken; '3' numbers or symbols; '4' not 2-12 letters long.
    /// </summary>
    private void Register(string name, string duid, BinaryWriter writer)
    {
        if (!name.All(char.IsAsciiLetter))
        {
            writer.Write('3');
        }
        else if (name.Length < 2 || name.Length > 12)
        {
            writer.Write('4');
        }
        else if (Find(name) != null)
        {
            writer.Write('2');
        }
        else
        {
            players.Add(new Player { name = name, duid = duid });
            writer.Write('1');
            writer.Write(name);
        }
    }

    /// <summary>
    /// '1' the name is this device's: the better score stays (more points, or as many with fewer
    /// pads); '2' the name is another device's; '3' a new name, stored with its score.
    /// </summary>
    private void UploadScore(string name, string duid, int points, int pads, BinaryWriter writer)
    {
        Player player = Find(name);
        if (player == null)
        {
            players.Add(new Player { name = name, duid = duid, scored = true, points = points, pads = pads });
            writer.Write('3');
        }
        else if (player.duid != duid)
        {
            writer.Write('2');
        }
        else
        {
            if (!player.scored || points > player.points || points == player.points && pads < player.pads)
            {
                player.scored = true;
                player.points = points;
                player.pads = pads;
            }
            writer.Write('1');
        }
    }

    /// <summary>
    /// aid 1 gives the page asked for, aid 2 the page that holds the name's row: '1', the page, the
    /// row count and the rows, best first; '2' when aid 2 finds no score for the name.
    /// </summary>
    private void GetScores(NameValueCollection form, BinaryWriter writer)
    {
        List<Player> ranked = players.Where(p => p.scored).OrderByDescending(p => p.points).ThenBy(p => p.pads).ToList();
        int page;
        if (form["aid"] == "2")
        {
            int index = ranked.FindIndex(p => p.name == form["name"]);
            if (index < 0)
            {
                writer.Write('2');
                return;
            }
            page = index / rowsPerPage;
        }
        else
        {
            page = int.Parse(form["page"]);
        }
        List<Player> rows = ranked.Skip(page * rowsPerPage).Take(rowsPerPage).ToList();
        writer.Write('1');
        writer.Write((uint)page);
        writer.Write((byte)rows.Count);
        foreach (Player row in rows)
        {
            writer.Write(row.name);
            writer.Write((ushort)row.points);
            writer.Write((ushort)row.pads);
        }
    }
}
