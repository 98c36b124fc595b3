/*
 * Drives the game through text commands to check challenge mode, endless mode, the endless spawn
 * table, the daily sign-in and the challenge gift tiers. Each test starts from TestGame.Fresh, or
 * from Restart to reload the same save. It then mixes commands, whose printed output is searched,
 * with direct reads and writes of the static mGameData, GameController._instance and DataManager
 * state. The helpers read that output: Top names the uppermost view not marked covered, Board and
 * Count look at the printed grid, and Balls counts the shoot gun's ball list. Seeds given to
 * UnityEngine.Random.InitState make the random layouts repeat between runs.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BrickHost;
using Xunit;

namespace BrickGame.Tests
{
    /// <summary>Challenge mode, endless mode and the daily sign-in, and the rules they rest on.</summary>
    public class ModeTests
    {
        /// <summary>
        /// Both are plain click commands, so a refused claim shows up only in the printed output,
        /// as in the not-interactable checks below.
        /// </summary>
        const string SignIn = "click UIMain/SignInPlane/BG/SignInButton", Video = "click UIMain/SignInPlane/BG/VedioButton";

        /// <summary>
        /// A mark counts as a brick when it starts with a digit; the endless test parses those
        /// leading digits as the brick's durability.
        /// </summary>
        static bool Brick(string cell) { return char.IsDigit(cell[0]); }

        static int Count(string show, Func<string, bool> kind) { return TestGame.Board(show).Values.Count(kind); }

        /// <summary>
        /// Takes the first bracketed view line that is not marked covered, e.g. "[UIH_Battle]";
        /// First throws if no such line was printed.
        /// </summary>
        static string Top(string show) { return show.Split('\n').First(l => l.StartsWith("[") && !l.Contains("covered")).Trim(); }

        /// <summary>
        /// Reads the ball list of the current map's shoot gun, so it reflects the latest started
        /// round.
        /// </summary>
        static int Balls { get { return GameController._instance.mapRoot.shootGun.Balllist.Count; } }

        /// <summary>
        /// Waits 1.2 s for the map to lay out, drags from (2.5, 3) towards aim, releases to fire,
        /// then lets 25 s pass so the round can finish before the view is printed.
        /// </summary>
        static string PlayChallenge(Game game, string aim = "4 6")
        {
            return game.Run("seconds 1.2", "press 2.5 3", "move " + aim, "release", "seconds 25", "show");
        }

        // One endless round, ended early with the recall button.
        static string LoopRound(Game game)
        {
            // Fires towards (2.6, 6), clicks the recall button after 0.2 s, then waits a second
            // before printing, by which time the next round's ball has been added.
            return game.Run("press 2.5 3", "move 2.6 6", "release", "seconds 0.2", "click UILoopBattle/BottomPlane/BG/DropDown/Image", "seconds 1", "show");
        }

        [Fact]
        public void Challenge_PaysTierAndDiamonds_StartsCountdown_RestartsAndCloses()
        {
            Game game = TestGame.Fresh();
            UnityEngine.Random.InitState(2);
            // Closing the sign-in panel without claiming leaves the gems at 0, which the gem sum
            // after the first round relies on.
            string o = game.Run("click UIMain/SignInPlane/CloseButton", "click UIMain/BottonPlane/BG/H_BALL", "show");
            Assert.Equal("[UIH_Battle]", Top(o));
            Assert.Equal(100, Balls);
            // Marks ending in d are the diamonds; a new challenge map holds two or three of them.
            Assert.InRange(Count(o, c => c.EndsWith("d")), 2, 3);

            o = PlayChallenge(game);
            Assert.Equal("[UIH_BattleResult]", Top(o));
            // left keeps how many bricks survived the round, for the comparison after the restart.
            int score = mGameData.CurrentScore, left = Count(o, Brick);
            Assert.True(score >= DataManager.GetGiftInfo(1).score, "the seeded run should reach gift 1, score " + score);
            Assert.Contains("Result/CurretScore=" + score, o);
            // The paid tier is the highest of gifts 1 to 5 whose score the run reached; its
            // rewardCount[0] is the gem part, and the diamonds collected on the map come on top of
            // it.
            int tier = Enumerable.Range(1, 5).Select(DataManager.GetGiftInfo).Last(g => score >= g.score).rewardCount[0];
            Assert.Equal(tier + GameController._instance.mapRoot.diamondCount, mGameData.CurrentGems);

            o = game.Run("click UIH_BattleResult/Result/Button", "show");
            Assert.Equal("[UIH_Battle]", Top(o));
            // After the restart, the gift countdown started by the first paid round shows 22 or 23
            // hours left, with two-digit minutes and seconds.
            Assert.Matches(new Regex(@"TopPlane/BG/Gift/Time=2[23]:[0-5]\d:[0-5]\d"), o);
            Assert.Contains("TopPlane/BG/TitleScore=0", o);
            Assert.Equal(100, Balls);
            Assert.True(Count(o, Brick) > left, "restart should lay out a fresh map");
            // The countdown borrows across units: opened 59 s ago, a day minus 59 s is left.
            while (DateTime.Now.Second >= 58) System.Threading.Thread.Sleep(100);
            // The wait above means the current second is 57 or lower, so the readout one frame
            // later is 23:59:00, or 23:58:59 if a second has ticked.
            DateTime opened = DateTime.Now.AddSeconds(-59);
            // The open time is written straight into mGameData as four separate fields: day, hour,
            // minute and second.
            mGameData.OpenGiftTimeDay = opened.Day;
            mGameData.OpenGiftTimeHour = opened.Hour;
            mGameData.OpenGiftTimerMinute = opened.Minute;
            mGameData.OpenGiftTimerSecond = opened.Second;
            Assert.Matches(new Regex(@"TopPlane/BG/Gift/Time=23:5(9:00|8:59)"), game.Run("frames 1", "show"));

            int gems = mGameData.CurrentGems;
            o = PlayChallenge(game, "1 7");   // a round past the 8 s speed-up
            Assert.Equal("[UIH_BattleResult]", Top(o));
            // timeScale back at 1 shows that the speed-up was undone when the round ended.
            Assert.Equal(1f, UnityEngine.Time.timeScale);
            Assert.True(mGameData.CurrentScore >= DataManager.GetGiftInfo(1).score);
            // While the countdown runs, a round pays no tier, so the gems grow only by the
            // diamonds it collected.
            Assert.Equal(gems + GameController._instance.mapRoot.diamondCount, mGameData.CurrentGems);

            o = game.Run("click UIH_BattleResult/CloseButton", "show");
            Assert.Equal("[UIMain]", Top(o));
            // Closing the result leaves no view covered and clears the board, and the main view's
            // gem text matches the stored total.
            Assert.DoesNotContain("covered", o);
            Assert.Contains("board: empty", o);
            Assert.Contains("TopPlane/BG/Used/Text=" + mGameData.CurrentGems, o);

            // Restarted again and again from the pause menu (each restart adds 2-3 diamonds; a map has up to 66 squares), the challenge goes on.
            game.Run("click UIMain/BottonPlane/BG/H_BALL", "seconds 1.2");
            // 33 restarts at two or more diamonds each add at least 33 × 2 = 66 diamonds. Each
            // pass goes through pause, restart, the confirm dialog and 1.2 s of layout.
            for (int i = 0; i < 33; i++)
                game.Run("click UIH_Battle/TopPlane/BG/Stop", "click UISetting/BtnReStart", "click UISettlement/dialog/BG/Sure", "seconds 1.2");
            Assert.Equal("[UIH_Battle]", Top(game.Run("show")));
        }

        [Fact]
        public void Endless_RowAndBallEachRound_Recall_LoopResultChoices()
        {
            Game game = TestGame.Fresh();
            UnityEngine.Random.InitState(1);
            // Endless mode opens with a single ball, and all its first bricks sit on row 12.
            string o = game.Run("click UIMain/SignInPlane/CloseButton", "click UIMain/BottonPlane/BG/LOOP", "seconds 1.2", "show");
            Assert.Equal("[UILoopBattle]", Top(o));
            Assert.Equal(1, Balls);
            Assert.All(TestGame.Board(o).Keys, k => Assert.Equal(12, k.Item2));

            // Indexed by round n − 1; the first slot stays unused.
            int[] best = new int[5];
            for (int n = 2; n <= 5; n++)
            {
                o = LoopRound(game);   // the recall ends the round long before the ball would come back
                Assert.Equal(n, Balls);
                // Takes the bricks in the new row 12 and parses the leading digits of each mark as
                // its durability.
                int[] scores = TestGame.Board(o).Where(c => c.Key.Item2 == 12 && Brick(c.Value)).Select(c => int.Parse(new string(c.Value.TakeWhile(char.IsDigit).ToArray()))).ToArray();
                // Durability lies between (int)(0.7n) and 2n: round 5 allows 3 to 10, and round 2
                // allows 1 to 4.
                Assert.All(scores, s => Assert.InRange(s, (int)(0.7f * n), 2 * n));
                if (n == 5) Assert.Contains(scores, s => s < 6);   // normal durability as well as high (6 and more)
                best[n - 1] = scores.Max();
            }
            // Compares the strongest new brick of round 5 with that of round 2.
            Assert.True(best[4] > best[1], "durability should grow with the round");

            // Up to 15 more recalled rounds push the rows down until the run ends with a brick on
            // row 0.
            for (int i = 0; i < 15 && Top(o) == "[UILoopBattle]"; i++) o = LoopRound(game);
            Assert.Equal("[UILoopResult]", Top(o));
            Assert.Contains(TestGame.Board(o), c => c.Key.Item2 == 0 && Brick(c.Value));
            o = game.Run("click UILoopResult/RebornPanel/ContinueButton", "show");
            Assert.Equal("[UILoopBattle]", Top(o));
            // Continuing clears all bricks from rows 0 to 2 and returns to the battle, where each
            // round still adds a ball.
            Assert.DoesNotContain(TestGame.Board(o), c => c.Key.Item2 <= 2 && Brick(c.Value));
            int balls = Balls;
            o = LoopRound(game);
            Assert.Equal("[UILoopBattle]", Top(o));
            Assert.Equal(balls + 1, Balls);

            for (int i = 0; i < 15 && Top(o) == "[UILoopBattle]"; i++) o = LoopRound(game);
            // Once the run ends again, refusing to continue shows the score panel with the final
            // score, and home returns to the main view with an empty board.
            o = game.Run("click UILoopResult/RebornPanel/RejectButton", "show");
            Assert.Contains("ScorePanel/Score=" + mGameData.CurrentScore, o);
            o = game.Run("click UILoopResult/ScorePanel/HomeButton", "show");
            Assert.Equal("[UIMain]", Top(o));
            Assert.DoesNotContain("covered", o);
            Assert.Contains("board: empty", o);
        }

        [Fact]
        public void LoopTable_EachEntrySpawnsItsTile_EmptyCellsForLoop0()
        {
            Game game = TestGame.Fresh();
            UnityEngine.Random.InitState(3);
            game.Run("click UIMain/SignInPlane/CloseButton");
            for (int k = 0; k <= 12; k++)
            {
                // Every weight but Loop_k's is set to zero, so the spawn pick can only land on
                // entry k.
                for (int j = 0; j <= 12; j++) mGameData.loopBattleDic["Loop_" + j].weight = j == k ? 1000000 : 0;
                // k = 0 starts endless mode, whose first row comes from Loop_0; each later k
                // spawns one new row through a recalled round.
                if (k == 0) game.Run("click UIMain/BottonPlane/BG/LOOP", "seconds 1.2"); else LoopRound(game);
                UnityEngine.Transform tiles = GameController._instance.mapRoot.levelBuilder.TileLevelParent.transform;
                string[] row = Enumerable.Range(0, tiles.childCount).Select(tiles.GetChild)
                    .Where(t => t.gameObject.activeInHierarchy && Math.Round(t.localPosition.y) == 12).Select(t => t.name).ToArray();
                // Loop_0 leaves the row empty, while every other entry fills all 11 columns.
                Assert.Equal(k == 0 ? 0 : 11, row.Length);
                Assert.All(row, name => Assert.Equal(mGameData.loopBattleDic["Loop_" + k].ID, name));
            }
        }

        [Fact]
        public void SignIn_PaysTodayOnce_VideoAddsOneMoreOrDoubles()
        {
            Game game = TestGame.Fresh();
            Assert.Contains("SignInPlane/BG/SignInButton", game.Run("show"));
            string o = game.Run(SignIn, "show");
            Assert.Equal("[UIAwardTip]", Top(o));
            // Day 1 pays 50 gems, shown as the popup's first item.
            Assert.Contains("Items/Item0/Text=50", o);
            Assert.Equal(50, mGameData.CurrentGems);
            // After the popup closes, the video on the same day pays day 1 once more: 50 + 50 =
            // 100.
            o = game.Run("click UIAwardTip/Button", Video, "show");
            Assert.Contains("Items/Item0/Text=50", o);
            Assert.Equal(100, mGameData.CurrentGems);
            o = game.Run("click UIAwardTip/Button", "show");
            // Only day 1 is marked claimed, and both buttons are gone for the rest of the day.
            Assert.Contains("SignInPlane/BG/Day1/Check=claimed", o);
            Assert.DoesNotContain("Day2/Check", o);
            Assert.DoesNotContain("SignInButton", o);
            Assert.DoesNotContain("VedioButton", o);
            Assert.Equal(1, mGameData.CurrentSignInTimes);

            // Dating the last sign-in yesterday in yyyyMMdd form, then quitting to save, makes the
            // restart count as a new day.
            mGameData.SignInTimer = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
            game.Run("quit");
            game = TestGame.Restart();
            // Claiming day 2 through the video alone leaves two of item 0 and no new gems.
            o = game.Run(Video, "click UIAwardTip/Button", "show");
            Assert.Equal(2, mGameData.DBPropNums["0"]);
            Assert.Equal(100, mGameData.CurrentGems);
            Assert.Contains("SignInPlane/BG/Day2/Check=claimed", o);
            Assert.DoesNotContain("SignInButton", o);
            Assert.Equal(2, mGameData.CurrentSignInTimes);

            // The day after day 7, the video doubles day 1.
            mGameData.CurrentSignInTimes = 7;
            mGameData.SignInTimer = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
            game.Run("quit");
            game = TestGame.Restart();
            game.Run(Video);
            // Day 1 doubled by the video gives 100 + 2 × 50 = 200, and the sign-in count starts
            // over at 1.
            Assert.Equal(200, mGameData.CurrentGems);
            Assert.Equal(1, mGameData.CurrentSignInTimes);
        }

        [Fact]
        public void SignIn_RefusesSecondClaimSameDay_AndStartsOverAfterDay7()
        {
            Game game = TestGame.Fresh();
            // Claims day 1, then quits and restarts on the same day.
            game.Run(SignIn, "click UIAwardTip/Button", "quit");
            game = TestGame.Restart();
            // The panel is reopened from the top bar; both buttons report not interactable and pay
            // nothing.
            string o = game.Run("click UIMain/TopPlane/BG/LoginGifts", SignIn, Video);
            Assert.Contains("SignInButton is not interactable", o);
            Assert.Contains("VedioButton is not interactable", o);
            Assert.Equal(50, mGameData.CurrentGems);
            Assert.Equal(1, mGameData.CurrentSignInTimes);

            mGameData.CurrentSignInTimes = 7;
            mGameData.SignInTimer = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
            game.Run("quit");
            game = TestGame.Restart();
            // After day 7, the panel shows no claimed days.
            Assert.DoesNotContain("/Check=claimed", game.Run("show"));
            o = game.Run(SignIn, "show");
            Assert.Equal(1, mGameData.CurrentSignInTimes);
            Assert.Equal("[UIAwardTip]", Top(o));   // day 8 pays day 1 again
            Assert.Contains("Items/Item0/Text=50", o);
            Assert.Equal(100, mGameData.CurrentGems);
        }

        [Fact]
        public void GiftTiers_FollowTheTable_AndOnlyDiamondsDuringCountdown()
        {
            Game game = TestGame.Fresh();
            UnityEngine.Random.InitState(2);
            // Starting a real challenge gives the result view a map to end; Result then fakes each
            // ending with a chosen score.
            game.Run("click UIMain/SignInPlane/CloseButton", "click UIMain/BottonPlane/BG/H_BALL", "seconds 1.2");
            for (int id = 1; id <= 5; id++)
            {
                H_BattleGift gift = DataManager.GetGiftInfo(id);
                // Each threshold is tried one point below its score and exactly at it.
                foreach (int score in new[] { gift.score - 1, gift.score })
                {
                    // One point below gift id's score, the tier before it is expected; below gift
                    // 1, none is.
                    H_BattleGift paid = score >= gift.score ? gift : id > 1 ? DataManager.GetGiftInfo(id - 1) : null;
                    int[] items = Enumerable.Range(0, 5).Select(i => mGameData.DBPropNums[i.ToString()]).ToArray();
                    // Expected gems are the tier's rewardCount[0] plus the 2 diamonds that Result
                    // sets.
                    int gems = mGameData.CurrentGems, pay = (paid == null ? 0 : paid.rewardCount[0]) + 2;
                    string o = Result(game, score, false);
                    Assert.Equal(gems + pay, mGameData.CurrentGems);
                    // The gift line of the paid tier, Gift(id − 1), or Gift0 when none is paid,
                    // prints the gem total.
                    Assert.Contains("Gifts/Gift" + (paid == null ? 0 : paid.id - 1) + "/Text=" + pay, o);
                    for (int i = 0; i < 5; i++)
                    {
                        // Slots 1 to 4 of a tier hold an item index in rewardID and its amount in
                        // rewardCount; an item named in two slots is expected to get both amounts.
                        int more = paid == null ? 0 : Enumerable.Range(1, 4).Where(k => paid.rewardID[k] == i).Sum(k => paid.rewardCount[k]);
                        Assert.Equal(items[i] + more, mGameData.DBPropNums[i.ToString()]);
                    }
                    // isAward turns true only once gift 1's score is reached.
                    Assert.Equal(score >= DataManager.GetGiftInfo(1).score, mGameData.isAward);
                }
            }
            int before = mGameData.CurrentGems;
            // With isAward already true, even a score of 20000 pays only the 2 diamonds.
            Assert.Contains("Gifts/Gift0/Text=2", Result(game, 20000, true));
            Assert.Equal(before + 2, mGameData.CurrentGems);
        }

        // The end of a challenge round (as ShootGun ends it) with this score, 2 diamonds collected and the daily gift state given.
        static string Result(Game game, int score, bool award)
        {
            mGameData.CurrentScore = score;
            mGameData.isAward = award;
            GameController._instance.mapRoot.diamondCount = 2;
            // The gift display is filled by a separate call after the view opens, and one second
            // of play passes before the view is printed.
            GameController._instance.OpenUIH_BattleResult();
            PanelManager.instance.uIH_BattleResult.ShowH_BattleGift();
            return game.Run("seconds 1", "show");
        }
    }
}
