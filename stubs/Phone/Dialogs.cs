// The phone stand-in (a device): the dialogs a platform shows for Page.DisplayAlert,
// DisplayActionSheet and DisplayPromptAsync. Each is printed and kept in PhoneHost.Dialogs, then
// answered (as a person would, a moment later) with the next queued answer, else accept / the
// first button / the initial text.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>A dialog the phone showed and how it was answered.</summary>
    public class PhoneDialog
    {
        public string Kind { get; set; }     // "alert", "sheet" or "prompt"
        public string Title { get; set; }
        public string Message { get; set; }
        public List<string> Buttons { get; set; } = new List<string>();
        public string Answer { get; set; }   // the button pressed (or the text typed into a prompt)
        public override string ToString() =>
            $"[{Kind}] {Title}{(string.IsNullOrEmpty(Message) ? "" : ": " + Message)} [{string.Join("/", Buttons)}] -> {Answer}";
    }

    public static partial class PhoneHost
    {
        static readonly object DialogSubscriber = new object(); // MessagingCenter keeps subscribers weakly
        static readonly Queue<string> Answers = new Queue<string>();

        /// <summary>Every dialog shown since the app started, in order.</summary>
        public static List<PhoneDialog> Dialogs { get; } = new List<PhoneDialog>();

        /// <summary>
        /// The answer to the next dialog: for an alert its accept text (or yes/ok/ya/true) means
        /// accept, anything else cancel; for an action sheet the button's text; for a prompt the text.
        /// </summary>
        public static void QueueAnswer(string answer)
        {
            lock (Answers) Answers.Enqueue(answer);
        }

        static string NextAnswer()
        {
            lock (Answers) return Answers.Count > 0 ? Answers.Dequeue() : null;
        }

        static void ResetDialogs()
        {
            lock (Answers) Answers.Clear();
            Dialogs.Clear();
        }

        static void Show(PhoneDialog dialog, Action answer)
        {
            Dialogs.Add(dialog);
            Say(dialog.ToString());
            Post(answer);
        }

        static void InstallDialogs()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(DialogSubscriber, Page.AlertSignalName, (page, args) =>
            {
                var buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToList();
                var said = NextAnswer();
                bool accept = args.Accept != null && (said == null
                    || string.Equals(said, args.Accept, StringComparison.OrdinalIgnoreCase)
                    || (!string.Equals(said, args.Cancel, StringComparison.OrdinalIgnoreCase)
                        && new[] { "yes", "ok", "ya", "true" }.Contains(said.Trim().ToLowerInvariant())));
                Show(new PhoneDialog { Kind = "alert", Title = args.Title, Message = args.Message, Buttons = buttons, Answer = accept ? args.Accept : args.Cancel },
                    () => args.SetResult(accept));
            });

            MessagingCenter.Subscribe<Page, ActionSheetArguments>(DialogSubscriber, Page.ActionSheetSignalName, (page, args) =>
            {
                var buttons = (args.Buttons ?? Enumerable.Empty<string>()).Where(b => b != null).ToList();
                var all = buttons.Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToList();
                var said = NextAnswer();
                var answer = said == null ? all.FirstOrDefault()
                    : all.FirstOrDefault(b => string.Equals(b, said.Trim(), StringComparison.OrdinalIgnoreCase)) ?? said;
                Show(new PhoneDialog { Kind = "sheet", Title = args.Title, Buttons = all, Answer = answer },
                    () => args.SetResult(answer));
            });

            MessagingCenter.Subscribe<Page, PromptArguments>(DialogSubscriber, Page.PromptSignalName, (page, args) =>
            {
                var answer = NextAnswer() ?? args.InitialValue ?? "";
                Show(new PhoneDialog { Kind = "prompt", Title = args.Title, Message = args.Message, Buttons = new List<string> { args.Accept, args.Cancel }, Answer = answer },
                    () => args.SetResult(answer));
            });
        }
    }
}
