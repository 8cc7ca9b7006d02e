using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    [Fact]
    public void ValuesKeepTheirTypeAcrossASaveAndReload()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Save 1.json");
        var prefs = new JSONPlayerPrefs(path);
        prefs.SetInt("currentChapter", 3);
        prefs.SetFloat("ch1time", 61.25f);
        prefs.SetString("currentLevel", "Level 1.2");
        prefs.Save();

        var reloaded = new JSONPlayerPrefs(path);
        Assert.Equal(3, reloaded.GetInt("currentChapter"));
        Assert.Equal(61.25f, reloaded.GetFloat("ch1time"));
        Assert.Equal("Level 1.2", reloaded.GetString("currentLevel"));
        Assert.Equal(0f, reloaded.GetFloat("currentChapter"));
        Assert.Equal(7, reloaded.GetInt("missing", 7));
        Assert.Equal("", reloaded.GetString("missing"));
        Assert.False(reloaded.HasKey("missing"));
    }
}
