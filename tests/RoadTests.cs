// The road: items built ahead and removed behind with the locations kept in step, MoveLocation, the road mesh,
// the containers joining their pieces, and the pooled props with their extras and triggers.
using System.Collections.Generic;
using System.Linq;
using Play.Road;
using Play.Scene.Impl.Battle;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the endless road: RoadManager adding and removing items as locations move, RoadItem mesh
/// and turn geometry, the circle container's closed loop, and pooled RoadProp reuse and triggers.
/// Each RoadManager test seeds Unity's random generator through StartRoad so the road comes out the
/// same every run. The event log lets tests compare add and remove notifications with the Items
/// list. The "Game" collection stops xUnit from running these tests in parallel with others in that
/// collection.
/// </summary>
[Collection("Game")]
public class RoadTests
{
    /// <summary>
    /// Compares by distance with a 1e-3 tolerance, so float drift from rotations and accumulated
    /// steps does not fail exact equality.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// Listeners are attached before Start, so any item Start builds that raises an event is
    /// recorded in order as "add &lt;Id&gt;".
    /// </summary>
    private static RoadManager StartRoad(List<string> events)
    {
        UnityEngine.Random.InitState(3);
        RoadManager road = new RoadManager();
        road.AddEventListener(RoadEvent.OnAddRoadItem, e => events.Add("add " + ((RoadItemData)e.Data).roadItem.Id));
        road.AddEventListener(RoadEvent.OnRemoveRoadItem, e => events.Add("remove " + ((RoadItemData)e.Data).roadItem.Id));
        road.Start();
        return road;
    }

    [Fact]
    public void StartBuildsTenItemsAheadAndPutsTheLocationAtTheRoadStart()
    {
        List<string> events = new List<string>();
        RoadManager road = StartRoad(events);

        Assert.Equal(20, road.Items.Count);
        // Start raises no add event for the first two items, so only items from index 2 on appear
        // in the log.
        Assert.Equal(road.Items.Skip(2).Select(i => "add " + i.Id), events);
        Assert.Equal(road.Items.Sum(i => i.RoadTransforms.Count), road.Transforms.Count);
        // The main location begins in the second item, leaving item 0 behind it.
        Assert.Equal(1, road.Location.itemIndex);
        Near(Vector3.zero, road.Location.position);
        Near(road.Items[1].RoadTransforms[0].position, road.Transforms[road.Location.transformIndex].position);
        road.Dispose();
    }

    [Fact]
    public void MovingIntoTheThirdItemRemovesTheFirstAndKeepsEveryLocationInStep()
    {
        List<string> events = new List<string>();
        RoadManager road = StartRoad(events);
        events.Clear();
        int other = road.CreateLocation();
        RoadItemContainer first = road.Items[0];

        // Moving 21.5 from the start of item 1 passes its 20-unit straight and lands 1.5 into item
        // 2, so item 0 is dropped.
        road.Move(21.5f);                           // 第二段是 z 0..20 的直线

        Assert.Equal(new[] { "remove " + first.Id }, events);
        Assert.Null(first.Items);
        // After item 0 is removed the indices shift down by one, so the location is again in item
        // 1.
        Assert.Equal(1, road.Location.itemIndex);
        // The 0.5 that falls between transforms is kept as an offset past the current transform.
        Assert.Equal(0.5f, Vector3.Distance(road.Transforms[road.Location.transformIndex].position, road.Location.position), 3);
        RoadLocation kept = road.GetLocation(other);
        // The extra location was not moved, yet its indices must follow the removal so it still
        // points at the same road transform.
        Assert.Equal((0, 0), (kept.itemIndex, kept.transformIndex));
        Near(kept.position, road.Transforms[kept.transformIndex].position);
        road.Dispose();
    }

