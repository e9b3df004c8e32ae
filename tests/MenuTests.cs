/*
 * Checks the menu and the objects that outlive scenes by pressing buttons and reading the log. It
 * covers music, settings, style, saved data, ads, the no-ads purchase, language and level buttons.
 * Play's constructor starts each test at a new game, and Host.Start(1) inside a test restarts it
 * on the same saved-preferences file.
 */
using System;
using System.Reflection;
using Game;
using GUI;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Holds the seven managers in a fixed order, so two calls can be compared element by element
    /// to prove they are the same instances.
    /// </summary>
    static UnityEngine.Object[] Managers()
    {
        return new UnityEngine.Object[] { Find<GameData>(), Find<SoundManager>(), Find<MusicManager>(), Find<LocalizationManager>(), Find<GoogleAnalyticsV4>(), Find<InAppManager>(), Find<Ads>() };
    }

    /// <summary>The store's success, raised by the test: nothing in the game or its stand-ins can.</summary>
    static void Paid()
    {
        // Reads the private static event field and calls the delegate it holds with a no_ads
        // purchase, as the store would on success.
        var field = typeof(OpenIABEventManager).GetField("purchaseSucceededEvent", BindingFlags.Static | BindingFlags.NonPublic);
        ((Action<Purchase>)field.GetValue(null))(new Purchase { Sku = InAppManager.sku_no_ads, DeveloperPayload = "" });
    }

    [Fact]
    public void SplashOpensTheMenuAndTheManagersLiveOn()
    {
        Assert.Equal("MainMenu", Scene);
        var managers = Managers();
        Assert.All(managers, m => Assert.True(m));
        Assert.Contains("sound: menu music", Log());
        Level();
        // The same objects survive the level load.
        Assert.Equal(managers, Managers());
        Assert.Contains("sound: game music", Log());
    }

    /// <summary>
    /// The menu arrow stays still for 0.9 s and flies by 1.1 s. Its hit sets time to 0.035, and
    /// opening a level sets it back to 1.
    /// </summary>
    [Fact]
    public void MenuArrowFliesAfterItsWaitAndItsImpactSlowsTime()
    {
        var body = Find<MenuArrow>().GetComponent<Rigidbody2D>();
        Do("wait 0.9");
        Assert.Equal(0f, body.velocity.magnitude);
        Do("wait 0.2");
        Assert.InRange(body.velocity.x, 9.6f, 10.8f);
        Do("hit target");
        Assert.Equal(0.035f, Time.timeScale);
        Level();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SinglePlayerOpensBowAndGrenadeModesAndBackCloses()
    {
        GameData.Instance.MultiplayerMode = true;
        Level("Single player", "Grenades");
        Assert.Equal("GrenadesMode", Scene);
        Assert.True(GameData.Instance.GrenadeMode);
        Assert.False(GameData.Instance.MultiplayerMode);
        // Back closes the single-player panel, so the later press finds no Bow button. With time
        // at 0, the panel still opens.
        Do("press Pause", "press Menu", "wait 0.1", "press Single player", "wait 0.5", "press Back", "wait 0.5");
        Log();
        Do("press Bow");
        Assert.Contains("no button \"Bow\" on screen", Log());
        Time.timeScale = 0;
        Do("press Single player", "wait 0.5", "press Bow");
        Assert.Equal("BowMode", Scene);
        Assert.False(GameData.Instance.GrenadeMode);
    }

    /// <summary>
    /// Music &gt; and Sound &lt; each move the setting to its other value. With sound off, Back
    /// plays no click. After a restart the settings read back as saved. After both managers are
    /// destroyed, the menu must show a muted MusicManager and a SoundManager again.
    /// </summary>
    [Fact]
    public void SettingsTumblersWrapRoundSwitchMusicAndSoundAndAreSaved()
    {
        Do("wait 0.1", "press Settings", "wait 0.5", "press Music >");
        Assert.Equal("Off", Text("Music value"));
        Assert.True(Find<MusicManager>().GetComponent<AudioSource>().mute);
        Log();
        Do("press Music >");
        Assert.Equal("On", Text("Music value"));
        Assert.Contains("sound: menu music", Log());
        Do("press Sound <");
        Assert.Equal("Off", Text("Sound value"));
        Log();
        Do("press Back");
        Assert.DoesNotContain("sound: click", Log());
        Host.Start(1);
        Do("wait 0.1");
        Assert.Equal("Off", Text("Sound value"));
        Assert.Equal("On", Text("Music value"));
        UnityEngine.Object.Destroy(Find<SoundManager>().gameObject);
        UnityEngine.Object.Destroy(Find<MusicManager>().gameObject);
        Do("press Settings", "wait 0.5", "press Music >", "wait 0.1");
        Assert.True(Find<MusicManager>().GetComponent<AudioSource>().mute);
        Assert.True(Find<SoundManager>());
    }

    /// <summary>
    /// The chosen style colours its button text and leaves the others black. The level and a
    /// restarted menu keep the white background, so the choice is saved.
    /// </summary>
    [Fact]
    public void StyleMarksItsButtonAndTextsAndBackgroundFollowIt()
    {
        Do("wait 0.1", "press Style", "wait 0.5", "press White");
        Assert.Equal((Color)new Color32(120, 150, 180, 255), GameObject.Find("White text").GetComponent<Text>().color);
        Assert.Equal(Color.black, GameObject.Find("Classic text").GetComponent<Text>().color);
        Assert.Contains("analytics: event Style/WhiteStyleSelected", Log());
        Do("press Back", "wait 0.5");
        Level();
        Assert.Equal(Color.black, GameObject.Find("Timer").GetComponent<Text>().color);
        Assert.True(GameObject.Find("Background white"));
        Assert.False(GameObject.Find("Background classic"));
        Host.Start(1);
        Assert.Equal(Color.black, GameObject.Find("Title").GetComponent<Text>().color);
        Assert.False(GameObject.Find("Background classic"));
    }

    /// <summary>
    /// The saved data has no plain field names and must decode as Base64. A record of 7 survives a
    /// restart.
    /// </summary>
    [Fact]
    public void GameDataIsSavedEncryptedAndLoadedAtTheNextStart()
    {
        Assert.Equal("True", PlayerPrefs.GetString("Saved"));
        Assert.Equal(0, GameData.Instance.record);
        var saved = PlayerPrefs.GetString("GameData");
        Assert.DoesNotContain("record", saved);
        Assert.NotNull(Convert.FromBase64String(saved));
        GameData.Instance.record = 7;
        GameData.Instance.SaveGame();
        Host.Start(1);
        Assert.Equal(7, GameData.Instance.record);
    }

    /// <summary>
    /// Pressing No ads alone removes nothing. Only the store's success removes ads, changes the
    /// saved data and destroys the InAppManager.
    /// </summary>
    [Fact]
    public void NoAdsPurchaseIsUnpaidUntilTheStoreSaysItIsPaid()
    {
        Assert.Contains("holds no purchase", Log());
        Do("press No ads");
        Assert.Contains("no purchase made for no_ads", Log());
        Assert.False(GameData.Instance.AdsRemoved);
        var saved = PlayerPrefs.GetString("GameData");
        Paid();
        Assert.True(GameData.Instance.AdsRemoved);
        Assert.NotEqual(saved, PlayerPrefs.GetString("GameData"));
        Assert.False(Find<InAppManager>());
    }

    /// <summary>
    /// The Log call at the interstitial check empties the log, so the last check sees only what
    /// followed the purchase.
    /// </summary>
    [Fact]
    public void BannerShowsAtStartAndLeavingALevelShowsAnInterstitialUnlessAdsAreRemoved()
    {
        Assert.True(GameData.Instance.AdsOnScreen);
        Assert.Contains("ads: banner shown", Log());
        Level();
        Do("press Pause", "press Menu");
        Assert.Contains("ads: interstitial shown", Log());
        Paid();
        Level();
        Do("press Pause", "press Levels", "wait 0.1");
        Assert.Equal("MainMenu", Scene);
        Assert.DoesNotContain("interstitial", Log());
    }

    /// <summary>
    /// The stub's systemLanguage reads CurrentUICulture at every access. The invariant culture set
    /// by Play gives English, and ru-RU gives Russian.
    /// </summary>
    [Fact]
    public void WordsAreRussianOnARussianDeviceElseEnglishAndUnknownKeysStay()
    {
        Assert.Equal("Fail", LocalizationManager.instance.GetWord("Fail"));
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("ru-RU");
        Assert.Equal("Победа", LocalizationManager.instance.GetWord("Win"));
        Assert.Equal("Music", LocalizationManager.instance.GetWord("Music"));
    }

    [Fact]
    public void LevelButtonPlaysTheClickAndLoadsTheSceneOfItsIndex()
    {
        Do("wait 0.1", "press Level 3");
        Assert.Contains("sound: click", Log());
        Assert.Equal("GrenadesMode", Scene);
    }
}
