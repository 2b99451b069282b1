/*
 * Tests the PoolManager singleton's cycle of spawning from a template or a resource path,
 * despawning, and reusing. Despawning resets IReset components, deactivates the object and parents
 * it under the pool. An object destroyed while pooled is replaced, and a whole list can be
 * despawned. xunit builds a new class instance for each test, so the constructor calls
 * EngineLoop.Reset before every test. All tests share the pool key "slot".
 */
using ElneRo;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Tests;

/// <summary>
/// Counts Reset calls so the tests can see that a despawn invokes IReset exactly once per object.
/// </summary>
public class PooledSlot : MonoBehaviour, IReset
{
    public int resets;

    public void Reset()
    {
        resets++;
    }
}

public class PoolManagerTests
{
    public PoolManagerTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void SpawnCopiesTheTemplateInPlace()
    {
        GameObject parent = new GameObject("List");
        GameObject template = new GameObject("Slot");
        template.AddComponent<RectTransform>().sizeDelta = new Vector2(40, 30);
        template.transform.SetParent(parent.transform);
        template.transform.localPosition = new Vector3(5, 6, 0);

        // The copy keeps the template's parent, local position and RectTransform size, as the
        // asserts below check.
        GameObject go = PoolManager.Instance.Spawn("slot", template);

        Assert.NotSame(template, go);
        Assert.Same(parent.transform, go.transform.parent);
        Assert.Equal(new Vector3(5, 6, 0), go.transform.localPosition);
        Assert.Equal(new Vector2(40, 30), go.GetComponent<RectTransform>().sizeDelta);
    }

    [Fact]
    public void DespawnResetsAndSpawnReusesTheObject()
    {
        Transform target = new GameObject("Target").transform;
        GameObject go = PoolManager.Instance.Spawn("slot", "Prefab/PooledSlot", target);
        PooledSlot slot = go.GetComponent<PooledSlot>();
        Assert.NotNull(slot);
        Assert.Same(target, go.transform.parent);

        PoolManager.Instance.Despawn("slot", go);

        Assert.Equal(1, slot.resets);
        Assert.False(go.activeSelf);
        // A despawned object is parked inactive under the pool's own transform until it is spawned
        // again.
        Assert.Same(PoolManager.Instance.transform, go.transform.parent);
        // The first spawn after the despawn returns the parked object; the pool then holds none,
        // so the next spawn makes a new one.
        Assert.Same(go, PoolManager.Instance.Spawn("slot", "Prefab/PooledSlot", target));
        Assert.NotSame(go, PoolManager.Instance.Spawn("slot", "Prefab/PooledSlot", target));
    }

    [Fact]
    public void ADestroyedPooledObjectIsReplaced()
    {
        GameObject go = PoolManager.Instance.Spawn("slot", "Prefab/PooledSlot");
        PoolManager.Instance.Despawn("slot", go);
        Object.Destroy(go);
        // Unity's Object.Destroy takes effect at the end of a frame, so a frame is run before
        // spawning; the pool must then pass over the destroyed entry and build a new object.
        EngineLoop.Frame();

        GameObject again = PoolManager.Instance.Spawn("slot", "Prefab/PooledSlot");

        Assert.True(again != null);
        Assert.NotSame(go, again);
    }

    [Fact]
    public void DespawnListEmptiesTheList()
    {
        List<GameObject> list = new List<GameObject>();
        PoolManager.Instance.SpawnInList("slot", "Prefab/PooledSlot", list);
        PoolManager.Instance.SpawnInList("slot", "Prefab/PooledSlot", list);
        GameObject[] spawned = list.ToArray();

        // DespawnList despawns every object in the list and then clears the list, so the array
        // copy is what lets the test reach them afterwards.
        PoolManager.Instance.DespawnList("slot", list);

        Assert.Empty(list);
        Assert.All(spawned, go => Assert.Equal(1, go.GetComponent<PooledSlot>().resets));
    }
}
