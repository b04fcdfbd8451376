/*
 * Starts a Host for the same user twice and expects the same six bind commands each time, checking
 * the saved binds and the shadowsDisabled setting after the first start.
 */
using Xunit;

public class StartTests : HostTest
{
    [Fact]
    public void FirstStartWritesDefaultBindsAndSecondStartReadsThem()
    {
        string[] binds =
        {
            "bind k chat.say /kit", "bind z chat.say /up", "bind x chat.say /remove",
            "bind c chat.say /tpc", "bind m chat.say /map", "bind h fastloot"
        };

        new Host("Alice");
        Assert.Equal(binds, Commands());
        // Saved entries pair the action with the upper-case key, so "bind k chat.say /kit" appears
        // as "/kit K".
        Assert.Equal(new[] { "/kit K", "/up Z", "/remove X", "/tpc C", "/map M", "FastLoot H" }, SavedBinds());
        Assert.False((bool)Settings()["shadowsDisabled"]);

        // Empties the captured output so the second check sees only the second start.
        output.GetStringBuilder().Clear();
        new Host("Alice");
        Assert.Equal(binds, Commands());
    }
}
