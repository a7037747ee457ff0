/*
 * Runs the vocabulary flashcard screens: a study view, multiple-choice quizzes, an adaptive quiz
 * whose number of answer buttons grows and shrinks with the player's streaks and mistakes, and
 * per-topic and overall accuracy readouts. A quiz loads a topic's flashcard list from the scene
 * object tagged with the topic number. Each question then picks a random card, writes its prompt
 * to content_display_text, builds the answer strings and hands them to ButtonManager. The pressed
 * answer comes back through Check_Player_Response, which updates the card counters and session
 * score, tints the background planes and starts coroutines that reset the colour and ask the next
 * question. current_question, vocab_list and adaptive_quiz_int carry one question's state across
 * these steps, so the prompt, the options and the check must all run against the same values.
 */
using System;
using System.Collections; 
using UnityEngine;
using UnityEngine.UI; // Needed when using regular UI objects like Button, Image, Text, Toggle, etc..
using TMPro; // Needed when using TextMeshPro Objects and Variable Types

/// <summary>
/// Expects scene objects named exactly Button Manager and Game Manager, a background object whose
/// children each carry a Renderer, and one child of this object per topic carrying a CsvReader.
/// </summary>
public class QuizManager : MonoBehaviour
{
    /// <summary>
    /// Set per topic by Call_CsvReader_For_The_Flashcard_List; only the fixed character_sound test
    /// type plays audio through it.
    /// </summary>
    public CsvAudioClips audio_clips_script;
    public GameObject background_gameobject;
    /// <summary>
    /// Taken from the background object's childCount in Start; every colour loop runs to this
    /// count, so it must match the length of background_planes.
    /// </summary>
    private int number_of_planes_in_background;
    public Transform[] background_planes;
    public CsvReader csv_reader_script;
    /// <summary>
    /// The deck that questions, answer options and Check_Player_Response all read. The statistics
    /// methods and Save_Game also reassign it while looping, leaving it on the last topic child's
    /// list.
    /// </summary>
    public CsvReader.FlashcardList vocab_list;

    /// <summary>
    /// Shared output for prompts, feedback faces and statistics; each method either replaces its
    /// text or appends to it.
    /// </summary>
    public TextMeshProUGUI content_display_text; 

    public ButtonManager button_manager_script;
    public GameManager game_manager_script;

    /// <summary>
    /// Index into vocab_list.flashcard of the card being asked; distractors are drawn so as to
    /// avoid it, and the correct answer text is read from it.
    /// </summary>
    public int current_question;
    /// <summary>
    /// Set from the loaded deck's length and used as the exclusive upper bound of every random
    /// index, so Random.Range(0, n) with ints gives 0 to n-1.
    /// </summary>
    public int number_of_cards_in_flashcard_deck;

    /// <summary>
    /// In this script it is always overwritten before use: from adaptive_quiz_number_of_buttons in the
    /// adaptive quiz, and from the Ink story's count that GameManager reads for the other types.
    /// </summary>
    public int number_of_buttons_desired_for_quiz; // this is an integer that sets how many buttons will appear in our quiz. It can be seen in the Inspector. 

    /// <summary>
    /// Holds a Flashcard_Test_Types value as an int; the switches compare it with the enum cast to
    /// int, and any other value falls to their default branches.
    /// </summary>
    public int flashcard_test_type;
    /// <summary>
    /// Member order matters: the values count from 0, and the adaptive quiz draws its sub-type with
    /// Random.Range(0, 5), which can only yield the first five members.
    /// </summary>
    public enum Flashcard_Test_Types

    {
        character_and_pinyin_meaning,
        character_meaning,
        character_sound,
        pinyin_to_character,
        pinyin_to_meaning,
        adaptive_test,

    }
    /// <summary>
    /// Sub-type of the current adaptive question, set in Choose_A_Flashcard_To_Test_Or_Teach and
    /// read again when the answer options are built, so the prompt and the options use the same
    /// field.
    /// </summary>
    public int adaptive_quiz_int;

