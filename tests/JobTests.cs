/*
 * Drives the game's scripts through the engine stub. Before each test, the constructor empties
 * saved preferences, resets the ad manager, captures console output and rebuilds the scene, then
 * runs one frame so every Start has run. Tests call the scripts' public handlers directly and
 * advance time with Program.Run and Program.Drag. They then check the scene objects, PlayerPrefs
 * and the captured log, where stubbed ad calls, links and quitting leave their traces. The last
 * test plays the built program in a child process to see saved state survive a restart.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The scripts keep statics, so tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// This is the key of today's spin counter; tests preset it to block spinning or read it to
    /// count spins.
    /// </summary>
    static readonly string todayKey = string.Format("todayTimes-{0}-{1}-{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
    MainUI mainUI;
    RandomPanel wheel;
    Game game;
    StringWriter output = new StringWriter();

    public JobTests()
    {
        // This runs before each test, since xUnit builds a new instance per test; emptying the
        // preferences first means the rebuilt scene reads no saved agreement, progress or spins.
        PlayerPrefs.DeleteAll();
        GameAdManager.Instance = new GameAdManager();
        // Output is redirected before Load so that logging from OnEnable and Start is captured
        // too, which the agreement test's first check needs.
        Console.SetOut(output);
        Load();
    }

    void Load()
    {
        // BuildScene unloads the previous scene first, so objects from an earlier Load get no more
        // frames; the frame after it runs each Start.
        mainUI = Program.BuildScene().GetComponent<MainUI>();
        wheel = mainUI.random.GetComponent<RandomPanel>();
        game = mainUI.game.GetComponent<Game>();
        Player.Frame(1 / 30f);
    }

    // The tile at each slot, read from where the tiles stand.
    int[] Board()
    {
        var board = new int[9];
        for (int tile = 0; tile < 9; tile++)
        {
            Vector3 position = game.gridList[tile].transform.localPosition;
            // The cast happens before the division: a tile at (-100, 100) gives 0 + 2 * 3 = slot
            // 6, and one at (100, -100) gives slot 2.
            board[(int)position.x / 100 + 1 + ((int)position.y / 100 + 1) * 3] = tile;
        }
        return board;
    }

    [Fact]
    public void Agreement_ShowsUntilAccepted_LinksOpen_DecliningQuits()
    {
        Assert.True(mainUI.userProPanel.activeSelf);
        Assert.DoesNotContain("HttpRequest", output.ToString());
        mainUI.ProtocolLink1();
        mainUI.ProtocolLink2();
        Assert.Contains(GameAdManager.Instance.userUrl, output.ToString());
        Assert.Contains(GameAdManager.Instance.privacyUrl, output.ToString());
        mainUI.ProtocolNO();
        Assert.True(mainUI.userProPanel.transform.Find("tipsText").gameObject.activeSelf);
        Assert.True(Application.quit);
        Application.quit = false;

        mainUI.ProtocolOK();
        Assert.False(mainUI.userProPanel.activeSelf);
        Assert.Contains("HttpRequest", output.ToString());
        Load();
        Assert.False(mainUI.userProPanel.activeSelf);
        // Splitting on the word gives three parts for two fetches: one on accepting and one on
        // reloading with the agreement saved.
        Assert.Equal(3, output.ToString().Split("HttpRequest").Length);
    }

    [Fact]
    public void Menu_ShowsExactlyOnePanel()
    {
        Action[] handlers = { mainUI.randomHandler, mainUI.recordHandler, mainUI.backMainUIHandler };
        GameObject[] shown = { mainUI.random, mainUI.record, mainUI.mainUI };
        for (int i = 0; i < handlers.Length; i++)
        {
            handlers[i]();
            foreach (GameObject panel in new[] { mainUI.mainUI, mainUI.random, mainUI.record, mainUI.game })
            {
                Assert.Equal(panel == shown[i], panel.activeSelf);
            }
        }
    }

    [Fact]
    public void Wheel_ListsUnfinishedFirst_SpinsToOne_AndOffersRemoveAds()
    {
        // With maps 0 to 6 done, the wheel's first four labels must come out in this order.
        for (int id = 0; id < 7; id++)
        {
            MapInfo.Instance.SetComplete(id);
        }
        mainUI.randomHandler();
        Assert.Equal(new[] { "张家界", "九寨沟", "丽江古城", "西湖" }, Array.ConvertAll(wheel.text[0..4], text => text.text));
        Assert.False(wheel.removeAds.activeSelf);
        GameAdManager.Instance.isShowRemoveAds = true;
        wheel.Update_removeAdsBtn();
        Assert.True(wheel.removeAds.activeSelf);
        wheel.RemoveAds();
        Assert.Contains("ShowExpressRewardAd", output.ToString());

        wheel.StartGame();
        Program.Run(20);
        Assert.True(mainUI.game.activeSelf);
        int slot = Array.FindIndex(wheel.text, text => text.text == game.nameTxt.text);
        Assert.InRange(slot, 0, 2);
        // The arrow turns ten full turns plus 45 degrees per slot, clockwise, so slot 2 gives
        // -3690.
        Assert.Equal(-(3600 + slot * 45), wheel.arrow.localEulerAngles.z);
        Assert.Equal(1, PlayerPrefs.GetInt(todayKey, 0));
    }

    [Fact]
    public void Wheel_DrawsOnlyUnfinishedMaps_WhileAnyIsLeft()
    {
        for (int id = 0; id < 7; id++)
        {
            MapInfo.Instance.SetComplete(id);
        }
        for (int i = 0; i < 100; i++)
        {
            MapInfo.Instance.GetRandomList(8, out int target);
            Assert.InRange(target, 0, 2);
        }
    }

    [Fact]
    public void DailyLimit_ShowsTimesTipsInsteadOfSpinning()
    {
        // With 21 spins already made today, the wheel must refuse and leave both the arrow and the
        // count alone.
        PlayerPrefs.SetInt(todayKey, 21);
        mainUI.randomHandler();
        wheel.StartGame();
        Program.Run(1);
        Assert.True(wheel.timesTips.activeSelf);
        Assert.Equal(0, wheel.arrow.localEulerAngles.z);
        Assert.Equal(21, PlayerPrefs.GetInt(todayKey, 0));
        wheel.closeTimesTips();
        Assert.False(wheel.timesTips.activeSelf);
    }

    [Fact]
    public void Play_SwapsNeighboursOnly_SolvingKeepsTheFasterTime()
    {
        // A best time of 125 s shows as 02：05.
        MapInfo.Instance.SetTime(3, 125);
        mainUI.StartGame(3, false);
        // After 1.5 s of frames the timer shows 00：01, so it counts whole seconds.
        Program.Run(1.5f);
        Assert.Equal("桂林山水", game.nameTxt.text);
        Assert.Equal("guilin", game.gridList[0].texture.name);
        Assert.Equal("当前用时：00：01", game.currTimeTxt.text);
        Assert.Equal("最佳记录：02：05", game.minTimeTxt.text);
        Assert.Contains("ShowExpressFullScreenVideoAd", output.ToString());

        int[] before = Board();
        // Slot 0 is bottom left: 4 is its diagonal, and 2 and 6 lie two slots away along its row
        // and column, so none of these drags may move a tile.
        foreach (int other in new[] { 4, 2, 6 })
        {
            Program.Drag(0, other);
            Program.Run(0.3f);
            Assert.Equal(before, Board());
        }
        // Slot 1 neighbours slot 0, so their tiles swap.
        Program.Drag(0, 1);
        Program.Run(0.3f);
        Assert.Equal(new[] { before[1], before[0] }, Board()[0..2]);

        // Moves each tile home along a path of neighbouring slots.
        int[] path = { 0, 1, 2, 5, 4, 3, 6, 7, 8 };
        for (int k = 0; k < 9; k++)
        {
            // j is where along the path tile path[k] now stands; swapping it back one neighbour at
            // a time brings it to slot path[k] without disturbing path slots before k, which
            // already hold their own tiles.
            for (int j = Array.FindIndex(path, slot => Board()[slot] == path[k]); j > k; j--)
            {
                Program.Drag(path[j], path[j - 1]);
                Program.Run(0.3f);
            }
        }
        int time = MapInfo.Instance.GetTime(3);
        Assert.True(MapInfo.Instance.GetIsComplete(3));
        // Any time from 1 to 124 s beats the preset 125 s and must replace it.
        Assert.InRange(time, 1, 124);
        Assert.True(game.result.activeSelf);
        Assert.Equal(string.Format("时间：00：{0:D2}", time), game.resultTxt.text);
        Assert.Equal(string.Format("最佳记录：00：{0:D2}", time), game.minTimeTxt.text);
        Assert.True(game.restartBtn.activeSelf);

        game.CloseResult();
        Assert.False(game.result.activeSelf);
        Assert.True(mainUI.random.activeSelf);
    }

    [Fact]
    public void SetTime_KeepsTheFirstAndFasterTimes()
    {
        MapInfo.Instance.SetTime(1, 50);
        MapInfo.Instance.SetTime(1, 60);
        Assert.Equal(50, MapInfo.Instance.GetTime(1));
        MapInfo.Instance.SetTime(1, 40);
        Assert.Equal(40, MapInfo.Instance.GetTime(1));
    }

    [Fact]
    public void Records_ListCompletedMaps_AndReplayOne()
    {
        mainUI.recordHandler();
        RecordPanel records = mainUI.record.GetComponent<RecordPanel>();
        // With nothing completed, the empty-list text shows and the item template stays hidden.
        Assert.True(records.noText.activeSelf);
        Assert.False(records.item.activeSelf);

        MapInfo.Instance.SetComplete(2);
        MapInfo.Instance.SetComplete(5);
        mainUI.backMainUIHandler();
        mainUI.recordHandler();
        Assert.False(records.noText.activeSelf);
        var items = records.item.transform.parent.children;
        Assert.Equal(2, items.Count);
        Assert.All(items, item => Assert.True(item.gameObject.activeSelf));
        RecordItem second = items[1].GetComponent<RecordItem>();
        Assert.Equal("熊猫", second.text.text);
        Assert.Equal("xiongmao", second.icon.texture.name);

        second.clickFuncHandler();
        Program.Run(1);
        Assert.Equal("熊猫", game.nameTxt.text);
        // Replaying a record shows the solved picture, with the timer hidden until a restart.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, Board());
        Assert.True(game.restartBtn.activeSelf);
        Assert.False(game.currTimeTxt.gameObject.activeSelf);

        game.ResetStartGame();
        Program.Run(1.5f);
        Assert.False(game.restartBtn.activeSelf);
        Assert.Equal("当前用时：00：01", game.currTimeTxt.text);
    }

    [Fact]
    public void Restart_KeepsAgreementProgressBestTimeAndDailyCount()
    {
        mainUI.ProtocolOK();
        MapInfo.Instance.SetComplete(4);
        MapInfo.Instance.SetTime(4, 125);
        for (int i = 0; i < 21; i++)
        {
            MapInfo.Instance.AddUserTimes();
        }
        // The child process runs the built program and reads the same PlayerPrefs.txt beside the
        // assembly, so only what this process saved there reaches it.
        var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        using Process process = Process.Start(start);
        // These commands open the records, replay the first one, then try to spin; closing input
        // ends the program's read loop.
        process.StandardInput.Write("recordHandler\nclickFuncHandler 0\nrandomHandler\nStartGame\n");
        process.StandardInput.Close();
        string screen = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // Each screen prints only active objects, so the agreement panel is absent once accepted.
        Assert.DoesNotContain("userProPanel", screen);
        Assert.Contains("text：故宫", screen);
        Assert.Contains("最佳记录：02：05", screen);
        Assert.Contains("timesTips", screen);
    }
}
