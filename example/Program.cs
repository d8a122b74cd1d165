// The host's part, which Unity plays in the game: builds the scenes that this project has, wiring
// their fields as Unity does from the scene files, runs the frames and presses the keys. Run with no
// argument it plays a song of four notes, missing one; with "story" it plays the same song in story mode.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Program
{
    /// <summary>
    /// One ResultData asset is handed to both the Judgement built for Game and the ResultManager
    /// built for Result, so the counts written during play are the ones the result scene reads.
    /// </summary>
    public static readonly ResultData resultData = ScriptableObject.CreateInstance<ResultData>();

    /// <summary>
    /// Lane keys by line index 0 to 3. Hit presses laneKeys[line], so this order must match the
    /// Judgement's own lineKeys, which are also D, F, J and K.
    /// </summary>
    static readonly KeyCode[] laneKeys = { KeyCode.D, KeyCode.F, KeyCode.J, KeyCode.K };

    // The Game scene's objects.
    public static Music music;
    public static VideoPlayer video;
    public static OptionHandler optionHandler;
    public static TMP_Text hpText, timerText, cardText;
    public static TMP_Text[] cardSlots;
    public static Animation gameOverAnimation, bossAnimation, burgerAnimation;
    /// <summary>
    /// Set only when a story stage is built. After a normal game they keep what an earlier story
    /// build left, or null.
    /// </summary>
    public static BossSkillActive bossSkill;
    public static BurgerSkill burgerSkill;
    public static BurgerCardPanel cardPanel;
    public static Image bossImage, bossRoomImage;
    public static AudioSource memberVoice, jammerVoice, burgerAudio;
    public static ParticleSystem jammerFx, burgerFx;

    // The Result and SelectCard scenes' objects.
    public static GameObject submitPanel, popupPanel;
    /// <summary>
    /// modePanels holds eight panels. newMarks holds two: index 0 goes with the rate score and
    /// index 1 with the total score.
    /// </summary>
    public static GameObject[] modePanels, newMarks;
    /// <summary>
    /// cardList is set only when SelectCard loads, and Play sets it back to null once a card is
    /// picked.
    /// </summary>
    public static TMP_Text talkText, popupText, titleText, artistText, rateIncreaseText, rankText, commantText, cardList;
    public static TMP_Text[] scoreTexts;
    public static Image albumImage, angelImage;
    public static AudioSource angelVoice;

    /// <summary>
    /// The static constructor runs before Main, so the scene handler is in place before the first
    /// scene loads.
    /// </summary>
    static Program()
    {
        // Every scene load then goes through OnSceneLoaded, which builds that scene's objects and
        // wires their fields.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public static void Main(string[] args)
    {
        // Each run saves into a new temporary directory. Story mode is on only when one argument
        // equals "story" exactly.
        NewGame(Directory.CreateTempSubdirectory("rhythm-example").FullName, args.Contains("story"));
        // Note 1 is the one let go by, so with four notes three are hit and one is missed.
        Play(1);
        PrintResult();

        // Presses Return on the result. Frames then run until the active scene is StoryMain or
        // Main, depending on the mode, or until RunUntil's frame cap.
        PlayerLoop.PressKey(KeyCode.Return);
        RunUntil(() => SceneManager.GetActiveScene().name == (User.Instance.isStoryMode ? "StoryMain" : "Main"));
    }

    /// <summary>
    /// A new player, saving under dataPath, with a song of noteCount notes a quarter second apart
    /// selected.
    /// </summary>
    public static void NewGame(string dataPath, bool isStoryMode, MODE mode = MODE.Angel, int noteCount = 4)
    {
        Application.persistentDataPath = dataPath;
        // All four shared bundles are replaced, so nothing from an earlier NewGame in the same
        // process carries over.
        BundlePackage.closet = new Closet();
        BundlePackage.storyBundle = new StoryBundle();
        BundlePackage.resourceBundle = new ResourceBundle();
        BundlePackage.userRecord = new UserRecord();

        var sheet = new Sheet { mode = mode };
        for (int i = 0; i < noteCount; i++)
        {
            // Note i is at 1 + i/4 seconds in lane i mod 4. With four notes the times are 1, 1.25,
            // 1.5 and 1.75, in lanes 0 to 3.
            sheet.notes.Add((1F + i * 0.25F, i % 4));
        }

        User.Instance = new User
        {
            isStoryMode = isStoryMode,
            selectedBundle = new MusicBundle
            {
                info = new MusicInfo { title = "Example Song", artist = "Example Artist", url = "https://example.com/video" },
                sheet = sheet,
                album = new Sprite { name = "Album" },
                music = AudioClip.Create("Song", (int)(44100 * (2F + noteCount * 0.25F)), 1, 44100, false),
                videoUrl = "https://example.com/video.mp4",
                previewUrl = "https://example.com/preview.mp4"
            }
        };
    }

    /// <summary>
    /// Plays the song, letting the note at missIndex go by, up to the result's submit: in story mode
    /// through the talk, a Return a line, and the card pick, key 1.
    /// </summary>
    public static void Play(int missIndex)
    {
        // Loading fires OnSceneLoaded, which builds the Game objects. One frame then runs before
        // the first note is waited for.
        SceneManager.LoadScene("Game");
        Frame();

        // Notes are hit in sheet order, each one waiting for its own time. The skipped note is
        // left to the Judgement: waiting for note 2 at 1.5 seconds carries the song past note 1's
        // 1.25 by more than the 160 ms Bad window, so note 1 is judged Miss.
        for (int i = 0; i < User.Instance.selectedBundle.sheet.notes.Count; i++)
        {
            if (i != missIndex)
            {
                Hit(i, 0F);
            }
        }

        // talk holds the text seen on the previous frame and shownTalk the last line printed.
        // Starting talk at null keeps the first frame from matching.
        string talk = null, shownTalk = string.Empty;
        RunUntil(() =>
        {
            // A line that stayed the same for a frame is typed out.
            if (SceneManager.GetActiveScene().name == "Result" && talk == talkText.text && talk != shownTalk)
            {
                Console.WriteLine("Talk: " + talk);
                shownTalk = talk;
                // Return moves the talker on. shownTalk keeps the same line from being printed and
                // pressed twice.
                PlayerLoop.PressKey(KeyCode.Return);
            }
            // Read after the check so the next frame compares against this frame's text. The null
            // check covers frames before any Result scene has been built, when talkText is still
            // null.
            talk = talkText?.text;

            // The list text is filled when the CardSelector starts, so this waits for non-empty
            // text. Alpha1 picks the first listed card.
            if (cardList != null && cardList.text.Length > 0)
            {
                Console.WriteLine("Cards:\n" + cardList.text);
                PlayerLoop.PressKey(KeyCode.Alpha1);
                // Cleared so that only one pick is pressed for each SelectCard scene.
                cardList = null;
            }
            // Done once the Result scene shows its submit panel, which BuildResult creates
            // inactive.
            return SceneManager.GetActiveScene().name == "Result" && submitPanel.activeSelf;
        });

        // The comment is still being typed out.
        PlayerLoop.Run(1F);
    }

    /// <summary>
    /// Waits until the song is offset seconds past the note, then presses its lane key.
    /// </summary>
    public static void Hit(int index, float offset)
    {
        // line selects the lane key, and time is the note's time in song seconds.
        var (time, line) = User.Instance.selectedBundle.sheet.notes[index];
        // music.time is the audio time less the start delay, so this wait also covers the
        // count-in.
        RunUntil(() => music.time >= time + offset);
        PlayerLoop.PressKey(laneKeys[line]);
        // One more frame lets the Judgement read the key press in its Update before the next wait
        // begins.
        Frame();
    }

    /// <summary>
    /// Runs frames until isDone, for at most 200 seconds of play.
    /// </summary>
    public static void RunUntil(Func<bool> isDone)
    {
        // The 10000-frame cap equals 200 seconds at 50 frames a second. isDone is checked before
        // each frame, so a condition that is already true runs no frames.
        for (int frame = 0; frame < 10000 && !isDone(); frame++)
        {
            Frame();
        }
    }

    /// <summary>
    /// Runs a frame and prints the hp when it changes.
    /// </summary>
    public static void Frame()
    {
        // The text is read before the frame so that only a change made during it is printed. Empty
        // text is not printed.
        string hp = hpText?.text;
        PlayerLoop.RunFrame();
        if (hpText != null && hpText.text != hp && hpText.text.Length > 0)
        {
            Console.WriteLine("HP: " + hpText.text);
        }
    }

    static void PrintResult()
    {
        // The mode panel shown is the index of the first active panel, or -1 if none is active.
        Console.WriteLine($"Result: {titleText.text} - {artistText.text}, album {albumImage.sprite.name}, mode panel {Array.FindIndex(modePanels, panel => panel.activeSelf)}");
        string[] labels = { "High combo", "Hits", "Perfect", "Great", "Good", "Bad", "Miss", "Rate", "Score" };
        // The labels follow the order of the nine score texts made in BuildResult, so label i goes
        // with scoreTexts[i].
        Console.WriteLine(string.Join(", ", labels.Select((label, i) => label + " " + scoreTexts[i].text)));
        Console.WriteLine($"Rate change: {rateIncreaseText.text}, new rate: {newMarks[0].activeSelf}, new score: {newMarks[1].activeSelf}");
        Console.WriteLine($"Rank: {rankText.text}, angel {angelImage.sprite.name}, voice {angelVoice.clip.name}");
        Console.WriteLine("Comment: " + commantText.text);

        if (User.Instance.isStoryMode)
        {
            // Prints the story save that SelectCard picks are added to.
            var save = BundlePackage.storyBundle.save;
            Console.WriteLine($"Story: level {save.storyLevel}, {save.musicState}, cards {string.Join(", ", save.haveCards.Select(card => card.id + " Lv." + card.level))}");
        }
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Console.WriteLine("Scene: " + scene.name);

        // Other scenes, such as Main, get no objects built.
        switch (scene.name)
        {
            case "Game":
                BuildGame();
                break;
            case "Result":
                BuildResult();
                break;
            case "SelectCard":
                cardList = Make<TMP_Text>("CardList");
                // Added to the text's own object because CardSelector writes its list through
                // GetComponent<TMP_Text>.
                Add<CardSelector>(cardList.gameObject);
                break;
        }
    }

    static void BuildGame()
    {
        // Fader sets Fader.Instance in Awake. GameOver fades through it, so each built scene gets
        // one.
        Make<Fader>("Fader", "group", Make<CanvasGroup>("FadeScreen"));

        // The video player and the audio source share the Music object, and Music drives both.
        var musicObject = new GameObject("Music");
        video = Add<VideoPlayer>(musicObject);
        music = Add<Music>(musicObject, "audioSource", Add<AudioSource>(musicObject), "video", video);
        Make<Judgement>("Judgement", "music", music, "result", resultData);

        hpText = Make<TMP_Text>("HpText");
        gameOverAnimation = Make<Animation>("GameOver");
        cardText = Make<TMP_Text>("CardName");
        // NoteGenerator gets the same Music and ResultData as the Judgement. Its HpBar writes
        // hpText, which Frame watches and prints.
        Make<NoteGenerator>("NoteGenerator",
            "music", music,
            "videoImage", new GameObject("VideoImage"),
            "result", resultData,
            "hpBar", Make<HpBar>("HpBar", "fillImage", Make<Image>("HpFill"), "hpText", hpText),
            "autoModePanel", new GameObject("AutoModePanel"),
            "gameOver", Add<GameOver>(gameOverAnimation.gameObject, "anim", gameOverAnimation),
            "cardActivator", Make<CardActivator>("CardActivator", "nameText", cardText, "anim", Make<Animation>("CardAnimation")),
            "cardSe", Make<CardSe>("CardSe", "audioSource", Make<AudioSource>("CardSound"), "shieldFx", Make<ParticleSystem>("ShieldFx"), "breakFx", Make<ParticleSystem>("BreakFx")));

        Make<GearEffecter>("Gear", "anim", Make<Animation>("GearAnimation"));
        optionHandler = Make<OptionHandler>("OptionHandler", "optionPanel", new GameObject("OptionPanel"));
        timerText = Make<TMP_Text>("TimerText");
        Make<GameTimer>("GameTimer", "timerText", timerText);

        // A normal game stops here, and the story fields keep their previous values.
        if (!User.Instance.isStoryMode)
        {
            return;
        }

        // A story stage also holds the skill effects and the card panel.
        var bossObject = new GameObject("BossSkill");
        bossAnimation = Add<Animation>(bossObject);
        bossAnimation.AddEvent("BossSkillJammer", 0.5F, "OnJammer");
        bossImage = Make<Image>("BossImage");
        bossRoomImage = Make<Image>("BossRoomImage");
        memberVoice = Make<AudioSource>("MemberVoice");
        jammerVoice = Make<AudioSource>("JammerVoice");
        jammerFx = Make<ParticleSystem>("JammerFx");
        bossSkill = Add<BossSkillActive>(bossObject, "bossImage", bossImage, "bossRoomImage", bossRoomImage,
            "memberVoice", memberVoice, "jammerVoice", jammerVoice, "jammerFx", jammerFx, "anim", bossAnimation);

        burgerFx = Make<ParticleSystem>("BurgerFx");
        burgerAnimation = Make<Animation>("BurgerAnimation");
        burgerAudio = Make<AudioSource>("BurgerAudio");
        burgerSkill = Make<BurgerSkill>("BurgerSkill", "fx", burgerFx, "anim", burgerAnimation, "audioSource", burgerAudio);

        // Three slots, CardSlot1 to CardSlot3. CardPanel shows slot i only while i is below the
        // card count.
        cardSlots = Enumerable.Range(1, 3).Select(i => Make<TMP_Text>("CardSlot" + i)).ToArray();
        cardPanel = Make<BurgerCardPanel>("BurgerCardPanel", "cardSlots", cardSlots);
    }

    static void BuildResult()
    {
        Make<Fader>("Fader", "group", Make<CanvasGroup>("FadeScreen"));
        popupPanel = new GameObject("PopupPanel");
        popupText = Make<TMP_Text>("PopupText");
        Make<Popup>("Popup", "panel", popupPanel, "messageText", popupText);

        // The talker is a prefab: hidden, and copied when the story talks.
        talkText = Make<TMP_Text>("TalkText");
        var talker = Make<StoryTalker>("StoryTalker", "textAnimation", Add<TextAnimation>(talkText.gameObject),
            "clearTalks", new[] { "You cleared the stage!", "On to the next one." });
        talker.gameObject.SetActive(false);

        modePanels = Enumerable.Range(0, 8).Select(i => new GameObject("ModePanel" + i)).ToArray();
        albumImage = Make<Image>("Album");
        titleText = Make<TMP_Text>("Title");
        artistText = Make<TMP_Text>("Artist");
        var musicInfo = Make<ResultMusicInfo>("ResultMusicInfo", "panel", new GameObject("MusicInfoPanel"), "albumImage", albumImage,
            "equipMarkImage", Make<Image>("EquipMark"), "titleText", titleText, "artistText", artistText, "modePanels", modePanels);

        // Scores 7 (rate) and 8 (score) show a new mark and the change.
        newMarks = new[] { new GameObject("NewRate"), new GameObject("NewScore") };
        rateIncreaseText = Make<TMP_Text>("RateIncrease");
        scoreTexts = Enumerable.Range(0, 9).Select(i => Make<TMP_Text>("Score" + i)).ToArray();
        // Scores 0 to 6 get a ResultScore, and scores 7 and 8 get a ResultScoreNew with newMarks[i
        // - 7]. So 7 pairs with NewRate and rateIncreaseText, and 8 pairs with NewScore and a
        // separate ScoreIncrease text.
        var scores = scoreTexts.Select((text, i) => i < 7
            ? Add<ResultScore>(text.gameObject, "panel", new GameObject("ScorePanel"), "scoreText", text)
            : Add<ResultScoreNew>(text.gameObject, "panel", new GameObject("ScorePanel"), "scoreText", text,
                "newText", newMarks[i - 7], "increaseText", i == 7 ? rateIncreaseText : Make<TMP_Text>("ScoreIncrease"))).ToArray();

        var rankObject = new GameObject("ResultRank");
        var rankAnimation = Add<Animation>(rankObject);
        rankAnimation.AddEvent(string.Empty, 0.5F, "OnEndAppear");
        rankText = Make<TMP_Text>("RankText");
        // The type of rankImages is read by reflection, and an array of six default elements of
        // its element type is made.
        var rank = Add<ResultRank>(rankObject, "anim", rankAnimation, "kageEffectAnim", Make<Animation>("KageEffect"),
            "group", Make<CanvasGroup>("RankGroup"), "rankUpImage", Make<Image>("RankUp"), "rankDownImage", Make<Image>("RankDown"),
            "rankText", rankText, "rankImages", Array.CreateInstance(Field(typeof(ResultRank), "rankImages").FieldType.GetElementType(), 6));

        var commantObject = new GameObject("ResultCommant");
        var commantAnimation = Add<Animation>(commantObject);
        commantAnimation.AddEvent(string.Empty, 0.3F, "PlayCommant");
        angelImage = Make<Image>("Angel");
        angelVoice = Make<AudioSource>("AngelVoice");
        commantText = Make<TMP_Text>("Commant");
        // angelSprites are named Angel0 to Angel2, and PrintResult prints whichever one ends up on
        // angelImage. angleImage is the field's name as ResultCommant declares it.
        var commant = Add<ResultCommant>(commantObject, "panel", new GameObject("CommantPanel"), "anim", commantAnimation,
            "angelSprites", Enumerable.Range(0, 3).Select(i => new Sprite { name = "Angel" + i }).ToArray(),
            "angleImage", angelImage, "voiceAudio", angelVoice, "textAnim", Add<TextAnimation>(commantText.gameObject));

        // Hidden in the scene, so that the host waits for the result to show it.
        submitPanel = new GameObject("SubmitPanel");
        submitPanel.SetActive(false);
        var managerObject = new GameObject("ResultManager");
        Add<VideoPlayer>(managerObject);
        Add<AudioSource>(managerObject);
        // Every Result component built above meets here, along with the shared resultData and the
        // hidden submitPanel that Play waits on.
        Add<ResultManager>(managerObject, "talkerPrefab", talker, "resultData", resultData, "resultMusicInfo", musicInfo,
            "rank", rank, "commant", commant, "submitAudio", Make<AudioSource>("SubmitAudio"),
            "urlPanel", new GameObject("UrlPanel"), "submitPanel", submitPanel, "scores", scores);
    }

    /// <summary>
    /// Make is Add on a new GameObject with the given name.
    /// </summary>
    static T Make<T>(string name, params object[] fields) where T : Component, new()
    {
        return Add<T>(new GameObject(name), fields);
    }

    /// <summary>
    /// Adds a component and sets its serialized fields, given as name, value, name, value...
    /// </summary>
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
    {
        // Fields are read in name and value pairs. An odd count makes fields[i + 1] run out of
        // range, and a value of the wrong type fails in SetValue.
        var component = gameObject.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            Field(typeof(T), (string)fields[i]).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    static FieldInfo Field(Type type, string name)
    {
        // Searches the type's instance fields, public or not, then its base types, because private
        // fields of a base class are not returned for a derived type. A name found nowhere reaches
        // a null type and throws a NullReferenceException.
        return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);
    }
}
