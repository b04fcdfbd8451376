// Хост: делает то, что в игре делает её клиент, и не больше. Собирает HUD, как его собирает
// префаб игры, и прогоняет один кадр на каждую строку ввода.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    public readonly UIHUD hud;

    // steamName null — Steam не запущен
    public Host(string steamName)
    {
        // Новая сцена: всё, что осталось от прошлого запуска, уничтожается
        foreach (Component component in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            UnityEngine.Object.DestroyImmediate(component);
        }
        QualitySettings.shadows = ShadowQuality.All;
        ConVar.Graphics.hud = true;

        Directory.CreateDirectory("cfg");
        Part<Terrain>();
        LocalPlayer.Entity = new BasePlayer { health = 100, maxHealth = 100 };
        LocalPlayer.Entity.metabolism.calories.max = 500;
        LocalPlayer.Entity.metabolism.hydration.max = 250;
        LevelManager.isLoaded = true;

        Client.Steam = steamName == null ? null : new Client();
        SteamClient.localName = steamName;
        Part<SteamClient>().SendMessage("Awake");

        // Как префаб игры: объект с CanvasGroup и UIHUD, поля заданы до Awake
        GameObject root = new GameObject();
        root.AddComponent<CanvasGroup>();
        hud = root.AddComponent<UIHUD>();
        hud.Hunger = Part<HudElement>();
        hud.Thirst = Part<HudElement>();
        hud.Health = Part<HudElement>();
        hud.PendingHealth = Part<HudElement>();
        hud.VehicleHealth = Part<HudElement>();
        hud.compassStrip = Part<RawImage>();
        hud.vitalsRect = Part<RectTransform>();
        hud.username = Part<Text>();
        hud.avatar = Part<RawImage>();
        hud.SendMessage("Awake");
        hud.SendMessage("OnEnable");
        hud.SetVisible(true);
    }

    private static T Part<T>() where T : Component, new()
    {
        return new GameObject().AddComponent<T>();
    }

    // Один кадр: Update, OnGUI с событием строки, OnGUI с Repaint, затем строка HUD
    public void Frame(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Event input = new Event { type = EventType.Layout };
        switch (words.FirstOrDefault())
        {
            case "key":
                input = new Event { type = EventType.KeyDown, keyCode = Enum.Parse<KeyCode>(words[1], true) };
                break;
            case "click":
                input = new Event { type = EventType.MouseDown, mousePosition = new Vector2(Number(words[1]), Number(words[2])) };
                break;
            case "drag":
                input = new Event
                {
                    type = EventType.MouseDrag,
                    mousePosition = new Vector2(Number(words[1]), Number(words[2])),
                    delta = new Vector2(Number(words[3]), Number(words[4]))
                };
                break;
            case "vitals":
                BasePlayer player = LocalPlayer.Entity;
                player.metabolism.calories.value = Number(words[1]);
                player.metabolism.hydration.value = Number(words[2]);
                player.health = Number(words[3]);
                player.metabolism.pending_health.value = Number(words[4]);
                player.mounted = words.Length > 5
                    ? new BaseVehicle { health = Number(words[5]), maxHealth = 1000, shouldShowHudHealth = true }
                    : null;
                break;
            case "hud":
                ConVar.Graphics.hud = words[1] == "1";
                break;
        }

        hud.SendMessage("Update");
        Event.current = input;
        hud.SendMessage("OnGUI");
        Event.current = new Event { type = EventType.Repaint };
        hud.SendMessage("OnGUI");

        string vehicle = hud.VehicleHealth.gameObject.activeSelf ? Bar(hud.VehicleHealth) : "hidden";
        Console.WriteLine(FormattableString.Invariant(
            $"HUD alpha={hud.GetComponent<CanvasGroup>().alpha} Hunger={Bar(hud.Hunger)} Thirst={Bar(hud.Thirst)} Health={Bar(hud.Health)} PendingHealth={Bar(hud.PendingHealth)} VehicleHealth={vehicle} offsetMin.y={hud.vitalsRect.offsetMin.y} user={hud.username.text}"));
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static string Bar(HudElement bar)
    {
        return FormattableString.Invariant($"{bar.value}/{bar.max}");
    }
}
