/*
 * Draws an outline around the true cells of a selection grid by spawning pooled corner, edge and
 * crossing pieces at grid corners, and Destroy despawns them again. For each corner point it
 * checks the up to four cells that meet there, counts the selected ones and picks a piece type and
 * rotation from that pattern. All pieces are turned a further 180 degrees when the local player is
 * not the bottom player.
 */
using System.Collections.Generic;
using UnityEngine;

using Pelsara.Framework.Core.ServiceLocator;

using Pelsara.Pooling;

using Pelsara.Mirage.Client;
using Pelsara.Mirage.Pooling;

namespace Pelsara.Mirage.UI.Scene {
    public class GridOutline {
        private ServiceReference<IGameService> gameService;
        private ServiceReference<IGrid> grid;

        private List<PoolMember> playOptionVisuals;

        public GridOutline(bool[,] selection) {
            playOptionVisuals = new List<PoolMember>();

            int width = selection.GetLength(0);
            int height = selection.GetLength(1);

            bool isLocalPlayerBottom = gameService.Reference.LocalPlayer == gameService.Reference.BottomPlayer;
            float yRotOffset = isLocalPlayerBottom ? 0 : 180;

            // Visits width+1 by height+1 corner points so the far edges get pieces too; corner (x,
            // y) lies between cells x-1..x and y-1..y.
            for (int x = 0; x < width + 1; x++) {
                for (int y = 0; y < height + 1; y++) {
                    bool[] sideData = new bool[4];
                    int xMin = x - 1;
                    int xPlus = x;
                    int yMin = y - 1;
                    int yPlus = y;

                    // The four surrounding cells in rotational order: 0 is (x, y-1), 1 is (x, y),
                    // 2 is (x-1, y), 3 is (x-1, y-1); cells outside the grid count as unselected.
                    sideData[0] = (xPlus < width) && (yMin >= 0) && selection[xPlus, yMin];
                    sideData[1] = (xPlus < width) && (yPlus < height) && selection[xPlus, yPlus];
                    sideData[2] = (xMin >= 0) && (yPlus < height) && selection[xMin, yPlus];
                    sideData[3] = (xMin >= 0) && (yMin >= 0) && selection[xMin, yMin];

                    int sideCount = 0;
                    for (int i = 0; i < sideData.Length; i++)
                        sideCount += sideData[i] ? 1 : 0;

                    // A corner with no selected cells gets nothing, and one with all four matches
                    // none of the branches below, so interior corners stay empty too.
                    if (sideCount == 0)
                        continue;

                    // The midpoint between the world positions of cells (x, y) and (x-1, y-1) is
                    // their shared corner; pieces are spawned 0.01 units above it.
                    Vector3 location = Vector3.Lerp(grid.Reference.CoordinatesToWorldPosition(new IntVector2(x, y)),
                        grid.Reference.CoordinatesToWorldPosition(new IntVector2(x - 1, y - 1)), 0.5f);

                    // With one selected cell, an outer corner is rotated by 90 degrees times that
                    // cell's slot.
                    if (sideCount == 1) {
                        int index = 0;
                        for (int i = 0; i < sideData.Length; i++) {
                            if (sideData[i])
                                index = i;
                        }
                        playOptionVisuals.Add(SimplePool.SpawnType(GridVisualsPoolType.OuterCorner, location + Vector3.up * 0.01f, Quaternion.Euler(90f, 0f, 90 * index + yRotOffset), 0f));
                    } else if (sideCount == 3) {
                        int index = 0;
                        for (int i = 0; i < sideData.Length; i++) {
                            if (!sideData[i])
                                index = i;
                        }
                        playOptionVisuals.Add(SimplePool.SpawnType(GridVisualsPoolType.InnerCorner, location + Vector3.up * 0.01f, Quaternion.Euler(90f, 0f, 90 * index + yRotOffset - 90f), 0f));
                    } else if (sideCount == 2) {
                        // With two selected cells, a neighbouring pair in cyclic order gives a
                        // straight piece; slots 3 and 0, for example, are found at i = 3 because
                        // next wraps round to 0.
                        int index = -1;
                        for (int i = 0; i < sideData.Length; i++) {
                            int next = (int)Mathf.Repeat(i + 1, sideData.Length);
                            if (sideData[i] && sideData[next]) {
                                index = i;
                            }
                        }
                        if (index != -1) {
                            playOptionVisuals.Add(SimplePool.SpawnType(GridVisualsPoolType.Straight, location + Vector3.up * 0.01f, Quaternion.Euler(90f, 0f, 90 * index + yRotOffset), 0f));
                        } else {
                            // Otherwise the pair is diagonal, either slots 0 and 2 or slots 1 and
                            // 3, so whether slot 0 is set decides between the two crossing
                            // orientations.
                            index = sideData[0] ? 0 : 1;
                            playOptionVisuals.Add(SimplePool.SpawnType(GridVisualsPoolType.CrossSection, location + Vector3.up * 0.01f, Quaternion.Euler(90f, 0f, 90 * index + yRotOffset + 90f), 0f));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns every spawned piece to its pool, and clearing the list means a second call does
        /// nothing.
        /// </summary>
        public void Destroy() {
            for (int i = 0; i < playOptionVisuals.Count; i++) {
                playOptionVisuals[i].Despawn();
            }
            playOptionVisuals.Clear();
        }
    }
}
