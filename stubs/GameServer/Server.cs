// Stand-in for the game's web backend: serves the .php paths the game posts to, over HTTP on a
// free 127.0.0.1 port, from one player's state kept in memory. Not the real server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// The backend stand-in: a path-to-handler table over one player's state, a few other players
    /// (boards, search, friends, opponents) and the market. Handlers decode the glyph-framed
    /// fields, store what updates send and answer loads in the shapes the game parses.
    /// </summary>
    public partial class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<Dictionary<string, string>, string>> handlers = new Dictionary<string, Func<Dictionary<string, string>, string>>();
        readonly object gate = new object();

        public string Url { get; private set; }

        // The state; tests arrange and inspect it between requests.
        public Player Player;
        public List<Player> Others;
        public List<Offer> Market;
        public string GameVersion, WindowsDownloadLink, News;
        public List<string> Feedback, Reports;
        int nextId, nextOffer, keys;

        // A hash of "secret", the seeded player's password (cost 4 keeps resets fast).
        public const string SeedPassword = "secret";
        static readonly string seedHash = BCrypt.Net.BCrypt.HashPassword(SeedPassword, 4);
        static readonly string[] names = { "Aurora", "Blaze", "Cinder", "Drako", "Ember", "Frost", "Gale", "Hydra", "Ivory", "Jade", "Kestrel" };

        public Server()
        {
            AccountHandlers();
            DragonHandlers();
            ItemHandlers();
            SocialHandlers();
            Reset();
        }

        // Back to the seeded state: the player with a young dragon, eleven other players and the market.
        public void Reset()
        {
            lock (gate)
            {
                GameVersion = "1.0";
                WindowsDownloadLink = "https://example.com/downloads/game-windows.zip";
                News = "Welcome back!<br>New trees grow in the garden.";
                Feedback = new List<string>();
                Reports = new List<string>();
                keys = 0;
                nextOffer = 1;
                Others = new List<Player>();
                for (int i = 0; i < names.Length; i++)
                {
                    Player other = NewPlayer(2 + i, "Guest" + (5000001 + i), seedHash);
                    other.ProfileName = names[i];
                    Hatch(other, names[i] + "wing", 1 + i % 3, 12 - i);
                    other.MiniGameStage = i % 3;
                    other.MinigamesPlayed = 40 - 3 * i;
                    other.MinigamesWon = 20 - i;
                    other.DuelsPlayed = 30 - 2 * i;
                    other.DuelsWon = 15 - i;
                    other.CoinsUsed = 5000 - 400 * i;
                    other.EmeraldsUsed = 200 - 15 * i;
                    other.Points = 900 - 70 * i;
                    other.DuelMoves.AddRange(new[] { 0, 1 + i % 4 });
                    Others.Add(other);
                }
                nextId = 2 + names.Length;

                Player = NewPlayer(1, "Guest4821937", seedHash);
                Player.Email = "player@example.com";
                Player.Coins = 1200;
                Player.Emeralds = 30;
                Player.Points = 150;
                Player.Announcement = "The spring festival starts today";
                Player.MiniGameStage = 1;
                Hatch(Player, "Ember", 1, 2);
                Player.Hunger = 80;
                Player.Energy = 60;
                Player.Mood = 50;
                Player.TutorialStep = 17;
                Player.DuelMoves.AddRange(new[] { 0, 1 });
                Player.ItemID[0] = 0;
                Player.ItemAmount[0] = 5;
                Player.ItemID[1] = 14;
                Player.ItemAmount[1] = 1;
                Player.Crystals[0] = 2;
                Player.Crystals[6] = 3;
                Player.TreeType[0] = 1;
                Player.TreeSecondsAlive[0] = 600;
                Player.TreeSecondsToFruit[0] = 300;
                Player.TreeFruits[0] = 1;
                Player.TaskProgress[0] = 2;
                Player.TaskStatus[14] = 1;
                Player.TimedTasks.Add(new TimedTask { Id = 3, TimeLeftToPlay = 600, TimeToRefreshAgain = 3600, TotalTimeToPlay = 600 });
                Player.PendingRequests.Add(Others[0].Id);
                Others[0].SentRequests.Add(Player.Id);
                Player.Notifications.Add(new Notification { Id = 1, Description = "Your dragon won a flying race", Coins = 50, Crystals = 2, CrystalID = 0 });
                Player.Notifications.Add(new Notification { Id = 2, Description = "Your dragon won a duel", Coins = 30, Crystals = 1, CrystalID = 2 });

                Market = new List<Offer>
                {
                    new Offer { Id = nextOffer++, SellerId = Others[2].Id, Kind = "item", ItemID = 2, Amount = 5, Price = 10 },
                    new Offer { Id = nextOffer++, SellerId = Others[3].Id, Kind = "crystal", ItemID = 9, Amount = 4, Price = 25 },
                    new Offer { Id = nextOffer++, SellerId = Others[4].Id, Kind = "tree", ItemID = 4, Amount = 1, Price = 300 },
                    new Offer { Id = nextOffer++, SellerId = Player.Id, Kind = "item", ItemID = 3, Amount = 0, Price = 8, Sold = 40 },
                };
            }
        }

        // A new account: profile name = its code, no dragon yet, nothing in the inventory.
        Player NewPlayer(int id, string username, string passwordHash)
        {
            string code = new string(username.Where(char.IsDigit).ToArray());
            return new Player
            {
                Id = id, Username = username, PasswordHash = passwordHash, Email = "", ProfileName = code, ProfileCode = code,
                DateCreated = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), Coins = 500, DailyCrate = true,
                DailyCrateNextDate = Now(), RandomSpawn = true, LastLogin = Now(), LastSaved = Now(),
            };
        }

        // A live dragon of the given stage whose level and skills grow with level.
        static void Hatch(Player p, string name, int stage, int level)
        {
            p.DragonName = name;
            p.DragonStage = stage;
            p.DragonType = level % 3;
            p.EggIndex = level % 10;
            p.Colors = new[] { "1_" + level % 8, "2_" + level % 8, "3_" + level % 8, "4_" + level % 8 };
            p.Eyes = level % 4;
            p.Gender = level % 2;
            p.Nature = level % 2;
            p.FavoriteFood = level % 7;
            p.BornDate = "1/3/2024";
            p.Lives = 3;
            p.Hunger = 90;
            p.Energy = 100;
            p.Mood = 70;
            p.Health = 100 + 10 * level;
            p.Stamina = 50 + 5 * level;
            p.Level = level;
            p.FlyLevel = p.PowerLevel = p.RunLevel = p.SwimLevel = level;
            // The exp of the skill levels below (level L needs 100 * (L + 1)) and a few points.
            int levelsExp = 50 * level * (level + 1);
            p.FlyExp = levelsExp + 7;
            p.PowerExp = levelsExp + 5;
            p.RunExp = levelsExp + 3;
            p.SwimExp = levelsExp + 1;
            p.TotalExp = p.FlyExp + p.PowerExp + p.RunExp + p.SwimExp;
        }

        public void Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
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
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                Dictionary<string, string> form = new Dictionary<string, string>();
                foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=', 2);
                    form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
                string answer;
                int status = 200;
                lock (gate)
                {
                    if (!handlers.TryGetValue(context.Request.Url.AbsolutePath, out Func<Dictionary<string, string>, string> handler))
                    {
                        status = 404;
                        answer = "error";
                    }
                    else
                    {
                        // A field missing or not in the shape the path takes is an error answer.
                        try
                        {
                            answer = handler(form);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Backend stand-in: " + context.Request.Url.AbsolutePath + ": " + e.Message);
                            answer = "error";
                        }
                    }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        // ---------------------------------------------------------------- shared by the handlers

        static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        // The values of a glyph-framed field: k length digits, four glyphs, the values by their
        // lengths, four glyphs. The glyphs are no digits, so the length digits run up to the
        // first glyph. A value of ten or more characters (a long float, a timer, a name) has a
        // two-digit length; of the ways to split the digits, the one whose second value is a
        // number wins, as every second value but a food's key name is.
        static string[] Values(string field, int k)
        {
            int digits = 0;
            while (char.IsDigit(field[digits]))
            {
                digits++;
            }
            string payload = field.Substring(digits + 4, field.Length - digits - 8);
            if (k == 1)
            {
                return new[] { payload.Substring(0, int.Parse(field.Substring(0, digits))) };
            }
            string[] first = null;
            for (int split = 1; split < digits; split++)
            {
                int length = int.Parse(field.Substring(0, split));
                if (length > payload.Length || (split > 1 && field[0] == '0'))
                {
                    continue;
                }
                string[] values = { payload.Substring(0, length), payload.Substring(length) };
                first = first ?? values;
                if (int.TryParse(values[1], out _))
                {
                    return values;
                }
            }
            return first;
        }

        static int Int(string field)
        {
            return int.Parse(Values(field, 1)[0]);
        }

        static int[] Ints(string field)
        {
            return Values(field, 2).Select(int.Parse).ToArray();
        }

        static float Float(string value)
        {
            return float.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        static string Text(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        // The answers the game reads through Helper: each byte of the text as two hex digits.
        static string Hex(string text)
        {
            return string.Concat(Encoding.UTF8.GetBytes(text).Select(b => b.ToString("x2")));
        }

        Player Find(int id)
        {
            return Player.Id == id ? Player : Others.FirstOrDefault(p => p.Id == id);
        }

        IEnumerable<Player> Everyone()
        {
            return Others.Concat(new[] { Player });
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
