/*
 * Checks the shop's packs, video and skins, the settings music toggle, the pointer-direction
 * readout and whether progress survives a quit and restart. It drives the game with text commands
 * and reads the results from mGameData. ShopOn opens a fresh game on one shop tab, and Buy clicks
 * a purchase button, first telling the billing service to approve the next purchase when the test
 * wants it paid. Grants are checked both in the award popup's printed items and in mGameData's
 * gems, DBPropNums item counts and skin fields. The saving test compares those fields before the
 * quit and after TestGame.Restart.
 */
using System;
using System.Globalization;
using System.Linq;
using BrickHost;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

namespace BrickGame.Tests
{
    /// <summary>The shop, the settings panel, the vector readout and saving, and the rules under them.</summary>
    public class ShopSaveTests
    {
        /// <summary>
        /// Path prefixes into the shop's gem grid, gift-pack grid and skin grid; Skins is completed
        /// with a skin number, as in Skin3.
        /// </summary>
        const string Gen = "UIShopPanel/BG/Gen/Scroll/ViewPort/Grid/";
        const string Video = Gen + "GenShopItem/BG/Item/Button";
        const string Gifts = "UIShopPanel/BG/GiftBox/Grid/";
        const string Skins = "UIShopPanel/BG/Hoodle/Grid/Skin";
        /// <summary>
        /// Clicks the first level item in the main view's level list.
        /// </summary>
        const string Level1 = "click UIMain/CenterContent/Scroll View/Viewport/Content/LevelItems(Clone)#1/BG";

        static Game ShopOn(string tab)
        {
            Game game = TestGame.Fresh();
            // The sign-in panel is closed unclaimed, so every shop test starts with 0 gems.
            game.Run("click UIMain/SignInPlane/CloseButton", "click UIMain/BottonPlane/BG/Shop", "toggle UIShopPanel/Toggles/" + tab + " on");
            return game;
        }

        static string Buy(Game game, string button, bool paid)
        {
            if (paid)
            {
                // Without this approval the purchase grants nothing, as the unpaid check in the
                // first test shows.
                Billing.BillingService.ApproveNextPurchaseForTest();
            }
            return game.Run("click " + button);
        }

        [Fact]
        public void Shop_TabsPacksVideoAndSkinWornInNextBattle()
        {
            Game game = ShopOn("GiftBox");
            string shown = game.Run("show");
            Assert.Contains("BG/GiftBox/Grid/Pack6/Text=5000 gems + 15 + 15", shown);
            // The gift-pack tab lists packs such as Pack6 but not Pack0, which the gem tab shows.
            Assert.DoesNotContain("Pack0", shown);

            // Unpaid: nothing granted, no popup.
            Assert.DoesNotContain("views:", Buy(game, Gifts + "Pack6/Button", false));
            Assert.Equal(0, mGameData.CurrentGems);
            Assert.Equal(0, mGameData.DBPropNums["0"]);

            // Paid: 5000 gems, 15 earthquakes, 15 fixations, in a three-item popup over the shop.
            Assert.Contains("views: UIMain, UIShopPanel, UIAwardTip", Buy(game, Gifts + "Pack6/Button", true));
            shown = game.Run("show");
            Assert.Contains("Items/Item0/Text=5000", shown);
            Assert.Contains("Items/Item2/Text=15", shown);
            // The popup holds exactly three items, Item0 to Item2.
            Assert.DoesNotContain("Item3", shown);
            Assert.Equal(5000, mGameData.CurrentGems);
            // Pack 6's items land in DBPropNums keys 0 and 4.
            Assert.Equal(15, mGameData.DBPropNums["0"]);
            Assert.Equal(15, mGameData.DBPropNums["4"]);
            // Closing the popup leaves the shop on top of the main view.
            Assert.Contains("views: UIMain, UIShopPanel", game.Run("click UIAwardTip/Button"));

            // The gem tab: packs and the video (20 gems).
            game.Run("toggle UIShopPanel/Toggles/Gen on");
            Assert.Contains("Grid/Pack0/Text=100 gems", game.Run("show"));
            Assert.Contains("views: UIMain, UIShopPanel, UIAwardTip", game.Run("click " + Video));
            Assert.Contains("Items/Item0/Text=20", game.Run("show"));
            // The video's 20 gems on top of pack 6's 5000 give 5020.
            Assert.Equal(5020, mGameData.CurrentGems);
            game.Run("click UIAwardTip/Button");

            // Skins: the first click buys skin 3 for 200 gems, the next puts it in use.
            game.Run("toggle UIShopPanel/Toggles/Hoodle on", "click " + Skins + "3");
            // 5020 − 200 = 4820.
            Assert.Equal(4820, mGameData.CurrentGems);
            Assert.True(mGameData.DBBallPerfabs["3"]);
            game.Run("click " + Skins + "3");
            shown = game.Run("show");
            Assert.Contains("Skin3/Used=in use", shown);
            Assert.Contains("Skin0/Used=select", shown);
            Assert.Equal(3, mGameData.CurrentBallPerfabs);

            // The next battle's balls wear it.
            game.Run("click UIShopPanel/CloseButton", Level1, "seconds 1.2");
            ShootGun gun = GameController._instance.mapRoot.shootGun;
            // Each ball's Sprite child shows the gun's skin sprite at index 3.
            Assert.All(gun.Balllist, b => Assert.Equal(gun.spriteBallSkin[3], b.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite));
        }

