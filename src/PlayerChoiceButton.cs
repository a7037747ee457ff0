using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// On every spawned button, passes clicks to GameManager with this button's option number and label
/// text.
/// </summary>
public class PlayerChoiceButton : MonoBehaviour
{
    public TextMeshProUGUI text;
    Button button;
    GameManager game_manager_script;  
    QuizManager quiz_manager_script;

    public int option_number; 

    void Start()
    {
        //Will triggered when a button is clicked... Arguably, this is located too high up in the hierarchy, that it is a little "coupled"...
        //It's not detached enough from other parts of the game, that will be difficult to modularoze and adapt the uI to possibly using other game
        //onto the backbone.
        game_manager_script = GameObject.Find("Game Manager").GetComponent<GameManager>();

        //"Quit Button" is actually the button the player clicks when they want to add points to their progress.
        if (transform.name == "Quit Button")
        {
            quiz_manager_script = GameObject.Find("Quiz Manager").GetComponent<QuizManager>();                   
        }

        //Set the child with the text button. The textMeshProUGUI is set to a prefab button that has already got text.
        button = GetComponent<Button>();
        // The label is read at click time, so image buttons with font size 0 still send their
        // label text as it was set, e.g. "Cat".
        text = button.GetComponentInChildren<TextMeshProUGUI>();
    }

    //When the button is clicked, call this...
    public void Placeholder_Continue_Button()
    {
        //Load the next UI based on where the Ink script path goes depending on the "choice index"
        //This didn't work with when this user had multiple states with which to choose, but everything is fine
        //when the options are included within each other.

        game_manager_script.Update_UI(option_number, text.text);

        //"Quit Button" is actually the button the player clicks when they want to add points to their progress.

        Debug.Log("Button text is: " + text.text);

        if (transform.name == "Quit Button")
        {
            quiz_manager_script.Turn_Off_Adaptive_Score();
        }
    }
}
