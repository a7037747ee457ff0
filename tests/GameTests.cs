/*
 * Tests the whole game through the console scene. Each test builds the scene into its own save
 * folder and runs one frame so that every behaviour's Start has run. It then clicks buttons by
 * their index in Scene.Buttons(), as the player loop does, and checks the text screen from
 * Scene.Show, the scripts' fields and the saved CSV files. Asked reads the card the quiz is asking
 * now. Answer picks a button by comparing its label with that card, and Answer_And_Wait also runs
 * the pending coroutines so that the next question is on screen before the next answer.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its scene in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the scene as the example does, runs the player loop and clicks as a user would.
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test writes its saves to a fresh folder
    /// that Dispose deletes.
    /// </summary>
    readonly string saves = Directory.CreateTempSubdirectory().FullName;

    public GameTests()
    {
        Scene.Build(saves);
        Engine.Frame();
    }

    public void Dispose() => Directory.Delete(saves, true);

    static GameManager Game => GameObject.Find("Game Manager").GetComponent<GameManager>();
    static QuizManager Quiz => GameObject.Find("Quiz Manager").GetComponent<QuizManager>();
    static CsvReader.Flashcard Asked => Quiz.vocab_list.flashcard[Quiz.current_question];

    static void Click(params int[] indexes)
    {
        // The buttons are read again before each click because a click can bring a new screen.
        // Click(0, 1), for example, clicks Start and then the menu's second choice.
        foreach (var index in indexes)
            Engine.Click(Scene.Buttons()[index]);
    }

    static void Click_Quit_Button() => Engine.Click(Scene.Buttons().Single(b => b.name == "Quit Button"));

    // Clicks an answer that is, or is not, a field of the asked card; the feedback stays on screen.
    static void Answer(bool right)
    {
        var card = Asked;
        // The answer counts as right if the label equals the card's definition, pinyin or
        // character.
        bool Of_Card(Button b) => new[] { card.english_definition, card.pinyin, card.simplified_character }.Contains(b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        // First throws if no answer button matches the wanted kind.
        Engine.Click(Scene.Buttons().First(b => b.name != "Quit Button" && Of_Card(b) == right));
    }

    static void Answer_And_Wait(bool right, int times)
    {
        for (int i = 0; i < times; i++)
        {
            Answer(right);
            // This passes the feedback pause in game time, so the next question is asked before
            // the next answer.
            Engine.RunCoroutines();
        }
    }

    // Answers wrongly until the card is asked, and returns the screen of that question.
    static string Screen_When_Asked(string english_definition)
    {
        for (int i = 0; i < 500; i++)
        {
            // The screen is taken before answering because Scene.Show clears the clips it reports,
            // so a question's sound shows only on this screen.
            var screen = Scene.Show();
            if (Asked.english_definition == english_definition)
                return screen;
            // The game picks the questions, so wrong answers move it on until the card comes up,
            // and 500 tries bound the search.
            Answer_And_Wait(false, 1);
        }
        throw new Exception(english_definition + " was never asked");
    }

    [Fact]
    public void Start_shows_the_intro_and_its_button()
    {
        var screen = Scene.Show();
        Assert.Contains("Welcome! Learn Mandarin words with flashcards.", screen);
        Assert.EndsWith("\n[0] Start\n", screen);
        Assert.Single(Scene.Buttons());
    }

    [Fact]
    public void Menu_choices_lead_through_the_story_with_the_scroll_bar_off()
    {
        Click(0, 1);
        var screen = Scene.Show();
        Assert.Contains("Which topic?", screen);
        Assert.EndsWith("[0] Animals\n[1] Food\n", screen);
        Assert.False(Game.scroll_bar.gameObject.activeSelf);
        Assert.False(Game.rect_transform.GetComponent<ScrollRect>().enabled);
    }

    [Fact]
    public void Language_switches_to_Mandarin_and_back()
    {
        Click(0, 4);
        Assert.EndsWith("[0] 开始\n", Scene.Show());
        Click(0);
        var screen = Scene.Show();
        Assert.Contains("你想做什么？", screen);
        Assert.Contains("[4] English", screen);
        Click(4);
        Assert.Contains("Welcome!", Scene.Show());
        Click(0);
        Assert.Contains("[4] 中文", Scene.Show());
    }

    [Fact]
    public void Totals_add_up_every_list()
    {
        Click(0, 0, 0);
        // 14 correct of 24 attempts is 58.33…%, shown to one decimal as 58.3.
        Assert.Contains("Total Attempts: 24\nTotal Correct: 14\nTotal Accuracy: 58.3 %", Scene.Show());
    }

    [Fact]
    public void Progress_by_topic_shows_each_card_of_that_topic_then_returns_to_the_menu()
    {
        Click(0, 1, 1, 0);
        var screen = Scene.Show();
        Assert.Contains("<b>米饭</b>\nmǐfàn\nRice\n (2/2 = 100.0% )", screen);
        Assert.Contains("<b>面条</b>\nmiàntiáo\nNoodles\n (0/1 = 0.0% )", screen);
        // A card that was never tried shows 0/0 as 0%, with no decimal.
        Assert.Contains("<b>茶</b>\nchá\nTea\n (0/0 = 0% )", screen);
        Assert.DoesNotContain("猫", screen);
        Assert.True(Game.scroll_bar.gameObject.activeSelf);
        Click(0);
        Assert.Contains("What would you like to do?", Scene.Show());
    }

    [Fact]
    public void Quiz_marks_right_and_wrong_answers_then_asks_the_next_question()
    {
        Click(0, 2, 0, 3, 0);
        var card = Asked;
        var (correct, attempts) = (card.correct, card.attempts);
        Assert.StartsWith("----------------------------------------\n" + card.pinyin + "\n", Scene.Show());
        // The story's number_of_quiz_buttons: four answers and the quit button.
        Assert.Equal(5, Scene.Buttons().Count);

        Answer(true);
        var screen = Scene.Show();
        Assert.Contains("Y (o o) Y", screen);
        Assert.Contains("Score: 1\n", screen);
        Assert.Contains("Background: green", screen);
        Assert.Equal((correct + 1, attempts + 1), (card.correct, card.attempts));

        // Half a second of game time leaves the feedback on screen, and RunCoroutines then jumps
        // ahead to the next question.
        Engine.Frame(0.5f);
        Assert.Contains("Y (o o) Y", Scene.Show());
        Engine.RunCoroutines();
        screen = Scene.Show();
        Assert.Contains(Asked.pinyin, screen);
        Assert.Contains("Background: yellow", screen);

        Answer(false);
        screen = Scene.Show();
        Assert.Contains("( X __ X )", screen);
        Assert.Contains("Score: 0\n", screen);
        Assert.Contains("Background: red", screen);
    }

    [Fact]
    public void Cat_plays_its_sound_and_shows_its_image_button()
    {
        Click(0, 2, 0, 2, 0);
        Assert.Contains("Sound: cat", Screen_When_Asked("Cat"));
        Click_Quit_Button();
        Click(0, 2, 0, 1, 0);
        Assert.Contains("image: cat", Screen_When_Asked("Cat"));
    }

    [Fact]
    public void Adaptive_quiz_grows_after_six_right_in_a_row_and_shrinks_after_two_mistakes()
    {
        // The buttons include the quit button, so 3 means two answers. The mistake breaks the run,
        // so the later five right answers leave the size as it was, and only the sixth right
        // answer in a row adds an answer.
        Click(0, 2, 0, 5, 0);
        Answer_And_Wait(true, 5);
        Answer_And_Wait(false, 1);
        Answer_And_Wait(true, 5);
        Assert.Equal(3, Scene.Buttons().Count);
        Answer_And_Wait(true, 1);
        Assert.Equal(4, Scene.Buttons().Count);

        // One mistake shows magenta and keeps the size, and a second mistake in a row shows red
        // and drops an answer.
        Answer(false);
        Assert.Contains("Background: magenta", Scene.Show());
        Engine.RunCoroutines();
        Assert.Equal(4, Scene.Buttons().Count);
        Answer(false);
        Assert.Contains("Background: red", Scene.Show());
        Engine.RunCoroutines();
        Assert.Equal(3, Scene.Buttons().Count);
    }

    [Fact]
    public void Learning_shows_a_card_with_its_definition_and_another_on_each_click()
    {
        Click(0, 3, 1, 0);
        // Tag "2" is the second vocabulary list in ordinal file-name order, the Food list.
        var food = GameObject.FindGameObjectWithTag("2").GetComponent<CsvReader>().my_flashcard_list.flashcard;
        for (int i = 0; i < 2; i++)
        {
            var card = food.Single(c => c.english_definition == Scene.Label(Scene.Buttons()[0]));
            Assert.StartsWith($"----------------------------------------\n<b>{card.simplified_character}</b>\n{card.pinyin}\n", Scene.Show());
            Assert.Equal("Quit Button", Scene.Label(Scene.Buttons()[1]));
            Click(0);
        }
    }

    [Fact]
    public void Quit_button_leaves_a_quiz_or_learning_for_the_intro_and_hides_the_score()
    {
        Click(0, 2, 0, 1, 0);
        Answer_And_Wait(true, 1);
        Click_Quit_Button();
        var screen = Scene.Show();
        Assert.DoesNotContain("Score:", screen);
        Assert.EndsWith("\n[0] Start\n", screen);

        Click(0, 3, 0, 0);
        Click_Quit_Button();
        Assert.EndsWith("\n[0] Start\n", Scene.Show());
        Click(0);
        Assert.Contains("What would you like to do?", Scene.Show());
    }

    [Fact]
    public void Quit_from_the_menu_saves_the_session_counts_of_every_list_and_ends_the_game()
    {
        Click(0, 2, 0, 3, 0);
        var card = Asked;
        Answer_And_Wait(true, 1);
        Click_Quit_Button();
        Click(0, 5, 0);

        Assert.True(Engine.quit);
        var animals = File.ReadAllLines(Path.Combine(saves, "Animals.csv"));
        Assert.Equal("kupu, word, correct, attempts", animals[0]);
        // A saved row holds the character, the definition and the counts after this session's
        // answer, separated by ", ".
        Assert.Contains($"{card.simplified_character}, {card.english_definition}, {card.correct}, {card.attempts}", animals);
        // The header plus the Animals list's eight cards.
        Assert.Equal(9, animals.Length);
        // The Food list was not played, so its first row keeps the counts it was read with.
        Assert.Equal("米饭, Rice, 2, 2", File.ReadAllLines(Path.Combine(saves, "Food.csv"))[1]);
    }

    [Fact]
    public void Escape_ends_the_game()
    {
        Engine.Press(KeyCode.Escape);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CsvReader_skips_the_header_and_puts_each_field_in_its_place()
    {
        var animals = GameObject.FindGameObjectWithTag("1").GetComponent<CsvReader>().my_flashcard_list.flashcard;
        Assert.Equal(8, animals.Length);
        var cat = animals[0];
        // The header line is skipped, so the first row is Cat. The counts read as floats.
        Assert.Equal(("貓", "猫", "māo", 4f, 3f, "Cat"), (cat.traditional_character, cat.simplified_character, cat.pinyin, cat.attempts, cat.correct, cat.english_definition));
        Assert.Equal("Rabbit", animals[7].english_definition);
    }

    [Fact]
    public void Content_box_height_follows_the_text_line_count()
    {
        Click(0, 0, 0);
        var size = ((RectTransform)GameObject.Find("Content Text").transform).sizeDelta;
        // The width stays at the 600 that Scene sets, and the height is the totals' three lines
        // times 30.
        Assert.Equal((600f, 3 * 30f), (size.x, size.y));
    }
}
