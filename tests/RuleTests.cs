/*
 * Checks GameData, Config and Convertor directly, mostly on a fresh GameData built by bare under a
 * new temporary data path, with one test that plays a scene. The checks cover when paging counts
 * the list as complete, when a local locale needs an update, how files and answers are grouped per
 * locale, which stages follow in order, the settings defaults, and the text formats for sizes,
 * dates, numbers and host names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Data;
using Helper;
using LitJson;
using UnityEngine;
using Xunit;
using static App;

// The rules that the jobs rest on: paging, updates, stage order, file and answer groups, formats.
public class RuleTests
{
    static GameData bare()
    {
        // A new GUID folder on each call keeps saved data apart between tests, and the GameData
        // component is added to a new object after the reset.
        Host.persistentDataPath = Path.Combine(Path.GetTempPath(), "lessons-rules-" + Guid.NewGuid().ToString("N"));
        Host.reset();
        return new GameObject("GameData").AddComponent<GameData>();
    }

    static StageData stage(long id, bool withMedia)
    {
        StageData s = new StageData(id, 1);
        // The next-stage checks rest on this list: a stage gets one movie or none.
        s.movie_list = withMedia ? new List<MovieData> { new MovieData(id * 10, 1) } : new List<MovieData>();
        return s;
    }

    static LocaleData locale(long id, string dateUpdate)
    {
        LocaleData l = new LocaleData(id, "L" + id);
        l.date_update = dateUpdate;
        return l;
    }

    [Fact]
    public void loadedMaxIsSetOnlyWhenThePageAddedNothingNew()
    {
        GameData d = bare();
        // With 17 items against an offset of 20, the page fell short, so publicLoadedMax is set
        // and the offset drops to 17. With publicPrivateState at 0, the private counters are used
        // instead: 17 items past an offset of 10 means new items came in, so privateLoadedMax
        // stays false and privateLoadedCount records 17.
        for (int i = 0; i < 17; i++) d.displayLocaleList.Add(locale(i, ""));
        d.searchData.offset = 20;
        d.checkLoadedMax();
        Assert.True(d.publicLoadedMax);
        Assert.Equal(17, d.searchData.offset);
        d.publicPrivateState = 0;
        d.searchData.offset = 10;
        d.checkLoadedMax();
        Assert.False(d.privateLoadedMax);
        Assert.Equal(17, d.privateLoadedCount);
    }

    [Fact]
    public void updateIsNeededOnlyForALaterServerDateOfALocalLocale()
    {
        GameData d = bare();
        // Locale 1 is local with an earlier date, so it needs an update. Locale 2 is not local and
        // locale 3 is not on the server, so neither needs one, and equal dates need none either.
        d.allLocaleList.Add(locale(1, "2026-12-01 10:00:00"));
        d.allLocaleList.Add(locale(2, "2026-12-01 10:00:00"));
        d.localLocaleList.Add(locale(1, "2026-11-01 10:00:00"));
        d.localLocaleList.Add(locale(3, "2026-11-01 10:00:00"));
        Assert.True(d.isUpdateNeeded(1));
        Assert.False(d.isUpdateNeeded(2));
        Assert.False(d.isUpdateNeeded(3));
        d.localLocaleList[0].date_update = "2026-12-01 10:00:00";
        Assert.False(d.isUpdateNeeded(1));
    }

    [Fact]
    public void fileListsAreGroupedByLocaleAndComparedById()
    {
        GameData d = bare();
        // An empty array adds no group. The next two calls give locale 1 files 101 and 102 and
        // locale 2 file 201.
        d.setLocalFileList(JsonMapper.ToObject("[]"));
        Assert.Empty(d.localFileList);
        string file = "{\"id\":{0},\"user_id\":7,\"locale_id\":{1},\"path\":\"p\",\"filename\":\"f{0}\",\"extension\":\"mp4\",\"display_name\":\"f\",\"tn_file_id\":0,\"tn_path\":\"\",\"create_time\":\"2026-10-01 09:00:00\",\"file_size\":1,\"remark\":\"\"}";
        d.setLocalFileList(JsonMapper.ToObject("[" + file.Replace("{0}", "101").Replace("{1}", "1") + "," + file.Replace("{0}", "102").Replace("{1}", "1") + "]"));
        d.setLocalFileList(JsonMapper.ToObject("[" + file.Replace("{0}", "201").Replace("{1}", "2") + "]"));
        d.currentLocaleId = 1;
        // Compared with the current locale 1, ids that are all in its group match. Adding 201,
        // which belongs to locale 2, makes the comparison fail.
        Assert.True(d.compareFileList(JsonMapper.ToObject("[{\"id\":102}]")));
        Assert.False(d.compareFileList(JsonMapper.ToObject("[{\"id\":101},{\"id\":201}]")));
        Assert.Equal("f102", d.getFileDataByFileId(102).filename);
        Assert.Equal("f201", d.getFileListByLocaleId(2)[0].filename);
        d.removeLocalFileListItem(1);
        Assert.Null(d.getFileListByLocaleId(1));
        // A locale without a file group has none of the files.
        Assert.False(d.compareFileList(JsonMapper.ToObject("[{\"id\":102}]")));
        Assert.Null(d.getFileDataByFileId(102));
    }

    [Fact]
    public void nextStageSkipsStagesWithoutMedia()
    {
        GameData d = bare();
        LocaleData l = locale(1, "");
        // Only stages 2 and 4 have media, so the entry is 2 and 4 comes after 2. After 4, or after
        // an unknown id, the result is -1. Stage 4 is the last with media but not the last stage,
        // since 5 follows. A locale that is not local has no entry.
        l.stage_list = new List<StageData> { stage(1, false), stage(2, true), stage(3, false), stage(4, true), stage(5, false) };
        d.localLocaleList.Add(l);
        d.currentLocaleId = 1;
        Assert.Equal(2, d.getEntryStageIdWithMedia());
        Assert.Equal(4, d.getNextStageIdWithMediaById(2));
        Assert.Equal(-1, d.getNextStageIdWithMediaById(4));
        Assert.Equal(-1, d.getNextStageIdWithMediaById(9));
        Assert.False(d.isLastStageWithMedia(2));
        Assert.True(d.isLastStageWithMedia(4));
        Assert.False(d.isLastStage(4));
        Assert.True(d.isLastStage(5));
        Assert.Equal(4, d.getNextStageDataByStageId(3).id);
        d.currentLocaleId = 2;
        Assert.Equal(-1, d.getEntryStageIdWithMedia());
    }

    [Fact]
    public void answersAreKeptPerLocaleAndEmptyGroupsDropped()
    {
        GameData d = bare();
        d.currentLocaleId = 1;
        d.answerList = new List<AnswerData>();
        // Saving an empty list adds no group.
        d.saveAnswerListToAnswerDict();
        Assert.Empty(d.localAnswerList);
        d.answerList.Add(new AnswerData(-1, 1, 11, 306, "0", "2026-12-14 10:00:00", "2026-12-14 09:59:00", -1, ""));
        d.saveAnswerListToAnswerDict();
        // Entering again takes the saved list itself, so the old and new answers stay together.
        d.answerList = d.getAnswerListByLocaleId(1);
        d.answerList.Add(new AnswerData(-1, 1, 11, 306, "1", "2026-12-14 10:01:00", "2026-12-14 09:59:00", -1, ""));
        d.saveAnswerListToAnswerDict();
        Assert.Single(d.localAnswerList);
        Assert.Equal(2, d.localAnswerList[0].Count);
        // A list that is not the saved one takes its place.
        d.answerList = new List<AnswerData>(d.answerList) { new AnswerData(-1, 1, 11, 306, "2", "2026-12-14 10:02:00", "2026-12-14 09:59:00", -1, "") };
        d.saveAnswerListToAnswerDict();
        Assert.Single(d.localAnswerList);
        Assert.Equal(3, d.localAnswerList[0].Count);

        // The flushed answers are read back as an array whose first group is empty. That group is
        // dropped, which leaves one.
        d.flush();
        GameData restarted = bare();
        Host.persistentDataPath = Application.persistentDataPath;
        restarted.initLocalAnswerList(JsonMapper.ToObject("[[]," + JsonMapper.ToJson(d.localAnswerList[0]) + "]"));
        Assert.Single(restarted.localAnswerList);
        Assert.True(restarted.isAnswerListExistInLocal(1));
        restarted.removeLocalAnswerListItem(1);
        Assert.False(restarted.isAnswerListExistInLocal(1));
    }

    [Fact]
    public void settingsTogglesAndDefaults()
    {
        GameData d = bare();
        // The view mode starts at 1, and setViewMode given the current value changes it to 0. A
        // FOV of 0 reads back as 60, and the user name starts empty.
        Assert.Equal(1, d.getViewMode());
        d.setViewMode(d.getViewMode());
        Assert.Equal(0, d.getViewMode());
        d.setFOV(0);
        Assert.Equal(60, d.getFOV());
        Assert.Equal(string.Empty, d.getUserName());
    }

    [Fact]
    public void savedSchoolIsRemovedWhenCleared()
    {
        GameData d = bare();
        // A school that is set is written under localSchoolData on flush, and a null school
        // removes the key.
        d.schoolData = new SchoolData(1) { name = "Harbour School" };
        d.flush();
        Assert.Contains("Harbour School", PlayerPrefs.GetString("localSchoolData"));
        d.schoolData = null;
        d.flush();
        Assert.False(PlayerPrefs.HasKey("localSchoolData"));
    }

    [Fact]
    public void fileSizeTextPicksTheUnit()
    {
        // Each unit is 1024 of the one below: 16896 / 1024 = 16.5 KB, and 5 × 1024 × 1024 bytes
        // show as 5 MB.
        Assert.Equal("512 B", Config.getFileSizeString(512));
        Assert.Equal("16.5 KB", Config.getFileSizeString(16896));
        Assert.Equal("5 MB", Config.getFileSizeString(5 * 1024 * 1024));
    }

    [Fact]
    public void convertorFormats()
    {
        // A date must be year-month-day followed by hours, minutes and seconds. Another layout, or
        // a long with a fraction, throws FormatException. The host name drops the scheme and the
        // path.
        Assert.Equal("2026-12-14 09:05:00", Convertor.JSONData2DateTimeString(new JsonData("2026-12-14 09:05:00")));
        Assert.Throws<FormatException>(() => Convertor.JSONData2DateTimeString(new JsonData("2026/12/14 09:05")));
        Assert.Throws<FormatException>(() => Convertor.JSONData2Long(new JsonData("1.5")));
        Assert.Equal(0.5, Convertor.JSONData2Double(new JsonData(0.5)));
        Assert.Equal("content.example", Convertor.getHostName("http://content.example/app/uploads/2026/x.mp4"));
        Assert.Equal("uploads.example", Convertor.getHostName("https://uploads.example"));
    }

    [Fact]
    public void multipleChoiceWithNegativeTriggerModeNeverRunsOutOfChances()
    {
        start();
        // With trigger_mode -1, the chances line asks for a guess instead. Three wrong choices are
        // all logged, and the question is still up after 3.2 seconds.
        editServerData("\"trigger_mode\": 1,\n     \"should_pause_video\": 1", "\"trigger_mode\": -1,\n     \"should_pause_video\": 1");
        download();
        enterStage(12);
        until(() => GameObject.Find("MC_A") != null);
        Assert.Equal("Make a guess!", text("Chances"));
        run("gaze MC_A 2.1", "gaze MC_C 2.1", "gaze MC_D 2.1", "wait 3.2");
        Assert.NotNull(GameObject.Find("MC_A"));
        Assert.Equal(3, data.answerList.Count);
    }
}