    /// <summary>
    /// Set and cleared together with the visibility of the score panel.
    /// </summary>
    public bool adaptive_int_in_progress;
    public TextMeshProUGUI score_text;
    /// <summary>
    /// Goes up by one for each right answer and down by one for each wrong one, so it can be
    /// negative.
    /// </summary>
    public int current_score;
    /// <summary>
    /// current_correct and current_attempts are floats so that their quotient in
    /// Check_Player_Response is a fraction, not an integer division.
    /// </summary>
    public float current_correct;
    public float current_attempts;
    /// <summary>
    /// Length of the current streak of right answers; a wrong answer sets it back to 0.
    /// </summary>
    public int current_run;
    /// <summary>
    /// Seconds before the background turns yellow after an answer.
    /// </summary>
    public float color_change_interval = 1f;
    /// <summary>
    /// Seconds between an answer and the next question.
    /// </summary>
    public float flashcard_interval = 1f;
    /// <summary>
    /// Whole-number percentage of right answers, truncated by the int cast: 2 right of 3 gives 66.
    /// </summary>
    public int adaptive_average;
    /// <summary>
    /// Size of the adaptive quiz's answer set: 3 after a reset, raised by streaks and lowered by
    /// repeated mistakes in Check_Player_Response, within 3 to 11.
    /// </summary>
    public int adaptive_quiz_number_of_buttons;
    /// <summary>
    /// Right answers since the adaptive size last rose; a wrong answer also zeroes it.
    /// </summary>
    public int current_run_since_last_button_increase;
    /// <summary>
    /// Either 0 or 1: whether the player has already had the one warning at the current adaptive
    /// size.
    /// </summary>
    public int mistakes_since_last_button_number_change;


    /// <summary>
    /// Caches the two managers and records the background object's direct children so their colours
    /// can be changed later.
    /// </summary>
    void Start()
    {
        button_manager_script = GameObject.Find("Button Manager").GetComponent<ButtonManager>();
        game_manager_script = GameObject.Find("Game Manager").GetComponent<GameManager>();
        number_of_planes_in_background = background_gameobject.transform.childCount;
        background_planes = new Transform[number_of_planes_in_background];

        var child = 0;
        // Enumerating a Transform yields its direct children, so this collects exactly childCount
        // entries and the index stays within the array.
        foreach (Transform c in background_gameobject.GetComponentInChildren<Transform>())
        {
            background_planes[child] = c.transform;
            child++;
        }

    }

    /// <summary>
    /// Sums attempts and correct answers over every topic child of this object and writes the
    /// totals and the overall accuracy.
    /// </summary>
    public void Calculate_Quiz_Statistics_Totals()
    {
        float total_attempts = 0;
        float total_correct = 0;
        float total_average;
        foreach (Transform child in transform)
        {
            // Each child of this transform must carry a CsvReader; this also repoints the shared
            // vocab_list at that child's list.
            vocab_list = child.transform.GetComponent<CsvReader>().my_flashcard_list;
            float topic_attempts = 0;
            float topic_correct = 0;


            // Each topic is summed on its own first and then added to the running totals.
            for (int i = 0; i < vocab_list.flashcard.Length; i++)
            { 
                    topic_attempts = topic_attempts + vocab_list.flashcard[i].attempts;
                    topic_correct = topic_correct + vocab_list.flashcard[i].correct; 
            }
            total_attempts += topic_attempts;
            total_correct += topic_correct;

        }
        
        content_display_text.text = "Total Attempts: " + (total_attempts).ToString();
        content_display_text.text += "\nTotal Correct: " + (total_correct).ToString();
        // The zero guard avoids 0/0; with 12 correct of 16 attempts the accuracy is 0.75, which
        // the percent format shows as 75.0 %.
        total_average = (total_attempts < 1) ? 0 : (total_correct / total_attempts);
        content_display_text.text += "\nTotal Accuracy: " + (total_average).ToString("0.0 %");

    }

    /// <summary>
    /// Lists every card of one topic with its character, pinyin, definition and correct/attempts
    /// score, then turns on the scroll bar for the long text.
    /// </summary>
    public void Calculate_Quiz_Statistics_Subtotals(int topic_number)
    {
        content_display_text.text = "";
        foreach (Transform child in transform)
        {
            // Topic children are matched by tag; Int32.Parse throws a FormatException if any
            // child's tag is not a number, even a child reached before the match.
            if (((Int32.Parse(child.tag)) == topic_number) )
            {
                vocab_list = child.transform.GetComponent<CsvReader>().my_flashcard_list;

                for (int i = 0; i < vocab_list.flashcard.Length; i++)
                {

                    // The character is bolded with a TextMeshPro rich-text tag, and a blank line
                    // separates each card from the one before.
                    content_display_text.text += "\n\n<b>" + vocab_list.flashcard[i].simplified_character + "</b>\n";
                    content_display_text.text += vocab_list.flashcard[i].pinyin + "\n";
                    content_display_text.text += vocab_list.flashcard[i].english_definition + "\n";

                    content_display_text.text += " (" + (vocab_list.flashcard[i].correct).ToString() + "/";
                    content_display_text.text += vocab_list.flashcard[i].attempts;

                    // A card never attempted shows 0% instead of dividing by zero.
                    if ((vocab_list.flashcard[i].attempts) < 1)
                    {
                        content_display_text.text += " = 0% )";
                    }
                    else
                    {
                        var average = (vocab_list.flashcard[i].correct / vocab_list.flashcard[i].attempts);
                        // The percent sign in the format multiplies by 100, and the closing
                        // bracket is printed as literal text.
                        content_display_text.text += " = " + (average).ToString("0.0% )");
                    }
                }
            }
        }

        // Called after the text is built, so the scroll view sizes to the full list.
        game_manager_script.Scroll_Bar_Active();
    }

