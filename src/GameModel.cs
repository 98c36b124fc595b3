/// <summary>
/// 游戏模式：主界面（选关）、关卡模式、挑战模式（100球）、无限模式
/// </summary>
public enum GameModel
{
    UILevel,
    LevelBattle,
    H_Battle,
    C_Battle
}
