// Stands in for the Ink runtime (namespace Ink.Runtime): only the members that src/ calls. It hands
// on to the npm package inkjs (compiler and runtime), run inside the Jint JavaScript engine; a Story
// compiles the .ink source it is given, the part that Unity's ink integration plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jint;
using Jint.Native;

namespace Ink.Runtime
{
    public enum ErrorType { Author, Warning, Error }

    public delegate void ErrorHandler(string message, ErrorType type);

    public class Choice
    {
        public string text;
    }

    public class VariablesState
    {
        readonly JsValue state;

        internal VariablesState(JsValue state) => this.state = state;

        // An ink integer comes back as a boxed int.
        public object this[string variableName]
        {
            get
            {
                var value = Story.Call(state, "GetVariableWithName", variableName);
                if (value.IsNull() || value.IsUndefined())
                    return null;
                var raw = value.Get("value");
                return value.Get("valueType").AsNumber() == 0 ? (int)raw.AsNumber() : raw.ToObject();
            }
        }
    }

    public class Story
    {
        static Engine js;

        readonly JsValue story;

        public event ErrorHandler onError;

        public Story(string inkSource)
        {
            if (js == null)
            {
                js = new Engine();
                using (var reader = new StreamReader(typeof(Story).Assembly.GetManifestResourceStream("ink-full.js")))
                    js.Execute(reader.ReadToEnd());
                js.Execute(@"function compile(source) {
                    var compiler = new inkjs.Compiler(source);
                    try { return compiler.Compile(); } catch (e) { throw new Error(compiler.errors.join('\n') || e.message); }
                }");
            }
            story = js.Invoke("compile", inkSource);
            story.AsObject().Set("onError", JsValue.FromObject(js, new Action<string, int>(Report)));
            variablesState = new VariablesState(story.Get("variablesState"));
        }

        // Without a handler an error throws, as the C# runtime does.
        void Report(string message, int type)
        {
            if (onError != null)
                onError(message, (ErrorType)type);
            else if (type == (int)ErrorType.Error)
                throw new Exception(message);
        }

        internal static JsValue Call(JsValue target, string method, params object[] arguments) =>
            js.Invoke(target.Get(method), target, arguments);

        public VariablesState variablesState { get; }

        public bool canContinue => story.Get("canContinue").AsBoolean();

        public string currentText => story.Get("currentText").AsString();

        public List<Choice> currentChoices =>
            story.Get("currentChoices").AsArray().Select(c => new Choice { text = c.Get("text").AsString() }).ToList();

        public string Continue() => Call(story, "Continue").AsString();

        public void ChooseChoiceIndex(int choiceIdx) => Call(story, "ChooseChoiceIndex", choiceIdx);

        public void ChoosePathString(string path) => Call(story, "ChoosePathString", path);

        public void BindExternalFunction(string funcName, Action func) =>
            Call(story, "BindExternalFunction", funcName, func);

        public void BindExternalFunction<T>(string funcName, Action<T> func) =>
            Call(story, "BindExternalFunction", funcName, func);
    }
}
