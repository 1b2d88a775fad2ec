/*
 * Plays each exercise as a user would, through Session. Each helper reads the question now on the
 * page (an equation, card images, balloon labels, a puzzle, the one visible coloured word) and
 * works out the right button or a wrong one, which the test then clicks. The asserts check the
 * results grid, the right and wrong counts, the score, the stored record and the feedback shown. A
 * helper reads the page afresh each time, so it must run after the previous click and any wait,
 * once the next question is showing.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Xunit;

namespace BrainAppWeb.Tests
{
    public class ExerciseTests
    {
        static readonly string[] SMButtons = { "btnSMA1", "btnSMA2", "btnSMA3", "btnSMA4", "btnSMA5", "btnSMA6" };
        static readonly string[] CCButtons = { "btnCCA1", "btnCCA2", "btnCCA3", "btnCCA4", "btnCCA5", "btnCCA6" };
        static readonly (string Sign, string Button)[] Signs = { ("+", "btnPlus"), ("-", "btnMinus"), ("x", "btnMulti") };

        /// <summary>
        /// Parses a label such as "12x3=?" into 12, "x" and 3 and returns 36; a label not in that
        /// form fails at int.Parse, since an unmatched group's Value is empty.
        /// </summary>
        static int SpeedMathAnswer(Session page)
        {
            Match equation = Regex.Match(page.Text("lblEquation"), @"^(\d+)([-+x])(\d+)=\?$");
            return Apply(int.Parse(equation.Groups[1].Value), equation.Groups[2].Value, int.Parse(equation.Groups[3].Value));
        }

        /// <summary>
        /// Any sign other than "+" or "-" multiplies: 7, "-", 9 gives -2, and 7, "x", 9 gives 63.
        /// </summary>
        static int Apply(int left, string sign, int right) => sign == "+" ? left + right : sign == "-" ? left - right : left * right;

        /// <summary>
        /// With right true this picks the first button whose text is the answer, and with false the
        /// first whose text differs; First throws InvalidOperationException if no button fits.
        /// </summary>
        static string Answer(Session page, string[] buttons, int answer, bool right) =>
            buttons.First(button => (page.Text(button) == answer.ToString()) == right);

        /// <summary>
        /// Each card counts the number ending its image's file name, so cards ending 3.png, 10.png
        /// and 7.png total 20; the cast fails if a Source is not a BitmapImage.
        /// </summary>
        static int CardTotal(Session page) => new[] { "imgCard1", "imgCard2", "imgCard3" }
            .Sum(card => int.Parse(Regex.Match(((BitmapImage)page.Find<Image>(card).Source).UriSource.OriginalString, @"(\d+)\.png$").Groups[1].Value));

        /// <summary>The balloons, lowest first, or highest first when the arrow shows high to low.</summary>
        static string[] BalloonOrder(Session page)
        {
            var balloons = new[] { "1", "2", "3" }.OrderBy(n => int.Parse(page.Text("lblB" + n)));
            // A gridLowest width of 412 is read as the high-to-low arrow: labels 5, 2 and 9 give
            // btnB2, btnB1, btnB3, or btnB3, btnB1, btnB2 when reversed.
            return (page.Find<Grid>("gridLowest").Width == 412 ? balloons.Reverse() : balloons).Select(n => "btnB" + n).ToArray();
        }

        static (int Left, int Right, int Result) Puzzle(Session page)
        {
            // The result may be negative: "4 ▢ 9=-5" gives (4, 9, -5).
            Match puzzle = Regex.Match(page.Text("lblMSEquation"), @"^(\d+) ▢ (\d+)=(-?\d+)$");
            return (int.Parse(puzzle.Groups[1].Value), int.Parse(puzzle.Groups[2].Value), int.Parse(puzzle.Groups[3].Value));
        }

        static string Sign(Session page, bool right)
        {
            var puzzle = Puzzle(page);
            // For (4, 9, -5) right picks btnMinus and wrong picks btnPlus, the first sign whose
            // result differs; where two signs fit, as in 2 ▢ 2=4, right takes the earlier one,
            // btnPlus.
            return Signs.First(sign => (Apply(puzzle.Left, sign.Sign, puzzle.Right) == puzzle.Result) == right).Button;
        }

        static string ColorButton(Session page, bool right)
        {
            // Single throws unless exactly one of the five words is visible; that word's brush
            // colour is the one to match.
            Color ink = ((SolidColorBrush)new[] { "lblWord1", "lblWord2", "lblWord3", "lblWord4", "lblWord5" }
                .Select(page.Find<TextBlock>).Single(word => word.Visibility == Visibility.Visible).Foreground).Color;
            var inks = new[] { (Colors.Red, "btnRed3"), (Colors.Green, "btnGreen3"), (Colors.Blue, "btnBlue3") };
            // Color is a struct, so Equals compares all four channels; with right false, the first
            // of red, green and blue that differs from the ink is chosen.
            return inks.First(pair => pair.Item1.Equals(ink) == right).Item2;
        }

        static void AssertResults(Session page, string correct, string incorrect, string score)
        {
            Assert.Equal(Visibility.Visible, page.Find<Grid>("gridResults").Visibility);
            Assert.Equal(correct, page.Text("lblResultsCorrect"));
            Assert.Equal(incorrect, page.Text("lblResultsIncorrect"));
            Assert.Equal(score, page.Text("lblResultsScore"));
        }

        [Fact]
        public void EachExercise_CountsRightAndWrongAnswers_TillItsCountdownEnds()
        {
            // Every round is expected to be over after the single 61-second wait on colors,
            // because the stub's Dispatcher keeps one static timer list and one queue for all
            // pages.
            Session math = new Session(), balloons = new Session(), cards = new Session(), signs = new Session(), colors = new Session();
            math.Begin("btnSpeedMath", "radTime60", "radDiff3Adv");
            balloons.Begin("btnBalloon");
            cards.Begin("btnCards", "radDiff3Adv");
            signs.Begin("btnSigns");
            colors.Begin("btnColors");

            math.Do("click " + Answer(math, SMButtons, SpeedMathAnswer(math), true));
            math.Do("click " + Answer(math, SMButtons, SpeedMathAnswer(math), true));
            math.Do("click " + Answer(math, SMButtons, SpeedMathAnswer(math), false));
            // Clicking all three balloons in order is expected to count one right answer. After
            // the wait, clicking only the last balloon of the new order counts one wrong.
            balloons.Do(BalloonOrder(balloons).Select(balloon => "click " + balloon).ToArray());
            balloons.Do("wait 0.7");
            balloons.Do("click " + BalloonOrder(balloons).Last());
            string right = Answer(cards, CCButtons, CardTotal(cards), true);
            // The same right button is clicked twice before the wait, and the expected counts of 1
            // and 1 show that the second click is not counted.
            cards.Do("click " + right, "click " + right, "wait 1");
            cards.Do("click " + Answer(cards, CCButtons, CardTotal(cards), false));
            signs.Do("click " + Sign(signs, true));
            signs.Do("click " + Sign(signs, false));
            signs.Do("click " + Sign(signs, false));
            colors.Do("click " + ColorButton(colors, true), "wait 0.6");
            colors.Do("click " + ColorButton(colors, false), "wait 61");

            // The expected scores are right minus wrong, held at zero: 2 and 1 give 1, and signs
            // with 1 right and 2 wrong gives 0.
            AssertResults(math, "2", "1", "1");
            AssertResults(balloons, "1", "1", "0");
            AssertResults(cards, "1", "1", "0");
            AssertResults(signs, "1", "2", "0");
            AssertResults(colors, "1", "1", "0");
            Assert.Equal(new[] { "0", "0", "0", "0", "0" }, new[] { math.Text("lblSMTime"), balloons.Text("lblBBTime"), cards.Text("lblCaTime"), signs.Text("lblMSTime"), colors.Text("lblCoTime") });
        }

        [Fact]
        public void RoundEnd_ShowsTheResults_RaisesTheBest_AndTheNextStartShowsIt()
        {
            Session page = new Session();
            // The record may be left from an earlier run, because IsolatedStorageSettings.Save
            // writes a file that is read back at start. The expected best is therefore the larger
            // of that record and this round's score of 2: a stored 5 keeps 5, and a stored 0 gives
            // 2.
            int before = int.Parse(page.Text("lblRecord301"));
            string best = Math.Max(before, 2).ToString();
            page.Begin("btnSpeedMath");
            for (int i = 0; i < 3; i++)
            {
                page.Do("click " + Answer(page, SMButtons, SpeedMathAnswer(page), true));
            }
            page.Do("click " + Answer(page, SMButtons, SpeedMathAnswer(page), false), "wait 31");

            AssertResults(page, "3", "1", "2");
            Assert.Equal(before == 0 ? "" : "Your record in this mode is " + best, page.Text("lblResultsRecord"));
            page.Do("click btnBackToMenu");
            Assert.Equal("Welcome Back...", page.Text("lblExerciseHeader"));
            Assert.Equal(best, page.Text("lblRecord301"));
            Assert.Equal(best, IsolatedStorageSettings.ApplicationSettings["score301"]);
            // ApplicationSettings is one static instance, so a new page in the same process sees
            // the saved value without rereading the file.
            Assert.Equal(best, new Session().Text("lblRecord301"));
        }

        [Fact]
        public void SpeedMath_FeedbackShowsTheClickedNumber()
        {
            Session page = new Session();
            page.Begin("btnSpeedMath", "radDiff3Genius");
            for (int i = 0; i < 12; i++)
            {
                string wrong = Answer(page, SMButtons, SpeedMathAnswer(page), false);
                string label = page.Text(wrong);
                page.Do("click " + wrong);
                // The completed equation is expected to end in the number clicked, not in the
                // right answer: a button reading 35 leaves it ending in "=35".
                Assert.EndsWith("=" + label, page.Text("lblEquationComplete"));
                Assert.Equal(Visibility.Visible, page.Find<Image>("imgSMIncorrect").Visibility);
            }
            page.Do("click " + Answer(page, SMButtons, SpeedMathAnswer(page), true));
            Assert.Equal(Visibility.Visible, page.Find<Image>("imgSMCorrect").Visibility);
        }

        [Fact]
        public void MissingSigns_WrongSignShowsThePuzzlesResult_AndAdvancedStaysBelow20()
        {
            Session page = new Session();
            page.Begin("btnSigns", "radDiff3Adv");
            for (int i = 0; i < 30; i++)
            {
                var puzzle = Puzzle(page);
                // Advanced puzzles are expected to keep both numbers below 20; the failure message
                // shows the puzzle.
                Assert.True(puzzle.Left < 20 && puzzle.Right < 20, page.Text("lblMSEquation"));
                string wrong = Sign(page, false);
                page.Do("click " + wrong);
                // The clicked sign's text fills the gap: for "4 ▢ 9=-5" and a button reading "+",
                // the expected line is "4 + 9=-5".
                Assert.Equal($"{puzzle.Left} {page.Text(wrong)} {puzzle.Right}={puzzle.Result}", page.Text("lblMSComplete"));
                Assert.Equal(Visibility.Visible, page.Find<Image>("imgMSIncorrect").Visibility);
            }
        }

        [Fact]
        public void BalloonBurst_EasyAfterAnAdvancedRoundEndedHighToLow_WantsTheLowestFirst()
        {
            Session page = new Session();
            page.Begin("btnBalloon", "radDiff3Adv");
            // Plays at most 30 ordered rounds, each followed by a 0.6 second wait, until the
            // high-to-low arrow appears; the assert after the loop fails if it never does.
            for (int i = 0; i < 30 && page.Find<Grid>("gridLowest").Width != 412; i++)
            {
                page.Do(BalloonOrder(page).Select(balloon => "click " + balloon).Append("wait 0.6").ToArray());
            }
            Assert.Equal(412, page.Find<Grid>("gridLowest").Width);
            page.Do("wait 61", "click btnBackToMenu");

            page.Begin("btnBalloon", "radDiff3Easy");
            // Easy is expected to go back to low-to-high even though the last Advanced round ended
            // high to low. Opacity 1 on the correct image and 0 on the wrong one show that the
            // lowest-first order was taken as right.
            Assert.Equal(181, page.Find<Grid>("gridLowest").Width);
            page.Do(BalloonOrder(page).Select(balloon => "click " + balloon).ToArray());
            Assert.Equal(0, page.Find<Image>("imgBBIncorrect").Opacity);
            Assert.Equal(1, page.Find<Image>("imgBBCorrect").Opacity);
        }
    }
}
