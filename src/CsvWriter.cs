using Ink.Runtime;
using System.IO;
using UnityEngine;

/// <summary>
/// For each child of quiz_manager_gameobject, writes &lt;list name&gt;.csv under
/// persistentDataPath, starting with a header line.
/// </summary>
public class CsvWriter : MonoBehaviour
{

    //Individual csv files
    public CsvReader file_to_read_and_copy;
    public GameObject quiz_manager_gameobject;

    //StreamWriter to make a .writer -- or open a .writer with the csv filename.
    private string filename = "";
    private int file_number = 0;

    public FlashcardList my_flashcard_list = new FlashcardList();

    //Serializable class for a single instance of a vocabulary item.
    [System.Serializable]
    public class Flashcard
    {
        public string kupu;
        public string word;
        public float correct;
        public float attempts;
    }

    [System.Serializable]
    public class FlashcardList
    {
        public Flashcard[] flashcard;
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log($"Path at: {Application.persistentDataPath}");
    }

    // Update is called once per frame
    void Update()
    {
        //For Debuggging
        if (Input.GetKeyDown(KeyCode.Space))
        {
        }
    }

    //This method returns the file name and path.
    string get_file_name()
    {
        // Example: a list asset named "Animals" maps to persistentDataPath + "/Animals.csv".
        return ($"{Application.persistentDataPath}" + "/" + $"{file_to_read_and_copy.excel_data.name}" + ".csv");
    }

    /*
     * Write_Csv goes through the vocabulary lists and writes a .csv file with a header line and a row per flashcard for each of them
     * in the "persistentDataPath" path. The path can be seen through the Debug.Log() in the Start() method of this class.
     * 
     * The incredibly low-level path on a MacBook is something like this..
     * /Users/<name of user>/Library/Application\ Support/DefaultCompany/<Game Name>/<File name returned by "get_file_name">
     */
    public void Write_Csv()
    {

        //This selects all the game object children
        foreach (Transform my_quiz_manager_child in quiz_manager_gameobject.transform)
        {
            Debug.Log("An iteration ran");
            file_number++;

            // Every child must carry a CsvReader that has already parsed its list, or the lines
            // that follow throw.
            file_to_read_and_copy = my_quiz_manager_child.GetComponent<CsvReader>();
            filename = get_file_name();

            //For Debuggging
            Debug.Log($"Name is: {file_to_read_and_copy.excel_data.name}");

            // Lists with zero flashcards get no file, and any file written earlier for them is
            // left as it was.
            if (file_to_read_and_copy.my_flashcard_list.flashcard.Length != 0)            
            {

                // append false truncates a previous file before the header goes in; the writer is
                // then reopened in append mode for the rows.
                TextWriter copy_tw = new StreamWriter(filename, false);
                copy_tw.WriteLine($"kupu, word, correct, attempts");
                copy_tw.Close();

                copy_tw = new StreamWriter(filename, true);
                for (int i = 0; i < file_to_read_and_copy.my_flashcard_list.flashcard.Length; i++)
                {
                    CsvReader.Flashcard flashcard = file_to_read_and_copy.my_flashcard_list.flashcard[i];
                    copy_tw.WriteLine($"{flashcard.simplified_character}, {flashcard.english_definition}, {flashcard.correct}, {flashcard.attempts}");
                }
                copy_tw.Close();

            }
        }
    }
}