    /// <summary>
    /// Loads the topic's deck and shows one card to study; the quiz reset and score panel are not
    /// touched.
    /// </summary>
    public void Start_A_Learn_Vocabulary_List(int topic_number)
    {
        Call_CsvReader_For_The_Flashcard_List(topic_number);
        Display_The_Next_Flashcard_To_Learn();
    }
    public void Display_The_Next_Flashcard_To_Learn()
    {
        // Any card may come up again, including the one just shown.
        current_question = UnityEngine.Random.Range(0, number_of_cards_in_flashcard_deck);
        content_display_text.text = "<b>" + vocab_list.flashcard[current_question].simplified_character + "</b>\n";
        content_display_text.text += (vocab_list.flashcard[current_question].pinyin);
        // A single button is made, labelled with the card's definition, using the LearnVocabulary
        // layout.
        string[] array = new[] { vocab_list.flashcard[current_question].english_definition };
        button_manager_script.Button_Instantiate_Method(1, array, (int)GameManager.UI_Controllers.LearnVocabulary);
    }

    /// <summary>
    /// Load, reset and question run in this order because the question needs the deck size and the
    /// reset sets the starting button count that the answer set uses.
    /// </summary>
    public void Initiate_A_Flashcard_Quiz(int topic_number)
    {
        Call_CsvReader_For_The_Flashcard_List(topic_number);
        // Runs for every test type, so the score panel is shown and the session counters are
        // zeroed even for the fixed quizzes.
        Reset_Adaptive_Test_Variables();
        Create_A_Flashcard_Quiz_Question();

    }

    void Call_CsvReader_For_The_Flashcard_List(int topic_number) //this calls for the csv_file to be read by the CsvReader script
    {

        Debug.Log("calling for topic number " + topic_number);
        // Topic objects are found by a tag equal to the topic number as text, so topic 2 looks up
        // the tag "2"; the deck and its audio come from that same object.
        csv_reader_script = GameObject.FindGameObjectWithTag("" + topic_number).GetComponent<CsvReader>();
        audio_clips_script = GameObject.FindGameObjectWithTag("" + topic_number).GetComponent<CsvAudioClips>();
        vocab_list = csv_reader_script.my_flashcard_list;
        // Every random pick reads this value, so it must be set before any question is made.
        number_of_cards_in_flashcard_deck = vocab_list.flashcard.Length;
    }

    /// <summary>
    /// Starts a session with score 0 and 3 answer buttons, with no streak and no warning pending.
    /// </summary>
    void Reset_Adaptive_Test_Variables()
    {
        current_score = 0;
        current_correct = 0;
        current_attempts = 0;
        current_run = 0;
        current_run_since_last_button_increase = 0;
        adaptive_quiz_number_of_buttons = 3;
        mistakes_since_last_button_number_change = 0;
        Turn_On_Adaptive_Score();
    }

    /// <summary>
    /// The prompt comes first because choosing the card sets current_question and, for the adaptive
    /// quiz, adaptive_quiz_int, and the answer options depend on both.
    /// </summary>
    void Create_A_Flashcard_Quiz_Question()
    {
        Choose_A_Flashcard_To_Test_Or_Teach();
        Truncate_List_For_ButtonManager_Script(number_of_cards_in_flashcard_deck, Create_A_String_Array_Of_Possible_Questions(), "QuizManager");

    }

    void Turn_On_Adaptive_Score()
    {
        adaptive_int_in_progress = true;
        score_text.enabled = true;
    }
    /// <summary>
    /// Hides the score panel and clears the in-progress flag; nothing in this class calls it.
    /// </summary>
    public void Turn_Off_Adaptive_Score()
    {
        adaptive_int_in_progress = false;
        score_text.enabled = false;
    }


