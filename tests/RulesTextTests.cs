/*
 * Rules of the text and data layer: LyParam's escapes, arrays and bad text, the user and rank
 * records, the goods balance, the CSV reader, DataManager's rows and ad level lists, and the
 * ScriptBuilder's output.
 */
using System.Collections.Generic;
using EvriDor.Managers;
using EvriDor.Tools;
using UnityEngine;
using welvabex;
using Xunit;

/// <summary>
/// The goods and ads tests read and write PlayerPrefs and singleton instances, so their asserted
/// starting values assume no stored balance and no HighestLevel above 1.
/// </summary>
public class RulesTextTests : GameTest
{
    [Fact]
    public void LyParamEscapesSpecialCharactersAndReadsThemBack()
    {
        var p = new LyParam();
        // Both key and value hold characters that need escaping, so the check covers escaping on
        // each side of the = sign.
        p.setString("k=,", @"a,b[c]&d=e\f");
        p.setInt("n", 7);
        string text = p.toString();
        // Each of = , [ ] & and backslash gains a backslash prefix, so the value's single
        // backslash in e\f becomes e\\f. Pairs are joined with & in the order they were set.
        Assert.Equal(@"k\=\,=a\,b\[c\]\&d\=e\\f&n=7", text);
        // The parsing constructor removes the escapes in keys as well as values.
        var back = new LyParam(text);
        Assert.Equal(@"a,b[c]&d=e\f", back.getString("k=,"));
        Assert.Equal(7, back.getInt("n"));
    }

