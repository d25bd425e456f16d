// Stand-in for the game's web backend: version, accounts, session, profile save and news (see Server.cs).
using System;
using Form = System.Collections.Generic.Dictionary<string, string>;

namespace GameServer
{
    public partial class Server
    {
        void AccountHandlers()
        {
            handlers["/LoadGameVersion.php"] = f => GameVersion + "," + WindowsDownloadLink;
            handlers["/VerifyInternetConnection.php"] = f => "success";
            handlers["/NewAccount_1.php"] = NewAccount;
            handlers["/UsernameInfo.php"] = UsernameInfo;
            handlers["/LoginAccount_1.php"] = f => f["Username"] == Player.Username ? Player.PasswordHash + "," + Hex(IdText(Player)) : "error";
            handlers["/SendRecoveryKeyToAnAccount.php"] = SendRecoveryKey;
            handlers["/VerifyRecoveryKeyCode.php"] = f => RecoveryMatches(f) ? "success" : "error";
            handlers["/UpdateNewPassword.php"] = UpdateNewPassword;
            handlers["/CreateRandomKey.php"] = CreateRandomKey;
            handlers["/UpdateLastLogin.php"] = f => { Player.LastLogin = Now(); return "success"; };
            handlers["/SignOut.php"] = f => { Player.RandomKey = ""; return "success"; };
            handlers["/LoadAccountData.php"] = f => LoadAccountData(Player);
            handlers["/LoadProfileDatabase2.php"] = LoadProfile;
            handlers["/SaveProfileDatabase2.php"] = SaveProfile;
            handlers["/GetNews.php"] = GetNews;
        }

        // The account id as the login answers carry it: ten digits.
        static string IdText(Player p)
        {
            return p.Id.ToString("D10");
        }

        // A guest account (sendData_0 its name, sendData_1 the password's hash) becomes the player;
        // the one it replaces stays among the others.
        string NewAccount(Form f)
        {
            string username = f["sendData_0"];
            foreach (Player p in Everyone())
            {
                if (p.Username == username)
                {
                    return "error";
                }
            }
            Others.Add(Player);
            Player = NewPlayer(nextId++, username, f["sendData_1"]);
            return Hex(IdText(Player));
        }

        string UsernameInfo(Form f)
        {
            if (f["userName"] != Player.Username)
            {
                return "error";
            }
            Player.SoundVolume = f["soundValue"];
            Player.SessionKey = f["Key_Session"];
            return "success";
        }

        string SendRecoveryKey(Form f)
        {
            if (f["sendData_0"] != Player.Email)
            {
                return "error";
            }
            Player.RecoveryKey = f["sendData_1"];
            return "success";
        }

        bool RecoveryMatches(Form f)
        {
            return f["sendData_0"] == Player.Email && Player.RecoveryKey != null && f["sendData_1"] == Player.RecoveryKey;
        }

        string UpdateNewPassword(Form f)
        {
            if (!RecoveryMatches(f))
            {
                return "error";
            }
            Player.PasswordHash = BCrypt.Net.BCrypt.HashPassword(f["sendData_2"], 4);
            Player.RecoveryKey = null;
            return "success";
        }

        // The session key after six characters of the account id, then the server's time.
        string CreateRandomKey(Form f)
        {
            if (f["user_id"] != Player.Id.ToString())
            {
                return "error";
            }
            keys++;
            Player.RandomKey = (Player.Id * 7919 + keys).ToString("x8");
            return Player.Id.ToString("D6") + Player.RandomKey + "," + Now();
        }

        static string LoadAccountData(Player p)
        {
            return string.Join(",", p.Username, p.Email, p.ProfileName, p.ProfileCode, p.Points, p.DateCreated, p.Coins,
                p.Emeralds, p.MinigamesPlayed, p.MinigamesWon, p.DuelsPlayed, p.DuelsWon, p.CoinsUsed, p.EmeraldsUsed,
                Bit(p.DailyCrate), p.DailyCrateNextDate, Bit(p.RandomSpawn), Bit(p.PickUpDateUpdated), Bit(p.MinigameTutorial),
                p.Announcement);
        }

        static string Bit(bool value)
        {
            return value ? "1" : "0";
        }

        // Answer (hex): "<profile id>,<session key>,<saves>,<data>", the data '|' fields as
        // SplitInformationData reads them: the saved fields 0-9; the four stock fields empty (the
        // answer is comma-framed); youtube, bundles, double bundles and the two boosts; six unused;
        // then the visit day, date, hour and minute, no daily tasks (they come from
        // /LoadDailyTaskInfo.php) and no visits.
        string LoadProfile(Form f)
        {
            if (f["player_ID_Requesting_Data"] != Player.Id.ToString())
            {
                return "error";
            }
            string[] s = Player.ProfileSave;
            DateTime now = DateTime.Now;
            string data = string.Join("|", s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], "", "", "", "",
                s[11], s[12], s[13], s[14], s[15], "0", "0", "0", "0", "0", "0",
                (int)now.DayOfWeek + 1, now.ToString("yyyy-MM-dd"), now.Hour, now.Minute, "0", "0", "0", "0", "");
            return Hex(Player.Id + "," + Player.SessionKey + "," + Player.ProfileSaves + "," + data);
        }

        // Save_Info_1: "<profile id>,<session key>,<18 '|' fields>" (field 10 holds commas).
        string SaveProfile(Form f)
        {
            string[] info = f["Save_Info_1"].Split(new[] { ',' }, 3);
            if (f["player_ID_Saving_Data"] != Player.Id.ToString() || info[0] != Player.Id.ToString())
            {
                return "error";
            }
            string[] save = info[2].Split('|');
            if (save.Length != 18)
            {
                return "error";
            }
            Player.ProfileSave = save;
            Player.ProfileSaves++;
            return "success";
        }

        // Answer (hex): the request's profile, devices, app and session, then the news as the top
        // segment: shown, no bottom segment, its button flag and its text; none is "error".
        string GetNews(Form f)
        {
            if (string.IsNullOrEmpty(News))
            {
                return "error";
            }
            return Hex(string.Join(",", f["Account_ProfileID"], f["Devices_Used_Sync"], f["App"], f["Key_Session"], "1", "0", "1",
                News.Replace(",", "<>")));
        }
    }
}