        [Fact]
        public void Settings_MusicButtonTurnsSoundOffAndOn()
        {
            Game game = TestGame.Fresh();
            game.Run("click UIMain/SignInPlane/CloseButton", "click UIMain/TopPlane/BG/Setting");
            // The sound log is cleared after the panel opens, so only the two music clicks are
            // counted.
            MasterAudio.Played.Clear();

            game.Run("click UIMain/SettingPlane/Music");
            string shown = game.Run("show");
            Assert.Contains("SettingPlane/Music/MusicOFF=music off", shown);
            Assert.DoesNotContain("MusicOn", shown);
            Assert.Contains("sound=muted", shown);
            // The first click mutes: the button shows its off state and SoundManager reports
            // stopped.
            Assert.True(SoundManager.Instance.isStop);

            game.Run("click UIMain/SettingPlane/Music");
            shown = game.Run("show");
            Assert.Contains("SettingPlane/Music/MusicOn=music on", shown);
            Assert.DoesNotContain("MusicOFF", shown);
            Assert.Contains("sound=on", shown);
            // The click sound is logged for both presses, including the one that mutes.
            Assert.Equal(new[] { "Click", "Click" }, MasterAudio.Played);
        }

        [Fact]
        public void VectorReadout_ShowsDotAndAngleOfPointerDirection()
        {
            Game game = TestGame.Fresh();
            foreach (Vector2 p in new[] { new Vector2(5, 4), new Vector2(-0.3f, 0.5f) })
            {
                // The invariant culture keeps a decimal point in the move command.
                game.Run(string.Format(CultureInfo.InvariantCulture, "move {0} {1}", p.x, p.y));
                string[] lines = game.Run("gui").Split('\n', StringSplitOptions.RemoveEmptyEntries);
                // The expected dot product is y/|p|, the cosine between p and the up axis (0, 1):
                // for (5, 4), 4/√41 ≈ 0.625, about 51.3°; for (−0.3, 0.5), 0.5/√0.34 ≈ 0.857,
                // about 31.0°.
                double dot = p.y / Math.Sqrt(p.x * p.x + p.y * p.y);
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("向量a，b的点积为：", lines[0]);
                // The number after the full-width colon is compared to 3 decimals, and the angle
                // in degrees to 2.
                Assert.Equal(dot, double.Parse(lines[0].Split('：')[1]), 3);
                Assert.StartsWith("向量a，b的夹角为：", lines[1]);
                Assert.Equal(Math.Acos(dot) * 180 / Math.PI, double.Parse(lines[1].Split('：')[1]), 2);
            }
        }