    [Fact]
    public void OverALongRunTheRoadKeepsTenItemsAheadAndFewBehind()
    {
        List<string> events = new List<string>();
        RoadManager road = StartRoad(events);

        // 300 moves of 3 cover 900 units, so old items must be removed repeatedly. Each move must
        // leave the location in item 0 to 2 with at least ten items ahead.
        for (int i = 0; i < 300; i++)
        {
            road.Move(3f);
            Assert.InRange(road.Location.itemIndex, 0, 2);
            Assert.True(road.Items.Count - road.Location.itemIndex >= 10);
        }

        // Adds minus removes equal Items.Count - 2 because the first two items never raised an add
        // event.
        Assert.Equal(road.Items.Count - 2, events.Count(e => e.StartsWith("add")) - events.Count(e => e.StartsWith("remove")));
        Assert.True(events.Count(e => e.StartsWith("remove")) > 10);
        road.Dispose();
    }

    [Fact]
    public void MoveLocationMovesOnlyThatLocationAlongTheRoadAndRemovesNothing()
    {
        List<string> events = new List<string>();
        RoadManager road = StartRoad(events);
        int id = road.CreateLocation();
        int start = road.Location.transformIndex;

        road.MoveLocation(id, 30.5f);

        RoadLocation moved = road.GetLocation(id);
        // Length along the road is the sum of the segment lengths from the start transform to the
        // reached one, plus the leftover offset.
        float along = Vector3.Distance(road.Transforms[moved.transformIndex].position, moved.position);
        for (int i = start; i < moved.transformIndex; i++)
        {
            along += Vector3.Distance(road.Transforms[i].position, road.Transforms[i + 1].position);
        }
        Assert.Equal(30.5f, along, 3);
        Assert.True(moved.itemIndex >= 2);
        // MoveLocation moves only the given location: the main location keeps its transform, and
        // the 18 events are still only the adds from Start.
        Assert.Equal(start, road.Location.transformIndex);
        Assert.Equal(20, road.Items.Count);
        Assert.Equal(18, events.Count);
        road.Dispose();
    }

    [Fact]
    public void RoadMeshHasThreeVerticesAStepAndFourTrianglesBetweenSteps()
    {
        // Two steps give three rows of three vertices: left, middle, right.
        RoadItem item = new RoadItem(1f, 2, "road");
        item.Build(new RoadTransform(new Vector3(5f, 0f, 0f), Quaternion.identity), Quaternion.identity);
        Mesh mesh = item.RoadMeshFilter.mesh;

        // The mesh is in local space, so the rows lie at z 0, 1, 2 even though the item is built
        // at x 5.
        Vector3[] expected =
        {
            new Vector3(-1, 0, 0), new Vector3(0, 0, 0), new Vector3(1, 0, 0),
            new Vector3(-1, 0, 1), new Vector3(0, 0, 1), new Vector3(1, 0, 1),
            new Vector3(-1, 0, 2), new Vector3(0, 0, 2), new Vector3(1, 0, 2),
        };
        Assert.Equal(expected.Length, mesh.vertices.Length);
        for (int i = 0; i < expected.Length; i++)
        {
            Near(expected[i], mesh.vertices[i]);
        }
        // Each cell between rows gives two triangles: for row start a, (a, a+3, a+4) and (a, a+4,
        // a+1). Two rows of two cells make 8 triangles, or 24 indices.
        Assert.Equal(new[] { 0, 3, 4, 0, 4, 1, 1, 4, 5, 1, 5, 2, 3, 6, 7, 3, 7, 4, 4, 7, 8, 4, 8, 5 }, mesh.triangles);
        Near(new Vector3(5f, 0f, 0f), item.RoadTransform.position);
        Near(new Vector3(5f, 0f, 2f), item.EndTransform.position);
        item.Dispose();
        G.Frame();
        // Unity's overloaded == reports a destroyed object as null, which this check relies on.
        Assert.True(mesh == null, "the road's mesh is destroyed with it");
    }

