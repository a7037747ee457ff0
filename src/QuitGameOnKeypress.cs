using UnityEngine;

/// <summary>
/// Any GameObject holding this quits the player build when the chosen key is pressed.
/// </summary>
public class QuitGameOnKeypress : MonoBehaviour
{
    public KeyCode key = KeyCode.Escape;
 // Update is called once per frame
 void Update ()
 {
     if (Input.GetKeyDown(key))
     {
         Application.Quit();
     }
 }
}
