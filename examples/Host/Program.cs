// Запуск: dotnet run --project examples/Host -- [STEAM_NAME]; без имени — "Player", пустое имя "" — Steam не запущен;
// кадры — строки стандартного ввода
using System;

Host host = new Host(args.Length == 0 ? "Player" : args[0] == "" ? null : args[0]);
string line;
while ((line = Console.ReadLine()) != null)
{
    host.Frame(line);
}
host.hud.SendMessage("OnDisable");
