// Does the engine's part of the game: builds the scene that Unity's editor would hold, fills the
// Inspector fields that the scripts read, and shows each screen as text. It stands in for the
// scene and the renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    public static readonly string assets = Path.Combine(AppContext.BaseDirectory, "Assets");

    static GameObject canvas, background;
    static TextMeshProUGUI content_text, score_text;

    static readonly Dictionary<Color, string> colour_names = new Dictionary<Color, string>
    {
        [Color.red] = "red", [Color.green] = "green", [Color.yellow] = "yellow",
        [Color.magenta] = "magenta", [new Color(1, 1, 1, 1)] = "white",
    };

    // An empty scene at time 0 with every object of the game; the player loop has not run yet.
    public static void Build(string save_folder)
    {
        Engine.Reset();
        Resources.root = Path.Combine(assets, "Resources");
        Application.persistentDataPath = save_folder;

        canvas = new GameObject("Canvas");
        var scroll_view = Child(canvas, "Scroll View");
        scroll_view.AddComponent<ScrollRect>();
        var content = Child(scroll_view, "Content Text");
        content_text = content.AddComponent<TextMeshProUGUI>();
        var content_size = content.AddComponent<ContentSizeManager>();
        content_size.rt = (RectTransform)content.transform;
        content_size.width = 600;
        var scroll_bar = Child(scroll_view, "Scrollbar Vertical").AddComponent<Scrollbar>();
        score_text = Child(canvas, "Score Text").AddComponent<TextMeshProUGUI>();
        score_text.enabled = false;

        background = new GameObject("Background");
        for (int i = 0; i < 3; i++)
            Child(background, "Plane " + i).AddComponent<Renderer>();

        // One child per vocabulary list, tagged with its topic number in file-name order.
        var quiz_manager = new GameObject("Quiz Manager").AddComponent<QuizManager>();
        quiz_manager.background_gameobject = background;
        quiz_manager.content_display_text = content_text;
        quiz_manager.score_text = score_text;
        var lists = Directory.GetFiles(Path.Combine(assets, "Vocab"), "*.csv").OrderBy(f => f, StringComparer.Ordinal).ToArray();
        for (int i = 0; i < lists.Length; i++)
        {
            var list = Child(quiz_manager.gameObject, Path.GetFileNameWithoutExtension(lists[i]));
            list.tag = (i + 1).ToString();
            list.AddComponent<CsvReader>().excel_data = new TextAsset(File.ReadAllText(lists[i])) { name = list.name };
            list.AddComponent<CsvAudioClips>();
            list.AddComponent<AudioSource>();
        }

        var button_manager = Child(canvas, "Button Manager").AddComponent<ButtonManager>();
        button_manager.grid_layout_group = button_manager.gameObject.AddComponent<GridLayoutGroup>();
        button_manager.button_prefab = Button_Prefab("Choice Button");
        button_manager.quit_button_prefab = Button_Prefab("Quit Button");
        button_manager.learnVocabulary_button_prefab = Button_Prefab("Learn Vocabulary Button");

        var csv_writer = new GameObject("Csv Writer").AddComponent<CsvWriter>();
        csv_writer.quiz_manager_gameobject = quiz_manager.gameObject;
        new GameObject("Quit Game On Keypress").AddComponent<QuitGameOnKeypress>();

        var game_manager = new GameObject("Game Manager").AddComponent<GameManager>();
        game_manager.ink_asset = (TextAsset)Resources.Load("Ink Files/UIOptions_English_Yr09_10");
        game_manager.quiz_manager_script = quiz_manager;
        game_manager.button_manager_script = button_manager;
        game_manager.content_display_text = content_text;
        game_manager.rect_transform = (RectTransform)scroll_view.transform;
        game_manager.scroll_bar = scroll_bar;
        game_manager.csv_writer_script = csv_writer;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    // A button with an image, a PlayerChoiceButton and a child label, kept out of the scene.
    static Button Button_Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<Image>();
        var button = prefab.AddComponent<Button>();
        prefab.AddComponent<PlayerChoiceButton>();
        Child(prefab, "Label").AddComponent<TextMeshProUGUI>();
        Engine.Prefab(prefab);
        return button;
    }

    // Every live button on the canvas, in the order the screen shows them.
    public static List<Button> Buttons()
    {
        var buttons = new List<Button>();
        void Visit(Transform parent)
        {
            foreach (Transform child in parent)
                if (child.gameObject.activeSelf)
                {
                    if (child.GetComponent<Button>() is Button button)
                        buttons.Add(button);
                    Visit(child);
                }
        }
        Visit(canvas.transform);
        return buttons;
    }

    public static string Label(Button button)
    {
        if (button.image.sprite != null)
            return "image: " + button.image.sprite.name;
        var label = button.GetComponentInChildren<TextMeshProUGUI>().text;
        return label == "" ? button.name : label;
    }

    // The screen as text: the content, the score while it shows, the background colour, any clip
    // played since the last screen, and the buttons with their indexes.
    public static string Show()
    {
        var screen = new StringBuilder("----------------------------------------\n" + content_text.text.Trim('\n') + "\n\n");
        if (score_text.enabled)
            screen.Append(score_text.text + "\n");
        var colour = background.transform.GetChild(0).GetComponent<Renderer>().material.color;
        screen.Append("Background: " + (colour_names.TryGetValue(colour, out var name) ? name : colour.ToString()) + "\n");
        foreach (var clip in AudioSource.played)
            screen.Append("Sound: " + clip + "\n");
        AudioSource.played.Clear();
        var buttons = Buttons();
        for (int i = 0; i < buttons.Count; i++)
            screen.Append($"[{i}] {Label(buttons[i])}\n");
        return screen.ToString();
    }
}
