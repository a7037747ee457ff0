// The menus, in Mandarin. GameManager binds each EXTERNAL function and reads both VARs on every click.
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
欢迎！用抽认卡学习中文词汇。
+ [开始] -> Menu

=== Menu ===
你想做什么？
+ [总进度]
    ~ Change_UI_Controller("DisplayVocabularyListTotal")
    你在所有词汇表中的进度。
    + + [显示总数] -> Intro
+ [按主题的进度]
    哪个主题？
    + + [动物] -> Progress(1)
    + + [食物] -> Progress(2)
+ [测验]
    哪个主题？
    + + [动物] -> Quiz(1)
    + + [食物] -> Quiz(2)
+ [学习词汇]
    哪个主题？
    + + [动物] -> Learn(1)
    + + [食物] -> Learn(2)
+ [English]
    ~ Change_UI_Language_To_English()
    -> END
+ [退出]
    ~ Change_UI_Controller("Quit")
    再见！你的进度已保存。
    + + [退出] -> Intro

=== Progress(topic) ===
~ topic_number = topic
你在这个主题中的进度。
~ Change_UI_Controller("DisplayVocabularyByTopic")
+ [显示进度] -> Intro

=== Quiz(topic) ===
~ topic_number = topic
哪种测验？
+ [汉字和拼音 → 意思]
    ~ Quiz_Character_And__Pinyin_Meaning()
+ [汉字 → 意思]
    ~ Quiz_Character_Meaning()
+ [汉字 → 拼音发音]
    ~ Quiz_Character_To_Pinyin_Sound()
+ [拼音 → 汉字]
    ~ Quiz_Pinyin_Sound_To_Character()
+ [拼音 → 意思]
    ~ Quiz_Pinyin_To_Meaning()
+ [自适应测验]
    ~ Adaptive_Quiz()
- ~ Change_UI_Controller("QuizManager")
测验准备好了。
+ [开始测验] -> Intro

=== Learn(topic) ===
~ topic_number = topic
学习这个主题的词汇。
~ Change_UI_Controller("LearnVocabulary")
+ [开始学习] -> Intro
