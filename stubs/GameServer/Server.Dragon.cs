// Stand-in for the game's web backend: the dragon, its settings and tutorials, trees and tasks (see Server.cs).
using System;
using System.Globalization;
using System.Linq;
using Form = System.Collections.Generic.Dictionary<string, string>;

namespace GameServer
{
    public partial class Server
    {
        void DragonHandlers()
        {
            handlers["/LoadDragonData.php"] = f => LoadDragonData(Player);
            handlers["/LoadDragonDuelMoves.php"] = f => string.Concat(Player.DuelMoves.Select(m => m + ","));
            handlers["/SaveDragonEggInitialData.php"] = SaveDragonEggInitialData;
            handlers["/SaveDragonVitalAfterOfflineTimesData.php"] = SaveDragonVitals;
            handlers["/UpdateDragonVariables.php"] = UpdateDragonVariables;
            handlers["/UpdateDragonLives.php"] = f => { Player.Lives = Int(f["sendData"]); return "success"; };
            handlers["/UpdateSickStatus.php"] = UpdateSickStatus;
            handlers["/UpdateDragonInitialInfo.php"] = UpdateDragonInitialInfo;
            handlers["/UpdateDragonHunger.php"] = UpdateDragonHunger;
            handlers["/SaveDragonStatsProgress.php"] = SaveDragonStatsProgress;
            handlers["/AbandonDragon.php"] = f => { Bury(); return "success"; };
            handlers["/SaveDragonOnGraveyard.php"] = f => { Bury(); return "success"; };
            handlers["/UpdateAudioSettings.php"] = UpdateAudioSettings;
            handlers["/UpdateTutorialSteps.php"] = UpdateTutorialSteps;
            handlers["/SaveTutorialProgress.php"] = f => { Player.TutorialStep = int.Parse(f["tutorial_step"]); return "success"; };
            handlers["/UpdateAdvancedTutorialProgress.php"] = UpdateAdvancedTutorialProgress;
            handlers["/UpdateProtectionStatus.php"] = f => { Player.Protection = Ints(f["sendData"])[0]; return "success"; };
            handlers["/UpdateBundleMultiplier.php"] = UpdateBundleMultiplier;
            handlers["/UpdateTouchedEggs.php"] = f => { Player.TouchedEggs = Ints(f["sendData_0"])[0]; return "success"; };
            handlers["/UpdateButton1.php"] = f => { Player.Button1Used = Ints(f["sendData_0"])[0] == 1; return "success"; };
            handlers["/UpdatePickUpItemsDate.php"] = UpdatePickUpItemsDate;
            handlers["/UpdateDailyCrateDate.php"] = UpdateDailyCrateDate;
            handlers["/LoadDailyTaskInfo.php"] = f => string.Concat(Enumerable.Range(0, 15).Select(i => Player.TaskStatus[i] + "," + Player.TaskProgress[i] + "*"));
            handlers["/UpdateDailyTaskStatus.php"] = UpdateDailyTaskStatus;
            handlers["/UpdateDailyTaskProgress.php"] = UpdateDailyTaskProgress;
            handlers["/loadTimedTasks.php"] = LoadTimedTasks;
            handlers["/IncrementUserProfileAmount.php"] = IncrementUserProfileAmount;
            handlers["/CreateFeedback.php"] = f => { Feedback.Add(f["feedbackContent"]); return "success"; };
            handlers["/LoadTreesData.php"] = f => string.Concat(Enumerable.Range(0, 15).Select(i =>
                Player.TreeType[i] + "," + Player.TreeSecondsAlive[i] + "," + Player.TreeSecondsToFruit[i] + "," + Player.TreeFruits[i] + "*"));
            handlers["/CreateNewTree.php"] = CreateNewTree;
            handlers["/UpdateTreeInfo.php"] = UpdateTreeInfo;
            handlers["/DeleteTreeInfo.php"] = DeleteTreeInfo;
        }

        // The 39 fields LoadDragonData reads; the login date is now.
        static string LoadDragonData(Player p)
        {
            return string.Join(",", p.DragonName, p.DragonStage, p.DragonType, p.EggIndex, p.Colors[0], p.Colors[1], p.Colors[2],
                p.Colors[3], p.Eyes, p.Gender, p.Nature, p.FavoriteFood, p.BornDate, p.Lives, Text(p.Hunger), Text(p.MaxHunger),
                p.Energy, p.Mood, p.Health, p.Stamina, p.Level, p.MiniGameStage, p.SkillsLevelUps, p.ForceLevelUps,
                p.SpeedLevelUps, p.FlyExp, p.FlyLevel, p.PowerExp, p.PowerLevel, p.RunExp, p.RunLevel, p.SwimExp, p.SwimLevel,
                Bit(p.Sick), p.SickTimer, Bit(p.Injured), p.TutorialStep, Now(), p.LastSaved);
        }

