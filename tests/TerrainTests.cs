/*
 * Checks the race scene's procedural terrain: the mesh layout, the road, the nav targets and
 * markers taken from the road, the player's start, the texture, the scrolling of map data and each
 * way a new map starts. Private state is read with Play.Private and private methods are reached
 * with Engine.Send.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Terrain;
using UnityEngine;
using Xunit;

public class TerrainTests
{
    [Fact]
    public void MeshHoldsFourVerticesPerTerrainCellBeforeTheRoadAndRepeatsForASeed()
    {
        Play.Load("race");
        var status = Play.Run("frames");
        var terrain = Play.Find<TerrainGenerator>();
        var mesh = terrain.GetComponent<MeshFilter>().mesh;
        int cells = terrain.Width * terrain.Length, road = int.Parse(Play.Value(status, "road"));
        // Terrain and road cells are quads of two triangles and four vertices, and each merging
        // piece is one triangle of three vertices, so the triangles left over count the merging
        // pieces.
        var merging = mesh.triangles.Length / 3 - 2 * cells - 2 * road;
        Assert.True(road > 0 && merging > 0);
        Assert.Equal(4 * cells + 4 * road + 3 * merging, mesh.vertices.Length);
        for (var cell = 0; cell < cells; cell++)
        {
            // Terrain cells come first, one after another, each split into triangles 0-1-2 and
            // 0-2-3 over its own four vertices.
            Assert.Equal(new[] { 4 * cell, 4 * cell + 1, 4 * cell + 2, 4 * cell, 4 * cell + 2, 4 * cell + 3 }, mesh.triangles[(6 * cell)..(6 * cell + 6)]);
            var topRight = mesh.vertices[4 * cell + 2];
            // Vertex 2 lies at ((x + 0.5) * 2, (y + 0.5) * 2) for column x and row y, so cell
            // Width + 1 puts it at x 3, z 3.
            Assert.Equal((cell % terrain.Width + 0.5f) * 2, topRight.x, 3);
            Assert.Equal((cell / terrain.Width + 0.5f) * 2, topRight.z, 3);
        }

        Play.Load("race");
        Play.Run("frames");
        Assert.Equal(mesh.vertices, Play.Find<TerrainGenerator>().GetComponent<MeshFilter>().mesh.vertices);

        // With no road above, a road cell's top-left corner meets the road cell up and to its left.
        terrain = Play.Find<TerrainGenerator>();
        var grid = new PolyMeshData[terrain.Width, terrain.Length];
        grid[5, 5] = new PolyMeshData { TopLeft = new Vector3(9, 0, 11) };
        grid[4, 6] = new PolyMeshData { BottomRight = new Vector3(9, 1, 11) };
        var vertices = new List<Vector3>();
        Engine.Send(terrain, "DrawRoad", vertices, new List<int>(), new List<Vector2>(), grid);
        // The corner takes that neighbour's height and is raised 0.05 above it.
        Assert.Equal(new Vector3(9, 1.05f, 11), vertices[1]);
    }

    [Fact]
    public void RoadGivesNavTargetsAndMarkersInRowOrderAndThePlayerStartsOverRowSeven()
    {
        Play.Load("race");
        var status = Play.Run("frames");
        var terrain = Play.Find<TerrainGenerator>();
        var road = Play.Private<PolyData>(terrain, "_meshData").Road;
        var centres = Enumerable.Range(0, terrain.Length).SelectMany(y => Enumerable.Range(0, terrain.Width).Select(x => road[x, y]))
            .Where(c => c != null && c.Center).Select(c => c.CenterPosition).ToList();
        // Taken row by row, each row holds exactly one centre road cell.
        Assert.Equal(terrain.Length, centres.Count);
        Assert.Equal(centres, Play.Private<List<Vector3>>(terrain, "_navTargets"));
        var markers = Play.Private<List<GameObject>>(terrain, "_roadMarkers");
        Assert.Equal(centres, markers.Select(m => m.transform.position));

        var row7 = Enumerable.Range(0, terrain.Width).Select(x => road[x, 7]).Where(c => c != null).ToList();
        var car = terrain.Player.transform.position;
        // The car starts 4 units above the mean height of row 7's road cells, centred between that
        // row's outer road edges.
        Assert.Equal(row7.Average(c => c.Height) + 4, car.y, 3);
        Assert.Equal((row7.First().BottomLeft.x + row7.Last().BottomRight.x) / 2, car.x, 3);

        var pixels = ((Texture2D)terrain.GetComponent<MeshRenderer>().material.mainTexture).GetPixels();
        // GetPixels runs row by row from the bottom, so 0, 49, 2450 and 2499 are the corners of a
        // 50 by 50 texture, matched in that order to ColorType.
        Assert.Equal(terrain.ColorType, new[] { pixels[0], pixels[49], pixels[49 * 50], pixels[2499] });
        Assert.Equal(terrain.Length.ToString(), Play.Value(status, "targets"));

        // Scrolled half a map on, the top half is built afresh and the kept rows stay as they are.
        var data = Play.Private<PolyData>(terrain, "_meshData");
        Engine.Send(terrain, "ShiftMapData");
        // Each kept cell is recorded as its road entry, that entry's height and the terrain
        // height.
        List<(PolyMeshData, float?, float)> Kept() => Enumerable.Range(0, 50).SelectMany(y => Enumerable.Range(0, terrain.Width).Select(x => (data.Road[x, y], data.Road[x, y]?.Height, data.Terrain[x, y].Height))).ToList();
        var kept = Kept();
        terrain.GetComponent<VisibleRoad>().CreatePolyTerrain(data, terrain.Width, terrain.Length, terrain._position, terrain.PerlinNoise, new List<Vector3>(), terrain.MountainModifer, true);
        Assert.Equal(kept, Kept());
        // Row 60 is in the rebuilt half and must hold road again.
        Assert.Contains(Enumerable.Range(0, terrain.Width), x => data.Road[x, 60] != null);
    }

    [Fact]
    public void EachWayToANewMapReseedsAndPutsThePlayerBackOnTheRoad()
    {
        Play.Load("race");
        Play.Run("frames");
        var terrain = Play.Find<TerrainGenerator>();
        var car = terrain.Player.transform;
        var seeds = new List<int> { terrain.PerlinNoise.Seed };

        void NewMap(params string[] commands)
        {
            Play.Run(commands);
            Assert.DoesNotContain(terrain.PerlinNoise.Seed, seeds);
            seeds.Add(terrain.PerlinNoise.Seed);
            var targets = Play.Private<List<Vector3>>(terrain, "_navTargets");
            Assert.Equal(targets, Play.Private<List<GameObject>>(terrain, "_roadMarkers").Select(m => m.transform.position));
            // The car is put back at z 8 and within 10 units of a nav target.
            Assert.Equal(3 * 2 + 2, car.position.z, 3);
            Assert.Contains(targets, t => Vector3.Distance(t, car.position) < 10);
        }

        NewMap("key P", "frames");
        NewMap("pad 2 Y", "frames", "pad 2");
        NewMap("call TerrainGenerator.CheckCarPosition 500 0 500 9");
        Assert.Equal(car.position + new Vector3(0, 5, -5), terrain.Camera.transform.position);
        NewMap("call TerrainGenerator.RegenMap");
        // With a last argument of 10, even a far position keeps the map, and so does the car's own
        // position with 0.
        Play.Run("call TerrainGenerator.CheckCarPosition 500 0 500 10", $"call TerrainGenerator.CheckCarPosition {car.position.x} {car.position.y} {car.position.z} 0");
        Assert.Equal(seeds.Last(), terrain.PerlinNoise.Seed);

        // Driven in first gear straight up the map, the car leaves the Bounds trigger at its far end.
        Play.Run("set CarController.Gear 1", "pad 1 RT=1");
        var farthest = 0f;
        // The loop stops at the first frame that reseeds, leaving the last z reached on the old
        // map, or gives up after 1200 frames.
        for (var i = 0; i < 1200 && terrain.PerlinNoise.Seed == seeds.Last(); i++)
        {
            farthest = car.position.z;
            Play.Run("frames");
        }
        Assert.InRange(farthest, 190, 200);
        // Called with no commands, it checks the reseed the drive already caused.
        NewMap();
    }
}
