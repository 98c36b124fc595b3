/*
 * Popup that lists up to four awarded items; its OK button closes the current panel through the
 * game controller and plays a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAwardTip : BaseView
{

    private Button OkButton;
    public Image[] ItemImages;
    public Text[] ItemText;

    public GameObject[] ItemObjs;
    static UnityEngine.Events.UnityAction bn;
    void Start()
    {
        OkButton = transform.Find("Button").GetComponent<Button>();
        OkButton.onClick.AddListener(delegate
        {
            GameController._instance.pm.CloseCurrentPanel();
            SoundManager.Instance.PlaySoundAudio("Click");
        });
    }
    public void initAwardTip(int itemNum, Sprite[] ItemSprite, int[] ItemNum)
    {
        // Fills the first itemNum of the four slots from the matching arrays and hides the rest;
        // for example, itemNum 2 shows slots 0 and 1 and hides 2 and 3.
        for (int i = 0; i < 4; i++)
        {
            if (i < itemNum)
            {
                ItemImages[i].sprite = ItemSprite[i];
                ItemText[i].text = ItemNum[i] + "";
                ItemObjs[i].SetActive(true);
            }
            else
            {
                ItemObjs[i].SetActive(false);
            }
        }
    }
}
