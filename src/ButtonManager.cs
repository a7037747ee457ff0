using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Text;

/// <summary>
/// Rebuilds the choice buttons under this transform whenever Ink or a quiz offers options.
/// ui_controller QuizManager gives image buttons and LearnVocabulary uses the learn-vocabulary
/// prefab; both also add a quit button.
/// </summary>
public class ButtonManager : MonoBehaviour
{

    public Sprite[] button_image = default;
    PlayerChoiceButton player_choice_button_script;
    public Transform canvas;
    public GridLayoutGroup grid_layout_group;
    public TextMeshProUGUI text;
    public Button button_prefab, quit_button_prefab, learnVocabulary_button_prefab;

    public int ui_controller;
    public Button quit_button;
    public int number_of_buttons;

    /// <summary>
    /// Option index i is what GameManager.Update_UI receives when this button is clicked. It also
    /// leaves text pointing at this button's label, which the image branch below shrinks.
    /// </summary>
    void Set_Up_Choice_Button(Button choice_button, string button_text, int i)
    {
        player_choice_button_script = choice_button.transform.GetComponent<PlayerChoiceButton>();
        player_choice_button_script.option_number = i;

        text = choice_button.GetComponentInChildren<TextMeshProUGUI>();
        text.text = button_text;

        choice_button.onClick.AddListener(player_choice_button_script.Placeholder_Continue_Button);
    }

    /// <summary>
    /// button_text needs at least number_buttons_required entries. When ui_control is QuizManager,
    /// entries are lowercased in place, so the caller's array changes too.
    /// </summary>
    public void Button_Instantiate_Method(int number_buttons_required, string[] button_text, int ui_control)
    {

        ui_controller = ui_control;

        // Clear first so the new set replaces the previous choices instead of being appended to
        // them.
        Destroy_Old_Buttons();

        for (int i = 0; i < number_buttons_required; i++)
        {
            Button choice_button;

            if(ui_controller == (int)GameManager.UI_Controllers.LearnVocabulary)
            {
                choice_button = Instantiate(learnVocabulary_button_prefab);
                // worldPositionStays false keeps the prefab's local values, so the grid layout
                // places the button.
                choice_button.transform.SetParent(this.transform, false);
                Set_Up_Choice_Button(choice_button, button_text[i], i);
            }

            else
            {
                     
                choice_button = Instantiate(button_prefab);
                choice_button.transform.SetParent(this.transform, false);
                Set_Up_Choice_Button(choice_button, button_text[i], i);
            
            }

            //If ui_controller == 3, and we are doing image buttons... Give the button the image.
            if (ui_controller == (int)GameManager.UI_Controllers.QuizManager)
            {
                //Loads images placed into the "Resources/Images" folder and stores them in an array, called "button_images".
                button_image = Resources.LoadAll<Sprite>("Images/");

                //Strange, but the images have lowercase names, the text in the buttons have an uppercase
                //first letter. Need to change the case to fit, so that we can run the next "for loop" 
                //and match the image to its text.

                StringBuilder sb = new StringBuilder(button_text[i]);
                // The button text must be non-empty, since sb[0] on an empty string throws. Only
                // the first letter is lowered, e.g. "Cat" becomes "cat" and then matches a sprite
                // named "cat".
                sb[0] = char.ToLower(sb[0]);
                button_text[i] = sb.ToString();

                //Compare the names of the images -- "button_image array" -- to the text for the button.
                for (int j = 0; j < button_image.Length; j++)
                {

                    //If the name of the image ani == the button_text[i], meaning the button text that the designer gave in the .ink file...we have a match.
                    if (button_text[i] == button_image[j].name)
                    {
                        //Give the quiz button an image!
                        choice_button.image.sprite = button_image[j];

                        //Not existentially necessary, but removes the string text from the buttons. 
                        text.fontSize = 0;
                    }
                }
            }

            //Otherwise add the constraints to the Layout Group
            else
            {
                // Non-image buttons are laid out three per row; setting this again on each pass
                // gives the same result.
                grid_layout_group.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                grid_layout_group.constraintCount = 3;

            }
        }

        //These getting put at the end of the list to add either a "Quit Button" or "Add Progress Button"...

        switch (ui_controller)
        {
            //Make the word learning progress quiz
            case (int)GameManager.UI_Controllers.QuizManager:
                // Quiz (3) and learn-vocabulary (4) screens both end with a quit button after the
                // choices.
                Make_A_Quit_Button();
                break;

            //Make a button to give users the option to quit learning.
            case (int)GameManager.UI_Controllers.LearnVocabulary:
                Make_A_Quit_Button();
                break;           

        }
        Set_Button_XY_Dimensions(number_buttons_required);
    }

    private void Make_A_Quit_Button()
    {
        //Create a "Quit Button" at the end.
        Button quit_clone_button = Instantiate(quit_button_prefab);
        // Parented to this object's parent, so the child loop in Destroy_Old_Buttons does not
        // reach it; it is tracked through quit_button instead.
        quit_clone_button.transform.SetParent(this.transform.parent, worldPositionStays: true);

        player_choice_button_script = quit_clone_button.transform.GetComponent<PlayerChoiceButton>();
        text = quit_clone_button.GetComponentInChildren<TextMeshProUGUI>();

        // 999 is the value GameManager.Update_UI checks to leave a quiz or a learning session.
        player_choice_button_script.option_number = 999;
        text.text = "";

        quit_clone_button.onClick.AddListener(player_choice_button_script.Placeholder_Continue_Button);

        quit_button = quit_clone_button;
    }

    //Destroy old buttons... Which makes room for new buttons.
    public void Destroy_Old_Buttons()
    {
        // Destroy is deferred to the end of the frame, so the children stay in place and
        // GetChild(i) indices remain valid throughout this loop.
        int number_of_child_objects = transform.childCount;
        for (int i = 0; i < number_of_child_objects; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        //Destory the optional quit button.
        if(quit_button != null)
        {
            // After this destroy, Unity's overloaded null check reports quit_button as null, so
            // the next call skips it.
            Destroy(quit_button.gameObject);
        }
    }

    /// <summary>
    /// Cell size and top padding depend on the button count. Example: 3 buttons give 175x200 cells
    /// with 400 top padding; 12 give 175x150 cells with 280 top padding.
    /// </summary>
    void Set_Button_XY_Dimensions(int number_buttons_required)
    {

        number_of_buttons = number_buttons_required;

        Vector2 button_size = new Vector2(0, 0);

        //The vertical sizes of the button need to be changedto fit with understandable mandarin characters.
        switch (number_buttons_required)
        {
            case 1:
                button_size = new Vector2(350, 300);
                break;

            case 2:
                button_size = new Vector2(225, 300);
                break;

            case 3:
                button_size = new Vector2(175, 200);
                break;

            case 4:
                button_size = new Vector2(175, 250);
                break;

            case 5:
                button_size = new Vector2(175, 250);
                break;

            case 6:
                button_size = new Vector2(175, 250);
                break;
            default:
                button_size = new Vector2(175, 150);
                break;
        }

        // Only counts 1, 2 and 10 to 12 move the grid away from the default top padding of 400.
        switch (number_buttons_required)
        {

            case 1:
                grid_layout_group.padding.top = 500;
                break;

            case 2:
                grid_layout_group.padding.top = 390;
                break;

            case 10:
                grid_layout_group.padding.top = 280;
                break;

            case 11:
                grid_layout_group.padding.top = 280;
                break;

            case 12:
                grid_layout_group.padding.top = 280;
                break;
            default:
                grid_layout_group.padding.top = 400;
                break;

        }

        grid_layout_group.cellSize = button_size;

    }
}
