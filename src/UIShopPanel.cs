/*
 * Runs the shop panel, which has three toggled sections, a rewarded video, nine purchase buttons
 * and nine selectable ball skins. Start looks up its controls, loads the used, unused and locked
 * sprites, wires every button, and then draws the skin grid. Each skin click goes to UpdateHoodle.
 * It unlocks the skin for 200 gems or makes it the current skin, then redraws the grid through
 * InitShopHoodle. Each purchase button calls DoIapPurchase. A result of 1 reaches SwitchPurchaser,
 * which adds gems or props to mGameData and shows an award tip. All balances and unlock flags live
 * in the shared mGameData, not in this panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShopPanel : BaseView
{
    //三个商店toggle
    public Toggle[] shopToggle;
    //自身预制
    private Transform genObj;
    /// <summary>
    /// genObj, hoodleObj and giftBoxObj are assigned only inside OnValueChange, so they stay null
    /// until a toggle first changes.
    /// </summary>
    private Transform hoodleObj;
    private Transform giftBoxObj;
    //关闭按钮
    private Button closeButton;
    //视频
    private Button shopVedioButton;
    //皮肤文字
    public Text[] hoodleText;
    //皮肤是否使用
    public Text[] usedText;
    //皮肤锁
    public Image[] hoodleImage;
    //皮肤按钮
    public Button[] hooldeButton;
    //皮肤金币的显示
    public Image[] DiamondImage;
    //商店商品
    public Text[] textConternts;
    //商店商品点击按钮
    public Button[] ClickBtns;
    //显示价格
    public Text[] textBtns;
    //显示物品的图片
    public Image[] ItemSprites;
    //是否使用
    private Sprite usedSprite;
    /// <summary>
    /// Loaded from Resources in Start. usedSprite marks the current skin, unUsedSprite an unlocked
    /// but unselected skin, and defaultSprite a locked skin.
    /// </summary>
    private Sprite unUsedSprite;
    private Sprite defaultSprite;

    private void Start()
    {
        // The lookups and sprite loads run before any listener is wired or the grid is drawn,
        // because InitShopHoodle needs these sprites.
        closeButton = transform.Find("CloseButton").GetComponent<Button>();
        usedSprite = Resources.Load<Sprite>("Prefab/Textures/Used");
        unUsedSprite = Resources.Load<Sprite>("Prefab/Textures/UnUsed");
        defaultSprite = Resources.Load<Sprite>("Prefab/Textures/key");
        // The video button is found by a fixed child path under the first section, so renaming any
        // node on that path makes this lookup fail.
        shopVedioButton = transform.Find("BG/Gen/Scroll/ViewPort/Grid/GenShopItem/BG/Item/Button").GetComponent<Button>();
        closeButton.onClick.AddListener(OnCloseButtonClick);
        shopVedioButton.onClick.AddListener(OnShopVedioButtonClick);
        AddButtonListen();
        AddhoodleButtonListen();
        // Draws the skin grid once on open. Later changes redraw it through UpdateHoodle.
        InitShopHoodle();
    }

    /// <summary>
    /// 切换toggle
    /// </summary>
    public void OnValueChange(bool isOn)
    {
        // The three section roots are looked up again on every call, so this works even if it
        // fires before Start.
        genObj = transform.Find("BG/Gen");
        hoodleObj = transform.Find("BG/Hoodle");
        giftBoxObj = transform.Find("BG/GiftBox");
        // The first toggle that is on decides the visible section: 0 shows Gen, 1 shows Hoodle, 2
        // shows GiftBox. If no toggle is on, the sections keep their current state.
        for (int i = 0; i < shopToggle.Length; i++)
        {
            if (shopToggle[i].isOn)
            {
                if(i == 0)
                {
                    genObj.gameObject.SetActive(true);
                    hoodleObj.gameObject.SetActive(false);
                    giftBoxObj.gameObject.SetActive(false);
                }
                else if(i == 1)
                {
                    genObj.gameObject.SetActive(false);
                    hoodleObj.gameObject.SetActive(true);
                    giftBoxObj.gameObject.SetActive(false);
                }
                else if(i == 2)
                {
                    genObj.gameObject.SetActive(false);
                    hoodleObj.gameObject.SetActive(false);
                    giftBoxObj.gameObject.SetActive(true);
                }
                // Returns after the first matching toggle, so toggles after it are never checked.
                return;
            }
        }
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnCloseButtonClick()
    {
        GameController._instance.pm.CloseCurrentPanel();
        // The panel closes first. OnBattle is then set back only when the game mode is
        // LevelBattle.
        if (mGameData.mGameModel == GameModel.LevelBattle)
            mGameData.OnBattle = true;
    }
    /// <summary>
    /// 观看视频
    /// </summary>
    private void OnShopVedioButtonClick()
    {
        // Only the first callback passed to ShowAd grants a reward. The third callback is empty
        // and the other two are null.
        AdShow.ShowAd(() =>
        {
            // Adds 20 gems, shows the amount with the first item sprite, and refreshes the main
            // panel's total.
            mGameData.CurrentGems += 20;
            OnInOneSingTips(ItemSprites[0].sprite, 20);
            PanelManager.instance.uiMain.UpdateTotalStar();
        }, null, () =>
        {
        }, null);
    }

    /// <summary>
    /// 商店显示按钮
    /// </summary>
    private void AddButtonListen()
    {
        // Each lambda passes a literal index 0 to 8, so ClickBtns must hold at least nine buttons.
        // Button N buys product ID N.
        ClickBtns[0].onClick.AddListener(() =>
        {
            initPurchaserlistener(0);
        });
        ClickBtns[1].onClick.AddListener(() =>
        {
            initPurchaserlistener(1);
        });
        ClickBtns[2].onClick.AddListener(() =>
        {
            initPurchaserlistener(2);
        });
        ClickBtns[3].onClick.AddListener(() =>
        {
            initPurchaserlistener(3);
        });
        ClickBtns[4].onClick.AddListener(() =>
        {
            initPurchaserlistener(4);
        });
        ClickBtns[5].onClick.AddListener(() =>
        {
            initPurchaserlistener(5);
        });
        ClickBtns[6].onClick.AddListener(() =>
        {
            initPurchaserlistener(6);
        });
        ClickBtns[7].onClick.AddListener(() =>
        {
            initPurchaserlistener(7);
        });
        ClickBtns[8].onClick.AddListener(() =>
        {
            initPurchaserlistener(8);
        });
    }

    /// <summary>
    /// 皮肤按钮
    /// </summary>
    private void AddhoodleButtonListen()
    {
        // Skin button N always refers to skin N, so hooldeButton and the other skin arrays need at
        // least nine entries.
        hooldeButton[0].onClick.AddListener(() =>
        {
            UpdateHoodle(0);
        });
        hooldeButton[1].onClick.AddListener(() =>
        {
            UpdateHoodle(1);
        });
        hooldeButton[2].onClick.AddListener(() =>
        {
            UpdateHoodle(2);
        });
        hooldeButton[3].onClick.AddListener(() =>
        {
            UpdateHoodle(3);
        });
        hooldeButton[4].onClick.AddListener(() =>
        {
            UpdateHoodle(4);
        });
        hooldeButton[5].onClick.AddListener(() =>
        {
            UpdateHoodle(5);
        });
        hooldeButton[6].onClick.AddListener(() =>
        {
            UpdateHoodle(6);
        });
        hooldeButton[7].onClick.AddListener(() =>
        {
            UpdateHoodle(7);
        });
        hooldeButton[8].onClick.AddListener(() =>
        {
            UpdateHoodle(8);
        });
    }
    /// <summary>
    /// 皮肤设置
    /// </summary>
    private void InitShopHoodle()
    {
        // Marks the current skin first: its text is hidden, "in use" is shown, and the used sprite
        // is set.
        int perfabID = mGameData.CurrentBallPerfabs;
        //正在使用
        hoodleText[perfabID].gameObject.SetActive(false);
        usedText[perfabID].gameObject.SetActive(true);
        usedText[perfabID].text = "in use";
        hoodleImage[perfabID].sprite = usedSprite;
        DiamondImage[perfabID].gameObject.SetActive(false);
        //遍历数据
        for (int i = 0; i < mGameData.DBBallPerfabs.Count; i++)
        {
            // Unlock flags are keyed by the index as a string, for example skin 3 is "3", so the
            // keys must run from "0" to Count-1 to match the loop.
            bool isUnlock = mGameData.DBBallPerfabs[i + string.Empty];
            //可以选择 不在使用
            if (isUnlock == true && i != perfabID)
            {
                // An unlocked skin that is not current shows "select" with the unused sprite, and
                // its price icon is hidden.
                hoodleText[i].gameObject.SetActive(false);
                usedText[i].gameObject.SetActive(true);
                usedText[i].text = "select";
                DiamondImage[i].gameObject.SetActive(false);
                hoodleImage[i].sprite = unUsedSprite;
            }
            //未解锁
            else if (isUnlock == false)
            {
                // A locked skin shows a price of 200 with the diamond icon and the locked sprite.
                DiamondImage[i].gameObject.SetActive(true);
                hoodleText[i].text = "200";
                hoodleImage[i].sprite = defaultSprite;
            }
        }
    }
    //根据索引来更新
    private void UpdateHoodle(int index)
    {
        int perfabID = mGameData.CurrentBallPerfabs;
        // isUnlock is read before any purchase and is not refreshed. A click that buys a skin
        // therefore does not equip it, and a second click is needed. If the skin is locked and
        // gems are below 200, nothing changes apart from the redraw.
        bool isUnlock = mGameData.DBBallPerfabs[index + string.Empty];//自己点击的
                                                                      //满足可以通过金币解锁的条件
        if (isUnlock == false && mGameData.CurrentGems >= 200)
        {
            //点击位置左移
            RectTransform rect = hoodleText[index].GetComponent<RectTransform>();
            // Shifts the price text 30 units left on each purchase of this skin.
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x - 30, rect.anchoredPosition.y);
            hoodleText[index].gameObject.SetActive(false);
            usedText[index].gameObject.SetActive(true);
            usedText[index].text = "select";
            hoodleImage[index].sprite = unUsedSprite;
            DiamondImage[index].gameObject.SetActive(false);
            //保存数据
            mGameData.DBBallPerfabs[index + string.Empty] = true;
            //扣钱
            mGameData.CurrentGems -= 200;
            // The flag and the balance are written to mGameData before the main panel's total is
            // refreshed, so the total shows the new balance.
            PanelManager.instance.uiMain.UpdateTotalStar();
        }
        else
        {
            //钱不够
        }
        //如果点击的是可以佩戴的 并且满足了选择条件
        //点击佩戴时,原本佩戴的会恢复成选择状态
        //点击佩戴的会显示正在使用
        if (perfabID != index && isUnlock)
        {
            // Runs only for an already unlocked skin other than the current one. It switches
            // CurrentBallPerfabs to the clicked index, so the redraw that follows marks the old
            // skin "select" and the new one "in use".
            usedText[perfabID].text = "select";
            hoodleImage[index].sprite = unUsedSprite;
            usedText[index].text = "in use";
            mGameData.CurrentBallPerfabs = index;
            hoodleImage[index].sprite = usedSprite;
        }
        // The full redraw runs on every click, including failed ones, so every label and sprite
        // matches mGameData.
        InitShopHoodle();
    }

    private void initPurchaserlistener(int ID)
    {
        // The purchase result arrives through a callback. Only result 1 grants the product; 0 and
        // any other value do nothing.
        GameController._instance.purchaser.DoIapPurchase(ID, (result) =>
        {
            if (result == 0)
            {

            }
            else if (result == 1)
            {
                SwitchPurchaser(ID);
            }
        });
    }

    private void SwitchPurchaser(int ID)
    {
        // The click sound plays for every ID, including IDs that fall to default.
        SoundManager.Instance.PlaySoundAudio("Click");
        // IDs 0 to 5 add only gems: 100, 200, 650, 1500, 10000 and 5000? No: 100, 200, 650, 1500,
        // 3500 and 10000 in turn. Each shows one award tip with ItemSprites[ID].
        switch (ID)
        {
            case 0:
                {
                    mGameData.CurrentGems += 100;
                    OnInOneSingTips(ItemSprites[0].sprite, 100);
                }
                break;
            case 1:
                {
                    mGameData.CurrentGems += 200;
                    OnInOneSingTips(ItemSprites[1].sprite, 200);
                }
                break;
            case 2:
                {
                    mGameData.CurrentGems += 650;
                    OnInOneSingTips(ItemSprites[2].sprite, 650);
                }
                break;
            case 3:
                {
                    mGameData.CurrentGems += 1500;
                    OnInOneSingTips(ItemSprites[3].sprite, 1500);
                }
                break;
            case 4:
                {
                    mGameData.CurrentGems += 3500;
                    OnInOneSingTips(ItemSprites[4].sprite, 3500);
                }
                break;
            case 5:
                {
                    mGameData.CurrentGems += 10000;
                    OnInOneSingTips(ItemSprites[5].sprite, 10000);
                }
                break;
            case 6:
                {
                // Bundles 6 and 7 add gems plus equal counts of props "0" and "4". Bundle 6 gives
                // 5000, 15, 15 and bundle 7 gives 10000, 35, 35. The tip arrays list them in that
                // same order.
                mGameData.CurrentGems += 5000;
                mGameData.DBPropNums["0"] += 15;
                mGameData.DBPropNums["4"] += 15;
                // The sprite array and the number array are matched by position, so
                // ItemSprites[6..8] must show gems, prop "0" and prop "4" in that order.
                Sprite[] FirstIventorySprites = new Sprite[] { ItemSprites[6].sprite,ItemSprites[7].sprite, ItemSprites[8].sprite };

                int[] FirstIventoryNumber = new int[3] { 5000, 15, 15 };

                GameController._instance.OpenUIAwardTip(3, FirstIventorySprites, FirstIventoryNumber);
                }
                break;
            case 7:
                {
                    mGameData.CurrentGems += 10000;
                    mGameData.DBPropNums["0"] += 35;
                    mGameData.DBPropNums["4"] += 35;
                Sprite[] SecondIventorySprites = new Sprite[] { ItemSprites[9].sprite, ItemSprites[10].sprite, ItemSprites[11].sprite };

                int[] SecondIventoryNumber = new int[3] { 10000, 35, 35 };

                GameController._instance.OpenUIAwardTip(3, SecondIventorySprites, SecondIventoryNumber);
                }
                break;
            case 8:
                {
                    mGameData.DBPropNums["0"] += 50;
                    mGameData.DBPropNums["2"] += 50;
                    mGameData.DBPropNums["3"] += 50;
                    mGameData.DBPropNums["4"] += 50;

                    // Bundle 8 adds 50 each of props "0", "2", "3" and "4" and no gems. Its tip
                    // uses ItemSprites[12..15], so ItemSprites must hold at least 16 entries.
                    Sprite[] allIventorySprites = new Sprite[] { ItemSprites[12].sprite, ItemSprites[13].sprite, ItemSprites[14].sprite, ItemSprites[15].sprite };

                int[] allIventoryNumber = new int[4] { 50, 50, 50, 50 };

                GameController._instance.OpenUIAwardTip(4, allIventorySprites, allIventoryNumber);
                }
                break;
            default:
                break;
        }
        // The main panel's total is refreshed after every ID, including default.
        PanelManager.instance.uiMain.UpdateTotalStar();
    }

    public void OnInOneSingTips(Sprite ItemSprite,int ItemNum)
    {
        // Wraps a single sprite and amount into one-element arrays and opens the award tip with a
        // count of 1.
        Sprite[] IventorySprites = new Sprite[] { ItemSprite };

            int[] IventoryNumber = new int[1] { ItemNum };

            GameController._instance.OpenUIAwardTip(1, IventorySprites, IventoryNumber);
    }
}
