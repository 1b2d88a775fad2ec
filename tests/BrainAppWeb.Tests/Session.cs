using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Host;
using Xunit;

// One UI loop serves every page, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrainAppWeb.Tests
{
    /// <summary>
    /// A start of the page through the plug-in stand-in, driven by the host's own actions.
    /// </summary>
    public sealed class Session
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly Plugin Host;

        public Session()
        {
            Host = new Plugin(Output);
        }

        /// <summary>
        /// The tests keep their scores in an isolated storage of their own run, never the user's.
        /// </summary>
        [ModuleInitializer]
        internal static void UseAStoreOfThisRun()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("brainapp-tests").FullName);
        }

        public void Do(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Do(line);
            }
        }

        public T Find<T>(string name) => (T)Host.Page.FindName(name);

        public string Text(string name) => Host.Page.FindName(name) switch
        {
            TextBlock text => text.Text,
            ContentControl control => control.Content as string,
            _ => throw new ArgumentException("no text in " + name),
        };

        /// <summary>
        /// Chooses the exercise and its options, then begins it: with the Begin button where it is
        /// unlocked today, else behind the lock by raising the button's click itself.
        /// </summary>
        public void Begin(string menuButton, params string[] options)
        {
            Do("click " + menuButton, "wait 0.4");
            foreach (string option in options)
            {
                Do("click " + option);
            }
            Button begin = Find<Button>("btnBeginExercise");
            if (begin.Visibility == Visibility.Visible)
            {
                Do("click btnBeginExercise");
            }
            else
            {
                begin.OnClick();
            }
        }
    }
}
