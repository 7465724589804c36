using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 2: localization.
public class LocalizationTests
{
    [Fact]
    public void SystemLanguageFileLoadsAndServesItsTexts()
    {
        Host.Fresh();
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");

        var l = Localization.getInstance();

        Assert.Equal(SystemLanguage.Russian, l.CurrectLanguage);
        Assert.Equal("Русский", l.Title);
        Assert.Equal("Уровень", l.Strings["LevelIndexText"]);
    }

    [Fact]
    public void LanguageWithoutFileFallsBackToEnglish()
    {
        Host.Fresh();
        var l = Localization.getInstance();
        Assert.True(l.Load(SystemLanguage.Russian));

        Assert.False(l.Load(SystemLanguage.German));

        Assert.Equal(SystemLanguage.English, l.CurrectLanguage);
        Assert.Equal("Level", l.Strings["LevelIndexText"]);
    }

    [Fact]
    public void FileWithUnexpectedTopLevelKeyIsRejectedAndTableStays()
    {
        Host.Fresh();
        var l = Localization.getInstance();
        var errors = new List<string>();
        Application.logMessageReceived += (message, stack, type) => errors.Add(message);

        Assert.False(l.Load(SystemLanguage.Unknown));

        Assert.Equal("English", l.Title);
        Assert.Equal("Level", l.Strings["LevelIndexText"]);
        Assert.Contains(errors, e => e.Contains("unexpected object format: extra"));
    }

    [Fact]
    public void AdapterFillsTextsNamedAfterKeysAndLeavesOthers()
    {
        Host.Fresh();
        var known = new GameObject("LevelIndexText", typeof(Text));
        var unknown = new GameObject("NoSuchKey", typeof(Text));
        unknown.GetComponent<Text>().text = "as it was";
        new GameObject("Adapter").AddComponent<LocalizationAdapter>().textObjects = new[] { known, unknown };

        Player.Frame();

        Assert.Equal("Level", known.GetComponent<Text>().text);
        Assert.Equal("as it was", unknown.GetComponent<Text>().text);
    }

    [Theory]
    [InlineData("ru-RU", true)]
    [InlineData("de-DE", false)]
    public void SocialButtonsShowVkForRussianAndGooglePlusOtherwise(string culture, bool vk)
    {
        Host.Fresh();
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        var buttons = new GameObject("Social").AddComponent<SocialButtons>();
        buttons.vkButton = new GameObject("VK");
        buttons.googlePlusButton = new GameObject("GooglePlus");

        Player.Frame();

        Assert.Equal(vk, buttons.vkButton.activeSelf);
        Assert.Equal(!vk, buttons.googlePlusButton.activeSelf);
    }
}