        // Thirteen framed pairs of the new dragon's values, then its duel moves ("a,b,").
        string SaveDragonEggInitialData(Form f)
        {
            string[][] d = Enumerable.Range(0, 13).Select(i => Values(f["sendData_" + i], 2)).ToArray();
            Player p = Player;
            p.Lives = int.Parse(d[0][0]);
            p.DragonStage = int.Parse(d[0][1]);
            p.Level = int.Parse(d[1][0]);
            p.TotalExp = int.Parse(d[1][1]);
            p.EggIndex = int.Parse(d[2][0]);
            p.FavoriteFood = int.Parse(d[2][1]);
            p.Hunger = Float(d[3][0]);
            p.Nature = int.Parse(d[3][1]);
            p.PowerExp = int.Parse(d[4][0]);
            p.PowerLevel = int.Parse(d[4][1]);
            p.RunExp = int.Parse(d[5][0]);
            p.RunLevel = int.Parse(d[5][1]);
            p.FlyExp = int.Parse(d[6][0]);
            p.FlyLevel = int.Parse(d[6][1]);
            p.SwimExp = int.Parse(d[7][0]);
            p.SwimLevel = int.Parse(d[7][1]);
            p.Colors = new[] { d[8][0], d[8][1], d[9][0], d[9][1] };
            p.DragonType = int.Parse(d[10][0]);
            p.Eyes = int.Parse(d[10][1]);
            p.Health = int.Parse(d[11][0]);
            p.Stamina = int.Parse(d[11][1]);
            p.Gender = int.Parse(d[12][0]);
            p.Mood = int.Parse(d[12][1]);
            p.DuelMoves = f["sendData_13"].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            p.LastSaved = Now();
            return "success";
        }

        // Hunger and energy; lives and stage; the minigame stage (its prefix counts it alone).
        string SaveDragonVitals(Form f)
        {
            string[] vitals = Values(f["sendData_0"], 2);
            Player.Hunger = Float(vitals[0]);
            Player.Energy = int.Parse(vitals[1]);
            int[] lives = Ints(f["sendData_1"]);
            Player.Lives = lives[0];
            Player.DragonStage = lives[1];
            Player.MiniGameStage = Int(f["sendData_2"]);
            Player.LastSaved = Now();
            return "success";
        }

        string UpdateDragonVariables(Form f)
        {
            string[] vitals = Values(f["sendData_0"], 2);
            Player.Hunger = Float(vitals[0]);
            Player.Energy = int.Parse(vitals[1]);
            int[] mood = Ints(f["sendData_1"]);
            Player.Mood = mood[0];
            Player.Points = mood[1];
            Player.SecondsOnline = Int(f["sendData_2"]);
            Player.LastSaved = Now();
            return "success";
        }

        string UpdateSickStatus(Form f)
        {
            int[] sick = Ints(f["sendData"]);
            Player.Sick = sick[0] == 1;
            Player.SickTimer = sick[1];
            return "success";
        }

        string UpdateDragonInitialInfo(Form f)
        {
            int[] first = Ints(f["sendData_0"]);
            Player.Gender = first[0];
            Player.Template = first[1];
            for (int i = 0; i < 3; i++)
            {
                int[] pair = Ints(f["sendData_" + (i + 1)]);
                Player.Modifiers[2 * i] = pair[0];
                Player.Modifiers[2 * i + 1] = pair[1];
            }
            return "success";
        }

        // The hunger after feeding and the day of the week; the food and its key name.
        string UpdateDragonHunger(Form f)
        {
            string[] hunger = Values(f["sendData_0"], 2);
            Player.Hunger = Float(hunger[0]);
            Player.FedDay = int.Parse(hunger[1]);
            string[] food = Values(f["sendData_1"], 2);
            Player.RandomFood = int.Parse(food[0]);
            Player.KeyName = food[1];
            return "success";
        }

        string SaveDragonStatsProgress(Form f)
        {
            int[][] d = Enumerable.Range(0, 8).Select(i => Ints(f["sendData_" + i])).ToArray();
            Player p = Player;
            p.SkillsLevelUps = d[0][0];
            p.TotalExp = d[0][1];
            p.FlyLevel = d[1][0];
            p.FlyExp = d[1][1];
            p.PowerLevel = d[2][0];
            p.PowerExp = d[2][1];
            p.RunLevel = d[3][0];
            p.RunExp = d[3][1];
            p.SwimLevel = d[4][0];
            p.SwimExp = d[4][1];
            p.Health = d[5][0];
            p.Stamina = d[5][1];
            p.ForceLevelUps = d[6][0];
            p.SpeedLevelUps = d[6][1];
            p.Level = d[7][0];
            p.MiniGameStage = d[7][1];
            return "success";
        }

        // The dragon goes to the graveyard; the account has no live dragon.
        void Bury()
        {
            if (Player.DragonStage != -1 || Player.Lives > 0)
            {
                Player.Graveyard.Add(Player.DragonName);
            }
            Player.DragonStage = -1;
            Player.Lives = 0;
        }

