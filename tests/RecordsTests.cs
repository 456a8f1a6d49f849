/*
 * Exercises the stopwatch and its text display, the stored solve times with their derived means
 * and averages, saved settings, skin and colour lookup, and the count that decides when a
 * fullscreen ad is wanted. Restart drops the two cached singletons so the next Instance access
 * builds them again from preferences, and NewRecords uses it to give each records test an empty
 * history filled with plain solves in the given order.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The timer, time records, settings, skins and ad pacing.
/// </summary>
public class RecordsTests : SceneTest
{
    // As a new process would: nothing loaded yet, the saved preferences read again.
    static void Restart()
    {
        // Clearing the private static cache makes the next TimeRecordData.Instance load anew
        // instead of returning the object an earlier test filled.
        typeof(TimeRecordData).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(PlayerData).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        EngineHost.ReloadPlayerPrefs();
    }

    static TimeRecordData NewRecords(params float[] times)
    {
        Restart();
        // Deleting after the restart leaves storage empty, so the instance created on the next
        // line starts with no records.
        PlayerPrefs.DeleteAll();
        var records = TimeRecordData.Instance;
        foreach (var time in times)
        {
            records.AddTimeRecord(time, TimeRecordStatus.Normal);
        }
        return records;
    }

    [Fact]
    public void TimerCountsOnlyWhileStartedAndShowsTheTime()
    {
        var timer = new GameObject("Timer").AddComponent<TimeManager>();
        var display = new GameObject("Display").AddComponent<UITimeDisplay>();
        display.timeText = display.gameObject.AddComponent<Text>();
        timer.SetTimeDisplay(display);
        Assert.Equal("0.00", display.timeText.text);

        RunFrames(10);
        timer.StartTimer();
        // Only these 62 one-second frames fall between start and stop; the 20 frames of 1/60 s
        // around them add nothing, so elapsed is 62 and the display switches to minutes, 1:02.00.
        RunFrames(62, 1);
        timer.StopTimer();
        RunFrames(10);

        Assert.Equal(62, timer.GetElapsedTimeInSeconds(), 3);
        Assert.Equal("1:02.00", display.timeText.text);
        timer.Reset();
        Assert.Equal(0, timer.GetElapsedTimeInSeconds());
        Assert.Equal("0.00", display.timeText.text);
    }

    [Fact]
    public void RecordsGiveStatisticsAndComeBackAfterARestart()
    {
        var records = NewRecords(10, 11, 12, 13);
        // The penalty adds two seconds, so 10.35 shows as 12.35+. Newest Mo3 is (12 + 13 + 12.35)
        // / 3 = 12.45; fastest Mo3 is (10 + 11 + 12) / 3 = 11; Ao5 drops 10 and 13, giving (11 +
        // 12 + 12.35) / 3 = 11.78; five records are too few for an Ao12.
        records.AddTimeRecord(10.35f, TimeRecordStatus.Penalty);

        Assert.Equal("12.35+", records.GetNewestTimeRecord().ToString());
        Assert.Equal("10.00", records.GetFastestTimeRecord().ToString());
        Assert.Equal("12.45", records.GetNewestMo3().ToString());
        Assert.Equal("11.00", records.GetFastestMo3().ToString());
        Assert.Equal("11.78", records.GetNewestAo5().ToString());
        Assert.Equal("-", records.GetAo12AtIndex(4).ToString());

        // The same count and an Ao5 of 11.78 read back after the restart show the penalty status
        // was saved too.
        records.SaveData();
        Restart();
        records = TimeRecordData.Instance;
        Assert.Equal(5, records.GetTimeRecordCount());
        Assert.Equal("11.78", records.GetNewestAo5().ToString());
    }

    [Fact]
    public void DnfCountsAsSlowestAndTwoMakeTheAverageDnf()
    {
        var records = NewRecords(10, 11);
        // The DNF's time of 5 is not taken as fastest, and one DNF among three makes the mean DNF.
        records.AddTimeRecord(5, TimeRecordStatus.DNF);
        Assert.Equal("DNF", records.GetNewestMo3().ToString());
        Assert.Equal("10.00", records.GetFastestTimeRecord().ToString());

        // 10 and the DNF are dropped.
        records.AddTimeRecord(12, TimeRecordStatus.Normal);
        records.AddTimeRecord(13, TimeRecordStatus.Normal);
        Assert.Equal("12.00", records.GetNewestAo5().ToString());

        // The last five are now 11, DNF, 12, 13, DNF: dropping one slowest still leaves a DNF, so
        // the average is DNF, while the earlier window keeps 12.00 as fastest.
        records.AddTimeRecord(9, TimeRecordStatus.DNF);
        Assert.Equal("DNF", records.GetNewestAo5().ToString());
        Assert.Equal("12.00", records.GetFastestAo5().ToString());
    }

    [Fact]
    public void AverageOfEqualTimesStillDropsTwoSolves()
    {
        // Even with all five equal, one best and one worst are removed and the middle three
        // average 10.
        var records = NewRecords(10, 10, 10, 10, 10);

        Assert.Equal("10.00", records.GetNewestAo5().ToString());
    }

    [Fact]
    public void DeletingARecordRecomputesTheStatisticsAfterIt()
    {
        var records = NewRecords(10, 11, 12, 13, 20);

        // Index 0 is the oldest, 10: the remaining 11, 12, 13, 20 give a newest Mo3 of 45 / 3 = 15
        // and a fastest of 12, and four records are too few for an Ao5.
        records.DeleteTimeRecordAtIndex(0);

        Assert.Equal(4, records.GetTimeRecordCount());
        Assert.Equal("15.00", records.GetNewestMo3().ToString());
        Assert.Equal("12.00", records.GetFastestMo3().ToString());
        Assert.Equal("-", records.GetNewestAo5().ToString());
    }

    [Fact]
    public void SettingsStartFromDefaultsAndSavedValuesComeBack()
    {
        Restart();
        PlayerPrefs.DeleteAll();
        var data = PlayerData.Instance;
        Assert.True(data.timerShowsScramble);
        Assert.Equal(1, data.timerSoundGroup);

        data.timerShowsScramble = false;
        data.SaveToJson();
        Restart();
        Assert.False(PlayerData.Instance.timerShowsScramble);

        // A field that the stored JSON lacks keeps its default.
        StorageUtility.SaveText(PlayerData.JSON_DATA_KEY, "{\"timerSoundGroup\":0}");
        Restart();
        Assert.Equal(0, PlayerData.Instance.timerSoundGroup);
        Assert.True(PlayerData.Instance.timerShowsScramble);
    }

    [Fact]
    public void SkinsAndColoursAreFoundByName()
    {
        var database = ExampleScene.Load().database;
        database.LoadAllData();

        var skin = database.GetSkinData(ExampleScene.SKIN_ID);
        Assert.NotNull(skin);
        // Unknown skin ids and colour names come back as null rather than throwing.
        Assert.Null(database.GetSkinData("unknown"));
        Assert.Equal("W", skin.GetColorData("W").colorName);
        Assert.Null(skin.GetColorData("Black"));
    }

    [Fact]
    public void FullscreenAdIsWantedOnTheFirstAndEveryThirdPlay()
    {
        var wanted = new bool[7];
        for (int i = 0; i < 7; i++)
        {
            // The flag is cleared before each call so each entry records only what that play set;
            // plays one, four and seven ask for the ad.
            AdsHelper.shouldShowFullscreen = false;
            AdsHelper.AddPlayCubeCount();
            wanted[i] = AdsHelper.shouldShowFullscreen;
        }

        Assert.Equal(new[] { true, false, false, true, false, false, true }, wanted);
    }
}
