using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests : HostTest
{
    [Fact]
    public void VitalsShowThePlayerAndAVehicleThatShowsItsHealth()
    {
        Host host = new Host("Alice");
        Assert.Contains("HUD alpha=1 Hunger=300/500 Thirst=150/250 Health=80/100 PendingHealth=85/100 VehicleHealth=hidden offsetMin.y=80 ",
            Frames(host, "vitals 300 150 80 5"));
        Assert.Contains(" VehicleHealth=700/1000 offsetMin.y=108 ", Frames(host, "vitals 300 150 80 5 700"));

        LocalPlayer.Entity.mounted.shouldShowHudHealth = false;
        Assert.Contains(" VehicleHealth=hidden offsetMin.y=80 ", Frames(host, ""));
    }

    [Fact]
    public void HudShowsOnlyWhileVisibleAndAllowed()
    {
        Host host = new Host("Alice");
        CanvasGroup canvas = host.hud.GetComponent<CanvasGroup>();
        float Alpha(string line)
        {
            Frames(host, line);
            return canvas.alpha;
        }

        Assert.Equal(0f, Alpha("hud 0"));
        Assert.Equal(1f, Alpha("hud 1"));

        host.hud.SetVisible(false);
        Assert.Equal(0f, Alpha(""));
        host.hud.SetVisible(true);
        Assert.Equal(1f, Alpha(""));

        GameObject camera = new GameObject();
        camera.AddComponent<CameraMan>().SendMessage("Awake");
        Assert.Equal(0f, Alpha(""));
        camera.SetActive(false);
        Assert.Equal(1f, Alpha(""));

        LevelManager.isLoaded = false;
        Assert.Equal(0f, Alpha(""));
    }

    [Fact]
    public void SteamNameAndAvatarShowOnlyWhileSteamRuns()
    {
        Host host = new Host("Alice");
        Assert.Equal("Alice", host.hud.username.text);
        Assert.IsType<Texture2D>(host.hud.avatar.texture);

        // Старт с пустым именем: Steam не запущен
        Console.SetIn(new StringReader(""));
        typeof(Host).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "" } });
        UIHUD offline = UnityEngine.Object.FindObjectsOfType<UIHUD>().Single();
        Assert.Equal("", offline.username.text);
        Assert.Null(offline.avatar.texture);
        Assert.DoesNotContain("Error initializing menu", errors.ToString());
    }
}
