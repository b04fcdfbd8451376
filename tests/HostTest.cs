using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Тесты делят рабочую папку и состояние заглушек: по одному, каждый в новой временной папке
public abstract class HostTest : IDisposable
{
    private readonly string previousFolder = Directory.GetCurrentDirectory();
    private readonly TextWriter previousOut = Console.Out;
    private readonly TextWriter previousError = Console.Error;
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    protected readonly StringWriter output = new StringWriter();
    protected readonly StringWriter errors = new StringWriter();

    protected HostTest()
    {
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        Console.SetOut(output);
        Console.SetError(errors);
    }

    public void Dispose()
    {
        Console.SetOut(previousOut);
        Console.SetError(previousError);
        Directory.SetCurrentDirectory(previousFolder);
        Directory.Delete(folder, true);
    }

    // Прогоняет кадры хоста и возвращает то, что они напечатали
    protected string Frames(Host host, params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
        {
            host.Frame(line);
        }
        return output.ToString();
    }

    // Строка надписи последнего кадра, или та, что на after строк ниже неё
    private string Drawn(string text, int after)
    {
        string[] lines = output.ToString().Split('\n');
        return lines[Array.FindLastIndex(lines, line => line.EndsWith("] " + text)) + after];
    }

    protected string Click(Host host, string text, int after = 0)
    {
        Match place = Regex.Match(Drawn(text, after), @"\[(.+),(.+)\]");
        return Frames(host, $"click {place.Groups[1]} {place.Groups[2]}");
    }

    // Текст кнопки бинда, нарисованной справа от команды
    protected string BindButton(string command)
    {
        string line = Drawn(command, 1);
        return line.Substring(line.IndexOf("] ") + 2);
    }

    // Команды, полученные консолью игры
    protected string[] Commands()
    {
        return output.ToString().Split('\n').Where(line => line.StartsWith("> ")).Select(line => line.Substring(2)).ToArray();
    }

    protected static JObject Settings()
    {
        return JObject.Parse(File.ReadAllText("cfg/booster_settings.cfg"));
    }

    // Бинды из файла настроек: команда и клавиша
    protected static string[] SavedBinds()
    {
        return Settings()["bindEntries"].Select(entry => $"{entry["command"]} {entry["keyCode"]}").ToArray();
    }

    protected static void SaveSettings(string text)
    {
        Directory.CreateDirectory("cfg");
        File.WriteAllText("cfg/booster_settings.cfg", text);
    }
}
