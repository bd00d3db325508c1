/*
 * Builds a grid of flat quad cells whose heights and surface types come from Perlin noise, carves
 * one wandering road band through it, then reshapes heights with two further noise overlays.
 * CreatePolyTerrain fills meshData.Terrain in place, then GeneratePolyRoads turns a band of cells
 * in each row into type 4, copies them into a new road grid and records each row's average road
 * height in _roadHeight. SetMountainHeights then adjusts terrain and road cells, telling them
 * apart by the terrain's type 4. With rewriteTop only rows from 50 on are rebuilt, and earlier
 * rows keep their terrain and road cells.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Terrain
{
    public class VisibleRoad : MonoBehaviour
    {
        /// <summary>
        /// Average road surface height per row, reallocated on every CreatePolyTerrain call; with
        /// rewriteTop the first 50 entries stay zero.
        /// </summary>
        float[] _roadHeight;

        /// <summary>
        /// meshData.Terrain must already be allocated to at least [width, length], because it is
        /// filled in place here; meshData.Road is replaced with a new grid.
        /// </summary>
        public void CreatePolyTerrain(PolyData meshData, int width, int length, Vector2 position, Noise perlinNoise, List<Vector3> navTargets, float mountainModifer, bool rewriteTop = false)
        {
            _roadHeight = new float[length];
            // Corners sit half a spacing either side of each cell center, so neighbouring quads
            // meet edge to edge.
            var horizontalOffset = perlinNoise.HorizontalSpacing / 2;
            var verticalOffset = perlinNoise.VerticalSpacing / 2;
            var start = 0;
            var startvalue = 0;
            // With rewriteTop, rows 0–49 are not regenerated and the row noise input shifts by 50,
            // so row i samples at position.y + i + 50.
            if (rewriteTop == true)
            {
                start = 50;
                startvalue = -50;
            }

            var terrain = meshData.Terrain;

            for (var i = start; i < length; i++)
            {
                for (var x = 0; x < width; x++)
                {
                    var newHeight = Mathf.PerlinNoise((perlinNoise.Offset.x + position.x + x) / perlinNoise.Scale, (perlinNoise.Offset.x + position.y + i - startvalue) / perlinNoise.VerticalScale) * perlinNoise.HeightMultiplier;
                    var newPosition = new Vector3(x * perlinNoise.HorizontalSpacing, newHeight, i * perlinNoise.VerticalSpacing);

                    // Surface type comes from a second noise sample times 3, truncated: below 1/3
                    // gives 0, below 2/3 gives 1, otherwise 2; for example 0.7 becomes 2.1 and so
                    // rocky.
                    var type = (int)(Mathf.PerlinNoise((perlinNoise.Offset.y + position.x + x) / perlinNoise.Scale, (perlinNoise.Offset.x + position.y + i - startvalue) / perlinNoise.Scale) * 3);

                    // Each type picks a 0.4-wide UV square in a different quadrant of the texture;
                    // type 0 uses the lower-left one.
                    var uvOffset = new Vector2(0.05f, 0.05f);
                    //ice
                    if (type == 1)
                        uvOffset = new Vector2(0.55f, 0.05f);
                    //rocky
                    if (type == 2)
                        uvOffset = new Vector2(0.05f, 0.55f);

                    // CenterPosition keeps y at 0, so the later overlay passes read only its x and
                    // z; vertex indices start at 0.
                    terrain[x, i] = new PolyMeshData()
                    {
                        CenterPosition = new Vector3(newPosition.x, 0, newPosition.z),
                        BottomLeft = new Vector3(newPosition.x - horizontalOffset, newHeight, newPosition.z - verticalOffset),
                        BottomRight = new Vector3(newPosition.x + horizontalOffset, newHeight, newPosition.z - verticalOffset),
                        TopLeft = new Vector3(newPosition.x - horizontalOffset, newHeight, newPosition.z + verticalOffset),
                        TopRight = new Vector3(newPosition.x + horizontalOffset, newHeight, newPosition.z + verticalOffset),

                        Height = newHeight,

                        Type = type,

                        blIndex = 0,
                        brIndex = 0,
                        tlIndex = 0,
                        trIndex = 0,

                        blUv = uvOffset,
                        tlUv = new Vector2(uvOffset.x, uvOffset.y + 0.4f),
                        brUv = new Vector2(uvOffset.x + 0.4f, uvOffset.y),
                        trUv = new Vector2(uvOffset.x + 0.4f, uvOffset.y + 0.4f),
                    };
                }
            }

            // Runs after the rows are filled, because the road follows their heights and rewrites
            // their types.
            var road = GeneratePolyRoads(width, length, terrain, perlinNoise, navTargets, rewriteTop);
            // Rows below start keep their road cells and heights.
            for (var i = 0; i < start && i < length; i++)
            {
                for (var x = 0; x < width; x++)
                {
                    road[x, i] = meshData.Road[x, i];
                }
            }
            meshData.Road = road;
            // Overlays run last and from the same start row, so both the terrain and the new road
            // grid are reshaped.
            SetMountainHeights(meshData, width, length, perlinNoise, mountainModifer, start);
        }
        /// <summary>
        /// Walks one road down the rows, turning a band of terrain cells into type 4 and copying
        /// them into a new grid whose other cells stay default.
        /// </summary>
        PolyMeshData[,] GeneratePolyRoads(int width, int length, PolyMeshData[,] result, Noise perlinNoise, List<Vector3> navTargets, bool rewriteTop)
        {
            var road = new PolyMeshData[width, length];

            // The road starts at least 15 columns from either edge; y is the row 0 height of that
            // column and stays the level the road tries to keep.
            var x = Random.Range(15f, width - 15);
            var y = result[(int)x, 0].Height;
            // distance is the band's half-width, 3–11 at first because int Random.Range excludes
            // the max; next is how many rows pass before it may change.
            var distance = Random.Range(3, 12);
            var next = Random.Range(10, 30);
            var count = 0;

            var start = rewriteTop ? 50 : 0;

            for (var i = start; i < length; i++)
            {
                var totalDist = 0f;

                // If the center has drifted more than 0.5 from the reference height, step one
                // column toward a neighbour within 0.5, trying left first; otherwise stay put.
                if (Mathf.Abs(result[(int)x, i].Height - y) > 0.5f)
                {
                    if (x > 0 && Mathf.Abs(result[(int)x - 1, i].Height - y) < 0.5f)
                    {
                        x -= 1;
                    }
                    else if (x < width && Mathf.Abs(result[(int)x + 1, i].Height - y) < 0.5f)
                    {
                        x += 1;
                    }

                }

                // Covers 2 * distance columns, each truncated to an int: x 20.3 with distance 5
                // gives columns 15–24. Column 0 and columns past the edge are skipped.
                for (var z = x - distance; z < x + distance; z++)
                {
                    if (z > 0 && z < width)
                    {
                        // Type 3 cells are lowered by a factor of 1.25 together with their
                        // corners, for example height 5 becomes 4, before turning into road.
                        if (result[(int)z, i].Type == 3)
                        {
                            result[(int)z, i].Height /= 1.25f;
                            result[(int)z, i].Type = 4;
                            result[(int)z, i].BottomLeft = new Vector3(result[(int)z, i].BottomLeft.x, result[(int)z, i].Height, result[(int)z, i].BottomLeft.z);
                            result[(int)z, i].BottomRight = new Vector3(result[(int)z, i].BottomRight.x, result[(int)z, i].Height, result[(int)z, i].BottomRight.z);
                            result[(int)z, i].TopLeft = new Vector3(result[(int)z, i].TopLeft.x, result[(int)z, i].Height, result[(int)z, i].TopLeft.z);
                            result[(int)z, i].TopRight = new Vector3(result[(int)z, i].TopRight.x, result[(int)z, i].Height, result[(int)z, i].TopRight.z);
                        }

                        result[(int)z, i].Type = 4;


                        road[(int)z, i] = AddRoadPiece(result[(int)z, i]);

                        totalDist += result[(int)z, i].Height;
                    }
                }
                // x is kept between 9 and width − 9 here, so its column always lies inside the
                // band and was filled this row.
                road[(int)x, i].Center = true;

                // Divides by the full band width, so columns skipped at an edge count as zero:
                // distance 5 with heights summing to 20 gives 2.
                _roadHeight[i] = totalDist / (distance * 2);

                count++;
                // After next + 1 rows the half-width moves one step, widening only on rolls 51–99
                // (49 of 100), and stays within 3–12.
                if (count > next)
                {
                    count = 0;
                    if (Random.Range(0, 100) > 50)
                    {
                        distance += 1;
                    }
                    else
                    {
                        distance -= 1;
                    }
                    distance = Mathf.Clamp(distance, 3, 12);
                }

                // off lies between −2 and 2; the cosine period gets a fresh random stretch of
                // 0.75–1 each row.
                var off = Mathf.Sin(i / perlinNoise.RoadSine) - Mathf.Cos(i / (perlinNoise.RoadSine * Random.Range(0.75f, 1f)));

                // The drift is mirrored on each half of the grid, then x is kept at least 10
                // columns from both edges.
                if (x > width / 2f)
                {
                    x -= off;
                }
                else
                {
                    x += off;
                }

                x = Mathf.Clamp(x, 10, width - 10);
            }

            return road;
        }


        /// <summary>
        /// Road copy of a cell: same corners, height and vertex indices, with type 4 and the UV
        /// square spanning 0.6–0.9.
        /// </summary>
        PolyMeshData AddRoadPiece(PolyMeshData data)
        {
            var newData = new PolyMeshData()
            {
                BottomLeft = data.BottomLeft,
                BottomRight = data.BottomRight,
                TopLeft = data.TopLeft,
                TopRight = data.TopRight,
                Height = data.Height,
                Type = 4,

                blUv = new Vector2(0.6f, 0.6f),
                tlUv = new Vector2(0.6f, 0.9f),
                brUv = new Vector2(0.9f, 0.6f),
                trUv = new Vector2(0.9f, 0.9f),

                tlIndex = data.tlIndex,
                trIndex = data.trIndex,
                blIndex = data.blIndex,
                brIndex = data.brIndex
            };

            return newData;
        }
        /// <summary>
        /// Two overlay passes from row start; both sample noise at each cell's CenterPosition x and
        /// z, so the offsets follow the grid layout rather than the current heights.
        /// </summary>
        void SetMountainHeights(PolyData data, int width, int length, Noise noise, float mountainModifer, int start)
        {
            for (var z = start; z < length; z++)
            {
                for (var x = 0; x < width; x++)
                {
                    // The first pass leaves road cells out entirely.
                    if (data.Terrain[x, z].Type == 4)
                        continue;

                    // Noise mapped from 0..1 to −1..1.
                    var perlinVal = Mathf.PerlinNoise(data.Terrain[x, z].CenterPosition.x / noise.OverlayScale, data.Terrain[x, z].CenterPosition.z / noise.OverlayScale) * 2 - 1;

                    // Both branches lower the cell by |perlinVal| * OverlayMultiplier: 0.4 or −0.4
                    // with a multiplier of 5 lowers it by 2.
                    if (perlinVal < 0)
                    {
                        if (data.Terrain[x, z].Type == 4)
                        {
                            ModHeight(data.Terrain[x, z], data.Road[x, z].Height + perlinVal * noise.OverlayMultiplier / 10, mountainModifer);
                            ModHeight(data.Road[x, z], data.Road[x, z].Height + perlinVal * noise.OverlayMultiplier / 10, mountainModifer);
                        }
                        else
                        {
                            ModHeight(data.Terrain[x, z], data.Terrain[x, z].Height + perlinVal * noise.OverlayMultiplier, mountainModifer);
                        }

                    }
                    else
                    {
                        if (data.Terrain[x, z].Type == 4)
                        {
                            ModHeight(data.Terrain[x, z], data.Road[x, z].Height - perlinVal * noise.OverlayMultiplier / 10, mountainModifer);
                            ModHeight(data.Road[x, z], data.Road[x, z].Height - perlinVal * noise.OverlayMultiplier / 10, mountainModifer);
                        }
                        else
                        {
                            ModHeight(data.Terrain[x, z], data.Terrain[x, z].Height - perlinVal * noise.OverlayMultiplier, mountainModifer);
                        }

                    }
                }
            }

            // The second pass covers every cell, road included.
            for (var z = start; z < length; z++)
            {
                for (var x = 0; x < width; x++)
                {
                    var perlinVal = Mathf.PerlinNoise(data.Terrain[x, z].CenterPosition.x / noise.SecondOverlayScale, data.Terrain[x, z].CenterPosition.z / noise.SecondOverlayScale) * 2 - 1;

                    if (data.Terrain[x, z].Type == 4)
                    {
                        // Road bumps are divided by RoadMultiplier: perlinVal 0.2,
                        // SecondOverlayMultiplier 4 and RoadMultiplier 8 lift the road by 0.1.
                        perlinVal *= noise.SecondOverlayMultiplier / noise.RoadMultiplier;

                        ModHeight(data.Road[x, z], data.Road[x, z].Height + perlinVal, mountainModifer);
                        // Runs after the road update, so the terrain cell under the road ends 1
                        // below the new road height, for example road 3.1 over terrain 2.1.
                        ModHeight(data.Terrain[x, z], data.Road[x, z].Height - 1, mountainModifer);

                    }
                    else
                    {
                        perlinVal *= noise.SecondOverlayMultiplier;

                        ModHeight(data.Terrain[x, z], data.Terrain[x, z].Height + perlinVal, mountainModifer);
                    }
                }
            }
        }
        /// <summary>
        /// Sets one height on the cell and moves all four corners to it, keeping their x and z, so
        /// the cell stays a flat quad.
        /// </summary>
        void ModHeight(PolyMeshData cell, float height, float mountainMod)
        {
            cell.Height = height;
            cell.BottomLeft = new Vector3(cell.BottomLeft.x, cell.Height, cell.BottomLeft.z);
            cell.BottomRight = new Vector3(cell.BottomRight.x, cell.Height, cell.BottomRight.z);
            cell.TopLeft = new Vector3(cell.TopLeft.x, cell.Height, cell.TopLeft.z);
            cell.TopRight = new Vector3(cell.TopRight.x, cell.Height, cell.TopRight.z);
        }
    }

    /// <summary>
    /// Two grids of the same [width, length] shape, indexed [column, row]: the base terrain and the
    /// road cells, which stay default away from the road.
    /// </summary>
    public class PolyData
    {
        public PolyMeshData[,] Terrain;
        public PolyMeshData[,] Road;
    }
}