    /// <summary>
    /// Picks a random card and writes the prompt for the active test type; an unrecognised test
    /// type leaves the display text as it was.
    /// </summary>
    void Choose_A_Flashcard_To_Test_Or_Teach()
    {

        int Random_Int()
        {
            return UnityEngine.Random.Range(0, number_of_cards_in_flashcard_deck);
        }
        current_question = Random_Int(); //to choose a random flashcard from the deck

        switch (flashcard_test_type)
        {
            default:
                break;

            case (int)Flashcard_Test_Types.character_and_pinyin_meaning:
                content_display_text.text = "<b>" + vocab_list.flashcard[current_question].simplified_character + "</b>\n";
                content_display_text.text += vocab_list.flashcard[current_question].pinyin + "\n";
                break;

            case (int)Flashcard_Test_Types.character_meaning:
                content_display_text.text = "<b>" + vocab_list.flashcard[current_question].simplified_character + "</b>\n";
                break;

            case (int)Flashcard_Test_Types.character_sound:
                content_display_text.text = "<b>" + vocab_list.flashcard[current_question].simplified_character + "</b>\n";
                // The sound is looked up by the card's English definition.
                audio_clips_script.play_sound(vocab_list.flashcard[current_question].english_definition);
                break;

            case (int)Flashcard_Test_Types.pinyin_to_character:
                content_display_text.text = vocab_list.flashcard[current_question].pinyin + "\n";
                break;

            case (int)Flashcard_Test_Types.pinyin_to_meaning:
                content_display_text.text = vocab_list.flashcard[current_question].pinyin + "\n";
                break;

            case (int)Flashcard_Test_Types.adaptive_test:
                // Draws 0 to 4, one of the first five test types, so an adaptive question never
                // lands on adaptive_test itself.
                adaptive_quiz_int = UnityEngine.Random.Range(0, 5);

                switch (adaptive_quiz_int)
                {
                    default:
                        break;
                    case (int)Flashcard_Test_Types.character_and_pinyin_meaning:

                        content_display_text.text = "<b>" + vocab_list.flashcard[current_question].simplified_character + "</b>\n";
                        content_display_text.text += vocab_list.flashcard[current_question].pinyin + "\n";
                        break;

                    case (int)Flashcard_Test_Types.character_meaning:
                        content_display_text.text = "<b>" + vocab_list.flashcard[current_question].simplified_character + "</b>\n";
                        break;

                    // Unlike the fixed character_sound type, the adaptive version shows the
                    // character without playing any audio.
                    case (int)Flashcard_Test_Types.character_sound:
                        content_display_text.text = "<b>" + vocab_list.flashcard[current_question].simplified_character + "</b>\n";
                        break;

                    case (int)Flashcard_Test_Types.pinyin_to_character:
                        content_display_text.text = vocab_list.flashcard[current_question].pinyin + "\n";
                        break;

                    case (int)Flashcard_Test_Types.pinyin_to_meaning:
                        content_display_text.text = vocab_list.flashcard[current_question].pinyin + "\n";
                        break;
                }
                break;
        }
    }


    private string[] Create_A_String_Array_Of_Possible_Questions() //to create the list of all the questions (e.g. all 30 english definitions, all 30 simplified characters etc...) to choose from 
    {
        return new string[number_of_cards_in_flashcard_deck];
    }


    /// <summary>
    /// Builds a list of distractor indices one shorter than the given count and passes it on;
    /// Is_The_List_Small_Enough calls back here with that length until the list is shorter than the
    /// desired size. For a 30-card deck and 4 buttons the lengths go 29, 28 and so on down to 3,
    /// which ends the loop, so the list has one entry fewer than the desired size. A deck already
    /// smaller is used at once: 3 cards and 4 buttons give 2 entries.
    /// </summary>
    public void Truncate_List_For_ButtonManager_Script(int number_of_cards_in_current_array, string[] button_text, string ui_controller)
    {

        int array_length = number_of_cards_in_current_array - 1;
        int[] chosen_card_indices = new int[array_length];

        for (int i = 0; i < array_length; i++)
        {
            // Indices are drawn with replacement, so the same distractor card can appear more than
            // once in the list.
            chosen_card_indices[i] = Return_An_Int(number_of_cards_in_flashcard_deck);
        }

        Is_The_List_Small_Enough(chosen_card_indices, button_text, "QuizManager");
    }

    /// <summary>
    /// Draws until the index differs from current_question; each retry is one more recursive call
    /// through Return_An_Int_Part_II.
    /// </summary>
    private int Return_An_Int(int total_number_of_cards_in_deck)
    {
        var int_to_return = UnityEngine.Random.Range(0, (total_number_of_cards_in_deck)); 

        if(int_to_return != current_question)
        {
            return int_to_return;
        }
        else 
        {
            return Return_An_Int_Part_II(total_number_of_cards_in_deck);
        }
    }

    private int Return_An_Int_Part_II(int total_number_of_cards_in_deck)
    {
        return Return_An_Int(total_number_of_cards_in_deck);
    }

