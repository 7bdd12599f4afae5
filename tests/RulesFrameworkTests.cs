/*
 * Rules of the framework the game's jobs rest on: the object pool's reuse, the message
 * dispatcher's delivery, and the singleton creator's re-entry and re-creation.
 */
using System.Collections.Generic;
using System.Linq;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Pool;
using UnityEngine;
using Xunit;

public class RulesFrameworkTests : GameTest
{
    [Fact]
    public void PoolHandsBackARecycledObjectActiveAndFilesItByItsCurrentName()
    {
        WObjectPool pool = WObjectPool.Instance;
        PlayerLoop.RunFrame();
        // A fresh pool object is named after its prefab.
        GameObject ring = pool.GetObj("Floor_Ring");
        Assert.Equal("Floor_Ring", ring.name);
        pool.RecycleObj(ring);
        Assert.False(ring.activeSelf);
        // Recycling deactivates the object and moves it under the pool's own ObjectPool transform.
        Assert.Same(pool.ObjectPool.transform, ring.transform.parent);
        GameObject again = pool.GetObj("Floor_Ring");
        Assert.Same(ring, again);
        Assert.True(again.activeSelf);

        // The pool files a recycled object under its current name, so after renaming, Floor_Ring
        // gives a new object while Renamed gives back the old one.
        again.name = "Renamed";
        pool.RecycleObj(again);
        Assert.NotSame(ring, pool.GetObj("Floor_Ring"));
        Assert.Same(ring, pool.GetObj("Renamed"));
    }

    [Fact]
    public void MessagesReachEveryLiveHandlerOfTheirNameOnce()
    {
        var got = new List<string>();
        var live = new GameObject("live").AddComponent<GameLoader>();
        var gone = new GameObject("gone").AddComponent<GameLoader>();
        // Registering the same handler twice for the same owner still leads to a single call. A
        // null owner counts as live, a destroyed owner's handler is skipped, and a different
        // message name is never called. Calls keep registration order and get the arguments as
        // sent.
        System.Action<object[]> first = args => got.Add("first " + string.Join(",", args));
        MsgDispatcher.RegisterLogicMsg(live, "rules.msg", first);
        MsgDispatcher.RegisterLogicMsg(live, "rules.msg", first);
        MsgDispatcher.RegisterLogicMsg(null, "rules.msg", args => got.Add("second " + string.Join(",", args)));
        MsgDispatcher.RegisterLogicMsg(gone, "rules.msg", args => got.Add("gone"));
        MsgDispatcher.RegisterLogicMsg(live, "rules.other", args => got.Add("other"));
        Object.DestroyImmediate(gone);

        MsgDispatcher.SendLogicMsg(null, "rules.msg", 1, "x");
        Assert.Equal(new[] { "first 1,x", "second 1,x" }, got);
    }

    /// <summary>
    /// This counts components on every scene object, whether active or not.
    /// </summary>
    static int Count<T>() where T : Component
    {
        return PlayerLoop.SceneObjects().Sum(go => go.GetComponents<T>().Length);
    }

    [Fact]
    public void GlobalManagerIsMadeOnceWithOneGameControllerDespiteReentry()
    {
        // Creating the GlobalManager through Instance must leave exactly one GlobalManager and one
        // GameController in the scene, linked to each other.
        GlobalManager glb = GlobalManager.Instance;
        Assert.Equal(1, Count<GlobalManager>());
        Assert.Equal(1, Count<GameController>());
        Assert.Same(glb, GlobalManager.Instance);
        Assert.Same(GameController.Instance, glb.gameCtrl);
        Assert.Equal("GlobalManager", glb.gameObject.name);
    }

    [Fact]
    public void SingletonFindsASceneInstanceAndIsMadeAgainAfterDestroy()
    {
        var placed = new GameObject("placed").AddComponent<DataSetter>();
        // Instance first returns a component of its type that is already in the scene, rather than
        // making one.
        Assert.Same(placed, DataSetter.Instance);

        Object.DestroyImmediate(placed.gameObject);
        // Once that object is destroyed, Instance makes a new one, and only one is left in the
        // scene.
        DataSetter made = DataSetter.Instance;
        Assert.NotNull(made);
        Assert.NotSame(placed, made);
        Assert.Equal(1, Count<DataSetter>());
    }
}
