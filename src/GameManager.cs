using System.Dynamic;
using System.Linq;
using TMPro;
using UnityEngine.UI;
using Ink.Runtime;
using UnityEngine;
using static CsvReader;

/// <summary>
/// Runs the Ink story that drives the menus, turns its choices into buttons, and routes each click
/// according to ui_controller.
/// </summary>
public class GameManager : MonoBehaviour
{
    //Attach this script to an object that has loaded your Ink Asset you created in the inspector.
    public TextAsset ink_asset;

    //Create embedded data in Ink for easy and automatic changing, and for quick communication witht he UIControllers
    Story ink_story;

    //The story that already has the error handler attached.
    Story error_handler_story;

    //Create Serializable data (Flashcards) that is parsed from "Assets/Vocab" .csv files, dragged by text file into the 
    //Inspector using the .NET and Ink API. It is subsequently parsed from .csv to serializable text objects in the CsvReader 
    //class that runs using the Start() method.
    public QuizManager quiz_manager_script;
    public ButtonManager button_manager_script;
    public TextMeshProUGUI content_display_text;
    public int ui_controller;

    public bool quiz_active;
    public bool learning_flashcards;


    //Oh god...
    public CsvWriter csv_writer_script;
    public CsvReader csv_reader_script;

    string number_of_answer_option_buttons = "number_of_quiz_buttons";
    public int number_of_buttons_for_quiz;
    string topic_number_ink = "topic_number";
    public int topic_number = 1000;


    //Lil bit of scroll bar
    public RectTransform rect_transform;
    public Scrollbar scroll_bar;
    
  


    //This isn't really an "enum", but implemented as such... the "variable state" in Ink, "ui_controller", is
    //an integer....so listing all the user controllers, each option in the UI.
    public enum UI_Controllers
    {
        Ink,
        DisplayVocabularyListTotal,
        DisplayVocabularyByTopic,
        QuizManager,
        LearnVocabulary,
        Quit        
    }

    //Fired before the first frame update, once the environment is loaded.
    void Start()
    {
        Prepare_Ink_Story_Asset();
        Load_UI_Screen_From_Ink_Script();
    }

    void Prepare_Ink_Story_Asset()
    {
        // External functions are bound before the first Continue, so Ink lines that call them
        // already find a binding.
        ink_story = new Story(ink_asset.text);
        Set_Up_Functions_For_Ink_File_Story_Asset_To_Call();
        ui_controller = (int)UI_Controllers.Ink;
    }

    void Load_UI_Screen_From_Ink_Script()
    {

        string full_ui_text = "";

        // This runs every line up to the next choice or the end. Bound functions called along the
        // way can change ui_controller before the buttons are built.
        while (ink_story.canContinue)
        {
            ink_story.Continue();
            full_ui_text += ink_story.currentText;
        }

        //Put the text in the viewscreen.
        content_display_text.text = full_ui_text;

        // Buttons are built with the ui_controller that Ink has just set.
        We_Need_Buttons();

    }

    //Loop through all the buttons in the ink script for the content being displayed, and strip them out as text.
    void We_Need_Buttons()
    {
        // With zero choices, ButtonManager is not called, so the previous buttons stay on screen.
        int number_of_buttons_for_menu = ink_story.currentChoices.Count;
        
        if (number_of_buttons_for_menu > 0)
        {
            string[] button_text = new string[number_of_buttons_for_menu];

            for (int i = 0; i < number_of_buttons_for_menu; i++)
            {
                Choice option = ink_story.currentChoices[i];
                button_text[i] = option.text;
            }

            //Make buttons
            button_manager_script.Button_Instantiate_Method(number_of_buttons_for_menu, button_text, ui_controller);
        }

    }

