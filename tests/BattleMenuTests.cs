/*
 * Drives the game through text commands on a Game object (press, move, release, click, seconds,
 * show) and checks the battle's item buttons, the pause menu, the revive offer and the win panel.
 * Each test starts a game with TestGame.Fresh or Given and enters a level with Level. It may swap
 * in its own bricks with Load and plays rounds with Round or Win. Views, Board and Cell then read
 * the outcome. GameController._instance, PanelManager.instance and mGameData are static, so every
 * helper acts on whichever game was started last, and a start helper has to run before Load or
 * Views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrickHost;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace BrickGame.Tests
{
    // Power-ups, the pause menu, the reborn offer and the success panel, and the rules under them.
    public class BattleMenuTests
    {
        /// <summary>
        /// Path prefix of the five item buttons; a name from Names is appended to press one.
        /// </summary>
        const string Prop = "click UIBattle/BottomPlane/BG/BottomProp/Prop/";
        const string Stop = "click UIBattle/TopPlane/BG/Stop";
        /// <summary>
        /// S prefixes every settlement-view path, and Sure is the confirm button of its yes/no
        /// dialog; the dialog's Cancel is built from S where it is used.
        /// </summary>
        const string S = "click UISettlement/";
        const string Sure = S + "dialog/BG/Sure";
        /// <summary>
        /// What Views returns during play: the main view stays active under the battle view, and
        /// each open panel is listed after these two.
        /// </summary>
        const string Battle = "UIMain, UIBattle";
        /// <summary>
        /// Part of the show output when the fail panel's score text reads lose.
        /// </summary>
        const string Lost = "FailPlane/CurrentScore=lose";
        /// <summary>
        /// Three bricks with count 9 at x 3, 5 and 7. One recalled round brings the lowest to row
        /// 0, which opens the revive offer.
        /// </summary>
        const string RebornLayout = "0 3 5 9\n0 5 2 9\n0 7 1 9";   // after one round: y 4, 1, 0
        /// <summary>
        /// Index i of Names and Prices matches item id i in DataManager.AddPropNum and DBPropNums:
        /// Earthquake is id 0 and costs 200 gems, AddBall is id 1 and costs 100, and so on.
        /// </summary>
        static readonly string[] Names = { "Earthquake", "AddBall", "Destroy", "Flash", "Fixation" };
        static readonly int[] Prices = { 200, 100, 150, 100, 150 };

        // Level n from its tile; a layout of our own replaces its bricks.
        static Game Level(int n, string layout = null, Game game = null)
        {
            // With no game passed in, a fresh one is started; passing one lets a test come back to
            // a level after going home.
            game = game ?? TestGame.Fresh();
            // Closes the sign-in panel, then presses the tile of level n.
            game.Run("click UIMain/SignInPlane/CloseButton", "click UIMain/CenterContent/Scroll View/Viewport/Content/LevelItems(Clone)#" + n + "/BG");
            if (layout != null)
            {
                // Loaded while the level opens, so the 1.2 second wait that follows covers both.
                Load(layout);
            }
            game.Run("seconds 1.2");
            return game;
        }

        static void Load(string layout)
        {
            // Replaces the current bricks with the layout, then OnBattle is called on the map
            // root; the Win, Destroy and Flash checks reuse this mid-game.
            GameController._instance.mapRoot.levelBuilder.LoadLevelUsingStr(layout);
            GameController._instance.mapRoot.OnBattle();
        }

        // A round that ends at once: a shot along the floor, recalled right away.
        static void Round(Game game)
        {
            // Aims from 2.5 4 low toward 5 1.2, releases, then recalls at once; the 1.5 seconds
            // let the bricks step down, so one call is one round.
            game.Run("press 2.5 4", "move 5 1.2", "release", "click UIBattle/BottomPlane/BG/DropDown/Image", "seconds 1.5");
        }

        // Clears the board: four 1-bricks in a column shot straight up (10+20+30+40 = 100 points).
        static void Win(Game game)
        {
            // Each line reads kind, x, y and count, so this is a column at x 5 from row 11 down to
            // row 8.
            Load("0 5 11 1\n0 5 10 1\n0 5 9 1\n0 5 8 1");
            // A release with no move aims straight up column 5; eight seconds lets every brick
            // break and the win panel open.
            game.Run("press 2.5 4", "release", "seconds 8");
        }

        // A first start with n of each item and some gems; Random seeded.
        static Game Given(int items, int gems)
        {
            Game game = TestGame.Fresh();
            // Seeded after the fresh start, so later random draws give the same result on every
            // run.
            UnityEngine.Random.InitState(4);
            for (int i = 0; i < 5; i++)
            {
                DataManager.AddPropNum(i, items);
            }
            // Set directly on the shared data, so gem checks later start from exactly this value.
            mGameData.CurrentGems = gems;
            return game;
        }

        static string Views()
        {
            // The views are siblings under the canvas that holds the main view. Only active ones
            // are listed, in child order, so a panel opened later comes after the battle view.
            Transform canvas = PanelManager.instance.uiMain.transform.parent;
            return string.Join(", ", Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(v => v.gameObject.activeSelf).Select(v => v.name));
        }

        // The board of `show` without diamond marks (a restart draws them anew).
        static Dictionary<(int, int), string> Board(Game game)
        {
            // A diamond-marked cell ends in d, so trimming it lets a board from before a restart
            // equal one from after.
            return game.Board().ToDictionary(c => c.Key, c => c.Value.TrimEnd('d'));
        }

        static string Cell(Dictionary<(int, int), string> board, int x, int y)
        {
            string cell;
            // A missing cell reads as ".", so an empty square and a broken brick compare the same.
            return board.TryGetValue((x, y), out cell) ? cell : ".";
        }

        [Fact]
        public void PowerUpsUseOwnedItemsAndDoTheirWork()
        {
            // The brick at y 14 sits above the view, and four 200-bricks stand at x 2 and 4, rows
            // 9 and 10. Two of each item and 1000 gems mean no gem should be spent.
            Game game = Level(1, "0 2 14 40\n0 2 10 200\n0 4 10 200\n0 2 9 200\n0 4 9 200", Given(2, 1000));
            // a round, recalled once the first balls are down: a landing point, and the bricks a row lower
            game.Run("press 2.5 4", "move 4 6", "release", "seconds 3", "click UIBattle/BottomPlane/BG/DropDown/Image", "seconds 1.5");
            // A real landing point is needed for the Fixation side check below.
            Assert.NotEqual(mGameData.Origin, mGameData.dropPoint);
            var before = Board(game);
            Vector3 cameraAt = Camera.main.transform.position;

            game.Run(Prop + "Earthquake");
            Assert.NotEqual(cameraAt, Camera.main.transform.position);
            var board = Board(game);
            // After the round the bricks stand at rows 9 and 8, and Earthquake takes 30 off each
            // of the four, so 200 becomes 170.
            Assert.All(new[] { 2, 4 }, x => Assert.Equal(new[] { 30, 30 }, new[] { 9, 8 }.Select(y => int.Parse(Cell(before, x, y)) - int.Parse(Cell(board, x, y)))));
            // BaseColliders[0] is the first layout line, the brick above the view, and its 40 is
            // untouched.
            Assert.Equal(40, ((ChunkCollider)GameController._instance.mapRoot.BaseColliders[0]).Score);   // above the view
            game.Run("seconds 1.2");
            // The camera shakes during Earthquake and is back in place once 1.2 seconds pass.
            Assert.Equal(cameraAt, Camera.main.transform.position);

            game.Run(Prop + "Destroy");
            board = Board(game);
            // Destroy clears the lowest row, row 8, while row 9 stays.
            Assert.Equal(new[] { ".", "." }, new[] { Cell(board, 2, 8), Cell(board, 4, 8) });
            Assert.NotEqual(".", Cell(board, 2, 9));

            // AddBall adds 10 to the 60 balls, both in the shown count and in the gun's list.
            Assert.Contains("BallCountText=70", game.Run(Prop + "AddBall", "show"));
            Assert.Equal(70, GameController._instance.mapRoot.shootGun.Balllist.Count);

            game.Run(Prop + "Flash");
            var lit = Board(game);
            // Flash places three bars drawn as - or |, and every earlier cell keeps its value.
            Assert.Equal(3, lit.Values.Count(c => c == "-" || c == "|"));
            Assert.All(board, c => Assert.Equal(c.Value, Cell(lit, c.Key.Item1, c.Key.Item2)));   // free cells only

            game.Run(Prop + "Fixation");
            board = Board(game);
            // With the landing x left of 2.5 the five fixed blocks fill x 6 to 10 of row 0;
            // otherwise they fill x 0 to 4.
            int from = mGameData.dropPoint.x < 2.5f ? 6 : 0;   // the side away from where the balls gather
            Assert.All(Enumerable.Range(0, 11), x => Assert.Equal(x >= from && x < from + 5 ? "F" : ".", Cell(board, x, 0)));

            string show = game.Run("show").Replace("\r", "");
            // Gems are still 1000 and every count fell from 2 to 1, because an owned item is used
            // before any gem.
            Assert.Equal(1000, mGameData.CurrentGems);
            Assert.All(Names, name => Assert.Contains("Prop/" + name + "/Count=1\n", show));

            // Destroy takes the lowest row wherever it stands in the list, in level and endless mode alike.
            DestroyTakesTheLowestRow(game, "UIBattle");

            // Flash with two free cells left places two bars.
            Load(string.Join("\n", from x in Enumerable.Range(0, 11) from y in Enumerable.Range(1, 11) where y > 1 || x % 10 != 0 select $"0 {x} {y} 50"));
            // This layout fills x 0 to 10 over rows 1 to 11 except (0, 1) and (10, 1), so Flash
            // has only two free cells and still must not throw.
            Assert.DoesNotContain("Exception", game.Run(Prop + "Flash"));
            Assert.Equal(2, Board(game).Values.Count(c => c == "-" || c == "|"));

            // A new game with one of each item opens endless mode through the LOOP button, whose
            // buttons live under UILoopBattle.
            game = Given(1, 0);
            game.Run("click UIMain/SignInPlane/CloseButton", "click UIMain/BottonPlane/BG/LOOP", "seconds 1.2");
            DestroyTakesTheLowestRow(game, "UILoopBattle");
        }

        // Row 9 stands first in the list, row 11 after it.
        static void DestroyTakesTheLowestRow(Game game, string view)
        {
            // Row 9 is listed first and row 11 after it, so taking the first listed row and taking
            // the lowest row give the same result: only the (3, 9) brick goes.
            Load("0 3 9 50\n0 5 11 50\n0 7 11 50");
            game.Run("click " + view + "/BottomPlane/BG/BottomProp/Prop/Destroy");
            var board = Board(game);
            Assert.Equal(new[] { ".", "50", "50" }, new[] { Cell(board, 3, 9), Cell(board, 5, 11), Cell(board, 7, 11) });
        }

        [Fact]
        public void PowerUpsTakeItemThenGemsThenOpenTheShop()
        {
            // Six 500-bricks keep the board alive while every item is used twice.
            Game game = Level(1, "0 2 11 500\n0 4 11 500\n0 2 10 500\n0 4 10 500\n0 2 9 500\n0 4 9 500", Given(1, 700));
            int gems = 700;
            // Each pass uses item i once from stock, which leaves 0 and shows its price in place
            // of a count, then again paid in gems. For example, Earthquake takes 700 to 500, and
            // after all five items the gems are exactly 0.
            for (int i = 0; i < 5; i++)
            {
                string show = game.Run(Prop + Names[i], "show").Replace("\r", "");
                Assert.Equal(0, mGameData.DBPropNums[i.ToString()]);
                Assert.Equal(gems, mGameData.CurrentGems);
                Assert.Contains("Prop/" + Names[i] + "/Count=" + Prices[i] + "\n", show);   // the last one used: the price is shown

                game.Run(Prop + Names[i]);
                gems -= Prices[i];
                Assert.Equal(gems, mGameData.CurrentGems);
            }
            // AddBall ran twice: 60 plus 10 each time.
            Assert.Equal(80, GameController._instance.mapRoot.shootGun.Balllist.Count);
            var board = Board(game);
            // With no item and no gems, each button opens the shop instead, and closing the shop
            // brings back the battle views alone.
            foreach (string name in Names)
            {
                game.Run(Prop + name);
                Assert.Equal(Battle + ", UIShopPanel", Views());
                game.Run("click UIShopPanel/CloseButton");
                Assert.Equal(Battle, Views());
            }
            Assert.Equal(80, GameController._instance.mapRoot.shootGun.Balllist.Count);
            // Unchanged balls and an unchanged board show that no item acted.
            Assert.Equal(board, Board(game));   // nothing was used
        }

        [Fact]
        public void PauseContinuesRestartsAndGoesHome()
        {
            Game game = Level(1);
            var start = Board(game);
            // Stop pressed mid-round opens the pause menu, and the next ten seconds change nothing
            // on the board.
            game.Run("press 2.5 4", "move 3 6", "release", "seconds 1.5", Stop);
            Assert.Equal(Battle + ", UISetting", Views());
            var paused = Board(game);
            game.Run("seconds 10");
            Assert.Equal(paused, Board(game));
            game.Run("click UISetting/BtnContinue", "seconds 10");
            Assert.Equal(Battle, Views());
            Assert.NotEqual(paused, Board(game));

            // Restart asks through the settlement dialog; Cancel returns to the pause menu.
            Assert.Contains("dialog/BG/Title=Restart the game?", game.Run(Stop, "click UISetting/BtnReStart", "show"));
            Assert.Equal(Battle + ", UISettlement", Views());
            game.Run(S + "dialog/BG/Cancel");
            Assert.Equal(Battle + ", UISetting", Views());
            // Sure rebuilds the level's first board with a score of 0.
            game.Run("click UISetting/BtnReStart", Sure, "seconds 1.2");
            Assert.Equal(Battle, Views());
            Assert.Equal(start, Board(game));
            Assert.Equal(0, mGameData.CurrentScore);
            // A restart puts diamonds on as many distinct squares as there are, up to 2 or 3; with none, on none.
            Load("1 3 9 5\n2 5 9 5");
            // Even when no square can get a diamond, a restart must come back to play.
            game.Run(Stop, "click UISetting/BtnReStart", Sure, "seconds 1.2");
            Assert.Equal(Battle, Views());
            Load("0 3 9 5\n0 7 9 5\n1 5 9 5");
            // The seed fixes the diamond draw: the two bricks whose layout lines start with 0 get
            // the marks, while the one starting with 1 shows as 5t.
            UnityEngine.Random.InitState(4);
            game.Run(Stop, "click UISetting/BtnReStart", Sure, "seconds 1.2");
            var marked = game.Board();   // with the diamond marks
            Assert.Equal(new[] { "5d", "5d", "5t" }, new[] { 3, 7, 5 }.Select(x => Cell(marked, x, 9)));

            game.Run("press 2.5 4", "move 3 6", "release", "seconds 1");
            // After a round, Home also asks first; Sure returns to the main view with an empty
            // board.
            Assert.Contains("dialog/BG/Title=Back to menu?", game.Run(Stop, "click UISetting/BtnGoHome", "show"));
            game.Run(Sure);
            Assert.Equal("UIMain", Views());
            Assert.Empty(Board(game));

            // After a won level, Home then Cancel goes back to the pause menu.
            Level(1, null, game);
            // Closing the success panel goes home. In the next play of the level, Home then Cancel
            // must still return to the pause menu.
            Win(game);
            game.Run(S + "SuccessPlane/CloseButton");
            Level(1, null, game);
            game.Run(Stop, "click UISetting/BtnGoHome", S + "dialog/BG/Cancel");
            Assert.Equal(Battle + ", UISetting", Views());
        }

        [Fact]
        public void RebornContinueClearsTheBottomRowsAndPlayGoesOn()
        {
            // The recalled round brings a brick to row 0 and the revive offer opens over the
            // battle.
            Game game = Level(1, RebornLayout);
            Round(game);
            Assert.Contains("Reborn/BG/Title", game.Run("show"));
            Assert.Equal(Battle + ", UISettlement", Views());

            // Continue clears the bottom rows, so only the highest brick, now at (3, 4), stays.
            game.Run(S + "Reborn/BG/ContinueButton");
            Assert.Equal(Battle, Views());
            var board = Board(game);
            Assert.Equal((3, 4), Assert.Single(board).Key);
            // Another round lowers that brick to row 3 with its 9 intact, and no panel opens.
            Round(game);
            Assert.Equal(Battle, Views());
            Assert.Equal("9", Cell(Board(game), 3, 3));
        }

        [Fact]
        public void RebornWithoutAdOrChoiceFailsAndTheFailPanelAsksFirst()
        {
            Game game = Level(1, RebornLayout);
            var start = Board(game);
            Round(game);
            // The offer is still up three seconds after the round.
            Assert.Contains("Reborn/BG/Title", game.Run("seconds 3", "show"));
            Assert.Contains(Lost, game.Run("seconds 2.2", "show"));   // five seconds without a choice
            // Home and ReStart on the fail panel both ask first, and Cancel brings back the fail
            // panel.
            Assert.Contains("Title=Back to menu?", game.Run(S + "FailPlane/Home", "show"));
            Assert.Contains(Lost, game.Run(S + "dialog/BG/Cancel", "show"));
            Assert.Contains("Title=Restart the game?", game.Run(S + "FailPlane/ReStart", "show"));
            game.Run(Sure, "seconds 1.2");
            Assert.Equal(Battle, Views());
            Assert.Equal(start, Board(game));

            Round(game);
            Assert.DoesNotContain("dialog", game.Run("show"));   // the restart's dialog is gone
            var reached = Board(game);
            // Continue is pressed first with the ad not ready and then with a skipped ad; neither
            // revives.
            Advertisement.testReady = false;
            game.Run(S + "Reborn/BG/ContinueButton");
            Advertisement.testReady = true;
            Advertisement.testResult = ShowResult.Skipped;
            game.Run(S + "Reborn/BG/ContinueButton");
            Assert.Equal(reached, Board(game));   // no revive
            // Reject goes straight to the fail panel.
            string show = game.Run(S + "Reborn/BG/RejectButton", "show");
            Assert.Contains(Lost, show);
            Assert.DoesNotContain("Reborn/BG/Title", show);
            game.Run(S + "FailPlane/Home", Sure);
            Assert.Equal("UIMain", Views());
        }

        [Fact]
        public void RestartAfterReviveGivesBackEveryBrickAndCanPause()
        {
            Game game = Level(1, RebornLayout);
            var start = Board(game);
            Round(game);
            // Revive, then restart from the pause menu.
            game.Run(S + "Reborn/BG/ContinueButton", Stop, "click UISetting/BtnReStart", Sure, "seconds 1.2");
            Assert.Equal(start, Board(game));   // the bricks the ad cleared too
            // Pause must still open on the rebuilt board.
            game.Run(Stop);
            Assert.Equal(Battle + ", UISetting", Views());
        }

        [Fact]
        public void SuccessPanelNextPlaysOnAndCloseGoesHome()
        {
            Game game = Level(1);
            Win(game);
            Assert.Equal(Battle + ", UISettlement", Views());
            Assert.Contains("SuccessPlane/LevelTitle=Level1", game.Run("show"));

            // Next starts level 2.
            game.Run(S + "SuccessPlane/NextLevel", "seconds 1.2");
            Assert.Equal(Battle, Views());
            Assert.Equal(2, mGameData.currentLevel);
            var board = Board(game);
            // Level 2's bricks read 3b at (5, 10) and 3o at (2, 9).
            Assert.Equal(new[] { "3b", "3o" }, new[] { Cell(board, 5, 10), Cell(board, 2, 9) });   // level 2's bricks

            Win(game);
            Assert.Contains("SuccessPlane/LevelTitle=Level2", game.Run("show"));
            game.Run(S + "SuccessPlane/CloseButton");
            Assert.Equal("UIMain", Views());

            // Level 3 is the last, so Next on its win panel goes home.
            Level(3, null, game);
            Win(game);
            game.Run(S + "SuccessPlane/NextLevel");   // the last level: home
            Assert.Equal("UIMain", Views());
            // A later revive offer opens the settlement view again, and the old success panel must
            // stay hidden.
            Level(1, RebornLayout, game);
            Round(game);
            string show = game.Run("show");
            Assert.Contains("Reborn/BG/Title", show);
            Assert.DoesNotContain("SuccessPlane", show);   // hidden on the way home
        }
    }
}