        [Fact]
        public void Saving_ProgressSurvivesRestart()
        {
            Game game = TestGame.Fresh();
            UnityEngine.Random.InitState(4);
            // Sign in (day 1: 50 gems), buy pack 6 (5000 gems, 15 + 15 items), buy and wear skin 3.
            game.Run("click UIMain/SignInPlane/BG/SignInButton", "click UIAwardTip/Button", "click UIMain/SignInPlane/CloseButton",
                "click UIMain/BottonPlane/BG/Shop", "toggle UIShopPanel/Toggles/GiftBox on");
            Buy(game, Gifts + "Pack6/Button", true);
            game.Run("click UIAwardTip/Button", "toggle UIShopPanel/Toggles/Hoodle on", "click " + Skins + "3", "click " + Skins + "3",
                "click UIShopPanel/CloseButton");
            // Level 1 cleared by an earthquake (3 stars), then a challenge round whose earthquake passes gift 1's score.
            game.Run(Level1, "seconds 1.2", "click UIBattle/BottomPlane/BG/BottomProp/Prop/Earthquake", "seconds 2",
                "click UISettlement/SuccessPlane/CloseButton");
            game.Run("click UIMain/BottonPlane/BG/H_BALL", "seconds 1.2", "click UIH_Battle/BottomPlane/BG/BottomProp/Prop/Earthquake",
                "press 2.5 4", "move 3 6", "release", "seconds 30");
            // Passing gift 1 starts the gift countdown that the restart must keep.
            Assert.True(mGameData.isAward);
            // A video's 20 gems after the last item change are kept only by the save at quit.
            game.Run("click UIH_BattleResult/CloseButton", "click UIMain/BottonPlane/BG/Shop", "click " + Video, "click UIAwardTip/Button",
                "click UIShopPanel/CloseButton");
            // The gems and the joined item counts are the values the save must restore.
            int gems = mGameData.CurrentGems;
            string items = string.Join(",", mGameData.DBPropNums.Values);
            // After skin 3's 200, the total stays above 4800, since sign-in, diamonds and the
            // video only add gems.
            Assert.True(gems > 5000 - 200);
            Assert.Equal(13, mGameData.DBPropNums["0"]);   // 15 bought, 2 used
            game.Run("quit");

            game = TestGame.Restart();
            string shown = game.Run("show");
            // The restart reads the same save file, so the main view shows the same gems and level
            // 1's three stars.
            Assert.Contains("TopPlane/BG/Used/Text=" + gems, shown);
            Assert.Contains("TopPlane/BG/TotalStar/Text=3", shown);
            // Level 1 is open with three stars, level 2 is unlocked and level 3 is still locked.
            Assert.Contains("1 open ***, 2 open, 3 locked", shown);
            Assert.DoesNotContain("SignInPlane", shown);   // signed in today: the panel stays shut
            Assert.Equal(gems, mGameData.CurrentGems);
            Assert.Equal(items, string.Join(",", mGameData.DBPropNums.Values));
            Assert.True(mGameData.DBBallPerfabs["3"]);
            Assert.Equal(3, mGameData.CurrentBallPerfabs);
            Assert.Equal(1, mGameData.CurrentSignInTimes);
            // The sign-in date and the gift's open day are today's, since both were set during
            // this run.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), mGameData.SignInTimer);
            Assert.True(mGameData.isAward);
            Assert.Equal(DateTime.Now.Day, mGameData.OpenGiftTimeDay);
            game.Run("click UIMain/BottonPlane/BG/H_BALL");
            Assert.Matches(@"TopPlane/BG/Gift/Time=2\d:\d\d:\d\d", game.Run("show"));   // the countdown goes on
        }

        // Rules
        [Fact]
        public void Purchase_GrantsWhatThePopupShows()
        {
            // Pack 8: a popup of four items at 50 each; four different items must each get 50.
            Game game = ShopOn("GiftBox");
            Buy(game, Gifts + "Pack8/Button", true);
            string shown = game.Run("show");
            Assert.Contains("Items/Item3/Text=50", shown);
            // Exactly four item counts equal 50, so each of the four popup items went to a
            // different item.
            Assert.Equal(4, mGameData.DBPropNums.Values.Count(n => n == 50));
        }

        [Fact]
        public void Skins_TooFewGemsDoNothing_OwnedSkinsSwitch()
        {
            Game game = ShopOn("Gen");
            Buy(game, Gen + "Pack1/Button", true);   // exactly 200 gems
            game.Run("click UIAwardTip/Button", "toggle UIShopPanel/Toggles/Hoodle on", "click " + Skins + "5");
            Assert.Equal(0, mGameData.CurrentGems);
            Assert.Equal(0, mGameData.CurrentBallPerfabs);   // bought, not yet worn
            Assert.Contains("Skin5/Used=select", game.Run("show"));

            game.Run("click " + Skins + "2");   // 0 gems: nothing
            // With 0 gems, the click on skin 2 neither buys it nor changes the gems, and its price
            // stays shown.
            Assert.False(mGameData.DBBallPerfabs["2"]);
            Assert.Equal(0, mGameData.CurrentGems);
            Assert.Contains("Skin2/Price=200", game.Run("show"));

            // Wearing skin 5 and then skin 0 switches between owned skins at no cost.
            game.Run("click " + Skins + "5", "click " + Skins + "0");
            string shown = game.Run("show");
            Assert.Equal(0, mGameData.CurrentBallPerfabs);
            Assert.Contains("Skin0/Used=in use", shown);
            Assert.Contains("Skin5/Used=select", shown);
        }

        [Fact]
        public void ShopGemChanges_ShowOnTheMainView()
        {
            Game game = ShopOn("Gen");
            game.Run("click " + Video, "click UIAwardTip/Button", "click UIShopPanel/CloseButton");
            Assert.Equal(20, mGameData.CurrentGems);
            // The main view shows the new total once the shop closes.
            Assert.Contains("TopPlane/BG/Used/Text=20", game.Run("show"));
        }
    }
}
