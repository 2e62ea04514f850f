// Stand-in for the game's web service: keeps players and arcade results in memory and answers DBHandler's form posts.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public class GameService
{
    class PlayerInfo { public string name = ""; public string avatar = ""; public bool isPublic = true; public string levelResult = ""; }
    class Result { public string uID; public float value; public DateTime time; }

    const int MaxListed = 20;
    static readonly string[] periods = { "a", "m", "w", "d" };

    readonly Func<DateTime> clock;
    readonly object gate = new object();
    readonly Dictionary<string, PlayerInfo> players = new Dictionary<string, PlayerInfo>();
    readonly List<Result> results = new List<Result>();
    HttpListener listener;
    Thread worker;
    string url;

    public GameService(Func<DateTime> clock = null)
    {
        this.clock = clock ?? (() => DateTime.Now);
    }

    /// <summary>Listens on a free local port (after a Stop, on the same url again) and returns the url to post to (GAME_SERVICE_URL).</summary>
    public string Start()
    {
        for (int attempt = 0; ; attempt++)
        {
            string address = url;
            if (address == null)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
            }
            var candidate = new HttpListener();
            candidate.Prefixes.Add(address);
            try { candidate.Start(); }
            catch (HttpListenerException) when (url == null && attempt < 5) { candidate.Close(); continue; }
            url = address;
            listener = candidate;
            worker = new Thread(Serve) { IsBackground = true, Name = "GameService" };
            worker.Start();
            return url;
        }
    }

    public void Stop()
    {
        if (listener == null) return;
        listener.Close();
        worker.Join(2000);
        listener = null;
    }

    void Serve()
    {
        while (listener != null && listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; } // closed by Stop
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                byte[] bytes = Encoding.UTF8.GetBytes(Handle(HttpUtility.ParseQueryString(body)));
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException) { return; } // closed by Stop mid-request
        }
    }

    /// <summary>Answers one posted form with key=value pairs joined by '&'.</summary>
    string Handle(NameValueCollection form)
    {
        string action = form["action"], uID = form["uID"];
        var reply = new List<string> { "ok=1" };
        DateTime now = clock();
        lock (gate)
        {
            switch (action)
            {
                case "UPDATE_USER":
                case "PRIVACY":
                    StorePlayer(uID, form);
                    break;
                case "STORE_RESULT":
                    StorePlayer(uID, form);
                    results.Add(new Result { uID = uID, value = float.Parse(form["res"], CultureInfo.InvariantCulture), time = now });
                    break;
                case "UPDATE_LEVEL":
                    Player(uID).levelResult = form["res"] ?? "";
                    break;
                case "GET_HIGHSCORES":
                    foreach (string p in periods)
                    {
                        var list = Bests(InPeriod(p, now), null);
                        for (int i = 0; i < list.Count && i < MaxListed; i++)
                            AddEntry(reply, p + i, list[i]);
                    }
                    break;
                case "GET_TOP":
                    foreach (string p in periods)
                    {
                        var list = Bests(InPeriod(p, now), uID);
                        int own = list.FindIndex(r => r.uID == uID);
                        if (own < 0) continue;
                        AddEntry(reply, p, list[0]);
                        AddEntry(reply, p + "1", list[own]);
                        reply.Add(p + "1p=" + (own + 1));
                    }
                    break;
                case "GET_AWARDS":
                    var counts = new int[4]; // gold, silver, bronze, wood
                    foreach (var day in results.Where(r => r.time.Date < now.Date).GroupBy(r => r.time.Date))
                    {
                        int rank = Bests(day, null).FindIndex(r => r.uID == uID);
                        if (rank >= 0 && rank < MaxListed) counts[Math.Min(rank, 3)]++;
                    }
                    reply.Add("agold=" + counts[0]);
                    reply.Add("asilver=" + counts[1]);
                    reply.Add("abronze=" + counts[2]);
                    reply.Add("awood=" + counts[3]);
                    break;
            }
        }
        return string.Join("&", reply);
    }

    void StorePlayer(string uID, NameValueCollection form)
    {
        PlayerInfo player = Player(uID);
        if (form["uName"] != null) player.name = form["uName"];
        if (form["uAvatar"] != null) player.avatar = form["uAvatar"];
        if (bool.TryParse(form["pRes"], out bool isPublic)) player.isPublic = isPublic;
    }

    PlayerInfo Player(string uID)
    {
        if (!players.TryGetValue(uID, out PlayerInfo player))
            players[uID] = player = new PlayerInfo();
        return player;
    }

    IEnumerable<Result> InPeriod(string period, DateTime now)
    {
        switch (period)
        {
            case "m": return results.Where(r => r.time.Year == now.Year && r.time.Month == now.Month);
            case "w": return results.Where(r => r.time > now.AddDays(-7));
            case "d": return results.Where(r => r.time.Date == now.Date);
            default: return results;
        }
    }

    /// <summary>Each public player's best (plus the best of alsoPlayer), highest first, earlier first on a tie.</summary>
    List<Result> Bests(IEnumerable<Result> source, string alsoPlayer)
    {
        return source.Where(r => r.uID == alsoPlayer || Player(r.uID).isPublic)
            .GroupBy(r => r.uID)
            .Select(g => g.OrderByDescending(r => r.value).ThenBy(r => r.time).First())
            .OrderByDescending(r => r.value).ThenBy(r => r.time)
            .ToList();
    }

    void AddEntry(List<string> reply, string key, Result result)
    {
        PlayerInfo player = Player(result.uID);
        reply.Add(key + "=" + (long)Math.Round(result.value));
        reply.Add(key + "n=" + player.name);
        reply.Add(key + "ID=" + result.uID);
        reply.Add(key + "a=" + player.avatar);
    }
}