    [Fact]
    public void TurningRoadBendsItsStepsAndEndsFacingTheTurn()
    {
        RoadItem item = new RoadItem(1f, 2, "turn");
        Quaternion right = Quaternion.AngleAxis(90f, Vector3.up);
        item.Build(new RoadTransform(Vector3.zero, Quaternion.identity), right);
        // A 90 degree turn over two steps gives each step a 45 degree share. Step 1 heads 45
        // degrees and reaches (s, 0, s). Step 2 heads fully right and ends at (1 + s, 0, s).
        float s = (float)System.Math.Sqrt(0.5);

        Near(new Vector3(s, 0f, s), item.RoadTransforms[1].position);
        Near(new Vector3(1f + s, 0f, s), item.EndTransform.position);
        Near(Vector3.right, item.EndTransform.rotation * Vector3.forward);
        // Facing +x, the left side is +z, so the left vertex sits 1 unit in z from the end point.
        Near(new Vector3(1f + s, 0f, 1f + s), item.RoadMeshFilter.mesh.vertices[6]);   // 最后一步的左边
        item.Dispose();
    }

    [Fact]
    public void CircleJoinsItsFourQuartersIntoOneClosedLoopSharingTheSeams()
    {
        RoadItemContainer loop = new RoadItemContainer_Circle(1f, 40f, 0f);
        loop.Build(new RoadTransform(new Vector3(0f, 0f, 5f), Quaternion.identity));

        Assert.Equal(4, loop.Items.Count);
        // Four quarters share their seam transforms, so 41 transforms make the loop instead of 44.
        Assert.Equal(41, loop.RoadTransforms.Count);
        for (int i = 1; i < 41; i++)
        {
            Assert.Equal(1f, Vector3.Distance(loop.RoadTransforms[i - 1].position, loop.RoadTransforms[i].position), 3);
        }
        // The loop closes where it began and faces forward again. Its top rises above the start
        // height, so it bends upward.
        Near(new Vector3(0f, 0f, 5f), loop.RoadTransforms[40].position);
        Near(Vector3.forward, loop.RoadTransforms[40].rotation * Vector3.forward);
        Assert.True(loop.RoadTransforms.Max(t => t.position.y) > 5f);
        loop.Dispose();
    }

    [Fact]
    public void ReleasedPropIsReusedForItsTypeWithoutExtrasScaleOrListeners()
    {
        RoadProp coin = RoadProp.Create(RoadProp.TYPE_COIN);
        int calls = 0;
        coin.AddTriggerListener(p => calls++);
        coin.AddExtra(RoadPropExtra.COIN, 2);
        coin.SetScale(1.4f, 0f);
        RoadProp.Release(coin);
        // Release deactivates the prop's GameObject rather than destroying it.
        Assert.False(coin.ResGameObject.activeSelf);

        RoadProp obstacle = RoadProp.Create(RoadProp.TYPE_OBSTRUCT);
        RoadProp again = RoadProp.Create(RoadProp.TYPE_COIN);
        Assert.NotSame(coin, obstacle);
        // The pool is per type: the obstacle cannot take the released coin, but the next coin
        // request gets the same object back.
        Assert.Same(coin, again);
        Assert.True(again.ResGameObject.activeSelf);
        Assert.Null(again.GetExtra(RoadPropExtra.COIN));
        Assert.Equal(Vector3.one, again.ResTransform.localScale);

        BattleBall ball = new BattleBall(1);
        // The ball is placed on the reused prop. No call after the frame shows the listener added
        // before release is gone.
        ball.ResTransform.position = again.ResTransform.position = new Vector3(0f, -50f, 0f);
        G.Frame();
        Assert.Equal(0, calls);
        ball.Dispose();
        RoadProp.Release(again);
        RoadProp.Release(obstacle);
    }

    [Fact]
    public void PropTriggersOnTheBallOnlyWhileItsTriggerIsOn()
    {
        RoadProp diamond = RoadProp.Create(RoadProp.TYPE_DIAMOND);
        List<RoadProp> hits = new List<RoadProp>();
        diamond.AddTriggerListener(hits.Add);
        // With the trigger off, the ball overlapping the diamond must not reach the listener.
        // Enabling it makes the next frame report exactly one hit.
        diamond.SetTriggerEnable(false);
        BattleBall ball = new BattleBall(1);
        ball.ResTransform.position = diamond.ResTransform.position = new Vector3(0f, -60f, 0f);

        G.Frame();
        Assert.Empty(hits);
        diamond.SetTriggerEnable(true);
        G.Frame();
        Assert.Equal(new[] { diamond }, hits);
        ball.Dispose();
        RoadProp.Release(diamond);
    }
}