    //This gets called from PlayerChoiceButton... and is basically the heart of our script.
    //It updates the UI. I've put a simple switch statement here...
    public void Update_UI(int player_choice, string player_answer_text)
    {

        void Set_UI_Text_Alignment()
        {
            if(ui_controller == (int)UI_Controllers.DisplayVocabularyByTopic)
            {
                content_display_text.alignment = TextAlignmentOptions.TopLeft;
            }
            else
            {
                content_display_text.alignment = TextAlignmentOptions.TopGeoAligned;
            }
        }

        // Jumps to the "Intro" knot and sets both controllers back to Ink, so the next click is
        // read as an Ink choice again.
        void Reset_ink_story()
        {
            Debug.Log("Reset ran. Was it supposed to?");

            ink_story.ChoosePathString("Intro");
            ink_story.Continue();
            button_manager_script.ui_controller = (int)UI_Controllers.Ink;
            ui_controller = (int)UI_Controllers.Ink;
        }

        // Read on every click. Both variables must exist in the story and hold integers, or the
        // unboxing cast throws.
        number_of_buttons_for_quiz = (int)ink_story.variablesState[number_of_answer_option_buttons];
        topic_number = (int)ink_story.variablesState[topic_number_ink];

        switch (ui_controller)
        {
            //Ink control... The game manager isn't controlling the game. It's using the Ink script to dictate the game.
            case (int)UI_Controllers.Ink:
                Set_UI_Text_Alignment();

                //Feed the ink script the number of the option we just clicked... Then run the next block of code so the Ink gives us
                //the next items for displaying UI...

                ink_story.ChooseChoiceIndex(player_choice);

                Load_UI_Screen_From_Ink_Script();

                Scroll_Bar_Inactive();

                break;

            //This is the first option. Calculate_Quiz_Statistics_Totals does some maths and pushes the numbers into the Ink script.
            //Then the UI is loaded.
            case (int)UI_Controllers.DisplayVocabularyListTotal:
                Set_UI_Text_Alignment();

                // The story is reset before the totals are computed, so the following click
                // returns to Ink-driven menus.
                Reset_ink_story();

                quiz_manager_script.Calculate_Quiz_Statistics_Totals();
                break;

            //The second option... This shows the statistics for a single topic.
            case (int)UI_Controllers.DisplayVocabularyByTopic:
                Set_UI_Text_Alignment();

                Reset_ink_story();
                quiz_manager_script.Calculate_Quiz_Statistics_Subtotals(topic_number);
                break;

            //Make a quiz by taking all of the input and putting it into a giant 2D float array for all the attempts and corrects.
            //We then calculate the percentages and take the lowest numbers for quizzing.
            case (int)UI_Controllers.QuizManager:

                //Ok, not a huge fan of this code being all tacked on at the start of an existing "switch" statement.
                Set_UI_Text_Alignment();

                //Checking for "999" is lazy and unstable, but keyboard choices don't use buttons?
                if (player_choice == 999)
                {
                    Reset_ink_story();

                    quiz_active = false;
                    // The reset's Continue used up Intro's line, so start Intro again to show it.
                    ink_story.ChoosePathString("Intro");
                    Load_UI_Screen_From_Ink_Script();
        
                    //We need to exit this if block. Yes, it is all in one place, but it is 
                    //poooooooooorly written.
                    return;
                }

                else if (!quiz_active)
                {
                    quiz_active = true;    
                    quiz_manager_script.Initiate_A_Flashcard_Quiz(topic_number);
                }
                else
                {
                    //Program has already run once, and we are now checking the player's button answer. 
                    quiz_manager_script.Check_Player_Response(player_choice, player_answer_text);
                }

                break;

            case (int)UI_Controllers.LearnVocabulary:

                //Ok, not a huge fan of this code being all tacked on at the start of an existing "switch" statement.
                Set_UI_Text_Alignment();

                //Checking for "999" is lazy and unstable, but keyboard choices don't use buttons?
                if (player_choice == 999)
                {
                    Reset_ink_story();

                    learning_flashcards = false;
                    // The reset's Continue used up Intro's line, so start Intro again to show it.
                    ink_story.ChoosePathString("Intro");
                    Load_UI_Screen_From_Ink_Script();

                    //We need to exit this if block. Yes, it is all in one place, but it is 
                    //poooooooooorly written.
                    return;
                }

                else if (!learning_flashcards)
                {
                    learning_flashcards = true;
                    quiz_manager_script.Start_A_Learn_Vocabulary_List(topic_number);
                }
                else
                {
                    //Program has already run once, and we are now showing the next flashcard. 
                    quiz_manager_script.Display_The_Next_Flashcard_To_Learn();
                }

                break;

            //QUIT GAME - OR ENDGAME
            case (int)UI_Controllers.Quit:
                Debug.Log("Quit Game Requested");
                csv_writer_script.Write_Csv();
                Application.Quit();
                break;

        }

    }

    //Set_Up_Functions allows me to call functions (as methods) that will update the state of the UI. Most of them need inputs from the player
    //First to determine paths the player has decided to invoke with their choices in the UI.

    //! When I tried to use a for loop to auto-increment through these things based on their index, the index was access-invalid. It changed back to its original number
    //with a delay...
  
