using UnityEngine;
using Xunit;

// Job 1: progress saved encrypted.
public class ProgressTests
{
    const string Key = "PLAYER_PREFS_ENCRYPTED_KEY";
    const string Pass = "PASS1_PLACEHOLDER-PASS2_PLACEHOLDER-PASS3_PLACEHOLDER-PASS4_PLACEHOLDER";

    [Fact]
    public void SavedProgressComesBackAfterRestart()
    {
        Host.Fresh();
        var p = PlayerPrefsEncypted.getInstance();
        p.maxLevel = 7;
        p.wallet = 1234;
        p.craneCopter = 1;
        p.freezingTool = 3;
        p.removeAds = true;
        p.doubleCash = true;
        p.AddBlock(2);
        p.AddBlock(2);
        p.AddBlock(5);
        p.Save();

        Host.Restart();
        var q = PlayerPrefsEncypted.getInstance();

        Assert.NotSame(p, q);
        Assert.Equal(new[] { 7, 1234, 1, 3 }, new[] { q.maxLevel, q.wallet, q.craneCopter, q.freezingTool });
        Assert.True(q.removeAds && q.doubleCash);
        Assert.Equal(2, PlayerPrefsEncypted.blocks[2]);
        Assert.Equal(1, PlayerPrefsEncypted.blocks[5]);
        Assert.Equal(4, q.AddBlock(9));
        Assert.Equal(4, q.CountBlocks());
        Assert.DoesNotContain("1234", System.IO.File.ReadAllText(Application.persistentDataPath + "/PlayerPrefs.json"));
    }

    [Theory]
    [InlineData(null, "not base64 at all")]
    [InlineData(Pass, "9j500j1")]
    [InlineData(Pass, "xj500j1j2jtjt")]
    [InlineData("another password", "9j500j1j2jtjt")]
    public void UnreadableOrShortDataLeavesTheDefaults(string password, string stored)
    {
        Host.Fresh();
        if (password == null)
            StoreRaw(stored);
        else
            SecurePlayerPrefs.SetString(Key, stored, password);

        var p = PlayerPrefsEncypted.getInstance();

        Assert.Equal(new[] { 1, 100, 0, 0 }, new[] { p.maxLevel, p.wallet, p.craneCopter, p.freezingTool });
        Assert.False(p.removeAds || p.doubleCash);
        Assert.Empty(PlayerPrefsEncypted.blocks);
    }

    static void StoreRaw(string value)
    {
        var md5 = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Key));
        PlayerPrefs.SetString(System.Convert.ToHexString(md5), value);
    }
}
