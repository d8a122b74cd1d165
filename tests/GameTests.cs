using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each test plays scenes that the example builds; the game keeps static singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // The first two dice: 0.04, then 0.93.
    const int SEED = 14;

    static string Scene => SceneManager.GetActiveScene().name;

    static void Start(MODE mode, int noteCount, bool isStoryMode = false, GAMEMODE gameMode = GAMEMODE.NORMAL, params CARD[] cards)
    {
        Program.NewGame(Directory.CreateTempSubdirectory().FullName, isStoryMode, mode, noteCount);
        BundlePackage.closet.gameMode = gameMode;
        if (cards.Length > 0)
        {
            BundlePackage.closet.equipModes.Add(mode);
            BundlePackage.closet.equipCards.AddRange(cards.Select(id => new HaveCard(BundlePackage.resourceBundle.GetCardEquip(id))));
        }
        SceneManager.LoadScene("Game");
        Program.Frame();
        Program.Frame();
    }

    static void Press(KeyCode key)
    {
        PlayerLoop.PressKey(key);
        Program.Frame();
    }

    static void PlayToResult(bool isStoryMode)
    {
        Program.NewGame(Directory.CreateTempSubdirectory().FullName, isStoryMode);
        Program.Play(1);
    }

    [Fact]
    public void PlayHealsOnHitsChargesMissesAndRecordsTheClear()
    {
        Start(MODE.Angel, 4);
        Program.Hit(0, 0F);
        Assert.Equal("825 / 825", Program.hpText.text);
        Program.Hit(2, 0F);
        Assert.Equal("776 / 825", Program.hpText.text);
        Program.Hit(3, 0F);
        Program.RunUntil(() => Scene == "Result");
        Assert.Equal("Result", Scene);
        Assert.True(Program.resultData.isNewRate);
        Assert.Equal(75F, Program.resultData.increaseRate);
    }

    [Fact]
    public void AutoPlayHitsEveryNotePerfectAndKeepsNoRecord()
    {
        Start(MODE.Angel, 4, gameMode: GAMEMODE.AUTO);
        Program.RunUntil(() => Program.music.time > 1.6F);
        Assert.Equal(3, Program.resultData.perfect);
        Program.RunUntil(() => Scene == "Result");
        Assert.Equal(0, Program.resultData.perfect);
        Assert.False(Program.resultData.isNewRate);
    }

    [Fact]
    public void JudgementWindowsWidenWithTrueEye()
    {
        Start(MODE.Angel, 4);
        float[] offsets = { 0F, 0.05F, 0.09F, 0.13F };
        for (int i = 0; i < offsets.Length; i++)
        {
            Program.Hit(i, offsets[i]);
        }
        var result = Program.resultData;
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { result.perfect, result.great, result.good, result.bad, result.miss });

        Start(MODE.Angel, 1, cards: CARD.TrueEye2);
        Program.Hit(0, 0.121F);
        Assert.Equal(1, Program.resultData.good);
    }

    [Fact]
    public void NoobProTurnsABadIntoAGoodByChance()
    {
        UnityEngine.Random.InitState(SEED);
        Start(MODE.Angel, 2, cards: CARD.Noobpro2);
        Program.Hit(0, 0.13F);
        Assert.Equal(1, Program.resultData.good);
        Assert.Equal("Noobpro2", Program.cardText.text);
        Program.Hit(1, 0.13F);
        Assert.Equal(1, Program.resultData.bad);
    }

    [Fact]
    public void EquipCardsWorkAsNoteGeneratorAppliesThem()
    {
        Start(MODE.Wakgood, 2, cards: new[] { CARD.Bmw2, CARD.Tool2 });
        Program.RunUntil(() => Program.music.time > 1.2F);
        Assert.Equal("1040 / 1100", Program.hpText.text);

        Start(MODE.Wakgood, 2, cards: CARD.Tree2);
        Program.RunUntil(() => Program.music.time > 1.2F);
        Assert.Equal("1000 / 1000", Program.hpText.text);

        // A miss, then 150 Bad hits, which do not heal by themselves.
        Start(MODE.Wakgood, 151, cards: CARD.Snail2);
        for (int i = 1; i <= 150; i++)
        {
            Program.Hit(i, 0.13F);
        }
        Assert.Equal("970 / 1000", Program.hpText.text);

        // Break2 revives at the 20th miss; at the 40th it fails and Wakcho2 plays on.
        UnityEngine.Random.InitState(SEED);
        Start(MODE.Messi, 41, cards: new[] { CARD.Break2, CARD.Wakcho2 });
        Program.RunUntil(() => Program.resultData.miss == 20);
        Assert.Equal("400 / 400", Program.hpText.text);
        Program.RunUntil(() => Scene == "Result");
        Assert.Equal("Result", Scene);
        Assert.Equal("0 / 400", Program.hpText.text);
    }

    [Theory]
    [InlineData(false, "Main")]
    [InlineData(true, "StoryMain")]
    public void GameOverLocksTheOptionsAndReturnLeaves(bool isStoryMode, string scene)
    {
        Start(MODE.Messi, 21, isStoryMode);
        Program.RunUntil(() => Program.gameOverAnimation.IsPlaying(string.Empty));
        Assert.Equal(20, Program.resultData.miss);
        Assert.Equal("0 / 400", Program.hpText.text);
        Press(KeyCode.Escape);
        Assert.True(Program.music.isPlaying);
        Press(KeyCode.Return);
        Program.RunUntil(() => Scene == scene);
        Assert.Equal(scene, Scene);
        Assert.Equal(isStoryMode, new StoryBundle().save.isBeforeFail);
    }

    [Fact]
    public void PauseMenuContinuesAfterTheCountAndGoTitleStoryCostsALifeButNotTheLast()
    {
        Start(MODE.Angel, 4, true);
        Program.RunUntil(() => Program.music.isPlaying);
        bool isPaused = false;
        NoteGenerator.Instance.onPauseGame += () => isPaused = true;
        Press(KeyCode.Escape);
        Assert.True(isPaused);
        Assert.False(Program.music.isPlaying || Program.video.isPlaying);
        Program.optionHandler.OnClickButton("continue");
        Assert.Equal("3", Program.timerText.text);
        PlayerLoop.Run(2.5F);
        Assert.Equal("1", Program.timerText.text);
        Assert.False(Program.music.isPlaying);
        PlayerLoop.Run(0.6F);
        Assert.True(Program.music.isPlaying && Program.video.isPlaying);

        foreach (int life in new[] { 2, 1 })
        {
            Start(MODE.Angel, 4, true);
            BundlePackage.storyBundle.save.life = life;
            Program.optionHandler.OnClickButton("goTitleStory");
            Program.RunUntil(() => Scene == "Title");
            Assert.Equal(1, new StoryBundle().save.life);
        }
    }

    [Fact]
    public void ResultScreenShowsTheFiguresRankAndComment()
    {
        PlayToResult(false);
        Assert.Equal("Example Song/Example Artist/Album", Program.titleText.text + "/" + Program.artistText.text + "/" + Program.albumImage.sprite.name);
        Assert.Equal(1, Array.FindIndex(Program.modePanels, panel => panel.activeSelf));
        Assert.Equal(1, Program.modePanels.Count(panel => panel.activeSelf));
        Assert.Equal(new[] { "2", "3", "3", "0", "0", "0", "1", "75.00%", "750,000" }, Program.scoreTexts.Select(text => text.text));
        Assert.Equal("<color=#00BFA5>▲ 75.00%", Program.rateIncreaseText.text);
        Assert.True(Program.newMarks.All(mark => mark.activeSelf));
        Assert.Equal("계륵", Program.rankText.text);
        Assert.Equal("Angel0/Voice/a02", Program.angelImage.sprite.name + "/" + Program.angelVoice.clip.name);
        Assert.Equal("더 연습하시면\n좋은 결과가 나올겁니다~", Program.commantText.text);
        Assert.Equal(0, Program.resultData.perfect);

        // The same play again: no change, no arrow and nothing new.
        Press(KeyCode.Return);
        Program.RunUntil(() => Scene == "Main");
        Program.Play(1);
        Assert.Equal(string.Empty, Program.rateIncreaseText.text);
        Assert.DoesNotContain(Program.newMarks, mark => mark.activeSelf);
    }

    [Fact]
    public void StoryClearTalksPicksACardAndSavesTheStage()
    {
        Program.NewGame(Directory.CreateTempSubdirectory().FullName, true);
        BundlePackage.storyBundle.save.isBeforeFail = true;
        Program.Play(1);
        Assert.Equal("On to the next one.", Program.talkText.text);
        var save = new StoryBundle().save;
        Assert.Equal(1, save.storyLevel);
        Assert.Equal(MUSIC_STATE.Clear, save.musicState);
        Assert.False(save.isBeforeFail);
        Assert.Equal(CARD.Pop, Assert.Single(save.haveCards).id);
        Press(KeyCode.Return);
        Program.RunUntil(() => Scene == "StoryMain");
        Assert.Equal("StoryMain", Scene);
    }

    [Fact]
    public void SubmitOpensTheVideoOrAPopupAndReturnLeaves()
    {
        PlayToResult(false);
        Press(KeyCode.Tab);
        Assert.Equal("https://example.com/video", Application.openedURL);
        User.Instance.selectedBundle.info.url = string.Empty;
        Press(KeyCode.Tab);
        Assert.True(Program.popupPanel.activeSelf);
        Assert.Equal("동영상 URL이 존재하지 않습니다.", Program.popupText.text);
        Press(KeyCode.Return);
        PlayerLoop.Run(1F);
        Assert.False(Program.popupPanel.activeSelf);
        Assert.Equal("Result", Scene);
        Press(KeyCode.Return);
        Program.RunUntil(() => Scene == "Main");
        Assert.Equal("Main", Scene);
    }

    [Fact]
    public void BossSkillLoadsByStageAndPausesOnlyWhatPlayed()
    {
        Start(MODE.Angel, 4, true);
        foreach (var (level, keys) in new[] { (3, "Member/c01 Background/b03 Voice/c08"), (12, "Member/p01 Background/b01 Voice/p08") })
        {
            BundlePackage.storyBundle.save.storyLevel = level;
            Program.bossSkill.SetupBossSkill(STORY_CATEGORY.Chapter2);
            Assert.Equal(keys, Program.bossImage.sprite.name + " " + Program.bossRoomImage.sprite.name + " " + Program.memberVoice.clip.name);
        }

        Program.bossSkill.ActiveSkill(true);
        Assert.True(Program.memberVoice.isPlaying && Program.bossAnimation.IsPlaying("BossSkillJammer"));
        PlayerLoop.Run(0.6F);
        Assert.False(Program.memberVoice.isPlaying);
        Assert.True(Program.jammerVoice.isPlaying && Program.jammerFx.isPlaying);

        Press(KeyCode.Escape);
        Assert.Equal(0F, Program.bossAnimation["BossSkillJammer"].speed + Program.bossAnimation["BossSkillActive"].speed);
        Assert.False(Program.jammerVoice.isPlaying);
        Program.optionHandler.OnClickButton("continue");
        PlayerLoop.Run(3.1F);
        Assert.Equal(1F, Program.bossAnimation["BossSkillJammer"].speed);
        Assert.True(Program.jammerVoice.isPlaying);
        Assert.False(Program.memberVoice.isPlaying);

        Program.bossSkill.ActiveSkill(false);
        Assert.True(Program.bossAnimation.IsPlaying("BossSkillActive"));
    }

    [Fact]
    public void BurgerSkillHoldsOnPauseAndResumes()
    {
        Start(MODE.Angel, 4, true);
        Program.burgerSkill.PlayFx();
        Press(KeyCode.Escape);
        Assert.Equal(0F, Program.burgerAnimation["JingburgerSkill"].speed);
        Assert.False(Program.burgerFx.isPlaying);
        Program.burgerSkill.PlayAudio();
        Program.optionHandler.OnClickButton("continue");
        PlayerLoop.Run(3.1F);
        Assert.Equal(1F, Program.burgerAnimation["JingburgerSkill"].speed);
        Assert.True(Program.burgerFx.isPlaying && Program.burgerAudio.isPlaying);
    }

    [Fact]
    public void CardPanelShowsAPopCardWithNoSavedCards()
    {
        Start(MODE.Angel, 4, true);
        Assert.Equal("Pop Lv.1", Program.cardSlots[0].text);
        Assert.False(Program.cardSlots[1].gameObject.activeSelf);

        BundlePackage.storyBundle.save.haveCards.Add(new HaveCard { id = CARD.Tree, level = 2 });
        BundlePackage.storyBundle.save.haveCards.Add(new HaveCard { id = CARD.Pop, level = 1 });
        Program.cardPanel.UpdateCardPanel();
        Assert.Equal(new[] { "Tree Lv.2", "Pop Lv.1" }, Program.cardSlots.Take(2).Select(slot => slot.text));
        Assert.True(Program.cardSlots[1].gameObject.activeSelf);
        Assert.False(Program.cardSlots[2].gameObject.activeSelf);
    }

    [Fact]
    public void RecordKeepsTheBestOfEachSongModeAndPlus()
    {
        Program.NewGame(Directory.CreateTempSubdirectory().FullName, false);
        var result = ScriptableObject.CreateInstance<ResultData>();
        result.rate = 80F;
        result.score = 800000;
        Assert.True(BundlePackage.userRecord.OnRecord(result, false));

        result.rate = 70F;
        result.score = 700000;
        var record = new UserRecord();
        for (int i = 0; i < 2; i++)
        {
            Assert.False(record.OnRecord(result, false));
            Assert.Equal(-10F, result.increaseRate);
            Assert.Equal(-100000, result.increaseScore);
        }
        Assert.True(record.OnRecord(result, true));
    }
}
