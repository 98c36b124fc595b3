/*
 * Builds the whole interface in code. Build creates each view on the canvas and stores it in its
 * PanelManager field, and every builder follows one pattern. View<T> makes the inactive object
 * named after the class, adds Button components at the given paths and attaches the view script.
 * The builder then adds labels, pictures and marks under it, switches sub-panels off, and fills
 * the view's array fields in the order that view's code indexes them. Label, Picture and Star are
 * the small shared makers, and Battle<T> serves the three battle views, filling only the fields
 * the concrete type has.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static BrickHost.SceneBuilder;

namespace BrickHost
{
    /// <summary>
    /// The views under the canvas, each named after its class and inactive, with every child path its code finds and every
    /// inspector array at the length its code indexes. Stars, ticks and similar marks are small texts, so `show` prints them.
    /// </summary>
    public static class Views
    {
        public static void Build(Transform canvas, PanelManager pm)
        {
            pm.uiMain = MainView(canvas);
            pm.uiBattle = Battle<UIBattle>(canvas);
            pm.uIH_Battle = Battle<UIH_Battle>(canvas);
            pm.uILoopBattle = Battle<UILoopBattle>(canvas);
            pm.uiSettlement = Settlement(canvas);
            // The pause view has no builder of its own: it is a plain View<UISetting> with three
            // buttons, and its title text is added right after.
            pm.uiSetting = View<UISetting>(canvas, "BtnContinue", "BtnReStart", "BtnGoHome");
            Label(pm.uiSetting.transform, "Title", "paused");
            pm.uIShopPanel = Shop(canvas);
            pm.uIH_BattleResult = HBattleResult(canvas);
            pm.uILoopResult = LoopResult(canvas);
            pm.uiAwardTip = AwardTip(canvas);
        }

        /// <summary>An inactive view named after its class, with buttons at the given paths.</summary>
        static T View<T>(Transform canvas, params string[] buttons) where T : BaseView
        {
            // The object name comes from typeof(T).Name, for example "UIMain" or "UILoopBattle",
            // so each view type gets its own distinctly named object under the canvas.
            GameObject go = Off(Child(canvas, typeof(T).Name));
            foreach (string path in buttons)
            {
                // Only a Button is added at each path; any label or picture inside a button is
                // added separately by the caller.
                Path(go.transform, path, typeof(Button));
            }
            // The view script is attached last, to an object that is already inactive, so Unity
            // runs its Awake only when the view is first activated, after the builder has filled
            // its fields.
            return go.AddComponent<T>();
        }

        public static Text Label(Transform root, string path, string text)
        {
            // The Text is returned so callers can keep it in a field or switch its object off, as
            // Battle does with the gift timer.
            Text label = Path(root, path, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>A lit star is an active "Star" mark; they start off.</summary>
        public static GameObject Star(Transform parent)
        {
            // The mark is a Text reading "*" rather than an image, as a child named "Star" of the
            // given parent; three calls on one parent, as in Settlement, give three siblings with
            // the same name.
            GameObject star = Child(parent, "Star", typeof(Text));
            star.GetComponent<Text>().text = "*";
            return Off(star);
        }

        static Image Picture(Transform root, string path)
        {
            // Pictures are created without a sprite; Shop is the one builder here that assigns
            // sprites to them.
            return Path(root, path, typeof(Image)).GetComponent<Image>();
        }

        static UIMain MainView(Transform canvas)
        {
            // Eleven buttons: settings and gifts on the top bar, the controls of the settings and
            // sign-in panels, and four buttons on the bottom bar.
            UIMain view = View<UIMain>(canvas, "TopPlane/BG/Setting", "TopPlane/BG/LoginGifts", "SettingPlane/Close", "SettingPlane/Music",
                "SignInPlane/CloseButton", "SignInPlane/BG/SignInButton", "SignInPlane/BG/VedioButton",
                "BottonPlane/BG/H_BALL", "BottonPlane/BG/LOOP", "BottonPlane/BG/Shop", "BottonPlane/BG/BALL");
            Transform t = view.transform;
            Label(t, "TopPlane/BG/TotalStar/Text", "0");
            Label(t, "TopPlane/BG/Used/Text", "0");
            Label(t, "SettingPlane/Title", "settings");
            // The settings panel starts hidden while the top bar stays visible; the music labels
            // below are still created inside the hidden panel.
            Off(Path(t, "SettingPlane"));
            Label(t, "SettingPlane/Music/MusicOn", "music on");
            // The two music labels start in the music-on state: MusicOn visible and MusicOFF
            // hidden.
            Off(Label(t, "SettingPlane/Music/MusicOFF", "music off").gameObject);
            Label(t, "SignInPlane/BG/Title", "daily sign-in");
            Off(Path(t, "SignInPlane"));
            Path(t, "CenterContent/Scroll View/Viewport/Content");
            Path(t, "CenterContent/Scrollbar", typeof(Scrollbar));
            // The tick of each claimed sign-in day.
            view.CheckArray = Many(7, i => Off(Label(t, "SignInPlane/BG/Day" + (i + 1) + "/Check", "claimed").gameObject));
            // The five sprites SignInItem0..SignInItem4 are only stored on the view; no Image here
            // is given them.
            view.ItemSprite = Many(5, i => Art("SignInItem" + i));
            return view;
        }

        /// <summary>The battle layout UIBattle, UIH_Battle and UILoopBattle share.</summary>
        static T Battle<T>(Transform canvas) where T : BaseView
        {
            T view = View<T>(canvas, "TopPlane/BG/prop", "TopPlane/BG/Stop", "PropInfor/Close", "BottomPlane/BG/DropDown/Image");
            Transform t = view.transform;
            Label(t, "TopPlane/BG/TitleScore", "0");
            Path(t, "TopPlane/BG/StarScorll/Image/FillImage", typeof(Slider));
            // Each of the holders StarScorll/Star1..Star3 is switched off and gets a Star mark
            // inside; the array keeps the marks, not the holders.
            GameObject[] stars = Many(3, i => Star(Off(Path(t, "TopPlane/BG/StarScorll/Star" + (i + 1))).transform));
            Off(Path(t, "TopPlane/BG/Gift"));
            Image gift = Picture(t, "TopPlane/BG/Gift/Image");
            // The timer text starts empty and, like the Gift panel above it, hidden.
            Text time = Label(t, "TopPlane/BG/Gift/Time", "");
            Off(time.gameObject);
            Off(Path(t, "PropInfor"));
            Label(t, "PropInfor/BG/Content/Text", "items");
            Off(Picture(t, "PropInfor/BG/Content/Image").gameObject);
            Off(Picture(t, "PropInfor/BG/Content/H_BallImage").gameObject);
            Path(t, "BottomPlane/BG/MovngCtrl/Slider", typeof(Slider));
            Off(Path(t, "BottomPlane/BG/DropDown"));
            // Each of the five item slots gets a button, a count label starting at "0" and a
            // Diamond picture; the first lives at BottomPlane/BG/BottomProp/Prop/Earthquake.
            foreach (string name in new[] { "Earthquake", "AddBall", "Destroy", "Flash", "Fixation" })
            {
                string prop = "BottomPlane/BG/BottomProp/Prop/" + name;
                Path(t, prop, typeof(Button));
                Label(t, prop + "/Count", "0");
                Picture(t, prop + "/Diamond");
            }
            Off(Path(t, "NewPlayerTip", typeof(Animator)));
            Label(t, "NewPlayerTip/Text", "drag to aim, release to shoot");
            Off(Label(t, "BallCountText", "").gameObject);
            Off(Path(t, "PerviewPlane"));
            Label(t, "PerviewPlane/Perview/BG/Text", "preview");
            Off(Path(t, "PerviewPlane/Perview/BG/H_BallPreview"));
            // The stars and the gift parts are built for all three battle types, but only UIBattle
            // keeps the stars and only UIH_Battle keeps the gift picture and timer. UILoopBattle
            // matches neither cast, so no field of it refers to them.
            UIBattle battle = view as UIBattle;
            if (battle != null)
            {
                battle.stars = stars;
            }
            UIH_Battle challenge = view as UIH_Battle;
            if (challenge != null)
            {
                challenge.gifts = gift;
                challenge.timeText = time;
            }
            return view;
        }

        static UISettlement Settlement(Transform canvas)
        {
            UISettlement view = View<UISettlement>(canvas, "dialog/BG/Sure", "dialog/BG/Cancel", "SuccessPlane/CloseButton",
                "SuccessPlane/NextLevel", "FailPlane/Home", "FailPlane/ReStart", "Reborn/BG/ContinueButton", "Reborn/BG/RejectButton");
            Transform t = view.transform;
            foreach (string path in new[] { "dialog/BG/Title", "SuccessPlane/LevelTitle", "SuccessPlane/CurrentScore",
                "SuccessPlane/DiamondCount", "FailPlane/LevelTitle", "FailPlane/CurrentScore" })
            {
                Label(t, path, "");
            }
            Label(t, "Reborn/BG/Title", "continue? watch an ad");
            Picture(t, "Reborn/BG/ContinueButton/Remain");
            Transform stars = Path(t, "SuccessPlane/Stars").transform;
            // The three stars become siblings named Star under SuccessPlane/Stars and are reached
            // through the star array rather than by path.
            view.star = Many(3, i => Star(stars));
            // All four sub-panels are switched off last, after their children exist, so the
            // settlement view opens with none of them showing.
            foreach (string panel in new[] { "dialog", "SuccessPlane", "FailPlane", "Reborn" })
            {
                Off(Path(t, panel));
            }
            return view;
        }

        static UIShopPanel Shop(Transform canvas)
        {
            const string gen = "BG/Gen/Scroll/ViewPort/Grid/";
            // The close button and the video offer's button in the Gen grid are the only plain
            // buttons made here; the pack and skin buttons come from the loops below.
            UIShopPanel view = View<UIShopPanel>(canvas, "CloseButton", gen + "GenShopItem/BG/Item/Button");
            Transform t = view.transform;
            Label(t, gen + "GenShopItem/BG/Item/Text", "video: +20 gems");
            Off(Path(t, "BG/Hoodle"));
            Off(Path(t, "BG/GiftBox"));

            // The three tabs, one on at a time, each change wired to OnValueChange as in the editor.
            ToggleGroup group = Path(t, "Toggles", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            // The tab order by index is 0 Gen, 1 Hoodle, 2 GiftBox.
            view.shopToggle = Many(3, i => Path(t, "Toggles/" + new[] { "Gen", "Hoodle", "GiftBox" }[i], typeof(Toggle)).GetComponent<Toggle>());
            foreach (Toggle toggle in view.shopToggle)
            {
                toggle.group = group;
            }
            // The tabs join the group before Gen is turned on, so the group keeps them exclusive.
            // Gen is turned on before the listeners are added, so OnValueChange is not called for
            // this initial state.
            view.shopToggle[0].isOn = true;
            foreach (Toggle toggle in view.shopToggle)
            {
                toggle.onValueChanged.AddListener(view.OnValueChange);
            }

            // Packs 0..5 are gems, 6..8 gift boxes; ItemSprites lists their pictures in order (1 each, then 3, 3 and 4).
            string[] contents = { "100 gems", "200 gems", "650 gems", "1500 gems", "3500 gems", "10000 gems",
                "5000 gems + 15 + 15", "10000 gems + 35 + 35", "50 x 4 items" };
            // Summed, these counts give 16 pictures, numbered in order by images.Count. Pack 0
            // gets ShopItem0, pack 5 gets ShopItem5, pack 6 gets ShopItem6..8, pack 7 gets
            // ShopItem9..11 and pack 8 gets ShopItem12..15.
            int[] pictures = { 1, 1, 1, 1, 1, 1, 3, 3, 4 };
            List<Image> images = new List<Image>();
            view.textConternts = new Text[9];
            view.ClickBtns = new Button[9];
            view.textBtns = new Text[9];
            for (int i = 0; i < 9; i++)
            {
                // Packs 0..5 sit in the Gen grid and 6..8 in the GiftBox grid. The name uses the
                // overall index i, so the gift grid holds Pack6..Pack8, for example
                // BG/GiftBox/Grid/Pack7.
                Transform pack = Path(t, (i < 6 ? gen : "BG/GiftBox/Grid/") + "Pack" + i).transform;
                view.textConternts[i] = Label(pack, "Text", contents[i]);
                view.ClickBtns[i] = Path(pack, "Button", typeof(Button)).GetComponent<Button>();
                view.textBtns[i] = Label(pack, "Button/Text", "buy");
                for (int k = 0; k < pictures[i]; k++)
                {
                    Image image = Picture(pack, "Item" + k);
                    image.sprite = Art("ShopItem" + images.Count);
                    images.Add(image);
                }
            }
            view.ItemSprites = images.ToArray();

            // Skins 0..8: the button with its lock picture, the price, the used/select label and the gem mark.
            view.hooldeButton = new Button[9];
            view.hoodleImage = new Image[9];
            view.hoodleText = new Text[9];
            view.usedText = new Text[9];
            view.DiamondImage = new Image[9];
            for (int i = 0; i < 9; i++)
            {
                // Button and Image go on the same skin object, so hooldeButton[i] and
                // hoodleImage[i] are two components of one object.
                Transform skin = Path(t, "BG/Hoodle/Grid/Skin" + i, typeof(Button), typeof(Image)).transform;
                view.hooldeButton[i] = skin.GetComponent<Button>();
                view.hoodleImage[i] = skin.GetComponent<Image>();
                view.hoodleText[i] = Label(skin, "Price", "200");
                // Each skin's used/select label starts empty and hidden, while every price starts
                // at "200".
                view.usedText[i] = Label(skin, "Used", "");
                Off(view.usedText[i].gameObject);
                view.DiamondImage[i] = Picture(skin, "Diamond");
            }
            return view;
        }

        static UIH_BattleResult HBattleResult(Transform canvas)
        {
            UIH_BattleResult view = View<UIH_BattleResult>(canvas, "Result/Button", "CloseButton");
            Transform t = view.transform;
            Label(t, "Result/CurretScore", "0");
            // Slots 0..10 of the paid rewards (each shown with its parent), and the reward kinds 0..5.
            view.giftItems = Many(11, i => Label(Off(Path(t, "Gifts/Gift" + i)).transform, "Text", ""));
            // The six type pictures Type0..Type5 are stored as GameObjects, and all start hidden.
            view.giftType = Many(6, i => Off(Picture(t, "Types/Type" + i).gameObject));
            return view;
        }

        static UILoopResult LoopResult(Transform canvas)
        {
            UILoopResult view = View<UILoopResult>(canvas, "RebornPanel/ContinueButton", "RebornPanel/RejectButton", "ScorePanel/HomeButton");
            Transform t = view.transform;
            Label(t, "RebornPanel/Title", "continue? watch an ad");
            Label(t, "ScorePanel/Score", "0");
            // Both panels start hidden, so the view shows nothing until one of them is switched
            // on.
            Off(Path(t, "RebornPanel"));
            Off(Path(t, "ScorePanel"));
            return view;
        }

        static UIAwardTip AwardTip(Transform canvas)
        {
            UIAwardTip view = View<UIAwardTip>(canvas, "Button");
            Transform t = view.transform;
            // The three arrays are filled in step for Item0..Item3, so index i of each refers to
            // the same slot; unlike the other marks, these slots are not switched off here.
            view.ItemObjs = Many(4, i => Path(t, "Items/Item" + i));
            view.ItemImages = Many(4, i => Picture(t, "Items/Item" + i + "/Image"));
            view.ItemText = Many(4, i => Label(t, "Items/Item" + i + "/Text", ""));
            return view;
        }
    }
}
