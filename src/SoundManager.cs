using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// 声音管理：通过 MasterAudio 按名字播放音效。
/// isStop 不保存：主界面的音乐按钮开局总是显示“开”，所以每次启动声音都是打开的。
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    /// <summary>
    /// 是否已关闭声音
    /// </summary>
    public bool isStop;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 播放音效（Click、Brick、Win、Lost、Flash……）
    /// </summary>
    public void PlaySoundAudio(string name)
    {
        MasterAudio.PlaySound(name);
    }

    /// <summary>
    /// 炸弹砖块爆炸
    /// </summary>
    public void PlayBoomAudio()
    {
        PlaySoundAudio("Boom");
    }

    /// <summary>
    /// 方块接近底线的警告
    /// </summary>
    public void PlayWarningAudio()
    {
        PlaySoundAudio("Warning");
    }

    /// <summary>
    /// 获得星星
    /// </summary>
    public void PlayStarAudio()
    {
        PlaySoundAudio("Star");
    }

    /// <summary>
    /// 关闭所有声音
    /// </summary>
    public void StopSoundAudio()
    {
        MasterAudio.MuteEverything();
        isStop = true;
    }

    /// <summary>
    /// 打开声音
    /// </summary>
    public void OpenSoundAudio()
    {
        MasterAudio.UnmuteEverything();
        isStop = false;
    }
}
