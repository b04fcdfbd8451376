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

    // Щелчок по надписи последнего кадра, или по той, что на after строк ниже неё
    protected string Click(Host host, string text, int after = 0)
    {
        string[] lines = output.ToString().Split('\n');
        int index = Array.FindLastIndex(lines, line => line.EndsWith("] " + text));
        Match place = Regex.Match(lines[index + after], @"\[(.+),(.+)\]");
        return Frames(host, $"click {place.Groups[1]} {place.Groups[2]}");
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
}
