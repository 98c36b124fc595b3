using System;
using System.Reflection;
using GracesGames._2DTileMapLevelEditor.Scripts.LevelBuilder;
using UnityEngine;

namespace BrickHost
{
    /// <summary>
    /// Builds the scene the editor would have held: the main camera, GameController, MapRoot (ShootGun, Dangerous, the four walls,
    /// the LevelBuilder), Testttt and the canvas with the views. Every root is built inactive, wired, then activated, so each Awake
    /// sees its inspector values. The prefabs stay dormant under the inactive "Prefabs" holder.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>One grid cell of a tile in local units (TileLevelParent has scale 0.5), less a small gap.</summary>
        public const float Cell = 0.95f;

        static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent");

        /// <summary>Builds the scene and returns the canvas.</summary>
        public static Transform Build()
        {
            GameObject prefabs = Root("Prefabs");

            GameObject camera = Root("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(2.5f, 4, -10);
            Camera cam = camera.AddComponent<Camera>();
            // The field x -0.3..5.3, y 0..8 around the camera's (2.5, 4).
            cam.orthographicSize = Mathf.Max(4f, 2.8f * cam.pixelHeight / cam.pixelWidth);
            camera.AddComponent<ShakeCamera>();

            GameObject controller = Root("GameController");
            GameController gc = controller.AddComponent<GameController>();
            PanelManager pm = controller.AddComponent<PanelManager>();
            controller.AddComponent<SoundManager>();
            controller.AddComponent<InputManager>();
            controller.AddComponent<Purchaser>();

            GameObject mapGo = Root("MapRoot");
            Transform m = mapGo.transform;
            // MapRoot sits at the gun: the recall flies balls to points relative to its x, in the ball list's local space.
            m.position = new Vector3(2.5f, 0.75f, 0);
            MapRoot map = mapGo.AddComponent<MapRoot>();
            GameObject gunGo = Child(m, "ShootGun");
            gunGo.transform.position = new Vector3(2.5f, 0.75f, 0);
            Child(gunGo.transform, "Balllist");
            Child(gunGo.transform, "PlusSpeed", typeof(Animator));
            ShootGun gun = gunGo.AddComponent<ShootGun>();
            gun.lineRenderer = gunGo.AddComponent<LineRenderer>();
            gun.spriteBallSkin = Many(9, i => Art("Ball" + i));
            Off(Child(m, "Dangerous", typeof(Animator)));
            // The walls stand just outside the balls' clamp (x -0.3..5.3, y 0..8), so no ray starts inside one.
            Wall(m, "WallButtom", new Vector2(2.5f, -0.35f), new Vector2(7, 0.5f));
            Wall(m, "WallLeft", new Vector2(-0.65f, 4), new Vector2(0.5f, 9));
            Wall(m, "WallRight", new Vector2(5.65f, 4), new Vector2(0.5f, 9));
            Wall(m, "WallTop", new Vector2(2.5f, 8.35f), new Vector2(7, 0.5f));
            GameObject builder = Child(m, "LevelBuilder");
            GameObject tiles = Child(builder.transform, "TileLevelParent");
            tiles.transform.position = new Vector3(0, 0.9f, 0);
            tiles.transform.localScale = Vector3.one * 0.5f;
            LevelBuilder lb = builder.AddComponent<LevelBuilder>();
            lb.TileLevelParent = tiles;
            map.levelBuilder = lb;
            gc.mapRoot = map;
            Prefabs.Build(prefabs.transform, map, gun, lb);

            GameObject test = Root("Testttt");
            test.AddComponent<Testttt>();

            GameObject canvas = Root("Canvas");
            canvas.AddComponent<RectTransform>();
            Views.Build(canvas.transform, pm);

            foreach (GameObject root in new[] { camera, controller, mapGo, test, canvas })
            {
                root.SetActive(true);
            }
            return canvas.transform;
        }

        static void Wall(Transform parent, string name, Vector2 center, Vector2 size)
        {
            GameObject wall = Child(parent, name, typeof(WallCollider));
            wall.layer = 9;
            wall.transform.position = center;
            wall.AddComponent<BoxCollider2D>().size = size;
        }

        /// <summary>A scene root kept inactive while it is built.</summary>
        static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>A new child named name with the given components; children of UI objects are UI objects (RectTransform).</summary>
        public static GameObject Child(Transform parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (parent is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            return With(go, components);
        }

        /// <summary>The object at path under root, creating the missing parts; the components go on the last one.</summary>
        public static GameObject Path(Transform root, string path, params Type[] components)
        {
            Transform t = root;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                t = next != null ? next : Child(t, part).transform;
            }
            return With(t.gameObject, components);
        }

        static GameObject With(GameObject go, Type[] components)
        {
            foreach (Type type in components)
            {
                addComponent.MakeGenericMethod(type).Invoke(go, null);
            }
            return go;
        }

        public static GameObject Off(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        public static T[] Many<T>(int count, Func<int, T> make)
        {
            T[] items = new T[count];
            for (int i = 0; i < count; i++)
            {
                items[i] = make(i);
            }
            return items;
        }

        /// <summary>Placeholder art (missing art is a blank sprite).</summary>
        public static Sprite Art(string name)
        {
            return Resources.Load<Sprite>("Prefab/Textures/" + name);
        }
    }
}
