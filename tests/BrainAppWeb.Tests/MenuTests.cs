/*
 * Drives the main menu through Session, which starts the page on the host, replays text actions
 * such as "click", "wait", "enter", "leave" and "select", and reads controls back by name. Each
 * test builds its own Session and checks visibility, text, opacity, check state, media state or
 * the host's written output.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Xunit;

namespace BrainAppWeb.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Mode codes shared by two names: "score" plus a code is the stored setting, "lblRecord"
        /// plus the same code is the label that must show it.
        /// </summary>
        static readonly string[] Modes = { "301", "302", "303", "601", "602", "603", "991", "992", "801", "802", "701", "702", "703", "401", "402" };

        [Fact]
        public void Start_ShowsTheMenu_TodaysTwoExercises_AndTheSavedBests()
        {
            Session page = new Session();

            Assert.Equal(Visibility.Visible, page.Find<Grid>("gridMainMenu").Visibility);
            Assert.Equal(1, page.Find<Grid>("gridMainMenu").Opacity);
            // Today's text must name exactly two exercises, each as two capitalised words joined
            // by ", and ".
            Assert.Matches(@"^Today's available exercises are [A-Z][a-z]+ [A-Z][a-z]+, and [A-Z][a-z]+ [A-Z][a-z]+\. Enjoy!$", page.Text("lblDay"));
            foreach (string mode in Modes)
            {
                Assert.Equal(IsolatedStorageSettings.ApplicationSettings["score" + mode], page.Text("lblRecord" + mode));
            }
        }

        [Fact]
        public void ChoosingAnExercise_ShowsItsOptions_AndBeginOnlyWhereTodayUnlocksIt()
        {
            Session page = new Session();
            string today = page.Text("lblDay");
            // Per exercise, whether its time grid and its Genius option should show once it is
            // chosen.
            var exercises = new[]
            {
                (Button: "btnSpeedMath", Name: "Speed Math", Time: true, Genius: true),
                (Button: "btnBalloon", Name: "Balloon Burst", Time: false, Genius: false),
                (Button: "btnCards", Name: "Card Count", Time: false, Genius: false),
                (Button: "btnSigns", Name: "Missing Signs", Time: false, Genius: true),
                (Button: "btnColors", Name: "Color Chaos", Time: false, Genius: false),
            };
            foreach (var exercise in exercises)
            {
                page.Do("click " + exercise.Button, "wait 0.4");
                // Unlocked is derived only from today's text, so the same text drives the Begin
                // button and the lock message below.
                bool unlocked = today.Contains(exercise.Name);
                Assert.Equal(exercise.Name, page.Text("lblExerciseHeader"));
                Assert.Equal(exercise.Time, page.Find<Grid>("gridTime").Visibility == Visibility.Visible);
                Assert.Equal(exercise.Genius, page.Find<RadioButton>("radDiff3Genius").Visibility == Visibility.Visible);
                Assert.Equal(unlocked, page.Find<Button>("btnBeginExercise").Visibility == Visibility.Visible);
                // An unlocked exercise leaves the label empty; a locked one names itself, e.g.
                // "Come back another day to play Balloon Burst".
                Assert.Equal(unlocked ? "" : "Come back another day to play " + exercise.Name, page.Text("lblAvailable"));
            }
            // Exactly two of these five must be unlocked, matching the two names the regex above
            // required.
            Assert.Equal(2, exercises.Count(exercise => today.Contains(exercise.Name)));

            // Genius is picked on Speed Math, then Card Count, which has no Genius option, is
            // chosen, so the choice must fall back to Advanced.
            page.Do("click btnSpeedMath", "wait 0.4", "click radDiff3Genius", "click btnCards", "wait 0.4");
            Assert.True(page.Find<RadioButton>("radDiff3Adv").IsChecked);
            Assert.False(page.Find<RadioButton>("radDiff3Genius").IsChecked);

            // Shape Shift is absent from the list above because it has its own message and never
            // offers Begin.
            page.Do("click btnShapeShift", "wait 0.4");
            Assert.Equal("Shape Shift is not available on the Web Edition", page.Text("lblAvailable"));
            Assert.Equal(Visibility.Collapsed, page.Find<Button>("btnBeginExercise").Visibility);

            // Hovering lifts the button to full opacity; leaving must dim it again.
            page.Do("enter btnColors");
            Assert.Equal(1, page.Find<Button>("btnColors").Opacity);
            page.Do("leave btnColors");
            Assert.True(page.Find<Button>("btnColors").Opacity < 1);
        }

        [Fact]
        public void SoundToggle_SwitchesSoundOffAndOn()
        {
            Session page = new Session();
            MediaElement tap = page.Find<MediaElement>("soundTap");

            // Clicking an exercise after the toggle is what would play the tap, so its state shows
            // whether sound is off.
            page.Do("click btnSoundToggle", "click btnSpeedMath");
            Assert.Equal("Sound Off", page.Text("lblSoundToggle"));
            Assert.EndsWith("sound_off.png", ((BitmapImage)((ImageBrush)page.Find<Button>("btnSoundToggle").Background).ImageSource).UriSource.OriginalString);
            Assert.Equal(MediaElementState.Stopped, tap.CurrentState);

            page.Do("click btnSoundToggle", "click btnBalloon");
            Assert.Equal("Sound On", page.Text("lblSoundToggle"));
            Assert.Equal(MediaElementState.Playing, tap.CurrentState);
        }

        [Fact]
        public void Download_GoesToTheChosenDevicesPage_AndNowhereWithoutOne()
        {
            Session page = new Session();

            // With no device chosen, nothing containing "navigate" may be written.
            page.Do("click btnDownload");
            Assert.DoesNotContain("navigate", page.Output.ToString());

            // Item 3 of the device list must lead to the iPad page.
            page.Do("select cmbDevice 3", "click btnDownload");
            Assert.Contains("navigate http://www.downloads.example/ipadversion.html", page.Output.ToString());
        }
    }
}
