/*
 * Tests general-purpose helpers: a coroutine runner and timer, collection types and extension
 * methods, maths and vector helpers, a 3D line stepper and component lookup helpers. Time-driven
 * tests advance frames with Steps, optionally giving a frame length, and then assert on the state
 * those frames left behind. Error paths are checked either by the last entry in Host.Log or by the
 * exact exception type thrown. The constructor clears the runner's static field so that each test
 * starts with a fresh CoroutineRunner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UniRx;
using UnityEngine;
using Xunit;

public class UtilityTests : SceneTest
{
    // Forgets the runner of an earlier test's scene, as SceneTest forgets the other singletons.
    public UtilityTests() { typeof(CoroutineRunner).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null); }

    /// <summary>
    /// Floating-point results are compared within a distance of 1e-4, and the failure message shows
    /// both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual); }

    [Fact]
    public void TrackedCoroutineCompletesAndStopsOnlyOnce()
    {
        int done = 0, stopped = 0, ticks = 0;
        // Frames(2) yields twice, so three steps are enough for it to run to its end.
        IEnumerator Frames(int count) { for (int i = 0; i < count; i++) yield return null; }
        // ticks counts every resumption, which lets the test see whether the coroutine still runs
        // after Stop.
        IEnumerator Endless() { while (true) { ticks++; yield return null; } }
        TrackedCoroutine finishing = CoroutineRunner.Instance.RunTracked(Frames(2)).OnCompleted(() => done++);
        TrackedCoroutine endless = CoroutineRunner.Instance.RunTracked(Endless()).OnCompleted(() => stopped++);
        Steps(3);
        Assert.Equal(1, done);
        Assert.False(finishing.IsRunning);
        Assert.True(endless.IsRunning);

        // Stopping twice, and stopping a coroutine that has already finished, must not fire
        // OnCompleted again: stopped stays 1 and done stays 1.
        CoroutineRunner.Instance.Stop(endless);
        CoroutineRunner.Instance.Stop(endless);
        CoroutineRunner.Instance.Stop(finishing);
        // A snapshot of ticks, so that the two further steps prove the stopped coroutine is no
        // longer resumed.
        int counted = ticks;
        Steps(2);
        Assert.Equal(counted, ticks);
        Assert.Equal(1, stopped);
        Assert.Equal(1, done);
        Assert.False(endless.IsRunning);
        Host.Reset();
        // After Host.Reset the runner must still exist, because Unity's bool conversion is false
        // for destroyed objects.
        Assert.True(CoroutineRunner.Instance);
    }

    [Fact]
    public void TimerCompletesAfterItsTimeAndStopTimerInterruptsIt()
    {
        int completed = 0, interrupted = 0, stoppedCompleted = 0;
        Timer.StartTimer(0.12f, () => completed++, () => interrupted++);
        Timer stopped = Timer.StartTimer(0.12f, () => stoppedCompleted++, () => interrupted++);
        // Two steps of 0.05 s make 0.10 s, still short of 0.12 s, so neither timer has completed
        // yet.
        Steps(2, 0.05f);
        Assert.Equal(0, completed);
        // StopTimer fires the interrupt callback at once.
        stopped.StopTimer();
        Assert.Equal(1, interrupted);
        // The total reaches 0.25 s, past 0.12 s, so the running timer completes once. The stopped
        // timer never completes, and completion does not run the interrupt callback, so
        // interrupted stays 1.
        Steps(3, 0.05f);
        Assert.Equal(1, completed);
        Assert.Equal(0, stoppedCompleted);
        Assert.Equal(1, interrupted);
    }

    [Fact]
    public void CollectionsKeepTheirOrderUniquenessAndBounds()
    {
        // Set ignores a duplicate push, so the second Pop finds the set empty, returns
        // default(int) 0 and logs an error.
        Set<int> set = new Set<int>();
        set.Push(3);
        set.Push(3);
        Assert.True(set.Pop() == 3 && set.Pop() == 0);
        Assert.Equal("Error: Set was empty. Returned default.", Host.Log.Last());
        TypedStack<string> stack = new TypedStack<string>();
        stack.Push("a");
        stack.Push("b");
        Assert.True(stack.Pop() == "b" && stack.TryPop(out string a) && a == "a");
        // TryPop on an empty stack returns false instead of throwing.
        Assert.False(stack.TryPop(out string none));
        UniqueList<int> unique = new UniqueList<int>();
        Assert.True(unique.Add(1));
        Assert.False(unique.Add(1));

        Subject<int> subject = new Subject<int>();
        List<int> heard = new List<int>();
        // Disposing the bag ends the subscription, so the value 2 is never heard.
        DisposeBag bag = new DisposeBag();
        bag.Add(subject.Subscribe(heard.Add));
        subject.OnNext(1);
        bag.Dispose();
        subject.OnNext(2);
        Assert.Equal(new[] { 1 }, heard);

        List<string> seen = new List<string>();
        new[] { "a", "b" }.ForEach(seen.Add);
        Assert.Equal(new[] { "a", "b" }, seen);
        // Assert.Throws matches the exact type, so ForEach on null must throw a plain Exception.
        Assert.Throws<Exception>(() => ((string[])null).ForEach(seen.Add));
        int[] numbers = { 5, 6, 1 };
        Assert.Equal(1, numbers.FirstIndexWhere(x => x == 6));
        Assert.Throws<NullReferenceException>(() => numbers.FirstIndexWhere(x => x > 9));
        // LastIndexWhere returns the index of the last match: in {1,5,5,2} that is 2, and in
        // {5,2,5} it is also 2.
        Assert.Equal(2, new[] { 1, 5, 5, 2 }.LastIndexWhere(x => x == 5));
        Assert.Equal(2, new[] { 5, 2, 5 }.LastIndexWhere(x => x == 5));
        Assert.Throws<NullReferenceException>(() => numbers.LastIndexWhere(x => x > 9));
        int[,] grid = { { 0, 1, 2 }, { 3, 4, 5 } };
        // Flatten reads row by row: {0,1,2} and then {3,4,5}.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, grid.Flatten());
        int[] five = new int[5];
        // InsertRange overwrites in place from index 3 without shifting, so 8 and 9 land at
        // indices 3 and 4. Starting at 4 would put 9 at index 5, past the length of 5, and that
        // throws.
        five.InsertRange(new[] { 8, 9 }, 3);
        Assert.Equal(new[] { 0, 0, 0, 8, 9 }, five);
        Assert.Throws<Exception>(() => five.InsertRange(new[] { 8, 9 }, 4));
        List<int> list = new List<int> { 1, 2, 1 };
        // SafeRemove removes only the first 1 in {1,2,1}, leaving {2,1}, and returns false for a
        // missing value.
        Assert.True(list.SafeRemove(1));
        Assert.False(list.SafeRemove(7));
        Assert.Equal(new[] { 2, 1 }, list);
        Assert.True(list.TryFind(x => x < 2, out int found) && found == 1);
        Queue<int> queue = new Queue<int>(new[] { 1, 2, 3 });
        // DequeueChunk is lazy: Count is still 3 until the chunk is enumerated, and enumerating it
        // dequeues 1 and 2.
        IEnumerable<int> chunk = queue.DequeueChunk(2);
        Assert.Equal(3, queue.Count);
        Assert.Equal(new[] { 1, 2 }, chunk);
        // Asking for 5 items when only 3 is left yields just {3}.
        Assert.Equal(new[] { 3 }, queue.DequeueChunk(5));
    }

    [Fact]
    public void HeapSetPopsTheLargestFirstAndSkipsDuplicates()
    {
        HeapSet<int> heap = new HeapSet<int>();
        // Eleven values go in, with 21 pushed twice. The ten values come out largest first, and
        // the second 21 is dropped.
        foreach (int x in new[] { 20, 19, 8, 18, 21, 21, 28, 2, 4, 11, 23 }) heap.Push(x);
        List<int> popped = new List<int>();
        while (heap.Count > 0) popped.Add(heap.Pop());
        Assert.Equal(new[] { 28, 23, 21, 20, 19, 18, 11, 8, 4, 2 }, popped);
        // Popping an empty heap returns default(int) 0 and logs an error.
        Assert.Equal(0, heap.Pop());
        Assert.Equal("Error: No element to pop!", Host.Log.Last());
    }

    [Fact]
    public void NextArrayGivesDistinctValuesInsideItsRange()
    {
        // A fixed seed makes the draws repeatable.
        System.Random random = new System.Random(7);
        // Five distinct values from [10,15) must be exactly 10 to 14, so the maximum is exclusive.
        Assert.Equal(Enumerable.Range(10, 5), random.NextArray(10, 15, 5).OrderBy(x => x));
        int[] some = random.NextArray(-3, 20, 6);
        Assert.Equal(6, some.Distinct().Count());
        Assert.All(some, x => Assert.InRange(x, -3, 19));
        // Six distinct values cannot come from the five in [10,15), so the call throws.
        Assert.Throws<Exception>(() => random.NextArray(10, 15, 6));
    }

    [Fact]
    public void MathsHelpersGiveTheResultsTheirCommentsState()
    {
        // Map scales 5 in 0..10 to 150 in 100..200. The value 20 gives 200, not 300, so the result
        // is clamped to the target range.
        Assert.Equal(150f, 5f.Map(0, 10, 100, 200));
        Assert.Equal(200f, 20f.Map(0, 10, 100, 200));
        Assert.Equal(0.5f, MathfExtensions.Triangle(0, 1, 2, 0, 0.5f), 4);
        Assert.Equal(0.5f, MathfExtensions.Triangle(0, 1, 2, 0, 1.5f), 4);
        // Halfway between 255 and 0 is 127.5, and the integer Lerp gives 127.
        Assert.Equal(127, MathfExtensions.Lerp(255, 0, 0.5f));
        // InRange includes the maximum for floats but excludes it for ints. Likewise, ClampUp(5)
        // of 5 gives 4.
        Assert.True(5f.InRange(0, 5));
        Assert.False(5.InRange(0, 5));
        Assert.Equal(4, 5.ClampUp(5));
        // Mask 8 is 1 << 3, so Contains takes a layer index: 3 is in the mask and 2 is not.
        LayerMask mask = 8;
        Assert.True(mask.Contains(3));
        Assert.False(mask.Contains(2));
        // To3D puts the vector's y into z.
        Assert.Equal(new Vector3(2, 0, 5), new Vector2(2, 5).To3D());

        Vector3 point = new Vector3(1, 2, 3);
        Plane plane = PlaneExtensions.MoveTowards(new Plane(Vector3.up, Vector3.zero), new Plane(Vector3.right, Vector3.zero), point, 0.5f);
        // The new normal moves halfway along the straight line from up to right, is normalised,
        // and the plane is shifted to pass through the point.
        Near((Vector3.up + (Vector3.right - Vector3.up).normalized * 0.5f).normalized, plane.normal);
        Assert.Equal(0, plane.GetDistanceToPoint(point), 4);
        foreach (Vector3 normal in new[] { Vector3.up, point })
        {
            // Checked for both a unit and a non-unit normal: a × b must equal the normalised
            // normal, so the three vectors form a right-handed basis.
            normal.CalculatePerpedicularVectors(point, out Vector3 a, out Vector3 b);
            Near(normal.normalized, Vector3.Cross(a, b));
        }
        Vector3 start = Vector3.zero, startControl = Vector3.up, end = new Vector3(4, 0, 0), endControl = new Vector3(4, 2, 0);
        Near(end, start.BezierLerp(startControl, end, endControl, 1));
        // The argument order is start, startControl, end, endControl. At t = 0.5 the point is (P0
        // + 3·startControl + 3·endControl + end) / 8 = (16, 9, 0) / 8 = (2, 1.125, 0).
        Near(new Vector3(2, 1.125f, 0), start.BezierLerp(startControl, end, endControl, 0.5f));

        Transform t = new GameObject("t").transform;
        t.rotation = Quaternion.Euler(0, 90, 0);
        // A yaw of 90° turns right to (0,0,-1), so negativeX is (0,0,1), which is Vector3.forward.
        Near(Vector3.forward, t.Axis(Axis.negativeX));
        // Pointing -forward at right leaves forward pointing left. An undefined Axis value throws.
        t.SetAxis(Axis.negativeZ, Vector3.right);
        Near(Vector3.left, t.forward);
        Assert.Throws<Exception>(() => t.Axis((Axis)9));
    }

    [Theory]
    [InlineData(3, 3, 3, 3f, 3f)]
    [InlineData(5, 0, 4, 5f, 5f)]
    [InlineData(-1, 4, 0, 5f, 0f)]
    [InlineData(12, 0, 4, 0f, 5f)]
    public void WrapAndClampTreatIntMaxAsExclusiveAndFloatMaxAsInclusive(int value, int wrap, int clamp, float floatWrap, float floatClamp)
    {
        // Out-of-range values jump to the opposite end instead of taking a remainder. The int 12
        // wraps to 0, not 2, and -1 wraps to 4. Float 5 stays at 5 because the float maximum is
        // inclusive, and float -1 wraps to 5.
        Assert.Equal(wrap, value.Wrap(0, 5));
        Assert.Equal(clamp, value.Clamp(0, 5));
        Assert.Equal(floatWrap, ((float)value).Wrap(0, 5));
        Assert.Equal(floatClamp, ((float)value).Clamp(0, 5));
    }

    [Theory]
    [InlineData(3, 1, 0, 1, 4)]
    [InlineData(-2, -5, 1, 1, 6)]
    [InlineData(1, 2, -4, 1, 5)]
    [InlineData(1, 0, 0, 4, 5)]
    public void BresenhamStepsOneCellAtATimeAndEndsOnItsEndPoint(int x, int y, int z, float steps, int count)
    {
        Vector3 end = new Vector3(x, y, z);
        Vector3[] points = new Bresenham3D(Vector3.zero, end, steps).Cast<Vector3>().ToArray();
        // The point count is the longest axis length times steps, plus 1: 3·1+1 = 4, 5·1+1 = 6,
        // 4·1+1 = 5, and 1·4+1 = 5.
        Assert.Equal(count, points.Length);
        Assert.Equal(Vector3.zero, points[0]);
        Assert.Equal(end, points.Last());
        // No coordinate changes by more than 1 between consecutive points.
        Assert.All(points.Zip(points.Skip(1), (p, q) => q - p), d => Assert.True(Mathf.Max(Mathf.Abs(d.x), Mathf.Abs(d.y), Mathf.Abs(d.z)) <= 1));
    }

    [Fact]
    public void ComponentHelpersFindOrAddComponentsAndThrowOnNull()
    {
        GameObject go = new GameObject("Thing");
        Pointer behaviour = go.AddComponent<Pointer>();
        Assert.False(GameObjectExtensions.TryGetComponent(go, out BoxCollider none));
        BoxCollider box = behaviour.EnsureComponent<BoxCollider>();
        // A second EnsureComponent call returns the existing collider, whether it is called on the
        // behaviour or on the GameObject.
        Assert.Same(box, behaviour.EnsureComponent<BoxCollider>());
        Assert.Same(box, go.EnsureComponent<BoxCollider>());
        behaviour.EnsureComponent(out SphereCollider sphere);
        Assert.True(GameObjectExtensions.TryGetComponent(go, out BoxCollider found) && found == box);
        Assert.True(MonoBehaviurExtensions.TryGetComponent(behaviour, out SphereCollider foundSphere) && foundSphere == sphere);
        // The MonoBehaviour version logs an error naming the missing type and the object when it
        // finds nothing.
        Assert.False(MonoBehaviurExtensions.TryGetComponent(behaviour, out Rigidbody body));
        Assert.Equal("Error: Component of type: UnityEngine.Rigidbody not found on Thing", Host.Log.Last());
        // The search in children includes the object itself.
        Assert.True(behaviour.TryGetComponentInChildren(out Pointer self) && self == behaviour);

        // The message has the form "<name> can not be null!". A non-null value passes without any
        // effect.
        Assert.Equal("x can not be null!", Assert.Throws<Exception>(() => ((string)null).ThrowIfNull("x")).Message);
        "y".ThrowIfNull("y");
    }
}
