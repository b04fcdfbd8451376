using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : HostTest
{
    [Fact]
    public void InsertOpensBothWindowsAndSecondInsertHidesThem()
    {
        Host host = new Host("Alice");
        Assert.DoesNotContain("FRONT BOOSTER", Frames(host, ""));

        string open = Frames(host, "key Insert");
        Assert.Contains("  [10,20] FRONT BOOSTER", open);
        Assert.Contains("  [55,145] Тени", open);
        Assert.Contains("  [370,20] БИНДЫ", open);
        Assert.Contains("] Сбросить бинды", open);

        Assert.DoesNotContain("  [", Frames(host, "key Insert"));
    }

    [Fact]
    public void ShadowsToggleTurnsShadowsOffThenOnAndKeepsIt()
    {
        Host host = new Host("Alice");
        Frames(host, "key Insert");

        Assert.Contains("Тени отключены", Click(host, "Тени"));
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.True((bool)Settings()["shadowsDisabled"]);

        Assert.Contains("Тени включены", Click(host, "Тени"));
        Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
        Assert.False((bool)Settings()["shadowsDisabled"]);
    }

    [Fact]
    public void GrassToggleSetsEveryTerrainAndKeepsIt()
    {
        Host host = new Host("Alice");
        new GameObject().AddComponent<Terrain>();
        Frames(host, "key Insert");

        Assert.Contains("Трава отключена", Click(host, "Трава"));
        Assert.Equal(new[] { 0f, 0f }, Object.FindObjectsOfType<Terrain>().Select(terrain => terrain.detailObjectDensity));
        Assert.True((bool)Settings()["grassDisabled"]);

        Click(host, "Трава");
        Assert.Equal(new[] { 1f, 1f }, Object.FindObjectsOfType<Terrain>().Select(terrain => terrain.detailObjectDensity));
        Assert.False((bool)Settings()["grassDisabled"]);
    }

    [Fact]
    public void MemoryCleanupRunsAtOnceKeepsRepeatingThenIsCancelled()
    {
        Host host = new Host("Alice");
        Frames(host, "key Insert");

        Assert.Contains("Память очищена", Click(host, "Очистка памяти"));
        Assert.True(host.hud.IsInvoking("ClearMemory"));
        Assert.True((bool)Settings()["autoMemoryCleanupEnabled"]);

        Assert.DoesNotContain("Память очищена", Click(host, "Очистка памяти"));
        Assert.False(host.hud.IsInvoking("ClearMemory"));
        Assert.False((bool)Settings()["autoMemoryCleanupEnabled"]);
    }

    [Fact]
    public void DragOnHeaderMovesOnlyThatWindow()
    {
        Host host = new Host("Alice");
        Frames(host, "key Insert");

        string moved = Frames(host, "drag 20 15 100 50");
        Assert.Contains("  [110,70] FRONT BOOSTER", moved);
        Assert.Contains("  [370,20] БИНДЫ", moved);
        Assert.Contains("  [340,25] БИНДЫ", Frames(host, "drag 400 30 -30 5"));

        // Ниже заголовка окно не тянется
        Assert.Contains("  [110,70] FRONT BOOSTER", Frames(host, "drag 150 120 100 50"));
    }

    [Fact]
    public void StartAppliesSavedToggles()
    {
        Host first = new Host("Alice");
        Frames(first, "key Insert");
        Click(first, "Тени");
        Click(first, "Трава");
        Click(first, "Очистка памяти");

        Host second = new Host("Alice");
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(0f, Object.FindObjectsOfType<Terrain>().Single().detailObjectDensity);
        Assert.True(second.hud.IsInvoking("ClearMemory"));
    }
}
