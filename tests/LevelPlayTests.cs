/*
 * Plays levels through text commands and checks the start screen, tile unlocking, scoring and
 * stars, ball flight, the special tiles and the recall. It reads the static game data, the gun and
 * the bricks still standing. Saved writes a save to PlayerPrefs and restarts on it. Shoot aims,
 * releases and calls Finish, which steps frames until the gun stops, and ClearLevel repeats Shoot
 * at the lowest brick. Brick and Live search only the current map's bricks that are not destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrickHost;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BrickGame.Tests
{
    /// <summary>The start, level play, the special tiles and the recall, and the rules they rest on.</summary>
    public class LevelPlayTests
    {
        /// <summary>
        /// Path of a level tile without its number; the tests append the level number and /BG.
        /// </summary>
        const string Tile = "click UIMain/CenterContent/Scroll View/Viewport/Content/LevelItems(Clone)#";
        static ShootGun Gun => GameController._instance.mapRoot.shootGun;
        /// <summary>
        /// BaseColliders can still hold destroyed bricks, which isDestory marks; Live skips them.
        /// </summary>
        static IEnumerable<ChunkCollider> Live => GameController._instance.mapRoot.BaseColliders.OfType<ChunkCollider>().Where(c => !c.isDestory);

        /// <summary>A new save with the best stars of levels 1.., the game started on it, the sign-in panel closed.</summary>
        static Game Saved(params int[] stars)
        {
            TestGame.Fresh();
            // Level i + 1 gets stars[i]. The values are written after the fresh start and read by
            // Restart, so the start screen begins with them.
            for (int i = 0; i < stars.Length; i++) PlayerPrefs.SetInt("LevelStar_" + (i + 1), stars[i]);
            PlayerPrefs.Save();
            Game g = TestGame.Restart();
            g.Run("click UIMain/SignInPlane/CloseButton");
            return g;
        }

        /// <summary>Aims at world point "x y", releases, plays the round out; returns where the aim line hit.</summary>
        static Vector3 Shoot(Game g, string target)
        {
            g.Run("press 2.5 4", "move " + target);
            // Read before release: the point where the aim line ends.
            Vector3 aim = Gun.lineRenderer.GetPosition(1);
            g.Run("release");
            Finish(g);
            return aim;
        }

        static void Finish(Game g)
        {
            // Runs at least one 10-frame step and then goes on while the gun shoots, up to 3000
            // frames in all; the half second lets the round settle.
            for (int i = 0; i < 300 && (i == 0 || Gun.isShooting); i++) g.Run("frames 10");
            g.Run("seconds 0.5");
        }

        /// <summary>Aims at the lowest brick each round until a panel covers the battle.</summary>
        static void ClearLevel(Game g)
        {
            // At most ten rounds, stopping once the settlement view opens for a win or a revive
            // offer.
            for (int i = 0; i < 10 && !PanelManager.instance.uiSettlement.gameObject.activeSelf; i++)
            {
                Vector3 p = Live.OrderBy(c => c.transform.position.y).First().transform.position;
                // Invariant formatting keeps a dot as the decimal sign whatever the culture.
                Shoot(g, FormattableString.Invariant($"{p.x} {p.y}"));
            }
        }

        /// <summary>
        /// Local positions are rounded to grid units; First throws if no live brick stands there.
        /// </summary>
        static ChunkCollider Brick(int x, int y) =>
            Live.First(c => (int)Math.Round(c.transform.localPosition.x) == x && (int)Math.Round(c.transform.localPosition.y) == y);

        [Fact]
        public void Start_FirstStartOpensSignIn_TilesUnlockAfterAStarredLevel()
        {
            // A fresh start shows sign-in, only level 1 open, and zero stars and gems.
            string o = TestGame.Fresh().Run("show");
            Assert.Contains("SignInPlane/BG/Title", o);
            Assert.Contains(": 1 open, 2 locked, 3 locked", o);
            Assert.Contains("TotalStar/Text=0", o);
            Assert.Contains("Used/Text=0", o);

            // Two stars on level 1 and 45 gems, read on restart, open tile 2 and show as ** in the
            // totals.
            PlayerPrefs.SetInt("LevelStar_1", 2);
            PlayerPrefs.SetInt("Gems", 45);
            PlayerPrefs.Save();
            o = TestGame.Restart().Run("show");
            Assert.Contains(": 1 open **, 2 open, 3 locked", o);   // 3 stays locked: 2 has no stars
            Assert.Contains("TotalStar/Text=2", o);
            Assert.Contains("Used/Text=45", o);
        }

        [Fact]
        public void LevelPlay_TileStartsLevel_ShotsBreakBricks_ClearOpensSuccessAndUnlocksNext()
        {
            Game g = Saved();
            // Locked tile 2 does nothing.
            Assert.Contains("nothing happened", g.Run(Tile + "2/BG"));
            string o = g.Run(Tile + "1/BG", "show");
            Assert.Contains("views: UIMain, UIBattle", o);
            Assert.Contains("PerviewPlane/Perview/BG/Text=preview", o);
            Assert.DoesNotContain("PerviewPlane", g.Run("seconds 1.2", "show"));
            var before = g.Board();
            // The win later pays 20 gems plus one per diamond.
            int diamonds = before.Values.Count(c => c.EndsWith("d"));
            var scores = Live.ToDictionary(c => c, c => c.Score);

            // The balls leave one by one; a hit takes 1 off a brick; each break adds 10 more than the one before.
            g.Run("press 2.5 4", "move 3 6", "release");
            Text title = PanelManager.instance.uiBattle.transform.Find("TopPlane/BG/TitleScore").GetComponent<Text>();
            var shown = new List<string> { title.text };
            var flying = new List<int>();
            ChunkCollider hit = null;
            Vector2 landing = mGameData.Origin;
            // Steps one frame at a time, for at least 40 frames and on while shooting. Each frame
            // it records how many balls are away from the gun, the first landing point and each
            // new score title.
            for (int i = 0; i < 3000 && (i < 40 || Gun.isShooting); i++)
            {
                g.Run("frames 1");
                if (landing == mGameData.Origin) landing = mGameData.dropPoint;
                flying.Add(Gun.Balllist.Count(b => b.transform.position != Gun.transform.position));
                // On the first frame a brick's Score changes, its label already shows the old
                // score minus 1.
                if (hit == null && (hit = scores.Keys.FirstOrDefault(c => c.Score != scores[c])) != null)
                    Assert.Equal((scores[hit] - 1).ToString(), hit.UIText.text);
                if (title.text != shown.Last()) shown.Add(title.text);
            }
            // The balls leave one by one: 1 to 3 are out by frame 3, and by frame 33 at least five
            // more, though not all 60.
            Assert.InRange(flying[2], 1, 3);
            Assert.InRange(flying[32], flying[2] + 5, 59);
            g.Run("seconds 0.5");
            // Three breaks score 10, 20 and 30, so the title reads 0, 10, 30, 60.
            Assert.Equal(new[] { "0", "10", "30", "60" }, shown);
            // 60 points light only the first star.
            Assert.Equal(new[] { true, false, false }, PanelManager.instance.uiBattle.stars.Select(s => s.activeSelf));
            // Every ball rests at the landing x at height 0.75.
            Assert.All(Gun.Balllist, b => Assert.True(b.transform.position == new Vector3(landing.x, 0.75f, 0)));
            var after = g.Board();
            Assert.Equal(before.Count - 3, after.Count);
            // Three bricks fewer, and every one left has moved down exactly one row.
            Assert.All(after.Keys, k => Assert.True(before.ContainsKey((k.Item1, k.Item2 + 1))));

            ClearLevel(g);
            Assert.Contains("SuccessPlane/LevelTitle=Level1", g.Run("show"));
            Assert.Equal(20 + diamonds, mGameData.CurrentGems);
            // 250 points or more give 3 stars, 150 or more give 2, and anything less gives 1; the
            // count is saved for level 1 and summed on the start screen.
            int stars = mGameData.CurrentScore >= 250 ? 3 : mGameData.CurrentScore >= 150 ? 2 : 1;
            Assert.Equal(stars, PlayerPrefs.GetInt("LevelStar_1"));
            o = g.Run("click UISettlement/SuccessPlane/CloseButton", "show");
            Assert.Contains(": 1 open " + new string('*', stars) + ", 2 open, 3 locked", o);
            Assert.Contains("TotalStar/Text=" + stars, o);
            Assert.Contains("Used/Text=" + (20 + diamonds), o);

            // The next time the settlement view opens (level 2's bricks at the bottom), the closed success panel stays shut.
            g.Run(Tile + "2/BG", "seconds 1.2");
            // Level 2's bricks reach the bottom while the balls go up the middle, so the revive
            // offer opens.
            for (int i = 0; i < 15 && !PanelManager.instance.uiSettlement.gameObject.activeSelf; i++) Shoot(g, "2.5 7.5");
            o = g.Run("show");
            Assert.Contains("Reborn/BG/ContinueButton", o);
            Assert.DoesNotContain("SuccessPlane", o);

            // Straight up into a 1-brick slope, which breaks and sends the ball right: it comes back off the wall turned, not left and right for ever.
            g = Saved();
            g.Run(Tile + "1/BG", "seconds 1.2");
            // One brick at (5, 5). Shoot ends when the gun stops or the frame limit runs out, so
            // isShooting being false means the ball came to rest.
            GameController._instance.mapRoot.levelBuilder.LoadLevelUsingStr("4 5 5 1");
            GameController._instance.mapRoot.OnBattle();
            Shoot(g, "2.5 4");
            Assert.False(Gun.isShooting);
        }

        [Fact]
        public void LevelPlay_BrickNearingBottomWarns_BrickAtBottomOpensRebornOffer()
        {
            Game g = Saved();
            g.Run(Tile + "1/BG", "seconds 1.2");
            int warnedAt = 0, rebornAt = 0;
            for (int round = 0; round < 12 && rebornAt == 0; round++)
            {
                // The lowest row is taken before each shot, so the round that first plays Warning
                // or opens the offer is tied to where the bricks started: row 2 and row 1.
                int lowest = Live.Min(c => (int)Math.Round(c.transform.localPosition.y));
                Shoot(g, "2.5 7.5");
                if (warnedAt == 0 && MasterAudio.Played.Contains("Warning")) warnedAt = lowest;
                if (PanelManager.instance.uiSettlement.gameObject.activeSelf) rebornAt = lowest;
            }
            Assert.Equal(2, warnedAt);
            Assert.Equal(1, rebornAt);
            Assert.Contains("Reborn/BG/ContinueButton", g.Run("show"));
        }

        [Fact]
        public void SpecialTiles_X2DoublesHits_BoomBreaksNeighbours_SwitchesFlipAndIgnoreHitsWhileClosed()
        {
            Game g = Saved(1);
            g.Run(Tile + "2/BG", "seconds 1.2");
            var b0 = g.Board();
            // Level 2's special tiles: the switch bricks at (2, 9) and (8, 9), the x2 tile at (5,
            // 8) and the boom brick at (5, 10).
            Assert.Equal(new[] { "3o", "3c", "x", "3b" }, new[] { b0[(2, 9)], b0[(8, 9)], b0[(5, 8)], b0[(5, 10)] });
            ChunkCollider boom = Brick(5, 10);
            // Pressing and moving to the same point aims straight up column 5, through the x2 into
            // the boom brick.
            g.Run("press 2.5 4", "move 2.5 4", "release");
            for (int i = 0; i < 200 && boom.Score == 3; i++) g.Run("frames 1");
            Assert.Equal(1, boom.Score);   // the first ball went through the x2 and hit for 2
            Finish(g);
            // The doubling does not stay: after the round every ball's Attack is 1.
            Assert.All(Gun.Balllist, b => Assert.Equal(1, b.Attack));

            var b1 = g.Board();   // a row lower
            // The boom brick and its nearby bricks are gone.
            foreach (var c in new[] { (5, 10), (5, 11), (3, 10), (7, 10), (4, 9), (6, 9) })
                Assert.False(b1.ContainsKey((c.Item1, c.Item2 - 1)), "still there: " + c);
            // Bricks farther off are unchanged, one row lower.
            foreach (var c in new[] { (0, 11), (10, 11), (1, 10), (9, 10) })
                Assert.Equal(b0[c], b1[(c.Item1, c.Item2 - 1)]);
            // The two switches have swapped: (2, 8) now shows c and (8, 8) shows o.
            Assert.Equal(new[] { "3c", "3o" }, new[] { b1[(2, 8)], b1[(8, 8)] });

            Vector3 closed = Brick(2, 8).transform.position;
            // The aim line ends within 0.3 of the closed switch, so the balls strike it, yet
            // afterward it still reads 3, open and one row lower.
            Assert.InRange(Vector3.Distance(closed, Shoot(g, "1 4.9")), 0, 0.3f);   // the balls hit it while closed
            Assert.Equal("3o", g.Board()[(2, 7)]);
        }

        [Fact]
        public void SpecialTiles_LaserBarsHitEveryBrickInTheirRowOrColumn()
        {
            Game g = Saved(1, 1);
            g.Run(Tile + "3/BG", "seconds 1.2");
            var b0 = g.Board();
            // A row bar sits at (5, 10).
            Assert.Equal("-", b0[(5, 10)]);
            Shoot(g, "2.5 4");   // straight up through the row-10 bar, off the (5, 11) brick and back
            var b1 = g.Board();
            // A ball through the bar hits every brick in row 10, so none is left at row 9 after
            // the step down.
            Assert.DoesNotContain(b1.Keys, k => k.Item2 == 9);
            // Row 11's bricks at x 1, 3, 7 and 9 are untouched, one row lower.
            foreach (int x in new[] { 1, 3, 7, 9 }) Assert.Equal(b0[(x, 11)], b1[(x, 10)]);

            g = Saved(1, 1);
            g.Run(Tile + "3/BG", "seconds 1.2");
            // Found before the shot, while they are still live.
            var above = new[] { Brick(3, 13), Brick(5, 13), Brick(7, 13) };   // above the view, out of the balls' reach
            Shoot(g, "1.5 5.4");   // through the column-3 bar
            Assert.True(above[0].isDestory);
            // The column-3 bar breaks (3, 13) even above the view, while the bricks at x 5 and 7
            // read 8.
            Assert.Equal(new[] { 8, 8 }, new[] { above[1].Score, above[2].Score });
        }

        [Fact]
        public void SpecialTiles_FixedBlocksHoldBricksAbove_PlusOneAddsABallNextRound()
        {
            Game g = Saved();
            // One Fixation item, id 4, and seed 1 fix where the blocks go.
            mGameData.DBPropNums["4"] = 1;
            UnityEngine.Random.InitState(1);
            g.Run(Tile + "1/BG", "seconds 1.2", "click UIBattle/BottomPlane/BG/BottomProp/Prop/Fixation");
            var b0 = g.Board();
            // The x of each column that holds an F block.
            var held = b0.Where(c => c.Value == "F").Select(c => c.Key.Item1).ToList();
            Assert.Equal("+", b0[(5, 8)]);
            Shoot(g, "2.5 4");   // straight up through the +1, breaking (5, 10)
            var b1 = g.Board();
            // Every number brick except the broken (5, 10) drops a row, except in a held column,
            // where it stays.
            foreach (var c in b0.Keys.Where(k => char.IsDigit(b0[k][0]) && k != (5, 10)))
                Assert.Equal(b0[c], b1[(c.Item1, held.Contains(c.Item1) ? c.Item2 : c.Item2 - 1)]);
            // The +1 adds one ball to the 60.
            Assert.Equal(61, Gun.Balllist.Count);
            Assert.Contains("BallCountText=61", g.Run("show"));
        }

        [Fact]
        public void Recall_BringsEveryBallToTheLandingPointAndEndsTheRound()
        {
            Game g = Saved();
            g.Run(Tile + "1/BG", "seconds 1.2");
            int top = g.Board().Keys.Max(k => k.Item2);
            g.Run("press 2.5 4", "move 4 6", "release");
            // Waits for the first landing, while at least one ball is still above y 2.
            for (int i = 0; i < 300 && mGameData.dropPoint == mGameData.Origin; i++) g.Run("frames 1");
            Assert.Contains(Gun.Balllist, b => b.transform.position.y > 2);
            string o = g.Run("click UIBattle/BottomPlane/BG/DropDown/Image", "seconds 1", "show");
            // The recall gathers every ball at the landing x at height 0.75, ends the shooting,
            // brings back the item bar and lowers the top row by one.
            Assert.All(Gun.Balllist, b => Assert.True(b.transform.position == new Vector3(mGameData.dropPoint.x, 0.75f, 0)));
            Assert.False(Gun.isShooting);
            Assert.Contains("BottomPlane/BG/BottomProp/Prop/Earthquake", o);
            Assert.Equal(top - 1, g.Board().Keys.Max(k => k.Item2));
        }

        [Fact]
        public void Rule_ReplayKeepsBestStarsAndPaysNoFirstClearGems()
        {
            // Level 1 already has 3 stars. A replay earns 1 or 2 stars, keeps the saved 3 and pays
            // no gems.
            Game g = Saved(3);
            g.Run(Tile + "1/BG", "seconds 1.2");
            ClearLevel(g);
            Assert.Contains("SuccessPlane/LevelTitle=Level1", g.Run("show"));
            Assert.InRange(mGameData.successStars, 1, 2);
            Assert.Equal(3, PlayerPrefs.GetInt("LevelStar_1"));
            Assert.Equal(0, mGameData.CurrentGems);
        }
    }
}
