using System.Collections.Generic;
using GracesGames._2DTileMapLevelEditor.Scripts.LevelBuilder;
using UnityEngine;
using UnityEngine.UI;
using static BrickHost.SceneBuilder;

namespace BrickHost
{
    /// <summary>
    /// The prefabs: the ball, the 12 tiles (in the loop table's order), the level tile, the fixed square, the fall effects,
    /// the flash effect and the laser obstacles. They stay dormant under the inactive holder; Instantiate makes active copies.
    /// </summary>
    public static class Prefabs
    {
        const float BallRadius = 0.1f;

        public static void Build(Transform holder, MapRoot map, ShootGun gun, LevelBuilder lb)
        {
            gun.BallPerfabs = Ball(holder);
            float h = Cell / 2;
            Vector2 bl = new Vector2(-h, -h), br = new Vector2(h, -h), tr = new Vector2(h, h), tl = new Vector2(-h, h);
            lb._tiles = new List<Transform>
            {
                Square<ChunkCollider>(holder, "正方形").transform,
                Triangle(holder, "三角形1", bl, br, tl),
                Triangle(holder, "三角形2", bl, br, tr),
                Triangle(holder, "三角形3", br, tr, tl),
                Triangle(holder, "三角形4", bl, tr, tl),
                Switch(holder, "启闭开", false),
                Switch(holder, "启闭关", true),
                Square<BoomSquareCollider>(holder, "炸弹砖块").transform,
                Prop<AdditionCollider>(holder, "+1道具").transform,
                Double(holder),
                Bar(holder, "横向闪电", true),
                Bar(holder, "纵向闪电", false),
            };
            // The lightning power-up drops the same two laser bars as obstacles.
            map.barColliders = new[] { lb._tiles[10].gameObject, lb._tiles[11].gameObject };
            map.flashEffect = Child(holder, "FlashEffect", typeof(SpriteRenderer));
            Resources.RegisterPrefab("Prefab/UI/LevelItems", LevelItem(holder));
            GameObject fixation = Body(holder, "FixationSquare", 12);
            fixation.tag = "Fixation";
            fixation.AddComponent<BoxCollider2D>().size = new Vector2(Cell, Cell);
            Chunk<FixationChunkCollider>(fixation);
            Resources.RegisterPrefab("Prefab/Square/FixationSquare", fixation);
            Resources.RegisterPrefab("Prefab/AddBallFallEffect", Child(holder, "AddBallFallEffect", typeof(SpriteRenderer), typeof(FallDownObj)));
            Resources.RegisterPrefab("Prefab/GemFallEffect", Child(holder, "GemFallEffect", typeof(SpriteRenderer), typeof(FallDownObj)));
        }

        /// <summary>
        /// The ball: a step (MovingForce * fixedDeltaTime = 0.2) stays below the ray length (3.1 * world radius 0.08 = 0.248),
        /// so a ball never passes a surface unseen. The rays start on a line across the ball, perpendicular to its heading.
        /// </summary>
        static GameObject Ball(Transform holder)
        {
            GameObject go = Child(holder, "Ball", typeof(Rigidbody2D), typeof(BezierBase));
            go.layer = 8;
            CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
            circle.radius = BallRadius;
            Child(go.transform, "Sprite", typeof(SpriteRenderer)).transform.localScale = Vector3.one * 0.22f;
            BaseBall ball = go.AddComponent<BaseBall>();
            ball.MovingForce = 10;
            ball.NumOfRays = 10;
            ball.mcollider = circle;
            ball.RayPoint = Many(10, i =>
            {
                Transform point = Child(go.transform, "RayPoint" + i).transform;
                point.localPosition = new Vector3(BallRadius * (2f * i / 9 - 1), 0, 0);
                return point;
            });
            return go;
        }

        /// <summary>A tile root on layer with its "Sprite".</summary>
        static GameObject Body(Transform holder, string name, int layer)
        {
            GameObject go = Child(holder, name);
            go.layer = layer;
            Child(go.transform, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art(name);
            return go;
        }

        /// <summary>The brick parts: score "Text", floating "Text (1)", the inactive "boom" effect, then the collider script.</summary>
        static T Chunk<T>(GameObject go) where T : ChunkCollider
        {
            Child(go.transform, "Text", typeof(TextMesh));
            Child(go.transform, "Text (1)", typeof(TextMesh));
            Off(Child(go.transform, "boom"));
            return go.AddComponent<T>();
        }

        static T Square<T>(Transform holder, string name) where T : ChunkCollider
        {
            GameObject go = Body(holder, name, 10);
            go.AddComponent<BoxCollider2D>().size = new Vector2(Cell, Cell);
            return Chunk<T>(go);
        }

        static Transform Triangle(Transform holder, string name, params Vector2[] points)
        {
            GameObject go = Body(holder, name, 10);
            go.AddComponent<PolygonCollider2D>().points = points;
            Chunk<ChunkCollider>(go).isSquare = false;
            return go.transform;
        }

        static Transform Switch(Transform holder, string name, bool closed)
        {
            SwitchChunkCollider chunk = Square<SwitchChunkCollider>(holder, name);
            Transform sprite = chunk.transform.Find("Sprite");
            sprite.gameObject.AddComponent<Animator>();
            Child(sprite, "lSprite", typeof(SpriteRenderer));
            chunk.isClosed = closed;
            return chunk.transform;
        }

        /// <summary>Props (layer 11) are triggers the balls fly through.</summary>
        static T Prop<T>(Transform holder, string name) where T : PropBaseCollider
        {
            GameObject go = Body(holder, name, 11);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(0.6f, 0.6f);
            box.isTrigger = true;
            return go.AddComponent<T>();
        }

        static Transform Double(Transform holder)
        {
            DoubleBallCollider prop = Prop<DoubleBallCollider>(holder, "X2道具");
            prop.doubleSpriteChange = Art("X2道具_used");
            return prop.transform;
        }

        static Transform Bar(Transform holder, string name, bool horizontal)
        {
            BarCollider bar = Prop<BarCollider>(holder, name);
            bar.Direction = horizontal;
            Off(Child(bar.transform, "effects_shandian"));
            return bar.transform;
        }

        /// <summary>The level tile of the main view: "BG" button, "BG/Lock", "BG/UnLock" with its "Title", three stars.</summary>
        static GameObject LevelItem(Transform holder)
        {
            GameObject go = Child(holder, "LevelItems", typeof(RectTransform));
            Transform t = go.transform;
            Path(t, "BG", typeof(Button), typeof(Image));
            Path(t, "BG/Lock", typeof(Text)).GetComponent<Text>().text = "locked";
            Off(Path(t, "BG/UnLock"));
            Path(t, "BG/UnLock/Title", typeof(Text));
            Transform stars = Path(t, "BG/Stars").transform;
            go.AddComponent<levelItem>().stars = Many(3, i => Views.Star(stars));
            return go;
        }
    }
}
