// Stand-in for the game's web backend: opponents, leaderboards, friends, profile name and notifications (see Server.cs).
using System.Collections.Generic;
using System.Linq;
using Form = System.Collections.Generic.Dictionary<string, string>;

namespace GameServer
{
    public partial class Server
    {
        void SocialHandlers()
        {
            handlers["/LoadAllDragonsWithSameStageMinigame.php"] = LoadOpponents;
            handlers["/LoadOpponentHealthPointsForDuel.php"] = LoadOpponentHealthPoints;
            handlers["/LoadDragonHighscore.php"] = f => string.Concat(Board(f["sendData"]).Take(10).Select(p => BoardRow(p, f["sendData"]) + "/"));
            handlers["/LoadUserHighscore.php"] = f => string.Concat(Board(f["sendData"]).Take(10).Select(p => BoardRow(p, f["sendData"]) + "/"));
            handlers["/GetPlayerScoreOnHighscore.php"] = f => (Board(f["sendData"]).IndexOf(Player) + 1).ToString();
            handlers["/GetPlayerUserScoreOnHighscore.php"] = f => (Board(f["sendData"]).IndexOf(Player) + 1).ToString();
            handlers["/UpdateDragonHighscore.php"] = f => string.Concat(Board("0").Select(p => string.Join("|", p.DragonName, p.DragonType,
                p.Points, p.DragonStage, p.Colors[0], p.Colors[1], p.Colors[2], p.Colors[3], p.DuelsWon, p.MinigamesWon, 0, p.RunLevel,
                p.FlyLevel, p.SwimLevel, p.Level, p.Eyes) + "}"));
            handlers["/LoadPlayerHighscore.php"] = f => string.Concat(Everyone().OrderByDescending(p => p.Points).Skip(int.Parse(f["offset"])).Take(10)
                .Select(p => string.Join("|", p.Username, "", 0, p.Points, 0, 0, 0, 0) + "}"));
            handlers["/LoadSentFriendRequests.php"] = f => string.Concat(Player.SentRequests.Select(id => id + ","));
            handlers["/LoadPendingFriendRequests.php"] = f => Rows(Player.PendingRequests.Select(Find));
            handlers["/AddFriend.php"] = f => AcceptFriend(int.Parse(f["sendData"]));
            handlers["/AddFriendFromDatabase.php"] = f => { int id = int.Parse(f["sendData"]); return Player.PendingRequests.Contains(id) ? AcceptFriend(id) : "error"; };
            handlers["/SearchUserOnDatabase.php"] = SearchUsers;
            handlers["/SendFriendRequest.php"] = SendFriendRequest;
            handlers["/CancelFriendRequest.php"] = CancelFriendRequest;
            handlers["/ValidateAvailableUsername.php"] = ValidateAvailableUsername;
            handlers["/LoadMinigamesNotificationsInfo.php"] = f => string.Concat(Player.Notifications.Select(n =>
                n.Id + "," + n.Description + "," + n.Coins + "," + n.Crystals + "," + n.CrystalID + "*"));
            handlers["/LoadMinigamesNotificationsIds.php"] = f => string.Concat(Player.Notifications.Select(n => n.Id + ","));
            handlers["/CollectMinigameNotification.php"] = CollectMinigameNotification;
            handlers["/ClaimAllMinigamesNotificationsPrizes.php"] = ClaimAllMinigamesNotificationsPrizes;
        }

        // Rows "id,name,level,run level,stamina,total exp,fly level,swim level,type,4 colours,eyes'"
        // of the other dragons at the player's minigame stage; none is "no_match".
        string LoadOpponents(Form f)
        {
            List<Player> opponents = Others.Where(p => p.DragonStage >= 0 && p.MiniGameStage == Player.MiniGameStage).ToList();
            if (opponents.Count == 0)
            {
                return "no_match";
            }
            return string.Concat(opponents.Select(p => string.Join(",", p.Id, p.DragonName, p.Level, p.RunLevel, p.Stamina, p.TotalExp,
                p.FlyLevel, p.SwimLevel, p.DragonType, p.Colors[0], p.Colors[1], p.Colors[2], p.Colors[3], p.Eyes) + "'"));
        }

        // randomID: the dragon id framed. "health/fly/power/run/moves," of that dragon.
        string LoadOpponentHealthPoints(Form f)
        {
            Player p = Find(Int(f["randomID"]));
            if (p == null || p == Player)
            {
                return "error";
            }
            return p.Health + "/" + p.FlyLevel + "/" + p.PowerLevel + "/" + p.RunLevel + "/" + string.Concat(p.DuelMoves.Select(m => m + ","));
        }

        // Boards 0-4 rank dragons by level (then total exp), run, swim, fly, power (then that
        // skill's exp); boards 5-10 players by minigames played and won, duels played and won,
        // coins and emeralds used.
        List<Player> Board(string board)
        {
            int id = int.Parse(board);
            IEnumerable<Player> players = id < 5 ? Everyone().Where(p => p.DragonStage >= 0) : Everyone();
            return players.OrderByDescending(p => BoardValue(p, id)[0]).ThenByDescending(p => BoardValue(p, id)[1]).ToList();
        }

