/*
 * Loads level and challenge map text from Resources and turns it into tiles. Awake collects the
 * numbered assets, and the Get methods return one map or star file by name. LoadLevelUsingStr
 * clears the parent, parses the map text line by line, then instantiates, places and initialises
 * each tile and keeps it in _LevelTran.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GracesGames._2DTileMapLevelEditor.Scripts.LevelBuilder
{
    /// <summary>
    /// 关卡搭建：读取 Resources 里的关卡（Levels/levelN）和挑战地图（Maps/Map_N），把方块放到 TileLevelParent 下。
    /// 地图文本每行一个方块：“预制体序号 x y 耐久”（序号为 _tiles 的下标，道具的耐久不用；# 开头为注释）。
    /// 星级文件 levelN_star / Map_N_star 为 {"OneStart":"..","TwoStart":"..","ThreeStart":".."}。
    /// </summary>
    public class LevelBuilder : MonoBehaviour
    {
        /// <summary>
        /// 方块的父物体，一格为一个本地单位
        /// </summary>
        public GameObject TileLevelParent;
        /// <summary>
        /// 方块预制体：0 正方形，1..4 三角形1..4，5 启闭开，6 启闭关，7 炸弹砖块，8 +1道具，9 X2道具，10 横向闪电，11 纵向闪电
        /// </summary>
        public List<Transform> _tiles;
        /// <summary>
        /// 当前地图的方块
        /// </summary>
        public List<Transform> _LevelTran = new List<Transform>();
        /// <summary>
        /// 关卡数据 level1..levelN
        /// </summary>
        public TextAsset[] levelCount;
        /// <summary>
        /// 挑战地图 Map_1..Map_N
        /// </summary>
        public TextAsset[] H_BattleCount;

        void Awake()
        {
            levelCount = LoadNumbered("Levels/level");
            H_BattleCount = LoadNumbered("Maps/Map_");
        }

        /// <summary>
        /// 依次读取 prefix1、prefix2……直到缺少为止
        /// </summary>
        static TextAsset[] LoadNumbered(string prefix)
        {
            List<TextAsset> list = new List<TextAsset>();
            // Counting stops at the first gap: with level1, level2 and level4 present, only two
            // assets are loaded.
            for (int n = 1; ; n++)
            {
                TextAsset asset = Resources.Load<TextAsset>(prefix + n);
                if (asset == null)
                {
                    return list.ToArray();
                }
                list.Add(asset);
            }
        }

        /// <summary>
        /// 关卡地图，name 如 "level1"
        /// </summary>
        public string GetLevelData(string name)
        {
            return Resources.Load<TextAsset>("Levels/" + name).text;
        }

        /// <summary>
        /// 关卡星级分数线
        /// </summary>
        public string GetBattleData(string name)
        {
            return Resources.Load<TextAsset>("Levels/" + name + "_star").text;
        }

        /// <summary>
        /// 挑战地图，name 如 "Map_1"
        /// </summary>
        public string GetH_BallData(string name)
        {
            return Resources.Load<TextAsset>("Maps/" + name).text;
        }

        /// <summary>
        /// 挑战地图星级分数线
        /// </summary>
        public string GetH_BattleGiftData(string name)
        {
            return Resources.Load<TextAsset>("Maps/" + name + "_star").text;
        }

        /// <summary>
        /// 清掉旧地图，按地图文本摆放方块并设置耐久
        /// </summary>
        public void LoadLevelUsingStr(string str)
        {
            Transform parent = TileLevelParent.transform;
            // 先移出父物体再销毁：Destroy 在帧末才生效，同一帧里克隆的预览只应有新地图
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Transform child = parent.GetChild(i);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
            _LevelTran.Clear();

            // Blank lines, including the empty pieces between a carriage return and a line feed,
            // are dropped.
            string[] lines = str.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Lines with fewer than three fields are skipped, and so are lines whose first
                // field starts with #.
                if (parts.Length < 3 || parts[0].StartsWith("#"))
                {
                    continue;
                }
                // The line "0 3 5 12" places prefab 0 at local (3, 5) with durability 12, and a
                // line without a fourth field gets durability 0. A field that is not a whole
                // number makes int.Parse throw, and an index outside _tiles throws as well.
                int index = int.Parse(parts[0]);
                int x = int.Parse(parts[1]);
                int y = int.Parse(parts[2]);
                int score = parts.Length > 3 ? int.Parse(parts[3]) : 0;

                Transform tile = Instantiate(_tiles[index].gameObject).transform;
                tile.SetParent(parent, false);
                // The position is set after parenting, so x and y count in the parent's local
                // units, one cell each.
                tile.localPosition = new Vector3(x, y, 0);
                // Renaming the tile to the prefab's name drops the "(Clone)" suffix that
                // Instantiate adds.
                tile.name = _tiles[index].name;

                ChunkCollider chunk = tile.GetComponent<ChunkCollider>();
                if (chunk != null)
                {
                    chunk.initChunk(score);
                    // 重玩时从 TotalScore 恢复耐久（Awake 里记下的是预制体上的分数）
                    chunk.TotalScore = score;
                }
                else
                {
                    PropBaseCollider prop = tile.GetComponent<PropBaseCollider>();
                    if (prop != null)
                    {
                        // Props ignore the durability field and always get 1.
                        prop.InitProp(1);
                    }
                }
                _LevelTran.Add(tile);
            }
        }
    }
}
