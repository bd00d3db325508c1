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
        var merging = mesh.triangles.Length / 3 - 2 * cells - 2 * road;
        Assert.True(road > 0 && merging > 0);
        Assert.Equal(4 * cells + 4 * road + 3 * merging, mesh.vertices.Length);
        for (var cell = 0; cell < cells; cell++)
        {
            Assert.Equal(new[] { 4 * cell, 4 * cell + 1, 4 * cell + 2, 4 * cell, 4 * cell + 2, 4 * cell + 3 }, mesh.triangles[(6 * cell)..(6 * cell + 6)]);
            var topRight = mesh.vertices[4 * cell + 2];
            Assert.Equal((cell % terrain.Width + 0.5f) * 2, topRight.x, 3);
            Assert.Equal((cell / terrain.Width + 0.5f) * 2, topRight.z, 3);
        }

        Play.Load("race");
        Play.Run("frames");
        Assert.Equal(mesh.vertices, Play.Find<TerrainGenerator>().GetComponent<MeshFilter>().mesh.vertices);
    }
}
