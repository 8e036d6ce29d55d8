/*
 * Checks music, sound effects, ads, consent and store links by booting the game with player
 * settings passed as environment variables through Harness, then driving it with player commands
 * or direct calls on the singletons. Settings builds the name-to-value map from pairs; Printed
 * collects what the game writes during a direct call; SavedConsent reads the consent back from the
 * saved user file; VersionHost makes a folder with a version file for PLAYER_WWW_DIR. Some tests
 * change an environment variable mid-test, and the running game picks the change up on its next
 * load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SoundAdsTests
{
    static Dictionary<string, string> Settings(params string[] pairs)
    {
        Dictionary<string, string> settings = new Dictionary<string, string>();
        // Arguments alternate name and value; a name given twice keeps its last value, and an odd
        // count throws on the missing value.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            settings[pairs[i]] = pairs[i + 1];
        }
        return settings;
    }

    // What the game prints while action runs outside a player command (a caller the player can't reach yet).
    static string Printed(Action action)
    {
        TextWriter before = Engine.Out;
        StringWriter sw = new StringWriter();
        Engine.Out = sw;
        try
        {
            action();
        }
        finally
        {
            Engine.Out = before;
        }
        return sw.ToString();
    }

    static ConsentStatus SavedConsent()
    {
        return Manager_File.ReadEncryptJson<DataSave_User>("userdata.dat").ConsentStatus;
    }

    static string VersionHost(string version)
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        // The version file holds only the given text.
        File.WriteAllText(Path.Combine(dir, "0_bcp.txt"), version);
        return dir;
    }

    [Fact]
    public void MusicCrossFadesAndFollowsTheSlidersAndStopsForOtherMusic()
    {
        Harness.ToMainMenu(null, Settings("PLAYER_MUSIC_PLAYING", "1"));
        // When other music is reported playing, no BGM source starts.
        Assert.DoesNotContain(Manager_Sound.Instance.BGMs, source => source.isPlaying);

        Harness.ToMainMenu();
        Manager_Sound sound = Manager_Sound.Instance;
        AudioSource music = sound.CurrentBG;
        Assert.True(music.isPlaying);
        // On a normal boot the current BGM plays, and slider 50 shows as volume 0.5.
        Assert.Contains("volume = 0.5", Harness.Run("set Slider_Music 50", "inspect " + music.name));

        // The city switches between the day (1) and night (2) tracks.
        sound.Play_BGM(music == sound.BGMs[2] ? 1 : 2);
        AudioSource next = sound.CurrentBG;
        Harness.Run("wait 0.5");
        // Half a second into the cross-fade both tracks play with some volume; after another
        // second the old one has stopped and the new one is at the slider's 0.5.
        Assert.True(music.isPlaying && next.isPlaying && music.volume > 0 && next.volume > 0);
        Harness.Run("wait 1");
        Assert.False(music.isPlaying);
        Assert.Equal(0.5f, next.volume, 1);
        // After 301 more seconds the new track is still playing.
        Assert.Contains("isPlaying = True", Harness.Run("wait 301", "inspect " + next.name));

        // With no fade time the switch is at once; music stopped with -1 stays stopped when the app
        // comes back (Unity's focus message).
        sound.Play_BGM(music == sound.BGMs[2] ? 2 : 1, 0f);
        // With fade time 0 the old track stops at once and the new one is already at 0.5.
        Assert.False(next.isPlaying);
        Assert.Equal(0.5f, sound.CurrentBG.volume, 1);
        sound.Play_BGM(-1);
        Harness.Run("wait 1.5");
        // OnApplicationFocus is non-public, so reflection calls it with true, as if the app had
        // regained focus.
        typeof(Manager_Sound).GetMethod("OnApplicationFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sound, new object[] { true });
        Harness.Run("wait 0.5");
        Assert.DoesNotContain(sound.BGMs, source => source.isPlaying);

        // Moving the effect slider plays the click effect at the new volume, 50 giving 0.5; after
        // 1.1 s and the slider at 0, nothing is playing.
        Assert.Contains("isPlaying = True", Harness.Run("set Slider_Effect 50", "inspect Effect_Click"));
        Assert.Equal(0.5f, sound.Effects[(int)eSound_Effect.Click].volume);
        Assert.Contains("isPlaying = False", Harness.Run("wait 1.1", "set Slider_Effect 0", "inspect Effect_Click"));
    }

    [Fact]
    public void ConsentGatesTheAdsAndRewardedVideosAndNativeAdsFill()
    {
        Harness.ToMainMenu();
        // Outside the EEA no consent button shows, consent stays UNKNOWN, and the rewarded video
        // plays without the non-personalised note.
        Assert.DoesNotContain("Button_EUGDPR", Harness.Run("screen"));
        Assert.Equal(ConsentStatus.UNKNOWN, SavedConsent());
        Assert.Contains("Ad headline", Harness.Run("screen"));
        Assert.Contains("Ad shown: rewarded video\n", Printed(() => Admob.Instance.Show_RewardVideo(null)));

        Harness.ToMainMenu(null, Settings("PLAYER_CONSENT_EEA", "true", "PLAYER_CONSENT_CHOICE", "NON_PERSONALIZED"));
        // In the EEA with a non-personalised choice, the button shows and the choice is saved.
        Assert.Contains("Button_EUGDPR", Harness.Run("screen"));
        Assert.Equal(ConsentStatus.NON_PERSONALIZED, SavedConsent());
        Assert.Equal(eState_Admob_Reward.Ready, Admob.Instance.State_Reward);
        // Counts reward callbacks; music pauses while the video shows, and after 1.5 s the
        // callback has run once, music plays again and a new video is ready.
        int paid = 0;
        Assert.Contains("rewarded video (non-personalised)", Printed(() => Admob.Instance.Show_RewardVideo(() => paid++)));
        Assert.False(Manager_Sound.Instance.CurrentBG.isPlaying);
        Harness.Run("wait 1.5");
        Assert.Equal(1, paid);
        Assert.True(Manager_Sound.Instance.CurrentBG.isPlaying);
        Assert.Equal(eState_Admob_Reward.Ready, Admob.Instance.State_Reward);

        // Pressing the consent button asks again, and the player now answers PERSONALIZED, which
        // is saved.
        Environment.SetEnvironmentVariable("PLAYER_CONSENT_CHOICE", "PERSONALIZED");
        Harness.Run("click Button_EUGDPR", "wait 0.1");
        Assert.Equal(ConsentStatus.PERSONALIZED, SavedConsent());

        Harness.Run("key Escape", "wait 1");
        // The exit popup that Escape opens carries the native ad with the fill's headline.
        Assert.Equal("Ad headline", Manager_Popup.Instance.List_Popup[0].GetComponentInChildren<Admob_NativeAdvanced>().Text_AppName.text);

        Harness.ToMainMenu(null, Settings("PLAYER_ADS_NOFILL", "1"));
        // With no fill there is no native ad and Show_RewardVideo returns false; once fill is
        // allowed, a retry within 30 s loads both again.
        Assert.DoesNotContain("Ad headline", Harness.Run("screen"));
        Assert.False(Admob.Instance.Show_RewardVideo(null));
        Environment.SetEnvironmentVariable("PLAYER_ADS_NOFILL", null);
        Assert.Contains("Ad headline", Harness.Run("wait 30", "screen"));
        Assert.Equal(eState_Admob_Reward.Ready, Admob.Instance.State_Reward);
    }

    [Fact]
    public void StoreLinksRatePromptVersionCheckAndSisterApp()
    {
        // Without a version host there is no version to compare.
        Harness.ToMainMenu(null, Settings("PLAYER_APP_VERSION", "1.2.3"));
        Assert.DoesNotContain("Button_NewVersion", Harness.Run("screen"));

        Harness.ToMainMenu(null, Settings("PLAYER_WWW_DIR", VersionHost("99")));
        // A hosted version of 99 shows no update button, while 101 below does.
        Assert.DoesNotContain("Button_NewVersion", Harness.Run("screen"));
        // The banner opens from a tap on the city.
        Control_3DWorld.Instance.OnClick_Banner();
        Assert.Contains("\"Install\"", Harness.Run("wait 2", "screen"));
        string store = Manager_Game.Instance.GetUrl_Jigsaw("field_banner");
        Assert.Contains("OpenURL: " + store, Harness.Run("click Button_Banner_Install"));
        // For a link of the form a?b=P&c, splitting on '=' and '&' gives P at index 1, the sister
        // app's package.
        string package = store.Split('=', '&')[1];

        string dir = Directory.CreateTempSubdirectory().FullName;
        // A new folder whose log already holds a review count of 30, written before the boot.
        Manager_File.Path = dir;
        DataSave_LogNew log = new DataSave_LogNew();
        log.Set(eQuest_Type.Review, 30);
        DataSave_LogNew.Save(log);
        // Version 101 is hosted and the sister app's package is reported installed.
        Harness.ToMainMenu(dir, Settings("PLAYER_WWW_DIR", VersionHost("101"), "PLAYER_INSTALLED_PACKAGES", package));

        // The stage returns to the menu after each play.
        Manager_MainMenu.Instance.ReturnStage(-1);
        Harness.Run("wait 1");
        // The first return shows the rate prompt, and Yes opens the game's own store page.
        Assert.Equal("Rate this game", Manager_Popup.Instance.List_Popup[0].Text_Title.text);
        Assert.Contains("OpenURL: " + Manager_Game.Instance.GetUrl_PuzzleCity(), Harness.Run("click Button_Yes", "wait 1"));
        Manager_MainMenu.Instance.ReturnStage(-1);
        Harness.Run("wait 1");
        // A second return shows no popup.
        Assert.Empty(Manager_Popup.Instance.List_Popup);

        Assert.Contains("OpenURL: market://search", Harness.Run("click Button_MoreGames"));
        Assert.Contains("Button_NewVersion", Harness.Run("screen"));
        // The update button asks first, and Yes opens the store page with the update tag.
        Assert.Contains("OpenURL: " + Manager_Game.Instance.GetUrl_PuzzleCity("update"), Harness.Run("click Button_NewVersion", "wait 1", "click Button_Yes"));

        Control_3DWorld.Instance.OnClick_Banner();
        Assert.Contains("\"Play\"", Harness.Run("wait 2", "screen"));
        // With the package installed the banner button reads Play and starts the app instead of
        // opening the store.
        Assert.Contains("startActivity: " + package, Harness.Run("click Button_Banner_Install"));
    }

    [Fact]
    public void InterstitialShowsOnlyWhenTheTimeAndCountRulesHold()
    {
        Harness.ToMainMenu();
        Admob admob = Admob.Instance;
        // The first load puts the last view two minutes ahead.
        Assert.True(admob.Last_ViewInterstital > DateTime.Now.AddMinutes(1));
        admob.Check_Interstital();
        // No ad is due yet, but the check still moves the count, which reads 40 afterwards.
        Assert.Equal(40, admob.CountInterstital);

        // Five minutes since the last view and a count of 110: one check raises it to 120 without
        // an ad, and the next check shows the interstitial and resets the count to 0.
        admob.Last_ViewInterstital = DateTime.Now.AddMinutes(-5);
        admob.CountInterstital = 110;
        admob.Check_Interstital();
        Assert.Equal(120, admob.CountInterstital);
        Assert.Contains("Ad shown: interstitial", Printed(() => admob.Check_Interstital()));
        Assert.Equal(0, admob.CountInterstital);

        Harness.Run("wait 0.1");
        // Showing an ad moves the last view to now.
        Assert.True(admob.Last_ViewInterstital > DateTime.Now.AddMinutes(-1));
        admob.Last_ViewInterstital = DateTime.Now.AddMinutes(-11);
        // The argument is the amount added: 0 + 20 = 20, where the default added 10 (110 to 120).
        admob.Check_Interstital(20);
        Assert.Equal(20, admob.CountInterstital);
        Assert.Contains("Ad shown: interstitial", Printed(() => admob.Check_Interstital()));

        // After a failed load, the next time one is due a new load is asked for.
        Harness.ToMainMenu(null, Settings("PLAYER_ADS_NOFILL", "1"));
        Environment.SetEnvironmentVariable("PLAYER_ADS_NOFILL", null);
        // The check after a failed load starts a new load, which has loaded 0.1 s later now that
        // fill is allowed.
        Assert.DoesNotContain("Ad shown", Printed(() => Admob.Instance.Check_Interstital()));
        Harness.Run("wait 0.1");
        Assert.True(Admob.Instance.adInterstitial.IsLoaded());
    }

    [Fact]
    public void RewardPaysOnceAndNoFillRetriesFiveTimes()
    {
        Harness.ToMainMenu();
        int first = 0;
        int second = 0;
        Admob.Instance.Show_RewardVideo(() => first++);
        Harness.Run("wait 0.1");
        Admob.Instance.Show_RewardVideo(null);
        Harness.Run("wait 0.1");
        Admob.Instance.Show_RewardVideo(() => second++);
        Harness.Run("wait 0.1");
        // Each callback is paid once: the null call in between does not pay first again, and
        // second gets its own payment.
        Assert.Equal(1, first);
        Assert.Equal(1, second);

        Harness.ToMainMenu(null, Settings("PLAYER_ADS_NOFILL", "1"));
        Harness.Run("wait 130");
        // With no fill the reward is still NotReady at 130 s, and by 150 s, after the retries, it
        // is Fail.
        Assert.Equal(eState_Admob_Reward.NotReady, Admob.Instance.State_Reward);
        Harness.Run("wait 20");
        Assert.Equal(eState_Admob_Reward.Fail, Admob.Instance.State_Reward);
    }

    [Fact]
    public void ConsentAnswersAreParsedAndStored()
    {
        Harness.ToMainMenu(null, Settings("PLAYER_CONSENT_STATUS", "PERSONALIZED", "PLAYER_CONSENT_EEA", "true", "PLAYER_CONSENT_CHOICE", "NON_PERSONALIZED"));
        // A known status from the lookup is saved without asking, so the NON_PERSONALIZED choice
        // is not used.
        Assert.Equal(ConsentStatus.PERSONALIZED, SavedConsent());
        Assert.True(AdmobConsent.Instance.IsEEA);

        // A failed lookup keeps the saved answer.
        AdmobConsent.Instance.Recv_ConsentStatus("ERROR,false");
        // The message is the status and then the EEA flag, comma separated; ERROR changes both in
        // memory, while the saved file keeps PERSONALIZED.
        Assert.Equal(ConsentStatus.ERROR, AdmobConsent.Instance.ConsentStatus);
        Assert.False(AdmobConsent.Instance.IsEEA);
        Assert.Equal(ConsentStatus.PERSONALIZED, SavedConsent());

        Harness.ToMainMenu(Harness.DataDir, Settings("PLAYER_CONSENT_STATUS", "ERROR"));
        // Rebooting on the same folder with a failed lookup keeps the saved answer.
        Assert.Equal(ConsentStatus.PERSONALIZED, Document.Instance.UserData.ConsentStatus);
        // A lower-case status name is rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => AdmobConsent.Instance.Recv_ConsentStatus("personalized,true"));
    }
}