        static int[] BoardValue(Player p, int board)
        {
            switch (board)
            {
                case 0: return new[] { p.Level, p.FlyExp + p.PowerExp + p.RunExp + p.SwimExp };
                case 1: return new[] { p.RunLevel, p.RunExp };
                case 2: return new[] { p.SwimLevel, p.SwimExp };
                case 3: return new[] { p.FlyLevel, p.FlyExp };
                case 4: return new[] { p.PowerLevel, p.PowerExp };
                case 5: return new[] { p.MinigamesPlayed, 0 };
                case 6: return new[] { p.MinigamesWon, 0 };
                case 7: return new[] { p.DuelsPlayed, 0 };
                case 8: return new[] { p.DuelsWon, 0 };
                case 9: return new[] { p.CoinsUsed, 0 };
                default: return new[] { p.EmeraldsUsed, 0 };
            }
        }

        // Dragon boards: "dragon name,level,points,username"; player boards: "amount,username".
        static string BoardRow(Player p, string board)
        {
            int[] value = BoardValue(p, int.Parse(board));
            return int.Parse(board) < 5 ? p.DragonName + "," + value[0] + "," + value[1] + "," + p.Username : value[0] + "," + p.Username;
        }

        // Rows "id,code,profile name,points*"; none is "notfound90".
        static string Rows(IEnumerable<Player> players)
        {
            string rows = string.Concat(players.Where(p => p != null).Select(p => p.Id + "," + p.ProfileCode + "," + p.ProfileName + "," + p.Points + "*"));
            return rows == string.Empty ? "notfound90" : rows;
        }

        // Players whose profile name holds the text, or whose code it is.
        string SearchUsers(Form f)
        {
            string text = f["sendData"].ToLower();
            return Rows(Others.Where(p => p.ProfileName.ToLower().Contains(text) || p.ProfileCode == text));
        }

        // Accepts the request the player received: "id,code,name,points" of the new friend; a
        // request the sender withdrew is "<id>,CANCELED" (to /AddFriend.php; /AddFriendFromDatabase.php,
        // whose caller reads no such answer, is told "error").
        string AcceptFriend(int id)
        {
            Player other = Find(id);
            if (other == null || other == Player)
            {
                return "error";
            }
            if (!Player.PendingRequests.Remove(id))
            {
                return id + ",CANCELED";
            }
            other.SentRequests.Remove(Player.Id);
            Player.Friends.Add(id);
            other.Friends.Add(Player.Id);
            return other.Id + "," + other.ProfileCode + "," + other.ProfileName + "," + other.Points;
        }

        // sendData: the player id framed. "invited" when already asked or a friend.
        string SendFriendRequest(Form f)
        {
            Player other = Find(Int(f["sendData"]));
            if (other == null || other == Player)
            {
                return "error";
            }
            if (Player.SentRequests.Contains(other.Id) || Player.Friends.Contains(other.Id))
            {
                return "invited";
            }
            Player.SentRequests.Add(other.Id);
            other.PendingRequests.Add(Player.Id);
            return "success";
        }

        // Withdraws a request the player sent, or declines one received.
        string CancelFriendRequest(Form f)
        {
            Player other = Find(Int(f["sendData"]));
            if (other == null)
            {
                return "error";
            }
            if (Player.SentRequests.Remove(other.Id))
            {
                other.PendingRequests.Remove(Player.Id);
            }
            else if (Player.PendingRequests.Remove(other.Id))
            {
                other.SentRequests.Remove(Player.Id);
            }
            else
            {
                return "error";
            }
            return "success";
        }

        // sendData: the new profile name framed. Taken by another player: "taken"; the first
        // change (the name still the code) is free, later ones cost 750 coins ("error" short of
        // them); answers the coins left.
        string ValidateAvailableUsername(Form f)
        {
            string name = Values(f["sendData"], 1)[0];
            if (Others.Any(p => p.ProfileName.ToLower() == name))
            {
                return "taken";
            }
            int cost = Player.ProfileName == Player.ProfileCode ? 0 : 750;
            if (Player.Coins < cost)
            {
                return "error";
            }
            Player.Coins -= cost;
            Player.ProfileName = name;
            return Player.Coins.ToString();
        }

        // Crystal ids 0 run, 1 swim, 2 fly are crystal slots 6, 9 and 0.
        static readonly int[] crystalSlots = { 6, 9, 0 };

        string CollectMinigameNotification(Form f)
        {
            int id = Int(f["sendData"]);
            Notification n = Player.Notifications.FirstOrDefault(x => x.Id == id);
            if (n == null)
            {
                return "error";
            }
            Player.Coins += n.Coins;
            Player.Crystals[crystalSlots[n.CrystalID]] += n.Crystals;
            Player.Notifications.Remove(n);
            return "success";
        }

        // "coins,run,fly,swim" crystals of every prize, which are all given.
        string ClaimAllMinigamesNotificationsPrizes(Form f)
        {
            int coins = Player.Notifications.Sum(n => n.Coins);
            int[] crystals = new int[3];
            foreach (Notification n in Player.Notifications)
            {
                crystals[n.CrystalID] += n.Crystals;
                Player.Crystals[crystalSlots[n.CrystalID]] += n.Crystals;
            }
            Player.Coins += coins;
            Player.Notifications.Clear();
            return coins + "," + crystals[0] + "," + crystals[2] + "," + crystals[1];
        }
    }
}
