using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// At Start, parses excel_data into my_flashcard_list; QuizManager is found on a parent object.
/// </summary>
public class CsvReader : MonoBehaviour
{
    //Manually compile a scroll-down list of Flashcard topics lists, through the Inspector, by dragging and droping the topics .csv files
    //from the project files in Unity Editor, and the .csv is saved as a "Text Asset".
    //This is followed by the CsvReader script reads/parses the CVS file as a text file, and congestes into lists stored in the memory.
    public TextAsset excel_data;

    //Holds all the .csv topic lists.
    public FlashcardList my_flashcard_list = new FlashcardList();

    //QuizManager_Script is where we want to send all the collected data to be stored.
    public QuizManager quiz_manager_script;

    void Start()
    {
        //GameManager script is where all the vocabulary text files are saved as "TextAssets", in the giant window.
        //Hitting play reads the inspector and compiles the vocabulary, which is subsequently passed into this script.
        quiz_manager_script = transform.GetComponentInParent<QuizManager>();

        Read_Csv();
    }

    void Read_Csv()
    {
        //For example my_flashcard_list data: 
        //We start with all of the individual .csv files compiled into a textasset in our main Inspector figure.

        //The textasset file is read and returned as text. 
        //This block of text is read word by word, until a "," or new line are detected. "words" (all one whole block) are then compiled into a list.
        string[] csv_splits = excel_data.text.Split(new string[] { "," , "\n"}, System.StringSplitOptions.None);

        //The block is then cut every 6 commas, revealing the 6 components of an individual flashcard saved in a .csv file.

        int flashcard_list_size = (csv_splits.Length / 6) - 1;

        my_flashcard_list.flashcard = new Flashcard[flashcard_list_size]; 

        for (int i = 0; i < flashcard_list_size; i++)
        {
            //For each cut of six... A new flashcard is made as a "Serializable Class" and stored in a list that will hold all the flashcards.
            //In our life time, we will likely have 1000+ words. The max number of words per flashcard list (2023) was ~280.

            my_flashcard_list.flashcard[i] = new Flashcard();
            // Row i+1 starts at field 6*(i+1), which skips header fields 0 to 5. Example:
            // flashcard 0 reads fields 6 to 11.
            my_flashcard_list.flashcard[i].traditional_character = csv_splits[6 * (i + 1)];
            my_flashcard_list.flashcard[i].simplified_character = csv_splits[6 * (i + 1) + 1];
            my_flashcard_list.flashcard[i].pinyin = csv_splits[6 * (i + 1) + 2];
            // The attempts and correct columns must be numeric, or float.Parse throws and the rest
            // of the list is not read.
            my_flashcard_list.flashcard[i].attempts = float.Parse(csv_splits[6 * (i + 1) + 3]);
            my_flashcard_list.flashcard[i].correct = float.Parse(csv_splits[6 * (i + 1) + 4]);
            my_flashcard_list.flashcard[i].english_definition = csv_splits[6 * (i + 1) + 5];
        }
    }

    //Serializable class for a single instance of a vocabulary item.
    [System.Serializable]
    public class Flashcard
    {
        public string traditional_character;
        public string simplified_character;
        public string pinyin;
        public float attempts;
        public float correct;
        public string english_definition;
    }

    [System.Serializable]
    public class FlashcardList
    {
        public Flashcard[] flashcard;
    }
}