    void Set_Up_Functions_For_Ink_File_Story_Asset_To_Call()
    {

        //I think that these lambdas (function expressions) are required for the Unity to Ink C# integration... When binding...

        //Set the UI. This updates the UI according to options that the player chooses.
        ink_story.BindExternalFunction<string>("Change_UI_Controller", (string name_of_new_ui_controller) =>
        {
            Debug.Log("new controlelr is " + name_of_new_ui_controller);
            // Enum.Parse is case-sensitive and throws on any name not in UI_Controllers.
            ui_controller = (int)System.Enum.Parse(typeof(UI_Controllers), name_of_new_ui_controller);
        });

        //UI to English
        ink_story.BindExternalFunction("Change_UI_Language_To_English", () =>
        {
            Debug.Log("function called from ink to change to english");
            Change_UI_To_English();
        });

        //UI to Mandarin
        ink_story.BindExternalFunction("Change_UI_Language_To_Mandarin", () =>
        {
            Debug.Log("function called from ink");
            Change_UI_To_Mandarin();
        });

        //0 = Character + Pinyin --> Definition
        ink_story.BindExternalFunction("Quiz_Character_And__Pinyin_Meaning", () =>
        {
            // flashcard_test_type codes 0 to 5 are read by QuizManager; 5 selects the adaptive
            // quiz.
            quiz_manager_script.flashcard_test_type = (int)QuizManager.Flashcard_Test_Types.character_and_pinyin_meaning;
        });


        //1 = Character--> Definition
        ink_story.BindExternalFunction("Quiz_Character_Meaning", () =>
        {
            quiz_manager_script.flashcard_test_type = (int)QuizManager.Flashcard_Test_Types.character_meaning;
        });

        //2 = Character --> Pinyin
        ink_story.BindExternalFunction("Quiz_Character_To_Pinyin_Sound", () =>
        {
            quiz_manager_script.flashcard_test_type = (int)QuizManager.Flashcard_Test_Types.character_sound;
        });

        //3 = Pinyin --> Character
        ink_story.BindExternalFunction("Quiz_Pinyin_Sound_To_Character", () =>
        {
            quiz_manager_script.flashcard_test_type = (int)QuizManager.Flashcard_Test_Types.pinyin_to_character;
        });

        //4 = Pinyin --> Definition
        ink_story.BindExternalFunction("Quiz_Pinyin_To_Meaning", () =>
        {
            quiz_manager_script.flashcard_test_type = (int)QuizManager.Flashcard_Test_Types.pinyin_to_meaning;

        });

        ink_story.BindExternalFunction("Adaptive_Quiz", () =>
        {
            quiz_manager_script.flashcard_test_type = (int)QuizManager.Flashcard_Test_Types.adaptive_test;

        });
    }

    void Change_UI_To_English()
    {
        // A language switch builds a new Story whose state starts over. Bindings belong to the old
        // story, so they are set again before Continue.
        ink_asset = (Resources.Load("Ink Files/UIOptions_English_Yr09_10") as TextAsset);
        ink_story = new Story(ink_asset.text);
        Set_Up_Functions_For_Ink_File_Story_Asset_To_Call();
        ink_story.Continue();
    }

    void Change_UI_To_Mandarin()
    {
        ink_asset = (Resources.Load("Ink Files/UIOptions_Mandarin_Yr09_10") as TextAsset);
        ink_story = new Story(ink_asset.text);
        Set_Up_Functions_For_Ink_File_Story_Asset_To_Call();
        ink_story.Continue();

    }

    //Little bit of Scroll bar action.
    void Scroll_Bar_Inactive()
    {
        // rect_transform must carry a ScrollRect, or GetComponent returns null and this line
        // throws.
        rect_transform.GetComponent<ScrollRect>().enabled = false;
        scroll_bar.gameObject.SetActive(false);
    }

    public void Scroll_Bar_Active()
    {
        rect_transform.GetComponent<ScrollRect>().enabled = true;
        scroll_bar.gameObject.SetActive(true);


    }

    void Update()
    {
        //This is a debugging window... It can be removed.
        if (error_handler_story != ink_story)
        {
            error_handler_story = ink_story;
            ink_story.onError += (string msg, ErrorType type) =>
            {
                if (type == ErrorType.Warning)
                    Debug.LogWarning(msg);
                else
                    Debug.LogError(msg);
            };
        }
    }
}
