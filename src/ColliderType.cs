/// <summary>
/// 碰撞体的种类：方块、道具、墙。
/// Chunk 排在第一位，是默认值：ChunkCollider 自己不设置 colliderType。
/// </summary>
public enum ColliderType
{
    Chunk,
    Prop,
    Wall
}
