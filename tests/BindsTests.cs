using System.Linq;
using UnityEngine;
using Xunit;

public class BindsTests : HostTest
{
    private static readonly string[] commands = { "/kit", "/up", "/remove", "/tpc", "/tpa", "/map", "FastLoot" };

    [Fact]
    public void ClickedCommandWaitsThenTakesTheKeyPressed()
    {
        Host host = new Host("Alice");
        Frames(host, "key Insert");

        Click(host, "/tpa", 1);
        Assert.Equal("Нажмите...", BindButton("/tpa"));
        Frames(host, "key T");
        Assert.Equal(new[] { "bind t chat.say /tpa" }, Commands());
        Assert.Equal("T", BindButton("/tpa"));
        Assert.Contains("/tpa T", SavedBinds());

        Click(host, "FastLoot", 1);
        Frames(host, "key F");
        Assert.Equal(new[] { "bind f fastloot" }, Commands());
        Assert.Contains("FastLoot F", SavedBinds());
    }

    [Fact]
    public void BoundButtonClickedTwiceIsCleared()
    {
        Host host = new Host("Alice");
        Frames(host, "key Insert");

        Click(host, "/kit", 1);
        Assert.Equal(new[] { "bind k \"\"" }, Commands());
        Click(host, "/kit", 1);
        Assert.Equal("Не задано", BindButton("/kit"));
        Assert.DoesNotContain("/kit K", SavedBinds());
        Assert.Contains("/up Z", SavedBinds());
    }

    [Fact]
    public void ResetUnbindsEveryBoundKey()
    {
        Host host = new Host("Alice");
        Frames(host, "key Insert");

        Click(host, "Сбросить бинды");
        Assert.Equal(new[] { "k", "z", "x", "c", "m", "h" }.Select(key => $"bind {key} \"\""), Commands());
        Assert.All(commands, command => Assert.Equal("Не задано", BindButton(command)));
        Assert.Empty(SavedBinds());
    }

    [Fact]
    public void StartRunsSavedBindsInBothFormats()
    {
        SaveSettings("{\n  \"bindEntries\": [ { \"command\": \"/tpa\", \"keyCode\": \"T\" }, { \"command\": \"FastLoot\", \"keyCode\": \"Q\" } ]\n}");
        new Host("Alice");
        Assert.Equal(new[] { "bind t chat.say /tpa", "bind q fastloot" }, Commands());

        // Однострочный формат: строки bind и JSON переключателей в одну строку
        SaveSettings("bind t chat.say /tpa\nbind q fastloot\n{ \"shadowsDisabled\": true }\n");
        output.GetStringBuilder().Clear();
        Host host = new Host("Alice");
        Assert.Equal(new[] { "bind t chat.say /tpa", "bind q fastloot" }, Commands());
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Frames(host, "key Insert");
        Assert.Equal(new[] { "T", "Не задано", "Q" }, new[] { "/tpa", "/kit", "FastLoot" }.Select(BindButton));
    }

    [Fact]
    public void KeyNameThatIsNoKeyCodeIsLoggedAndLeftUnbound()
    {
        SaveSettings("{\n  \"bindEntries\": [ { \"command\": \"/kit\", \"keyCode\": \"Foo\" }, { \"command\": \"/up\", \"keyCode\": \"Z\" } ]\n}");
        Host host = new Host("Alice");
        Assert.Equal(new[] { "bind z chat.say /up" }, Commands());
        Assert.Contains("Ошибка при загрузке бинда /kit", errors.ToString());
        Frames(host, "key Insert");
        Assert.Equal("Не задано", BindButton("/kit"));

        SaveSettings("bind foo chat.say /kit\n");
        output.GetStringBuilder().Clear();
        new Host("Alice");
        Assert.Empty(Commands());
        Assert.Contains("Ошибка парсинга клавиши: FOO", errors.ToString());
    }
}
