// Stand-in for Xamarin.Forms (not served by any registry here): the text host's dialogs and messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Platform.Text
{
    // Dialogs print themselves and take their answer from the next input line, which the launcher hands over
    // with TryAnswer (oldest question first) instead of treating it as a command.
    public static class TextConsole
    {
        private sealed class Question
        {
            public string Prompt;
            public TaskCompletionSource<string> Answer;
        }

        private static readonly object _lock = new object();
        private static readonly List<Question> _pending = new List<Question>();

        public static TextWriter Out { get; set; } = Console.Out;

        // Raised (on the asking thread) after a question was printed.
        public static event Action<string> Asked;

        public static bool HasPendingQuestion
        {
            get
            {
                lock (_lock)
                {
                    return _pending.Count > 0;
                }
            }
        }

        public static string PendingPrompt
        {
            get
            {
                lock (_lock)
                {
                    return _pending.FirstOrDefault()?.Prompt;
                }
            }
        }

        // Informational line: loading shown/hidden, toasts, speech, audio, web view loads and scripts.
        public static void Write(string line)
        {
            lock (_lock)
            {
                Out.WriteLine("» " + line);
                Out.Flush();
            }
        }

        public static Task<string> Ask(string prompt)
        {
            var question = new Question
            {
                Prompt = prompt,
                Answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously),
            };
            lock (_lock)
            {
                _pending.Add(question);
                Out.WriteLine("? " + prompt);
                Out.Flush();
            }
            Asked?.Invoke(prompt);
            return question.Answer.Task;
        }

        // Gives the line to the oldest pending question; false when none waits.
        public static bool TryAnswer(string line)
        {
            Question question;
            lock (_lock)
            {
                if (_pending.Count == 0)
                {
                    return false;
                }
                question = _pending[0];
                _pending.RemoveAt(0);
            }
            question.Answer.TrySetResult(line ?? string.Empty);
            MainThread.Wake();
            return true;
        }

        // Alert with one (cancel) or two buttons; true when the answer names the accept button (or 1/y/yes/ok).
        public static async Task<bool> AlertAsync(string title, string message, string accept, string cancel)
        {
            var buttons = accept == null ? $"[{cancel}]" : $"[1: {accept} / 2: {cancel}]";
            var answer = (await Ask($"alert: {Join(title, message)} {buttons}").ConfigureAwait(true)).Trim();
            if (accept == null)
            {
                return false;
            }
            return answer.Equals(accept, StringComparison.OrdinalIgnoreCase) || answer == "1"
                || answer.Equals("y", StringComparison.OrdinalIgnoreCase) || answer.Equals("yes", StringComparison.OrdinalIgnoreCase)
                || answer.Equals("ok", StringComparison.OrdinalIgnoreCase);
        }

        // Action sheet: the answer is a number or a button's text; anything else means cancel.
        public static async Task<string> ActionSheetAsync(string title, string cancel, string destruction, IEnumerable<string> buttons)
        {
            var options = new List<string>();
            if (destruction != null)
            {
                options.Add(destruction);
            }
            options.AddRange(buttons ?? Enumerable.Empty<string>());
            if (cancel != null)
            {
                options.Add(cancel);
            }
            var list = string.Join(" / ", options.Select((o, i) => $"{i + 1}: {o}"));
            var answer = (await Ask($"choose: {title} [{list}]").ConfigureAwait(true)).Trim();
            if (int.TryParse(answer, out var n) && n >= 1 && n <= options.Count)
            {
                return options[n - 1];
            }
            var match = options.FirstOrDefault(o => string.Equals(o, answer, StringComparison.OrdinalIgnoreCase));
            return match ?? cancel;
        }

        private static string Join(string title, string message)
        {
            if (string.IsNullOrEmpty(title))
            {
                return message;
            }
            return string.IsNullOrEmpty(message) ? title : title + " - " + message;
        }
    }
}
