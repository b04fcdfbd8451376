// Заглушка клиента игры Rust: синглтоны, игрок и транспорт, HUD-полоски, консоль и флаги игры.
// Клиент игры здесь недоступен и не воссоздаётся: только то, что вызывает Assembly-CSharp.cs,
// и то, что хосту и тестам нужно задать или прочитать.
using System;
using UnityEngine;

public class SingletonComponent<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance;

    protected virtual void Awake()
    {
        Instance = (T)(object)this;
    }
}

public interface IUIScreen
{
    void SetVisible(bool b);
}

public class UIChat : MonoBehaviour
{
}

public class CameraMan : SingletonComponent<CameraMan>
{
}

// Полоска HUD: хранит последнее значение и максимум
public class HudElement : MonoBehaviour
{
    public float value;
    public float max;

    public void SetValue(float value, float max)
    {
        this.value = value;
        this.max = max;
    }
}

public class BaseCombatEntity
{
    public float health;
    public float maxHealth;

    public float MaxHealth()
    {
        return maxHealth;
    }
}

public class BaseVehicle : BaseCombatEntity
{
    public bool shouldShowHudHealth;
}

public class MetabolismAttribute
{
    public float value;
    public float max;
}

public class PlayerMetabolism
{
    public MetabolismAttribute calories = new MetabolismAttribute();
    public MetabolismAttribute hydration = new MetabolismAttribute();
    public MetabolismAttribute pending_health = new MetabolismAttribute();
}

public class BasePlayer : BaseCombatEntity
{
    public PlayerMetabolism metabolism = new PlayerMetabolism();

    // Транспорт, на котором сидит игрок, или null
    public BaseVehicle mounted;

    public bool isMounted => mounted != null;

    public BaseVehicle GetMountedVehicle()
    {
        return mounted;
    }
}

public static class LocalPlayer
{
    public static BasePlayer Entity;
}

public static class LevelManager
{
    public static bool isLoaded;
}

public static class MapInterface
{
    public static bool isOpen;

    public static void SetOpen(bool open)
    {
        isOpen = open;
    }
}

// Замер времени блока в игре; здесь ничего не меряет
public class TimeWarning : IDisposable
{
    public static TimeWarning New(string name, float maxSeconds)
    {
        return new TimeWarning();
    }

    public void Dispose()
    {
    }
}

namespace ConVar
{
    public static class Graphics
    {
        public static bool hud = true;
    }
}

// Консоль игры: здесь пишет каждую полученную команду в стандартный вывод как "> команда"
public static class ConsoleSystem
{
    public class Option
    {
        public static readonly Option Client = new Option();
    }

    public static void Run(Option options, string command)
    {
        Console.WriteLine("> " + command);
    }
}
