/// <summary>
/// 方块的类型：普通、宝石、启闭、炸弹、固定。
/// Normal 排在第一位，是默认值。
/// </summary>
public enum ColliderSquareType
{
    Normal,
    Diamond,
    Switch,
    Boom,
    fixation
}