    /// <summary>
    /// Decides whether the distractor list is short enough, reading the desired size afresh on
    /// every pass.
    /// </summary>
    void Is_The_List_Small_Enough(int[] chosen_card_indices, string[] button_text, string ui_controller)
    {

        // Only the adaptive quiz uses the size the adaptive rules have set; the other test types
        // use the Ink story's number_of_quiz_buttons.
        if (flashcard_test_type == (int)Flashcard_Test_Types.adaptive_test)
        {
            number_of_buttons_desired_for_quiz = adaptive_quiz_number_of_buttons;
        }
        else
        {
            number_of_buttons_desired_for_quiz = game_manager_script.number_of_buttons_for_quiz;
        }


        // Strictly less than: with 4 desired, a list of 4 goes round again and a list of 3 is
        // accepted.
        if (chosen_card_indices.Length < number_of_buttons_desired_for_quiz)
        {
            Setup_Flashcard_Answers_Options(chosen_card_indices, button_text);
        }
        else
        {
            Truncate_List_For_ButtonManager_Script(chosen_card_indices.Length, button_text, "QuizManager"); //keep going
        }
    }

    /// <summary>
    /// Turns the indices into answer text, picking the field that the prompt asks for, and then
    /// writes the correct answer into one random slot.
    /// </summary>
    void Setup_Flashcard_Answers_Options(int[] chosen_card_indices, string[] button_text)
    {
        // The button count equals the list length, so the correct answer takes the place of a
        // distractor instead of being added to the list.
        string[] array = new string[(chosen_card_indices.Length)];

        for (int i = 0; i < (chosen_card_indices.Length); i++)
        {

            switch (flashcard_test_type)
            {
                case (int)Flashcard_Test_Types.character_and_pinyin_meaning:
                    array[i] = vocab_list.flashcard[(chosen_card_indices[i])].english_definition;
                    break;

                case (int)Flashcard_Test_Types.character_meaning:
                    array[i] = vocab_list.flashcard[(chosen_card_indices[i])].english_definition;
                    break;

                case (int)Flashcard_Test_Types.character_sound:
                    array[i] = vocab_list.flashcard[(chosen_card_indices[i])].pinyin;
                    break;

                case (int)Flashcard_Test_Types.pinyin_to_character:
                    array[i] = vocab_list.flashcard[(chosen_card_indices[i])].simplified_character;
                    break;

                case (int)Flashcard_Test_Types.pinyin_to_meaning:
                    array[i] = vocab_list.flashcard[(chosen_card_indices[i])].english_definition;
                    break;

                // The adaptive sub-type chosen when the question was shown decides the answer
                // field here, as the fixed test type of the same value does above.
                case (int)Flashcard_Test_Types.adaptive_test:
                    switch (adaptive_quiz_int)
                    {
                        case (int)Flashcard_Test_Types.character_and_pinyin_meaning:
                            array[i] = vocab_list.flashcard[(chosen_card_indices[i])].english_definition;
                            break;

                        case (int)Flashcard_Test_Types.character_meaning:
                            array[i] = vocab_list.flashcard[(chosen_card_indices[i])].english_definition;
                            break;

                        case (int)Flashcard_Test_Types.character_sound:
                            array[i] = vocab_list.flashcard[(chosen_card_indices[i])].pinyin;
                            break;

                        case (int)Flashcard_Test_Types.pinyin_to_character:
                            array[i] = vocab_list.flashcard[(chosen_card_indices[i])].simplified_character;
                            break;

                        case (int)Flashcard_Test_Types.pinyin_to_meaning:
                            array[i] = vocab_list.flashcard[(chosen_card_indices[i])].english_definition;
                            break;


                    }
                    break;
            }

        }

        int overwrite_position = UnityEngine.Random.Range(0, chosen_card_indices.Length); //to randomly choose the position of the correct answer from the array
        // Mirrors the field choice in the loop above, so the correct answer has the same form as
        // the distractors around it.
        switch (flashcard_test_type)
        {
            case (int)Flashcard_Test_Types.character_and_pinyin_meaning:
                array[overwrite_position] = vocab_list.flashcard[(current_question)].english_definition;
                break;

            case (int)Flashcard_Test_Types.character_meaning:
                array[overwrite_position] = vocab_list.flashcard[(current_question)].english_definition;
                break;

            case (int)Flashcard_Test_Types.character_sound:
                array[overwrite_position] = vocab_list.flashcard[(current_question)].pinyin;
                break;

            case (int)Flashcard_Test_Types.pinyin_to_character:
                array[overwrite_position] = vocab_list.flashcard[(current_question)].simplified_character;
                break;

            case (int)Flashcard_Test_Types.pinyin_to_meaning:
                array[overwrite_position] = vocab_list.flashcard[(current_question)].english_definition;
                break;

            case (int)Flashcard_Test_Types.adaptive_test:

                switch (adaptive_quiz_int)
                {
                    case (int)Flashcard_Test_Types.character_and_pinyin_meaning:
                        array[overwrite_position] = vocab_list.flashcard[(current_question)].english_definition;
                        break;

                    case (int)Flashcard_Test_Types.character_meaning:
                        array[overwrite_position] = vocab_list.flashcard[(current_question)].english_definition;
                        break;

                    case (int)Flashcard_Test_Types.character_sound:
                        array[overwrite_position] = vocab_list.flashcard[(current_question)].pinyin;
                        break;

                    case (int)Flashcard_Test_Types.pinyin_to_character:
                        array[overwrite_position] = vocab_list.flashcard[(current_question)].simplified_character;
                        break;

                    case (int)Flashcard_Test_Types.pinyin_to_meaning:
                        array[overwrite_position] = vocab_list.flashcard[(current_question)].english_definition;
                        break;

                    // adaptive_quiz_int only ranges from 0 to 4 when set by
                    // Choose_A_Flashcard_To_Test_Or_Teach, so this branch is not reached from that
                    // path.
                    default:
                        array[overwrite_position] = vocab_list.flashcard[(current_question)].english_definition;
                        break;
                }
                break;
            default:
                array[overwrite_position] = vocab_list.flashcard[(current_question)].english_definition;
                break;
        }

        button_text = array;

        // Writes the option count and each option to the console.
        Debug.Log("button_text length is: " + button_text.Length);
        for (int i = 0; i < button_text.Length; i++)
        {
            Debug.Log("button_text is: " + button_text[i]);
        }

        // The last argument selects the radio-button layout in ButtonManager. The learn view
        // passes LearnVocabulary instead.
        button_manager_script.Button_Instantiate_Method(button_text.Length, button_text, (int)GameManager.UI_Controllers.QuizManager); //the last one means the radio_buttons option from the ButtonManager script

    }