    [Fact]
    public void LyParamArraysKeepEscapedItemsAndEmptyArrays()
    {
        var p = new LyParam();
        // Items are escaped one by one, so y,z keeps its comma as one item and the trailing
        // backslash of w\ is doubled.
        p.setArray("a", new List<string> { "x", "y,z", @"w\" });
        p.setArray("e", new List<string>());
        p.setString("t", "1");
        var back = new LyParam(p.toString());
        // getString on an array key returns the raw bracketed text with item escapes still in
        // place, while getArray below unescapes and splits it.
        Assert.Equal(@"[x,y\,z,w\\]", back.getString("a"));
        Assert.Equal(new[] { "x", "y,z", @"w\" }, back.getArray("a"));
        // An empty list writes [] and reads back as an empty array, and t after it still parses,
        // so the empty brackets do not absorb the next pair.
        Assert.Equal("[]", back.getString("e"));
        Assert.Empty(back.getArray("e"));
        Assert.Equal("1", back.getString("t"));
    }

    [Fact]
    public void LyParamNestedListsRoundTrip()
    {
        var first = new LyParam();
        first.setInt("id", 1);
        first.setString("name", "a,b&c");
        var second = new LyParam();
        second.setInt("id", 2);
        var p = new LyParam();
        p.setArrayLyParam("list", new List<LyParam> { first, new LyParam(), second });
        p.setInt("after", 3);

        var back = new LyParam(p.toString());
        List<LyParam> list = back.getArrayLyParam("list");
        // Three params were written but two come back, because the empty middle LyParam is lost in
        // the round trip.
        Assert.Equal(2, list.Count);
        Assert.Equal(1, list[0].getInt("id"));
        // The escapes in name survive being nested one level inside the list.
        Assert.Equal("a,b&c", list[0].getString("name"));
        Assert.Equal(2, list[1].getInt("id"));
        Assert.Equal(3, back.getInt("after"));
    }

    [Fact]
    public void LyParamUnbalancedBracketLeavesAnEmptyParam()
    {
        // A missing closing bracket discards the whole parse, including the earlier a=1, rather
        // than keeping a partial result.
        Assert.Empty(new LyParam("a=1&b=[x,y").param);
    }

    [Fact]
    public void UserInfoWritesACleanNameAndReadsFieldsAndGoods()
    {
        var info = new GameUserInfo { user_id = "u7", user_name = "A,[B]&C=D", sex = 1, head_id = "3" };
        // Commas, brackets and & are removed from the name, while = is kept and escaped. Fields
        // left unset, such as score, do not appear in the written text.
        Assert.Equal(@"user_id=u7&user_name=ABC\=D&sex=1&head_id=3", info.toString());
        Assert.Equal("ABC=D", GameUserInfo.fromString(info.toString()).user_name);

        GameUserInfo read = GameUserInfo.fromString(
            "user_id=u1&user_name=N&sex=1&head_id=2&score=120&score_week=40&goodses=[id=1001&num=50,id=7&num=3]");
        Assert.Equal(("u1", "N", 1, "2", "120", "40"),
            (read.user_id, read.user_name, read.sex, read.head_id, read.score, read.score_week));
        Assert.Equal(new Dictionary<int, int> { { 1001, 50 }, { 7, 3 } }, read.goodses);
        // Empty text gives null, not an empty record.
        Assert.Null(GameUserInfo.fromString(string.Empty));
    }

    [Fact]
    public void RankListReadsRanInfoAndGivesNullForAnEmptyArray()
    {
        List<GameRankUserInfo> list = GameRankUserInfo.listFromString(
            "ranInfo=[rank_id=1&user_id=a&user_name=A&head_id=0&score=99,user_id=b&score=7]");
        Assert.Equal(2, list.Count);
        Assert.Equal((1, "a", "A", "0", "99"),
            (list[0].rank_id, list[0].user_id, list[0].user_name, list[0].head_id, list[0].score));
        // The second entry has no rank_id, so it reads as 0.
        Assert.Equal((0, "b", "7"), (list[1].rank_id, list[1].user_id, list[1].score));
        // Both an empty ranInfo array and empty text give null rather than an empty list.
        Assert.Null(GameRankUserInfo.listFromString("ranInfo=[]"));
        Assert.Null(GameRankUserInfo.listFromString(string.Empty));
    }

    [Fact]
    public void GoodsFallBackToTheDefaultAndAreUsedOnlyUpToTheBalance()
    {
        string mode = EvriDor.Tools.Tools.mode_id;
        // With no stored balance, the default of 50 set here is what getSelfGoods reports.
        WelvaBexRank.setDefaultGoodsNum(mode, 1001, 50);
        Assert.Equal(50, WelvaBexRank.getSelfGoods(mode, 1001));
        WelvaBexRank.addSelfGoods(mode, 1001, -45);
        // The balance is stored under the plain key selfGoods, with neither the mode nor the goods
        // id in the key name.
        Assert.Equal(5, PlayerPrefs.GetInt("selfGoods"));
        // Using 6 out of a balance of 5 is refused and leaves the balance unchanged. Using exactly
        // 5 succeeds and leaves 0.
        Assert.False(WelvaBexRank.useSelfGoods(mode, 1001, 6));
        Assert.Equal(5, WelvaBexRank.getSelfGoods(mode, 1001));
        Assert.True(WelvaBexRank.useSelfGoods(mode, 1001, 5));
        Assert.Equal(0, WelvaBexRank.getSelfGoods(mode, 1001));
    }

    [Fact]
    public void CsvReaderKeysRowsByFirstCellAndReadsTypedCells()
    {
        string[] names = null, types = null;
        Dictionary<string, string[]> table = CSVReader.Instance.LoadFile(
            "note,n,f\n\nID,N,F\nstring,int,float\nr1,5,1.5\nr2,x,y", ref names, ref types);
        Assert.Equal(new[] { "ID", "N", "F" }, names);
        Assert.Equal(new[] { "string", "int", "float" }, types);
        // The count of five matches the five non-blank lines, so the note, names and types rows
        // are entries in the table alongside r1 and r2.
        Assert.Equal(5, table.Count);
        Assert.Equal("r1", CSVReader.Instance.GetString(table, "r1", 0));
        Assert.Equal(5, CSVReader.Instance.GetInt(table, "r1", 1));
        Assert.Equal(1.5f, CSVReader.Instance.GetFloat(table, "r1", 2));
        // Cells that do not parse, such as x and y, read as -1.
        Assert.Equal(-1, CSVReader.Instance.GetInt(table, "r2", 1));
        Assert.Equal(-1f, CSVReader.Instance.GetFloat(table, "r2", 2));
        Assert.Null(CSVReader.Instance.LoadFile(string.Empty, ref names, ref types));

        // With CRLF endings and a trailing newline, the types and the last cell x come back
        // without a stray carriage return.
        table = CSVReader.Instance.LoadFile("note,n\r\nID,N\r\nstring,int\r\nr1,x\r\n", ref names, ref types);
        Assert.Equal(new[] { "string", "int" }, types);
        Assert.Equal("x", CSVReader.Instance.GetString(table, "r1", 1));
    }

    [Fact]
    public void DataManagerFillsRowsFromTheTablesInPropertyOrder()
    {
        var level = (Level)DataManager.Instance.GetCurrentData(GameDataType.Level, "story1");
        // These values mirror the story1 row of the level table data, so editing that data breaks
        // this assertion.
        Assert.Equal(("story1", 30, "gamepage_background3", "ring|half|gap", "diamond|invincible|girl", 12),
            (level.ID, level.FloorAmount, level.BgFiles, level.Obstacles, level.Props, level.FloorOfGirl));
        var prop = (Prop)DataManager.Instance.GetCurrentData(GameDataType.Prop, "invincible");
        Assert.Equal(("Prop_Invincible", 12), (prop.PrefabName, prop.Interval));
        Assert.Equal(7, DataManager.Instance.GetLevelAmount());
        // Of the 7 levels, only story1 and story2 are listed as story levels.
        Assert.Equal(new[] { "story1", "story2" }, DataManager.Instance.GetStoryLevelIDs());
    }

    [Fact]
    public void AdsWithoutSdkParametersShowOnlyOnLevelOne()
    {
        DataManager data = DataManager.Instance;
        // Without SDK parameters the fail-ad level list is just level 1.
        Assert.Equal(new[] { 1 }, data.FailAdsShowArr);
        Assert.Equal(1, data.CurrentLevelID);
        Assert.True(data.IsAdsCanShow(DataManager.AdsType.level_fail));
        Assert.True(data.IsAdsCanShow(DataManager.AdsType.level_win));
        Assert.True(data.IsAdsCanShow(DataManager.AdsType.pause));
        // CurrentLevelID follows the HighestLevel preference, so level 2 is off the list and all
        // three ad types refuse.
        PlayerPrefs.SetInt("HighestLevel", 2);
        Assert.Equal(2, data.CurrentLevelID);
        Assert.False(data.IsAdsCanShow(DataManager.AdsType.level_fail));
        Assert.False(data.IsAdsCanShow(DataManager.AdsType.level_win));
        Assert.False(data.IsAdsCanShow(DataManager.AdsType.pause));
    }

    [Fact]
    public void ScriptBuilderClosesNestedBracketsInnermostFirst()
    {
        var sb = new ScriptBuilder();
        // A true second argument adds an empty line after the text, as seen after int x; in the
        // expected output.
        sb.WriteLine("class A", false);
        // The opening brace is written at the current indent, and its closing brace is held back
        // until ToString.
        sb.WriteCurlyBrackets();
        sb.Indent = 1;
        sb.WriteLine("int x;", true);
        sb.WriteLine("void M()", false);
        sb.WriteCurlyBrackets();
        sb.Indent = 2;
        sb.WriteLine("x = 1;", false);
        // Each indent level is four spaces, and the held-back braces close innermost first, each
        // at the indent of its opening line.
        string expected = "class A\n{\n    int x;\n\n    void M()\n    {\n        x = 1;\n    }\n}\n";
        Assert.Equal(expected, sb.ToString());
        // A second ToString gives the same text, so closing the braces does not change the
        // builder.
        Assert.Equal(expected, sb.ToString());
    }
}
