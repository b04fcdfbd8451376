// Заглушка Steam: запущен ли он, имя вошедшего игрока и его аватар (пустая текстура-заполнитель).
// Steam здесь недоступен и не воссоздаётся.
using UnityEngine;

public class Client
{
    // null, пока Steam не запущен
    public static Client Steam;

    public SteamStats Stats = new SteamStats();
}

public class SteamStats
{
    // Запрос глобальной статистики за столько дней; серверов Steam здесь нет
    public void UpdateGlobalStats(int days)
    {
    }
}

public class SteamClient : SingletonComponent<SteamClient>
{
    public static string localName;

    public static ulong localSteamID;

    public Texture GetAvatarTexture(ulong steamid)
    {
        return new Texture2D(32, 32);
    }
}
