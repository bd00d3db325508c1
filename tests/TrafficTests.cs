/*
 * Checks the AI traffic of the race scene: cars spawned from a prefab, waypoints made from every
 * fifth road point, steering and pushing toward the current waypoint, and moving on only when that
 * waypoint's trigger is entered.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Terrain;
using Assets.Scripts.TerrainAi;
using UnityEngine;
using Xunit;

public class TrafficTests
{
    [Fact]
    public void AiCarsFromThePrefabTurnTowardAndPushOnToEachWaypointTheyTarget()
    {
        Play.Load("race");
        Play.Run("frames 2");
        var vehicles = Play.Private<List<TerrainGenerator.VehicleData>>(Play.Find<TerrainGenerator>(), "_vehicles");
        var cars = Object.FindObjectsOfType<AIWaypointFollower>();
        // The cars and the generator's vehicle list match in order, so cars[0] below belongs to
        // vehicles[0].
        Assert.Equal(vehicles.Select(v => v.Obj), cars.Select(c => c.gameObject));
        Assert.All(cars, c => Assert.Equal(("AICar(Clone)", 10f, 5f), (c.name, c.MaxVelocity, c.GetComponent<Rigidbody>().drag)));
        Assert.All(vehicles, v => Assert.NotEmpty(v.AiPoints));
        var points = vehicles[0].AiPoints;
        var nodes = cars[0].waypoints.OrderBy(n => n.WaypointNumber).ToList();
        // Waypoint i sits on point 5i, and (n + 4) / 5 rounds up, so 12 points give waypoints at
        // points 0, 5 and 10.
        Assert.Equal(Enumerable.Range(0, (points.Count + 4) / 5).Select(i => (points[5 * i], $"Waypoint_{i}")), nodes.Select(n => (n.transform.position, n.name)));

        float Angle(AIWaypointFollower car) => Vector3.Distance(car.transform.forward, (car.currentTarget.position - car.transform.position).normalized);
        var before = cars.Select(Angle).ToList();
        Play.Run("frames");
        // Each frame narrows the gap between a car's forward and its direction to the target,
        // unless the car already faces it.
        Assert.All(cars.Zip(before), p => Assert.True(Angle(p.First) < p.Second || p.Second < 1e-3f));

        // Up to two frames' pushes reach one physics step.
        for (var i = 0; i < 1200; i++)
        {
            Play.Run("frames");
            Assert.All(cars, c => Assert.True(c.GetComponent<Rigidbody>().velocity.magnitude <= c.MaxVelocity + 2 * c.Power));
        }
        // By now each car has passed at least its first waypoint and never counts past the last.
        Assert.All(cars, c => Assert.InRange(c._currentNodeIDToTarget, 1, nodes.Count));
    }

    [Fact]
    public void OnlyTheTargetedWaypointMovesACarOn()
    {
        Play.Load("race");
        Play.Run("frames 2");
        var car = Play.Find<AIWaypointFollower>();
        var nodes = car.waypoints.OrderBy(n => n.WaypointNumber).ToList();
        Engine.Send(car, "OnTriggerEnter", nodes[1].GetComponent<BoxCollider>());
        // Entering a waypoint other than the targeted one leaves the target as it was.
        Assert.Equal((0, nodes[0].transform), (car._currentNodeIDToTarget, car.currentTarget));
        Engine.Send(car, "OnTriggerEnter", nodes[0].GetComponent<BoxCollider>());
        Assert.Equal((1, nodes[1].transform), (car._currentNodeIDToTarget, car.currentTarget));
        // Past the last waypoint the car pushes no more.
        foreach (var node in nodes.Skip(1)) Engine.Send(car, "OnTriggerEnter", node.GetComponent<BoxCollider>());
        var body = car.GetComponent<Rigidbody>();
        Play.Run("frames 3");
        body.velocity = Vector3.zero;
        Play.Run("frames 5");
        Assert.Equal((nodes.Count, Vector3.zero), (car._currentNodeIDToTarget, body.velocity));
    }

    [Fact]
    public void EveryFifthPointBecomesANumberedTriggerWaypoint()
    {
        Play.Load("race");
        var points = Enumerable.Range(0, 12).Select(i => new Vector3(i, 0, 0)).ToList();
        var nodes = Play.Find<AiControllers>().CreateWaypoints(points);
        Assert.Equal(new[] { (0, 0f), (1, 5f), (2, 10f) }, nodes.Select(n => (n.WaypointNumber, n.transform.position.x)));
        // Each waypoint is tagged Waypoint and carries a trigger BoxCollider, the collider that
        // the OnTriggerEnter calls above are given.
        Assert.All(nodes, n => Assert.True(n.tag == "Waypoint" && n.GetComponent<BoxCollider>().isTrigger));
    }
}
