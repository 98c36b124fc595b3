/*
 * Builds the text of the show command from the live scene: the top view's texts, level tiles and
 * usable buttons, then a grid of the board, then a state summary read from the game controller and
 * mGameData. TopView and PathOf are shared with Game: TopView decides which view takes clicks, and
 * PathOf writes paths in the name#n form that Game's Find reads back, so a path copied from show
 * output can be clicked.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace BrickHost
{
    /// <summary>What `show` prints: the visible views, the board and the game state.</summary>
    public static class Report
    {
        /// <summary>
        /// The marks that Cell returns, printed above the board grid.
        /// </summary>
        const string Legend = "N brick score (t triangle, b boom, o/c switch open/closed, d diamond), F fixed, + extra ball, x double, -/| laser";
        /// <summary>
        /// Index i names the item count stored under the key i.ToString(), so key "2" is printed as
        /// destroy. A missing key prints 0, because TryGetValue sets the out value to its default.
        /// </summary>
        static readonly string[] Items = { "earthquake", "addBall", "destroy", "flash", "fixation" };

        public static string Show(Transform canvas)
        {
            StringBuilder sb = new StringBuilder();
            Transform top = TopView(canvas);
            for (int i = 0; i < canvas.childCount; i++)
            {
                Transform view = canvas.GetChild(i);
                // Only the top view is listed in full. Other active views get one line saying what
                // covers them, and inactive ones are left out.
                if (view == top)
                {
                    ShowView(sb, view);
                }
                else if (view.gameObject.activeSelf)
                {
                    sb.AppendLine("[" + view.name + "] (covered by " + top.name + ")");
                }
            }
            ShowBoard(sb);
            ShowState(sb);
            return sb.ToString();
        }

        /// <summary>The view drawn on top (the last visible child of the canvas); the views below it take no clicks.</summary>
        public static Transform TopView(Transform canvas)
        {
            // The last active child is taken, because later siblings draw over earlier ones in
            // Unity UI. Returns null when no view is active.
            for (int i = canvas.childCount - 1; i >= 0; i--)
            {
                if (canvas.GetChild(i).gameObject.activeSelf)
                {
                    return canvas.GetChild(i);
                }
            }
            return null;
        }

        static void ShowView(StringBuilder sb, Transform view)
        {
            sb.AppendLine("[" + view.name + "]");
            foreach (Text text in view.GetComponentsInChildren<Text>())
            {
                // GetComponentsInChildren without includeInactive skips inactive objects. Texts
                // inside level tiles are left out here because the levels line sums up those
                // tiles.
                if (text.enabled && InLevelItem(text.transform) == null)
                {
                    sb.AppendLine("  " + PathOf(text.transform, view) + "=" + text.text);
                }
            }
            List<string> levels = new List<string>();
            foreach (levelItem item in view.GetComponentsInChildren<levelItem>())
            {
                int stars = 0;
                foreach (GameObject star in item.stars)
                {
                    stars += star.activeSelf ? 1 : 0;
                }
                // Stars are counted by activeSelf, so an unlocked level with two of its three
                // stars shown reads "3 open **".
                levels.Add(item.LevelID + (item.IsUnLock() ? " open" : " locked") + (stars > 0 ? " " + new string('*', stars) : ""));
            }
            if (levels.Count > 0)
            {
                sb.AppendLine("  levels (click .../Content/LevelItems(Clone)#N/BG): " + string.Join(", ", levels));
            }
            List<string> buttons = new List<string>();
            foreach (Button button in view.GetComponentsInChildren<Button>())
            {
                if (button.enabled && button.interactable && InLevelItem(button.transform) == null)
                {
                    buttons.Add(PathOf(button.transform, view));
                }
            }
            sb.AppendLine("  buttons: " + string.Join(", ", buttons));
        }

        /// <summary>
        /// The walk starts at t itself and climbs through all its parents, so any object anywhere
        /// inside a level tile is matched.
        /// </summary>
        static levelItem InLevelItem(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                levelItem item = t.GetComponent<levelItem>();
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>The bricks and props under TileLevelParent by their grid cell (local position), rows 12..0 top-down.</summary>
        static void ShowBoard(StringBuilder sb)
        {
            // 13 rows (y 0..12) by 11 columns (x 0..10), indexed [y, x].
            string[,] cells = new string[13, 11];
            bool any = false;
            Transform parent = GameController._instance.mapRoot.levelBuilder.TileLevelParent.transform;
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform tile = parent.GetChild(i);
                BaseCollider collider = tile.GetComponent<BaseCollider>();
                // Local positions round to the nearest cell, so a tile at (3.02, 7.49) lands in
                // column 3, row 7. Tiles outside the grid are skipped, and a later tile in the
                // same cell overwrites an earlier one.
                int x = (int)System.Math.Round(tile.localPosition.x), y = (int)System.Math.Round(tile.localPosition.y);
                string cell = collider == null || !tile.gameObject.activeInHierarchy ? null : Cell(collider);
                if (cell != null && x >= 0 && x <= 10 && y >= 0 && y <= 12)
                {
                    cells[y, x] = cell;
                    any = true;
                }
            }
            if (!any)
            {
                sb.AppendLine("board: empty");
                return;
            }
            sb.AppendLine("board (" + Legend + "):");
            sb.Append("    ");
            for (int x = 0; x <= 10; x++)
            {
                sb.Append(x.ToString().PadLeft(4));
            }
            sb.AppendLine();
            // Columns 0..10 are padded to width 4 each. Rows print from 12 down to 0, and empty
            // cells show as ".".
            for (int y = 12; y >= 0; y--)
            {
                sb.Append(y.ToString().PadLeft(4));
                for (int x = 0; x <= 10; x++)
                {
                    sb.Append((cells[y, x] ?? ".").PadLeft(4));
                }
                sb.AppendLine();
            }
        }

        /// <summary>A live tile's mark, or null for a destroyed, used or hidden one.</summary>
        static string Cell(BaseCollider collider)
        {
            // Destroyed tiles and tiles whose collider is disabled are dropped before any type
            // test.
            if (collider.isDestory || !collider.mboxCollier.enabled)
            {
                return null;
            }
            // FixationChunkCollider is a ChunkCollider (Prefabs passes it to Chunk<T>), so it must
            // be tested first or it would print as a scored brick.
            if (collider is FixationChunkCollider)
            {
                return "F";
            }
            ChunkCollider chunk = collider as ChunkCollider;
            if (chunk != null)
            {
                SwitchChunkCollider sw = chunk as SwitchChunkCollider;
                // Kinds are tested in this order: switch, boom, diamond, triangle, plain. A closed
                // switch with score 5 prints "5c", and a plain square with score 12 prints "12".
                string kind = sw != null ? (sw.isClosed ? "c" : "o") : chunk is BoomSquareCollider ? "b" : chunk.isDiamond ? "d" : !chunk.isSquare ? "t" : "";
                return chunk.Score + kind;
            }
            PropBaseCollider prop = collider as PropBaseCollider;
            if (prop == null || prop.HasUsed)
            {
                return null;
            }
            BarCollider bar = prop as BarCollider;
            return bar != null ? (bar.Direction ? "-" : "|") : prop is DoubleBallCollider ? "x" : "+";
        }

        static void ShowState(StringBuilder sb)
        {
            ShootGun gun = GameController._instance.mapRoot.shootGun;
            List<string> items = new List<string>();
            for (int i = 0; i < Items.Length; i++)
            {
                int count;
                mGameData.DBPropNums.TryGetValue(i.ToString(), out count);
                items.Add(Items[i] + ":" + count);
            }
            sb.AppendLine("state: mode=" + mGameData.mGameModel + " OnBattle=" + mGameData.OnBattle + " level=" + mGameData.currentLevel
                + " score=" + mGameData.CurrentScore + " gems=" + mGameData.CurrentGems
                + " balls=" + gun.Balllist.Count + " BallNum=" + mGameData.BallNum + " drop=" + Point(mGameData.dropPoint)
                + " sound=" + (DarkTonic.MasterAudio.MasterAudio.IsMuted ? "muted" : "on")
                + (gun.Balllist.Count > 0 ? " ball1=" + Point(gun.Balllist[0].transform.position)
                    + " skin=" + gun.Balllist[0].transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite.name : ""));
            sb.AppendLine("  successStars=" + mGameData.successStars + " totalStars=" + mGameData.TotalScore
                + " thresholds=" + mGameData.oneStar + "/" + mGameData.twoStar + "/" + mGameData.threeStar
                + " items=" + string.Join(",", items) + " timeScale=" + Time.timeScale.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>The path of t below root; a name shared by siblings gets "#n" (1-based), as the click command reads it.</summary>
        public static string PathOf(Transform t, Transform root)
        {
            List<string> parts = new List<string>();
            for (; t != null && t != root; t = t.parent)
            {
                Transform parent = t.parent;
                int index = 0, count = 0;
                // Counts the siblings that share t's name and records t's 1-based rank among them.
                // The "#n" is added only when there is more than one, so the second of three
                // "LevelItems(Clone)" becomes "LevelItems(Clone)#2".
                for (int i = 0; parent != null && i < parent.childCount; i++)
                {
                    if (parent.GetChild(i).name == t.name)
                    {
                        count++;
                        if (parent.GetChild(i) == t)
                        {
                            index = count;
                        }
                    }
                }
                parts.Insert(0, count > 1 ? t.name + "#" + index : t.name);
            }
            return string.Join("/", parts);
        }

        public static string Point(Vector3 p)
        {
            // Shows at most two decimals in invariant culture, so (2.5, 4.0) prints as "(2.5, 4)".
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", p.x, p.y);
        }
    }
}