    /// <summary>
    /// Scores a button press by its label text: the answer is right when it equals the current
    /// card's definition, pinyin or character. It then updates counters and colours and schedules
    /// the next question.
    /// </summary>
    public void Check_Player_Response(int player_choice, string player_answer_text)
    {

        for (int i = 0; i < vocab_list.flashcard.Length; i++) //a for loop to search the flashcards for the answer given - add 1 to the attempts on the matching card, regardless of whether player is right or not
        {
            // Every card with a matching field gets the attempt, so two cards sharing a definition
            // both have it counted.
            if ((vocab_list.flashcard[i].english_definition == player_answer_text) || (vocab_list.flashcard[i].pinyin == player_answer_text) || (vocab_list.flashcard[i].simplified_character == player_answer_text))
            {
                vocab_list.flashcard[i].attempts += 1;
            }
        }

        
        // Checking all three fields lets one test serve every test type, whichever field the
        // buttons showed.
        if ((player_answer_text == (vocab_list.flashcard[(current_question)].english_definition)) || (vocab_list.flashcard[(current_question)].pinyin == player_answer_text) || (vocab_list.flashcard[(current_question)].simplified_character == player_answer_text))
        {
            content_display_text.text = "_\nY (o o) Y";

            for (int i = 0; i < vocab_list.flashcard.Length; i++) //if player is correct - add 1 to the correct count on the matching card
            {
                if ((vocab_list.flashcard[i].english_definition == player_answer_text) || (vocab_list.flashcard[i].pinyin == player_answer_text) || (vocab_list.flashcard[i].simplified_character == player_answer_text))
                {
                    vocab_list.flashcard[i].correct += 1;
                }
            }

            // Session counters are kept apart from the per-card counts above;
            // Reset_Adaptive_Test_Variables zeroes these but never the per-card ones.
            current_score += 1;
            current_attempts += 1;
            current_correct++;
            current_run++;
            

            // Green marks a right answer until Quiz_Question_Feedback turns it yellow.
            for (int i = 0; i < number_of_planes_in_background; i++)
            {
                background_planes[i].GetComponent<Renderer>().material.color = Color.green;
            }
            // Counts toward the next size increase; the switch below compares it with 6 or 5
            // exactly and zeroes it whenever the size rises.
            current_run_since_last_button_increase +=1;
      
            // These rules run for every test type, though only the adaptive quiz reads the size.
            // From 3 buttons, six right answers in a row add one; from 4 to 10, five in a row add
            // one; 11 has no case, so growth stops there. For example, at 3 buttons a sixth
            // straight right answer gives 4 buttons and a counter of 0.
            switch (adaptive_quiz_number_of_buttons)

            {
                case(3):
                        if (current_run_since_last_button_increase == 6)
                        {
                            // The warning flag is cleared as well, so each new size starts with no
                            // warning pending.
                            adaptive_quiz_number_of_buttons++;
                                current_run_since_last_button_increase = 0;
                                mistakes_since_last_button_number_change = 0; //not that it matters, but the player made 0 mistakes in the last attempt
                            }
                        break;
                case (4):
                        if (current_run_since_last_button_increase == 5)
                        {
                            adaptive_quiz_number_of_buttons++;
                            current_run_since_last_button_increase = 0;
                            mistakes_since_last_button_number_change = 0; //not that it matters, but the player made 0 mistakes in the last attempt
                            }
                        break;
                        case (5):
                        if (current_run_since_last_button_increase == 5)
                        {
                            adaptive_quiz_number_of_buttons++;
                                current_run_since_last_button_increase = 0;
                                mistakes_since_last_button_number_change = 0; //not that it matters, but the player made 0 mistakes in the last attempt
                            }
                        break;
                        case (6):
                        if (current_run_since_last_button_increase == 5)
                        {
                            adaptive_quiz_number_of_buttons++;
                                current_run_since_last_button_increase = 0;
                            mistakes_since_last_button_number_change = 0; //not that it matters, but the player made 0 mistakes in the last attempt
                            }
                        break;
                        case (7):
                        if (current_run_since_last_button_increase == 5)
                        {
                            adaptive_quiz_number_of_buttons++;
                                current_run_since_last_button_increase = 0;
                            mistakes_since_last_button_number_change = 0; //not that it matters, but the player made 0 mistakes in the last attempt
                            }
                        break;
                        case (8):
                        if (current_run_since_last_button_increase == 5)
                        {
                            adaptive_quiz_number_of_buttons++;
                                current_run_since_last_button_increase = 0;
                            mistakes_since_last_button_number_change = 0; //not that it matters, but the player made 0 mistakes in the last attempt
                            }
                        break;
                        case (9):
                        if (current_run_since_last_button_increase == 5)
                        {
                            adaptive_quiz_number_of_buttons++;
                                current_run_since_last_button_increase = 0;
                            mistakes_since_last_button_number_change = 0; //not that it matters, but the player made 0 mistakes in the last attempt
                            }
                        break;
                        case (10):
                        if (current_run_since_last_button_increase == 5)
                        {
                            adaptive_quiz_number_of_buttons++;
                                current_run_since_last_button_increase = 0;
                            mistakes_since_last_button_number_change = 0; //not that it matters, but the player made 0 mistakes in the last attempt
                            }
                        break;

            }
            
        }
        else
        {
            // Red marks the mistake; the adaptive switch below may turn it magenta at once for a
            // first warning.
            for (int i = 0; i < number_of_planes_in_background; i++)
            {
                background_planes[i].GetComponent<Renderer>().material.color = Color.red;
            }
            content_display_text.text = " ( X __ X )";

            // Each size from 4 to 11 gives one warning before it drops. The first mistake turns
            // the background magenta and sets the flag to 1. The second mistake at the same size
            // removes one button, clears the flag and leaves the background red. At 3 buttons the
            // default case applies, so the count never drops below 3.
            switch (adaptive_quiz_number_of_buttons)

            {
                default:
            
                        break;
            
                case (4):
                    switch (mistakes_since_last_button_number_change)
                    {
                        case (0):
                            mistakes_since_last_button_number_change = 1;

                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.magenta;
                            }
                            break;

                        case (1):
                            adaptive_quiz_number_of_buttons--;
                            mistakes_since_last_button_number_change = 0;
                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.red;
                            }
                            break;

                    }
                    break;
            
                case (5):
                    switch (mistakes_since_last_button_number_change)
                    {
                        case (0):
                            mistakes_since_last_button_number_change = 1;

                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.magenta;
                            }
                            Debug.Log("playing case 0");
                            break;
            
                        case (1):
                            adaptive_quiz_number_of_buttons--;
                            mistakes_since_last_button_number_change = 0;
                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.red;
                            }
                            Debug.Log("playing case 0");
                            break;
            
                    }
                    break;
                case (6):
                    switch (mistakes_since_last_button_number_change)
                    {
                        case (0):
                            mistakes_since_last_button_number_change = 1;

                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.magenta;
                            }
                            break;
            
                        case (1):
                            adaptive_quiz_number_of_buttons--;
                            mistakes_since_last_button_number_change = 0;
                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.red;
                            }
                            break;
            
                    }
                    break;
                case (7):
                    switch (mistakes_since_last_button_number_change)
                    {
                        case (0):
                            mistakes_since_last_button_number_change = 1;

                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.magenta;
                            }
                            break;
            
                        case (1):
                            adaptive_quiz_number_of_buttons--;
                            mistakes_since_last_button_number_change = 0;
                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.red;
                            }
                            break;
            
                    }
                    break;
                case (8):
                    switch (mistakes_since_last_button_number_change)
                    {
                        case (0):
                            mistakes_since_last_button_number_change = 1;

                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.magenta;
                            }
                            break;
            
                        case (1):
                            adaptive_quiz_number_of_buttons--;
                            mistakes_since_last_button_number_change = 0;
                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.red;
                            }
                            break;
            
                    }
                    break;
                case (9):
                    switch (mistakes_since_last_button_number_change)
                    {
                        case (0):
                            mistakes_since_last_button_number_change = 1;

                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.magenta;
                            }
                            break;
            
                        case (1):
                            adaptive_quiz_number_of_buttons--;
                            mistakes_since_last_button_number_change = 0;
                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.red;
                            }
                            break;
            
                    }
                    break;
                case (10):
                case (11):
                    switch (mistakes_since_last_button_number_change)
                    {
                        case (0):
                            mistakes_since_last_button_number_change = 1;

                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.magenta;
                            }
                            break;
            
                        case (1):
                            adaptive_quiz_number_of_buttons--;
                            mistakes_since_last_button_number_change = 0;
                            for (int i = 0; i < number_of_planes_in_background; i++)
                            {
                                background_planes[i].GetComponent<Renderer>().material.color = Color.red;
                            }
                            break;
            
                    }
                    break;

            }
            // A wrong answer ends both streaks, so the next size increase needs a full fresh run.
            current_score -= 1;
            current_attempts += 1;
            current_run = 0;
            current_run_since_last_button_increase = 0;
      
        }
        // Both coroutines start now and run side by side, and this method returns before the next
        // question appears. With both intervals at 1 second, the background turns yellow and a new
        // question is built at about the same moment.
        StartCoroutine(Reset_Question());

        StartCoroutine (Quiz_Question_Feedback());

        // current_attempts is at least 1 here because both branches add one, so this never divides
        // by zero.
        adaptive_average = (int)((current_correct/current_attempts)*100);
        // The panel shows score, correct, attempts, average and current streak, one per line.
        score_text.text = "Score: " + (current_score).ToString() + "\nCorrect: " + (current_correct).ToString() + "\nAttempts: " + (current_attempts).ToString() + "\nAverage: " + (adaptive_average).ToString() +"%\nRun: " + (current_run).ToString(); 

    }


    /// <summary>
    /// Turns the background yellow once color_change_interval seconds have passed, replacing the
    /// green, red or magenta feedback.
    /// </summary>
    private IEnumerator Quiz_Question_Feedback()
    {
        yield return new WaitForSeconds(color_change_interval);
        for (int i = 0; i < number_of_planes_in_background; i++)
        {
            background_planes[i].GetComponent<Renderer>().material.color = Color.yellow;
        }

    }

    /// <summary>
    /// Waits flashcard_interval seconds, keeping the feedback face on screen, then asks the next
    /// question with the same deck and test type.
    /// </summary>
    private IEnumerator Reset_Question()
    {
        
        yield return new WaitForSeconds(flashcard_interval);

        Create_A_Flashcard_Quiz_Question(); //the number of cards in the deck remains the same, so this doesn't need to be pulled out again

    }

    /// <summary>
    /// Computes the same totals and accuracy as Calculate_Quiz_Statistics_Totals and writes them to
    /// content_display_text, also leaving vocab_list on the last topic child's list.
    /// </summary>
    public void Save_Game()  
    {

        //this code calculates totals and averages for attempts and correct answers - basically a direct copy of the code found in the "Calculate_Quiz_Statistics_Totals" method
        
        float total_attempts = 0;
        float total_correct = 0;
        float total_average;
        foreach (Transform child in transform)
        {
            vocab_list = child.transform.GetComponent<CsvReader>().my_flashcard_list;
            float topic_attempts = 0;
            float topic_correct = 0;


            for (int i = 0; i < vocab_list.flashcard.Length; i++)
            {
                topic_attempts = topic_attempts + vocab_list.flashcard[i].attempts;
                topic_correct = topic_correct + vocab_list.flashcard[i].correct;
            }
            total_attempts += topic_attempts;
            total_correct += topic_correct;

        }

        content_display_text.text = "Total Attempts: " + (total_attempts).ToString();
        content_display_text.text += "\nTotal Correct: " + (total_correct).ToString();
        // Same zero guard as the totals method: with no attempts the accuracy shows as 0.0 %.
        total_average = (total_attempts < 1) ? 0 : (total_correct / total_attempts);
        content_display_text.text += "\nTotal Accuracy: " + (total_average).ToString("0.0 %");

    }

}