        // 0 is on for music and sounds; the volume is plain.
        string UpdateAudioSettings(Form f)
        {
            Player.Music = int.Parse(f["sendData_0"]);
            Player.Sounds = int.Parse(f["sendData_1"]);
            Player.MusicVolume = int.Parse(f["sendData_2"]);
            return "success";
        }

        string UpdateTutorialSteps(Form f)
        {
            int[] steps = Ints(f["sendData"]);
            Player.TutorialStep = steps[0];
            Player.TutorialCompletedSteps = steps[1];
            return "success";
        }

        // 1 the minigames tutorial, 2 the stores tutorial.
        string UpdateAdvancedTutorialProgress(Form f)
        {
            int id = Int(f["sendData"]);
            if (id != 1 && id != 2)
            {
                return "error";
            }
            Player.MinigameTutorial |= id == 1;
            Player.StoresTutorial |= id == 2;
            return "success";
        }

        string UpdateBundleMultiplier(Form f)
        {
            int[] bundle = Ints(f["sendData"]);
            Player.BundlesMultiplier = bundle[0];
            Player.DoubleBundleTimer = bundle[1];
            return "success";
        }

        // Today's random pickups are used up.
        string UpdatePickUpItemsDate(Form f)
        {
            Player.PickUpDateUpdated = true;
            Player.RandomSpawn = false;
            return "success";
        }

        // The daily crate is taken; the next one comes tomorrow.
        string UpdateDailyCrateDate(Form f)
        {
            Player.DailyCrate = false;
            Player.DailyCrateNextDate = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return "success";
        }

        // The coins of each daily task and, for tasks 4-6, the crystal slot of their three crystals
        // (6 Run, 0 Fly, 9 Swim); tasks 7 and 11 give a crate, which the inventory upload carries.
        static readonly int[] taskCoins = { 20, 20, 20, 35, 40, 40, 40, 0, 25, 25, 30, 0, 50, 25, 50 };
        static readonly int[] taskCrystalSlots = { 6, 0, 9 };

        // Status -1 collects the task: its reward is granted once.
        string UpdateDailyTaskStatus(Form f)
        {
            int[] status = Ints(f["sendData"]);
            int id = status[1];
            if (status[0] == -1 && Player.TaskStatus[id] != -1)
            {
                Player.Coins += taskCoins[id];
                if (id >= 4 && id <= 6)
                {
                    Player.Crystals[taskCrystalSlots[id - 4]] += 3;
                }
            }
            Player.TaskStatus[id] = status[0];
            return "success";
        }

        string UpdateDailyTaskProgress(Form f)
        {
            int[] progress = Ints(f["sendData"]);
            Player.TaskProgress[progress[1]] = progress[0];
            return "success";
        }

        // Rows "id,paid,time left,time to refresh,total time*"; none is "noTasks".
        string LoadTimedTasks(Form f)
        {
            if (Player.TimedTasks.Count == 0)
            {
                return "noTasks";
            }
            return string.Concat(Player.TimedTasks.Select(t => t.Id + "," + t.Paid + "," + t.TimeLeftToPlay + "," + t.TimeToRefreshAgain + "," + t.TotalTimeToPlay + "*"));
        }

        // Counter 0: minigames played (with the counter id) and won; 1: duels.
        string IncrementUserProfileAmount(Form f)
        {
            int[] played = Ints(f["sendData_0"]);
            int won = Int(f["sendData_1"]);
            if (played[1] == 0)
            {
                Player.MinigamesPlayed = played[0];
                Player.MinigamesWon = won;
            }
            else if (played[1] == 1)
            {
                Player.DuelsPlayed = played[0];
                Player.DuelsWon = won;
            }
            else
            {
                return "error";
            }
            return "success";
        }

        // A tree of the type on the plant place, just planted.
        string CreateNewTree(Form f)
        {
            int[] tree = Ints(f["sendData"]);
            int place = tree[1];
            Player.TreeType[place] = tree[0];
            Player.TreeSecondsAlive[place] = 0;
            Player.TreeSecondsToFruit[place] = 0;
            Player.TreeFruits[place] = 0;
            return "success";
        }

        // Fruits ready and seconds to the next fruit; seconds alive and the plant place.
        string UpdateTreeInfo(Form f)
        {
            int[] fruits = Ints(f["sendData_0"]);
            int[] alive = Ints(f["sendData_1"]);
            int place = alive[1];
            Player.TreeFruits[place] = fruits[0];
            Player.TreeSecondsToFruit[place] = fruits[1];
            Player.TreeSecondsAlive[place] = alive[0];
            return "success";
        }

        string DeleteTreeInfo(Form f)
        {
            int place = Int(f["sendData"]);
            Player.TreeType[place] = 0;
            Player.TreeSecondsAlive[place] = 0;
            Player.TreeSecondsToFruit[place] = 0;
            Player.TreeFruits[place] = 0;
            return "success";
        }
    }
}
