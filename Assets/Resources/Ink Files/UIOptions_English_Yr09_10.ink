// The menus, in English. GameManager binds each EXTERNAL function and reads both VARs on every click.
EXTERNAL Change_UI_Controller(name_of_new_ui_controller)
EXTERNAL Change_UI_Language_To_English()
EXTERNAL Change_UI_Language_To_Mandarin()
EXTERNAL Quiz_Character_And__Pinyin_Meaning()
EXTERNAL Quiz_Character_Meaning()
EXTERNAL Quiz_Character_To_Pinyin_Sound()
EXTERNAL Quiz_Pinyin_Sound_To_Character()
EXTERNAL Quiz_Pinyin_To_Meaning()
EXTERNAL Adaptive_Quiz()

// Answer buttons of the five fixed quiz types, the quit button included.
VAR number_of_quiz_buttons = 5
VAR topic_number = 1

-> Intro

// Exactly one line, then one choice: a reset jumps here and continues once.
=== Intro ===
Welcome! Learn Mandarin words with flashcards.
+ [Start] -> Menu

=== Menu ===
What would you like to do?
+ [Total progress]
    ~ Change_UI_Controller("DisplayVocabularyListTotal")
    Your progress across all lists.
    + + [Show totals] -> Intro
+ [Progress by topic]
    Which topic?
    + + [Animals] -> Progress(1)
    + + [Food] -> Progress(2)
+ [Quiz]
    Which topic?
    + + [Animals] -> Quiz(1)
    + + [Food] -> Quiz(2)
+ [Learn vocabulary]
    Which topic?
    + + [Animals] -> Learn(1)
    + + [Food] -> Learn(2)
+ [中文]
    ~ Change_UI_Language_To_Mandarin()
    -> END
+ [Quit]
    ~ Change_UI_Controller("Quit")
    Goodbye! Your progress is saved.
    + + [Quit] -> Intro

=== Progress(topic) ===
~ topic_number = topic
Your progress in this topic.
~ Change_UI_Controller("DisplayVocabularyByTopic")
+ [Show progress] -> Intro

=== Quiz(topic) ===
~ topic_number = topic
Which kind of quiz?
+ [Character and pinyin to meaning]
    ~ Quiz_Character_And__Pinyin_Meaning()
+ [Character to meaning]
    ~ Quiz_Character_Meaning()
+ [Character to pinyin sound]
    ~ Quiz_Character_To_Pinyin_Sound()
+ [Pinyin to character]
    ~ Quiz_Pinyin_Sound_To_Character()
+ [Pinyin to meaning]
    ~ Quiz_Pinyin_To_Meaning()
+ [Adaptive quiz]
    ~ Adaptive_Quiz()
- ~ Change_UI_Controller("QuizManager")
The quiz is ready.
+ [Start the quiz] -> Intro

=== Learn(topic) ===
~ topic_number = topic
Learn the words of this topic.
~ Change_UI_Controller("LearnVocabulary")
+ [Start learning] -> Intro
