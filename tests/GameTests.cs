/*
 * Plays the game end to end: each test sets the stored level and stage, loads the built scene
 * through Host, clicks, presses keys or waits, then reads Host.Look lines of the form "name value
 * x,y" and captured console output. PlayerPrefs, LANG, ad readiness and Console are process-wide,
 * so the constructor resets them before every test and the assembly attribute keeps tests from
 * running at once. Stored values must be set before Host.Load, because the load reads them. The
 * last three tests call Block, blockPos and ScreenInfo directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/jobs.md through the scene that the start builds, then the rules the
// jobs rest on. Each test starts from cleared settings, English and no ad.
public class GameTests
{
    /// <summary>
    /// Collects everything written to Console; sounds show up here as "sound name" lines, and tests
    /// check their order by searching for two lines joined by a newline.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit creates a new instance for each test, so this reset runs before every test.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        RewardedAd.SetTestAdReady(false);
        Advertisement.SetTestAdReady(false);
        Console.SetOut(output);
    }

    /// <summary>
    /// Level and stage are zero-based: Play(0, 0) shows level1 and stage1, the same start Job1 gets
    /// from cleared prefs. The one-second wait lets the start finish, since before it the blocks
    /// have no position.
    /// </summary>
    static void Play(int level, int stage)
    {
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("stage", stage);
        Host.Load(GameScene.Build);
        Host.Wait(1);
    }

    /// <summary>
    /// The trailing space keeps one name from matching a longer name that begins with it.
    /// </summary>
    static List<string> Shown(string name) => Host.Look().Where(l => l.StartsWith(name + " ")).ToList();
    /// <summary>
    /// Cards in the hand are the ones placed at y 1420. Cutting 12 characters off the second field
    /// leaves the number, for example "5,4,1".
    /// </summary>
    static string Hand() => string.Join(",", Shown("Card").Where(l => l.EndsWith(",1420")).Select(l => l.Split(' ')[1][12..]));

    /// <summary>
    /// count is how many blocks the stage lays out and pos is the block's index. The block's world
    /// position is turned into a screen point and clicked there.
    /// </summary>
    static void Tap(int count, int pos)
    {
        var p = Camera.main.WorldToScreenPoint(Mng.g.blockPos(count, pos));
        Host.Click(p.x, p.y);
    }

    /// <summary>
    /// The three-second wait after each tap lets a break or miss finish before the next tap. Job3
    /// shows a tapped block still on screen right after the tap and gone after three seconds.
    /// </summary>
    static void Break(int count, params int[] order)
    {
        foreach (var pos in order)
        {
            Tap(count, pos);
            Host.Wait(3);
        }
    }

    /// <summary>
    /// One click per tutorial step; Job2 shows the tutorial has eight distinct messages.
    /// </summary>
    static void SkipTutorial()
    {
        for (int i = 0; i < 8; i++)
            Host.Click(540, 100);
    }

    /// <summary>
    /// Before the wait the first block has no position ("-"). After it, level 1 stage 1 has two
    /// blocks, conditions 5, 2 and 6, result cards 2, 6 and 3 at y 1046, and three blank clouds.
    /// </summary>
    [Fact]
    public void Job1_FirstRunStartsLevel1Stage1()
    {
        Host.Load(GameScene.Build);
        Assert.StartsWith("Block block -", Shown("Block")[0]);
        Host.Wait(1);
        Assert.Equal(3, Shown("Heart").Count);
        Assert.Contains("imgLevel ImgGame/level1 400,1840", Shown("imgLevel"));
        Assert.Contains("imgStage ImgGame/stages/stage1 680,1840", Shown("imgStage"));
        Assert.Equal("5,4,1", Hand());
        Assert.Equal(new[] { "Block block 300,1152", "Block block 780,1152" }, Shown("Block"));
        Assert.Equal(new[] { "n5", "n2", "n6" }, Shown("Condition").Select(l => l.Split(' ')[1][8..]));
        Assert.Equal(new[] { "2", "6", "3" }, Shown("Card").Where(l => l.EndsWith(",1046")).Select(l => l.Split(' ')[1][12..]));
        Assert.Equal(3, Shown("Cloud").Count(l => l.Contains(" cloudBlank ")));
    }

    /// <summary>
    /// The first click on a fresh load must raise no errors. Taps during the tutorial only advance
    /// it, so both blocks and the hand 5,4,1 stay.
    /// </summary>
    [Fact]
    public void Job2_TutorialWalksEightStepsAndTapsDoNotBreak()
    {
        Host.Load(GameScene.Build);
        Host.Click(540, 100);
        Assert.Equal(0, Host.errors);
        Play(0, 0);
        var texts = new HashSet<string>();
        for (int i = 0; i < 8; i++)
        {
            texts.Add(Shown("txtMsg").Single());
            Tap(2, 0);
        }
        Host.Wait(3);
        Assert.Equal(8, texts.Count);
        Assert.Empty(Shown("PanelTuto"));
        Assert.Equal(2, Shown("Block").Count);
        Assert.Equal("5,4,1", Hand());
    }

    /// <summary>
    /// Hand 5,4,1 breaks block 0, which gives up its cards and turns the hand into 1,2,6.
    /// </summary>
    [Fact]
    public void Job3_BreakingABlockTakesItsCards()
    {
        Play(0, 0);
        SkipTutorial();
        Tap(2, 0);
        Assert.Contains("Block ImgGame/blockC 300,1152", Shown("Block"));
        Host.Wait(3);
        Assert.Equal(new[] { "Block block 780,1152" }, Shown("Block"));
        Assert.Equal("1,2,6", Hand());
        Assert.Contains("sound soundClick\nsound soundBlockBreak", output.ToString());
    }

    /// <summary>
    /// The hand cannot break block 1. The two quick taps cost only one heart (3 to 2), and the
    /// block line carries a shake marker. Two more misses leave no hearts and show the fail
    /// background.
    /// </summary>
    [Fact]
    public void Job4_MissShakesWarnsAndCostsAHeartThirdMissLoses()
    {
        Play(0, 0);
        SkipTutorial();
        Tap(2, 1);
        Tap(2, 1);
        Host.Wait(0.3f);
        Assert.Contains("Block block 780,1152 흔들림", Shown("Block"));
        Assert.Equal(new[] { "Warning engWarning 540,960" }, Shown("Warning"));
        Assert.Equal(2, Shown("Heart").Count);
        Host.Wait(2);
        Assert.Empty(Shown("Warning"));
        Assert.Contains("sound soundBlockMiss\nsound soundErr", output.ToString());
        Break(2, 1, 1);
        Assert.Empty(Shown("Heart"));
        Assert.Contains("Bg engFailBg 540,960", Shown("Bg"));
    }

    /// <summary>
    /// Next is at (380, 780) and Stop at (700, 780). After one win the reload resumes at stage 2
    /// without the tutorial, and the gauge reads 0.025, which is stage index 1 out of 40.
    /// </summary>
    [Fact]
    public void Job5And11_WinCountsTodayNextIsSavedAndResumedStopLeaves()
    {
        Play(0, 0);
        SkipTutorial();
        Break(2, 0, 1);
        Assert.Equal(new[] { "Bg engSuccessBg 540,960" }, Shown("Bg"));
        Assert.Single(Shown("Cloud"), l => l.Contains(" cloud "));
        Assert.Contains("sound soundSuccess", output.ToString());
        Host.Click(380, 780);
        Assert.Empty(Shown("Bg"));

        Host.Load(GameScene.Build);
        Host.Wait(1);
        Assert.Empty(Shown("PanelTuto"));
        Assert.Contains("imgStage ImgGame/stages/stage2 680,1840", Shown("imgStage"));
        Assert.Contains("scrollStage gauge fill 0.025 540,1740", Shown("scrollStage"));
        Assert.Equal("1,2,3", Hand());
        Assert.Single(Shown("Cloud"), l => l.Contains(" cloud "));
        Break(2, 1, 0);
        Host.Click(700, 780);
        Assert.Equal("LevelSelect", Host.left);
    }

    /// <summary>
    /// Stage index 39 is stage 40. Next from there moves to the next level's stage 1, but at level
    /// 5, the last, stage 40 loads again.
    /// </summary>
    [Fact]
    public void Job5_NextAfterStage40GoesToTheNextLevelAndTheLastStageRepeats()
    {
        Play(0, 39);
        Break(2, 0, 1);
        Host.Click(380, 780);
        Assert.Contains("imgLevel ImgGame/level2 400,1840", Shown("imgLevel"));
        Assert.Contains("imgStage ImgGame/stages/stage1 680,1840", Shown("imgStage"));

        Play(4, 39);
        Break(3, 2, 0, 1);
        Host.Click(380, 780);
        Assert.Contains("imgLevel ImgGame/level5 400,1840", Shown("imgLevel"));
        Assert.Contains("imgStage ImgGame/stages/stage40 680,1840", Shown("imgStage"));
    }

    /// <summary>
    /// A count saved under another day is dropped, so one win gives 1, not 10. After that win the
    /// day is today, so 7 plus one win makes 8, shown as seven markers and "+1".
    /// </summary>
    [Fact]
    public void Job11_WinsOfAnotherDayDoNotCountAndSevenMarkersThenPlusN()
    {
        PlayerPrefs.SetString("winDay", "2000-01-01");
        PlayerPrefs.SetInt("winCount", 9);
        Play(0, 1);
        Assert.DoesNotContain(Host.Look(), l => l.StartsWith("Cloud cloud ") || l.StartsWith("TxtCloudExtra"));
        Break(2, 1, 0);
        Assert.Equal(1, PlayerPrefs.GetInt("winCount"));

        PlayerPrefs.SetInt("winCount", 7);
        Play(0, 1);
        Break(2, 1, 0);
        Assert.Equal(7, Shown("Cloud").Count(l => l.Contains(" cloud ")));
        Assert.Equal(new[] { "TxtCloudExtra \"+1\" 700,1640" }, Shown("TxtCloudExtra"));
    }

    /// <summary>
    /// At stage 2, breaking block 0 first leaves no breakable block, so the stage is lost. With no
    /// ad ready, the notice is up at 19 seconds and gone by 20.5, and the stage restarts with hand
    /// 1,2,3.
    /// </summary>
    [Fact]
    public void Job6_LossWhenNoBlockCanBreakRetryWithoutAdWaits20Seconds()
    {
        Play(0, 1);
        Break(2, 0);
        Assert.Equal(new[] { "Bg engFailBg 540,960" }, Shown("Bg"));
        Host.Click(380, 780);
        Host.Wait(19);
        Assert.Equal(new[] { "ImgAdsMiss engAdsMiss 540,960" }, Shown("ImgAdsMiss"));
        Host.Wait(1.5f);
        Assert.Empty(Shown("ImgAdsMiss"));
        Assert.Empty(Shown("Bg"));
        Assert.Equal(2, Shown("Block").Count);
        Assert.Equal("1,2,3", Hand());
    }

    /// <summary>
    /// With both ads ready, the first two retries restart at once. The third shows the no-ad
    /// notice, and Stop quits.
    /// </summary>
    [Fact]
    public void Job6_RetryShowsAdMobThenUnityAdsAndStopQuits()
    {
        RewardedAd.SetTestAdReady(true);
        Advertisement.SetTestAdReady(true);
        Play(0, 1);
        for (int i = 0; i < 2; i++)
        {
            Break(2, 0);
            Host.Click(380, 780);
            Assert.Empty(Shown("ImgAdsMiss"));
            Assert.Empty(Shown("Bg"));
            Host.Wait(1);
            Assert.Equal(2, Shown("Block").Count);
        }
        Break(2, 0);
        Host.Click(380, 780);
        Assert.Single(Shown("ImgAdsMiss"));
        Host.Click(700, 780);
        Assert.True(Host.quit);
    }

    /// <summary>
    /// The back button at (80, 1840) and Escape open the same dialog: (700, 820) cancels it and
    /// (380, 820) goes to LevelSelect.
    /// </summary>
    [Fact]
    public void Job7_BackAndEscapeAskBeforeLeaving()
    {
        Play(0, 1);
        Host.Click(80, 1840);
        Assert.Equal(new[] { "imgBg engBg 540,960" }, Shown("imgBg"));
        Host.Click(700, 820);
        Assert.Empty(Shown("imgBg"));
        Host.Key(KeyCode.Escape);
        Assert.Single(Shown("imgBg"));
        Host.Click(380, 820);
        Assert.Equal("LevelSelect", Host.left);
    }

    /// <summary>
    /// Reload at (1000, 1840) restores three hearts, both blocks and the first hand. Reloading half
    /// a second after a tap also cancels the card swap, and breaking again still works.
    /// </summary>
    [Fact]
    public void Job8_ReloadStartsTheStageOver()
    {
        Play(0, 0);
        SkipTutorial();
        Break(2, 1, 0);
        Assert.Equal(2, Shown("Heart").Count);
        Host.Click(1000, 1840);
        Host.Wait(1);
        Assert.Equal(3, Shown("Heart").Count);
        Assert.Equal(2, Shown("Block").Count);
        Assert.Equal("5,4,1", Hand());

        Tap(2, 0);
        Host.Wait(0.5f);
        Host.Click(1000, 1840);
        Host.Wait(3);
        Assert.Equal("5,4,1", Hand());
        Break(2, 0);
        Assert.Equal("1,2,6", Hand());
    }

    /// <summary>
    /// Runs up to 3000 frames until a cloud line leaves its default state, then checks that the
    /// line sits at y 1123.
    /// </summary>
    [Fact]
    public void Job9_IdleBlockCardsPlayAMood()
    {
        Play(0, 1);
        Func<string, bool> mood = l => l.StartsWith("cloud ") && !l.EndsWith("구름기본");
        for (int i = 0; i < 3000 && !Host.Look().Any(mood); i++)
            Host.Frame();
        Assert.Contains(Host.Look(), l => mood(l) && l.Contains(",1123 "));
    }

    /// <summary>
    /// LANG alone switches the text and the dialog image from engBg to msgBg.
    /// </summary>
    [Fact]
    public void Job10_KoreanSystemShowsKoreanTextsAndImages()
    {
        Environment.SetEnvironmentVariable("LANG", "ko_KR.UTF-8");
        Host.Load(GameScene.Build);
        Assert.StartsWith("txtMsg \"당신이 가지고 있는 숫자 카드입니다.", Shown("txtMsg").Single());
        Host.Key(KeyCode.Escape);
        Assert.Equal(new[] { "imgBg msgBg 540,960" }, Shown("imgBg"));
    }

    /// <summary>
    /// Loads all 200 stages (5 levels of 40) and checks each gives no errors and between one and
    /// six blocks.
    /// </summary>
    [Fact]
    public void EveryStageOfEveryLevelLoads()
    {
        for (int level = 0; level < 5; level++)
            for (int stage = 0; stage < 40; stage++)
            {
                PlayerPrefs.SetInt("level", level);
                PlayerPrefs.SetInt("stage", stage);
                Host.Load(GameScene.Build);
                Assert.Equal(0, Host.errors);
                Assert.InRange(Shown("Block").Count, 1, 6);
            }
    }

    /// <summary>
    /// init splits "conditions-results" at '-', and a string with no '-' throws. The list overload
    /// of setListNumber replaces the contents and returns the new count: { 9 } becomes { 5, 5 } and
    /// returns 2. Conditions { 5, 5 } pass with a single 5 in hand, and empty conditions pass with
    /// an empty hand.
    /// </summary>
    [Fact]
    public void Job12_BlockInitSetListNumberAndCanBreak()
    {
        var block = new GameObject("Block", typeof(SpriteRenderer)).AddComponent<Block>();
        block.init("1,2-3");
        Assert.Equal(new[] { 1, 2 }, block.conditionList);
        Assert.Equal(new[] { 3 }, block.resultList);
        Assert.Throws<IndexOutOfRangeException>(() => block.init("1,2"));
        Assert.Throws<FormatException>(() => Block.setListNumber(block.resultList, "1,a"));
        var list = new List<int> { 9 };
        Assert.Equal(2, Block.setListNumber(list, new List<int> { 5, 5 }));
        Assert.Equal(new[] { 5, 5 }, list);

        block.init(list, new List<int>());
        Assert.True(block.canBreak(new List<int> { 1, 5, 2 }));
        Assert.False(block.canBreak(new List<int> { 1, 4, 2 }));
        block.init(new List<int>(), list);
        Assert.True(block.canBreak(new List<int>()));
    }

    /// <summary>
    /// Blocks sit in rows of two at x ±1.25, and an odd last block is centred at x 0. The world
    /// size of 5.625 by 10 has the same 9:16 shape as the 1080 by 1920 click coordinates.
    /// </summary>
    [Fact]
    public void Job12_BlockPosRowsOfTwoLastRowCentredAndScreenInfo()
    {
        Play(0, 1);
        var positions = new[] { Mng.g.blockPos(3, 0), Mng.g.blockPos(3, 1), Mng.g.blockPos(3, 2), Mng.g.blockPos(4, 3) };
        Assert.Equal(new[] { -1.25, 1.25, 0, 1.25 }, positions.Select(p => Math.Round(p.x, 3)));
        Assert.Equal(new[] { 1, 1, -1.2, -1.2 }, positions.Select(p => Math.Round(p.y, 3)));
        var info = new ScreenInfo();
        info.init();
        Assert.Equal((5.625f, 10f), (info.world.x, info.world.y));
    }
}
