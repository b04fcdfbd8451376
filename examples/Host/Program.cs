// Запуск: dotnet run --project examples/Host -- [STEAM_NAME]; кадры — строки стандартного ввода
using System;

Host host = new Host(args.Length > 0 ? args[0] : "Player");
string line;
while ((line = Console.ReadLine()) != null)
{
    host.Frame(line);
}
host.hud.SendMessage("OnDisable");
