/*
 * Runs a browser page with a menu and five timed mini-games, and keeps each mode's best score in
 * isolated storage. A menu click sets menuexercise. Begin turns the chosen time and difficulty
 * into a mode code in menumode and calls that game's Setup method, which resets the counters,
 * copies the mode's best into record and starts the one-second timer. Answer handlers add to
 * correctcount or incorrectcount and deal the next round through shared fields such as eqAnswer
 * and buttonsenabled. CountdownSeconds ends the game at zero and keeps any new best, and the back
 * button shows and saves the scores. Perform runs a callback on the UI thread after a delay, which
 * gives animations time to play between steps.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using System.Windows.Threading;

namespace BrainAppWeb
{
    public partial class MainPage : UserControl
    {

        #region Properties & Setup

        /// <summary>
        /// Application-wide settings store for the fifteen best scores. Each score is kept as a
        /// string under "score" plus its mode code, such as "score602". LoadScores reads the store
        /// and SaveScores writes and persists it.
        /// </summary>
        private IsolatedStorageSettings userScores = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// Which game the menu or play area is on: 1 Speed Math, 2 Balloon Burst, 3 Card Count, 4
        /// Missing Signs, 5 Color Chaos, 6 Shape Shift, and 0 after returning from a game.
        /// CountdownSeconds, CreateAnswers, CorrectAnswer and other shared handlers branch on it.
        /// </summary>
        int menuexercise;
        /// <summary>
        /// Mode code built in btnBeginExercise_Click. Each game has a base (300 or 600 for Speed
        /// Math by time, 990 balloons, 800 cards, 700 signs, 400 colors), and Easy adds 1, Advanced
        /// 2 and Genius 3. The code picks the difficulty settings in each Setup method and the
        /// record field that CountdownSeconds updates.
        /// </summary>
        int menumode;
        /// <summary>
        /// Best score per mode, named after the mode code, so record602 is Speed Math at 60 seconds
        /// on Advanced. Zero means the mode has not been scored yet, and both RefreshScores and the
        /// results message rely on that.
        /// </summary>
        int record301, record302, record303, record601, record602, record603, record991, record992, record801, record802, record701, record702, record703, record401, record402;
        int iqscore;
        /// <summary>
        /// Seconds left in the running game. Setup methods set it to 30 or 60 and CountdownSeconds
        /// counts it down. -1 means no game is running, and that value also makes the next tick
        /// stop both timers.
        /// </summary>
        int timeremaining;
        int correctcount;
        int incorrectcount;
        /// <summary>
        /// Final score of the last game: correctcount minus incorrectcount, never below 0. Each
        /// Setup method resets it, and btnBackToMenu_Click reads it again when returning to the
        /// menu.
        /// </summary>
        int result;
        /// <summary>
        /// Copy of the current mode's best score, taken by the Setup method at game start. The
        /// results screen compares against it, so the comparison is always with the best from
        /// before this game.
        /// </summary>
        int record;
        /// <summary>
        /// Operator of the current equation: 0 subtract, 1 add, 2 multiply. In Missing Signs the
        /// sign buttons overwrite it with the player's choice before the feedback text is built.
        /// </summary>
        int randomsign;
        int eqNum1, eqNum2;
        /// <summary>
        /// Exclusive upper bound for each random operand: 10, 20 or 30 by difficulty.
        /// </summary>
        int numberlimit;
        /// <summary>
        /// Spread FakeAnswer uses when making wrong answers: 4 or 5 for the equation games and 12
        /// for Card Count.
        /// </summary>
        int offsetlimit;
        /// <summary>
        /// FakeAnswer sets this so that eqAnswer minus it equals the fake it just made, and
        /// CreateAnswers recovers each fake that way.
        /// </summary>
        int randomoffset;
        /// <summary>
        /// Correct result of the current round: the equation's result, or the sum of the three
        /// cards.
        /// </summary>
        int eqAnswer;
        int randomdirection;
        int truefake;
        /// <summary>
        /// Slot index, 0 to 5, that CreateAnswers overwrites with the true answer.
        /// </summary>
        int randomanswer;
        /// <summary>
        /// Value the player picked, used by IncorrectAnswer to build the feedback equation. Missing
        /// Signs sets it to eqAnswer.
        /// </summary>
        int wronganswer;
        /// <summary>
        /// Values behind the six answer buttons of the current game. The click handlers compare
        /// these with eqAnswer and never parse the button text.
        /// </summary>
        int answer1value;
        int answer2value;
        int answer3value;
        int answer4value;
        int answer5value;
        int answer6value;
        /// <summary>
        /// Number of colors in play for Color Chaos: 3 on Easy and 5 on Advanced.
        /// </summary>
        int colorlimit;
        /// <summary>
        /// Ink color index of the word on screen (1 Red, 2 Green, 3 Blue, 4 Yellow, 5 Purple). The
        /// Color Chaos buttons match against it.
        /// </summary>
        int color;
        /// <summary>
        /// Text form of the last fake, which CreateAnswers copies onto a button.
        /// </summary>
        string answerUpdate;
        /// <summary>
        /// Scratch random value reused by SetBalloonDirection and CreateColor. It carries nothing
        /// from one call to the next.
        /// </summary>
        int temp;
        /// <summary>
        /// The numbers on the three balloons, plus bouncevalue, the step from 0 to 5 of the bobbing
        /// cycle in BounceLevel.
        /// </summary>
        int b1value, b2value, b3value, bouncevalue;
        /// <summary>
        /// Which of the seven fixed color sets ColorBalloons applied.
        /// </summary>
        int ballooncolor;
        int bg;
        /// <summary>
        /// reverseballoons means balloons are popped from highest to lowest instead of lowest to
        /// highest. correctballoon holds the verdict on the balloon click being handled.
        /// </summary>
        bool reverseballoons, correctballoon;
        /// <summary>
        /// Which balloons of the current set are already popped. A popped balloon is also
        /// collapsed, so it cannot be clicked again.
        /// </summary>
        bool b1popped, b2popped, b3popped;
        /// <summary>
        /// Card Count and Color Chaos answer clicks are ignored while this is false. That covers the
        /// moments while new cards are being dealt and animated, or the next word is waited for.
        /// </summary>
        bool buttonsenabled = true;

        /// <summary>
        /// Which games can be started today. The constructor sets these once from the day of the
        /// week, and ExerciseChanger shows the Begin button only for an enabled game.
        /// </summary>
        bool SMEnabled, BBEnabled, CaEnabled, MSEnabled, CoEnabled;

        /// <summary>
        /// One generator shared by every game, created once for the page.
        /// </summary>
        Random random = new Random();

        /// <summary>
        /// Card values for the current deal: 2 to 10 on Easy and 1 to 13 on Advanced. Their sum
        /// becomes eqAnswer.
        /// </summary>
        int card1value;
        int card2value;
        int card3value;
        /// <summary>
        /// Scratch suit draw from 1 to 4, mapped to the h, d, s or c letter in a card's file name.
        /// </summary>
        int cardsuit;
        /// <summary>
        /// Image file names of the three cards, such as "cardh7.png". CreateCards keeps them
        /// distinct so that no card repeats within a deal.
        /// </summary>
        string card1filename;
        string card2filename;
        string card3filename;
        /// <summary>
        /// Sound on or off. btnSoundToggle_Click flips it, and every sound is checked against it
        /// before playing.
        /// </summary>
        bool sound;

        /// <summary>
        /// Reused image object for the first card slot; bmpcard2 and bmpcard3 serve the other two.
        /// CreateCards changes their UriSource for each deal instead of making new objects.
        /// </summary>
        BitmapImage bmpcard1 = new BitmapImage();

        /// <summary>
        /// One-second tick that drives CountdownSeconds for every game. StartCountdown attaches its
        /// handler once.
        /// </summary>
        DispatcherTimer tmr = new DispatcherTimer();
        /// <summary>
        /// 0.12-second tick for BounceLevel. Only Balloon Burst starts it.
        /// </summary>
        DispatcherTimer tmrBounce = new DispatcherTimer();

        /// <summary>
        /// Picture of the selected game, shown on both the menu and the results screen.
        /// </summary>
        BitmapImage imgSource;

        /// <summary>
        /// Brushes built once in the constructor and swapped onto the sound button and the balloon
        /// buttons.
        /// </summary>
        ImageBrush brushSoundOn, brushSoundOff, brushBlueBalloon, brushGreenBalloon, brushPinkBalloon, brushPurpleBalloon, brushRedBalloon, brushWhiteBalloon, brushYellowBalloon;

        /// <summary>
        /// Menu pictures for each game, loaded by ExerciseChanger.
        /// </summary>
        Uri uriKSMATH = new Uri("Images/ksmath.png", UriKind.Relative);
        Uri uriKSBALLOON = new Uri("Images/ksballoon.png", UriKind.Relative);
        Uri uriKSCARDS = new Uri("Images/kscards.png", UriKind.Relative);
        Uri uriKSSIGNS = new Uri("Images/kssigns.png", UriKind.Relative);
        Uri uriKSCOLOR = new Uri("Images/kscolors.png", UriKind.Relative);
        Uri uriKSSHAPE = new Uri("Images/ksshape.png", UriKind.Relative);

        /// <summary>
        /// Picture shown on the menu after returning from a game.
        /// </summary>
        Uri uriIcon = new Uri("Images/logo_glow.png", UriKind.Relative);

        BitmapImage bmpcard2 = new BitmapImage();

        BitmapImage bmpcard3 = new BitmapImage();

        /// <summary>
        /// Sets up the page once: the brushes, the fading-in menu, saved scores, hidden game grids,
        /// timer handlers, and which two games can be played today.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            // The sound brushes are made first so that btnSoundToggle_Click has both ready to
            // swap.
            brushSoundOn = new ImageBrush();
            brushSoundOn.ImageSource = new BitmapImage(new Uri("Images/sound_on.png", UriKind.Relative));
            brushSoundOff = new ImageBrush();
            brushSoundOff.ImageSource = new BitmapImage(new Uri("Images/sound_off.png", UriKind.Relative));
            // The menu starts at opacity 0 so that FadeInMenu fades it in from fully transparent.
            gridMainMenu.Visibility = Visibility.Visible;
            gridMainMenu.Opacity = 0;
            FadeInMenu.Begin();
            // Scores must be loaded before RefreshScores copies them onto the Score Pad labels. On
            // first run LoadScores creates the keys with zeros.
            LoadScores();

            RefreshScores();

            // Only the menu is visible at start. Every game grid, the results panel and the
            // darkening overlay stay collapsed until a game begins or ends.
            gridSpeedMath.Visibility = Visibility.Collapsed;
            gridBalloonBurst.Visibility = Visibility.Collapsed;
            gridCardCount.Visibility = Visibility.Collapsed;
            gridMissingSigns.Visibility = Visibility.Collapsed;
            gridColorChaos.Visibility = Visibility.Collapsed;
            gridResults.Visibility = Visibility.Collapsed;
            gridDarken.Visibility = Visibility.Collapsed;

            // -1 marks that no game is running. StartCountdown only attaches the tick handlers;
            // each Setup method starts the timers.
            timeremaining = -1;
            StartCountdown();
            sound = true;

            brushBlueBalloon = new ImageBrush();
            brushBlueBalloon.ImageSource = new BitmapImage(new Uri("Images/balloon_blue.png", UriKind.Relative));
            brushGreenBalloon = new ImageBrush();
            brushGreenBalloon.ImageSource = new BitmapImage(new Uri("Images/balloon_green.png", UriKind.Relative));
            brushPinkBalloon = new ImageBrush();
            brushPinkBalloon.ImageSource = new BitmapImage(new Uri("Images/balloon_pink.png", UriKind.Relative));
            brushPurpleBalloon = new ImageBrush();
            brushPurpleBalloon.ImageSource = new BitmapImage(new Uri("Images/balloon_purple.png", UriKind.Relative));
            brushRedBalloon = new ImageBrush();
            brushRedBalloon.ImageSource = new BitmapImage(new Uri("Images/balloon_red.png", UriKind.Relative));
            brushWhiteBalloon = new ImageBrush();
            brushWhiteBalloon.ImageSource = new BitmapImage(new Uri("Images/balloon_white.png", UriKind.Relative));
            brushYellowBalloon = new ImageBrush();
            brushYellowBalloon.ImageSource = new BitmapImage(new Uri("Images/balloon_yellow.png", UriKind.Relative));

            lblExerciseDesc.Text = "Let's exercise your brain! Choose an exercise from the selection above. Two exercises are available each day, your scores will be saved to the Score Pad." + "\r\n" + "\r\n" + "Download Brain App to discover your 'Brain App IQ' and enjoy even more features.";

            // Availability is worked out once, when the page is built, and stays the same for as
            // long as the page stays open.
            DateTime localDate = DateTime.Now; 

            // DayOfWeek counts from Sunday as 0 to Saturday as 6. Monday is therefore 1, and
            // Sunday reaches the last branch through its 0 test.
            int day = (int)localDate.DayOfWeek;
            if (day == 1)
            {
                lblDay.Content = "Today's available exercises are Speed Math, and Balloon Burst. Enjoy!";
            }
            if (day == 2)
            {
                lblDay.Content = "Today's available exercises are Card Count, and Color Chaos. Enjoy!";
            }
            if (day == 3)
            {
                lblDay.Content = "Today's available exercises are Missing Signs, and Balloon Burst. Enjoy!";
            }
            if (day == 4)
            {
                lblDay.Content = "Today's available exercises are Speed Math, and Card Count. Enjoy!";
            }
            if (day == 5)
            {
                lblDay.Content = "Today's available exercises are Balloon Burst, and Color Chaos. Enjoy!";
            }
            if (day == 6)
            {
                lblDay.Content = "Today's available exercises are Speed Math, and Missing Signs. Enjoy!";
            }
            if (day == 7 || day == 0)
            {
                lblDay.Content = "Today's available exercises are Card Count, and Balloon Burst. Enjoy!";
            }

            lblAvailable.Text = "";

            // These flags match the text above, so each day enables exactly the two games named in
            // lblDay. For example, Wednesday (3) enables Missing Signs and Balloon Burst.
            if (day == 1 || day == 4 || day == 6)
            {
                SMEnabled = true;
            }
            if (day == 1 || day == 3 || day == 5 || day == 7 || day == 0)
            {
                BBEnabled = true;
            }
            if (day == 2 || day == 4 || day == 7 || day == 0)
            {
                CaEnabled = true;
            }
            if (day == 3 || day == 6)
            {
                MSEnabled = true;
            }
            if (day == 2 || day == 5)
            {
                CoEnabled = true;
            }
        }

        private void SaveScores()
        {

            // Overwrites all fifteen keys with the current records as strings. An
            // ArgumentException from the store is written to the console, and the method still
            // goes on to Save.
            try
            {
                userScores["score301"] = record301.ToString();
                userScores["score302"] = record302.ToString();
                userScores["score303"] = record303.ToString();
                userScores["score601"] = record601.ToString();
                userScores["score602"] = record602.ToString();
                userScores["score603"] = record603.ToString();
                userScores["score991"] = record991.ToString();
                userScores["score992"] = record992.ToString();
                userScores["score801"] = record801.ToString();
                userScores["score802"] = record802.ToString();
                userScores["score701"] = record701.ToString();
                userScores["score702"] = record702.ToString();
                userScores["score703"] = record703.ToString();
                userScores["score401"] = record401.ToString();
                userScores["score402"] = record402.ToString();
            }
            catch (ArgumentException errorVariable)
            {
                Console.WriteLine(errorVariable);
            }
            // Persists the settings. Without this call the new values would exist only in memory
            // for this session.
            IsolatedStorageSettings.ApplicationSettings.Save();

        }

        private void LoadScores()
        {

            // Reads the fifteen keys in order and parses each as an integer. If a key is missing,
            // the store's indexer throws KeyNotFoundException. The catch then adds every key with
            // the values read so far and zero for the rest, which is the path taken on first run.
            try
            {
                record301 = int.Parse((string)userScores["score301"]);
                record302 = int.Parse((string)userScores["score302"]);
                record303 = int.Parse((string)userScores["score303"]);
                record601 = int.Parse((string)userScores["score601"]);
                record602 = int.Parse((string)userScores["score602"]);
                record603 = int.Parse((string)userScores["score603"]);
                record991 = int.Parse((string)userScores["score991"]);
                record992 = int.Parse((string)userScores["score992"]);
                record801 = int.Parse((string)userScores["score801"]);
                record802 = int.Parse((string)userScores["score802"]);
                record701 = int.Parse((string)userScores["score701"]);
                record702 = int.Parse((string)userScores["score702"]);
                record703 = int.Parse((string)userScores["score703"]);
                record401 = int.Parse((string)userScores["score401"]);
                record402 = int.Parse((string)userScores["score402"]);
            }
            catch (KeyNotFoundException)
            {
                userScores.Add("score301", record301.ToString());
                userScores.Add("score302", record302.ToString());
                userScores.Add("score303", record303.ToString());
                userScores.Add("score601", record601.ToString());
                userScores.Add("score602", record602.ToString());
                userScores.Add("score603", record603.ToString());
                userScores.Add("score991", record991.ToString());
                userScores.Add("score992", record992.ToString());
                userScores.Add("score801", record801.ToString());
                userScores.Add("score802", record802.ToString());
                userScores.Add("score701", record701.ToString());
                userScores.Add("score702", record702.ToString());
                userScores.Add("score703", record703.ToString());
                userScores.Add("score401", record401.ToString());
                userScores.Add("score402", record402.ToString());
            }           
        }

        private void RefreshScores()
        {

            // Copies every record onto its Score Pad label. Called at start-up and on each return
            // to the menu.
            lblRecord301.Content = record301.ToString();
            lblRecord302.Content = record302.ToString();
            lblRecord303.Content = record303.ToString();
            lblRecord601.Content = record601.ToString();
            lblRecord602.Content = record602.ToString();
            lblRecord603.Content = record603.ToString();
            lblRecord991.Content = record991.ToString();
            lblRecord992.Content = record992.ToString();
            lblRecord801.Content = record801.ToString();
            lblRecord802.Content = record802.ToString();
            lblRecord701.Content = record701.ToString();
            lblRecord702.Content = record702.ToString();
            lblRecord703.Content = record703.ToString();
            lblRecord401.Content = record401.ToString();
            lblRecord402.Content = record402.ToString();

            // Counts the modes with a non-zero record. The three Missing Signs records (701 to
            // 703) are left out of this count and of the sum below.
            int exercisecount;
            exercisecount = 0;
            if (record301 != 0)
            { exercisecount++; }
            if (record302 != 0)
            { exercisecount++; }
            if (record303 != 0)
            { exercisecount++; }
            if (record601 != 0)
            { exercisecount++; }
            if (record602 != 0)
            { exercisecount++; }
            if (record603 != 0)
            { exercisecount++; }
            if (record991 != 0)
            { exercisecount++; }
            if (record992 != 0)
            { exercisecount++; }
            if (record801 != 0)
            { exercisecount++; }
            if (record802 != 0)
            { exercisecount++; }
            if (record401 != 0)
            { exercisecount++; }
            if (record402 != 0)
            { exercisecount++; }

            // Sums the same twelve records, averages over the scored modes, then adds one point
            // per scored mode and 100. For example, records of 10 and 20 in two modes give 30 / 2
            // = 15, then 15 + 2 + 100 = 117. With nothing scored the result is 100.
            iqscore = record301 + record302 + record303 + record601 + record602 + record603 + record991 + record992 + record801 + record802 + record401 + record402;

            // The guard keeps the division from running when no mode has been scored, so nothing
            // is divided by zero.
            if (iqscore != 0 && exercisecount != 0)
            {
                iqscore = iqscore / exercisecount;
            }

            iqscore = iqscore + exercisecount + 100;

        }

        #endregion
        #region Menu Animation

        /// <summary>
        /// Hover handlers fade each game button's highlight in on enter and out on leave. Each pair
        /// starts the storyboards named for its game.
        /// </summary>
        private void btnSpeedMath_MouseEnter(object sender, MouseEventArgs e)
        {

            FadeInSM.Begin();

        }

        private void btnSpeedMath_MouseLeave(object sender, MouseEventArgs e)
        {

            FadeOutSM.Begin();

        }

        private void btnBalloon_MouseEnter(object sender, MouseEventArgs e)
        {

            FadeInBB.Begin();

        }

        private void btnBalloon_MouseLeave(object sender, MouseEventArgs e)
        {

            FadeOutBB.Begin();

        }

        private void btnCards_MouseEnter(object sender, MouseEventArgs e)
        {

            FadeInCa.Begin();

        }

        private void btnCards_MouseLeave(object sender, MouseEventArgs e)
        {

            FadeOutCa.Begin();

        }

        private void btnSigns_MouseEnter(object sender, MouseEventArgs e)
        {

            FadeInMS.Begin();

        }

        private void btnSigns_MouseLeave(object sender, MouseEventArgs e)
        {

            FadeOutMS.Begin();

        }

        private void btnColors_MouseEnter(object sender, MouseEventArgs e)
        {

            FadeInCo.Begin();

        }

        private void btnColors_MouseLeave(object sender, MouseEventArgs e)
        {

            FadeOutCo.Begin();

        }

        private void btnShapeShift_MouseEnter(object sender, MouseEventArgs e)
        {

            FadeInSS.Begin();

        }

        private void btnShapeShift_MouseLeave(object sender, MouseEventArgs e)
        {

            FadeOutSS.Begin();

        }

        /// <summary>
        /// Fills the menu's description panel for menuexercise: header, text and picture, plus
        /// which of the time, difficulty and Genius options and the Begin button appear. Menu
        /// clicks call it through Perform after FadeOutDesc has started, and it ends by fading the
        /// panel back in.
        /// </summary>
        private void ExerciseChanger()
        {

            btnBeginExercise.Visibility = Visibility.Visible;

            // Every optional control is hidden first, so each branch below only has to show what
            // its own game needs.
            imgSource = null;
            gridTime.Visibility = Visibility.Collapsed;
            gridDifficulty.Visibility = Visibility.Collapsed;
            radDiff3Genius.Visibility = Visibility.Collapsed;
            btnBeginExercise.Visibility = Visibility.Collapsed;

            lblAvailable.Text = "";

            // Only Speed Math offers the 30 or 60 second choice; every other game runs for 60
            // seconds.
            if (menuexercise == 1)
            {
                lblExerciseHeader.Content = "Speed Math";
                lblExerciseDesc.Text = "Rapid-fire math equations. There are six buttons on the bottom of the screen, click the button showing the correct answer. Solve as many as possible within the time limit.";
                gridTime.Visibility = Visibility.Visible;
                gridDifficulty.Visibility = Visibility.Visible;
                radDiff3Genius.Visibility = Visibility.Visible;
                imgSource = new BitmapImage(uriKSMATH);
                imgExercise.Source = imgSource;
                imgResultsExercise.Source = imgSource;
                if (SMEnabled == true)
                {
                    btnBeginExercise.Visibility = Visibility.Visible;
                }
                else
                {
                    lblAvailable.Text = "Come back another day to play Speed Math";
                }
            }
            if (menuexercise == 2)
            {
                lblExerciseHeader.Content = "Balloon Burst";
                lblExerciseDesc.Text = "Burst numbered balloons in order - Easy mode is just lowest to highest but in Advanced mode the order changes mid-game. Points are deducted when you make a mistake, so don't rush.";
                gridDifficulty.Visibility = Visibility.Visible;
                imgSource = new BitmapImage(uriKSBALLOON);
                imgExercise.Source = imgSource;
                imgResultsExercise.Source = imgSource;
                // Genius is hidden for this game, so a leftover Genius or indeterminate selection
                // is moved to Advanced. Otherwise btnBeginExercise_Click would add nothing to the
                // base code and menumode would stay at 990.
                if (radDiff3Genius.IsChecked == true || radDiff3Genius.IsChecked == null)
                {
                    radDiff3Adv.IsChecked = true;
                }
                // On days when the game is off, only a come-back message appears and Begin stays
                // hidden.
                if (BBEnabled == true)
                {
                    btnBeginExercise.Visibility = Visibility.Visible;
                }
                else
                {
                    lblAvailable.Text = "Come back another day to play Balloon Burst";
                }
            }
            if (menuexercise == 3)
            {
                lblExerciseHeader.Content = "Card Count";
                lblExerciseDesc.Text = "Total the value of the playing cards displayed on the screen, then click the button showing the correct answer. In Easy Mode only numbered cards will be shown. In Advanced Mode you will also see picture cards.";
                gridDifficulty.Visibility = Visibility.Visible;
                imgSource = new BitmapImage(uriKSCARDS);
                imgExercise.Source = imgSource;
                imgResultsExercise.Source = imgSource;
                if (radDiff3Genius.IsChecked == true || radDiff3Genius.IsChecked == null)
                {
                    radDiff3Adv.IsChecked = true;
                }
                if (CaEnabled == true)
                {
                    btnBeginExercise.Visibility = Visibility.Visible;
                }
                else
                {
                    lblAvailable.Text = "Come back another day to play Card Count";
                }
            }
            if (menuexercise == 4)
            {
                lblExerciseHeader.Content = "Missing Signs";
                lblExerciseDesc.Text = "Given two numbers and an answer, you must work out whether the numbers have been added, subtracted, or multiplied. Each round will last for 60 seconds.";
                gridDifficulty.Visibility = Visibility.Visible;
                radDiff3Genius.Visibility = Visibility.Visible;
                imgSource = new BitmapImage(uriKSSIGNS);
                imgResultsExercise.Source = imgSource;
                imgExercise.Source = imgSource;
                if (MSEnabled == true)
                {
                    btnBeginExercise.Visibility = Visibility.Visible;
                }
                else
                {
                    lblAvailable.Text = "Come back another day to play Missing Signs";
                }
            }
            if (menuexercise == 5)
            {
                lblExerciseHeader.Content = "Color Chaos";
                lblExerciseDesc.Text = "Words will be displayed in colored text, click the button that matches the color of the text displayed. Match the color of the text, not the actual word. Easy mode has three colors, Advanced mode has five colors.";
                gridDifficulty.Visibility = Visibility.Visible;
                imgSource = new BitmapImage(uriKSCOLOR);
                imgExercise.Source = imgSource;
                imgResultsExercise.Source = imgSource;
                if (radDiff3Genius.IsChecked == true || radDiff3Genius.IsChecked == null)
                {
                    radDiff3Adv.IsChecked = true;
                }
                if (CoEnabled == true)
                {
                    btnBeginExercise.Visibility = Visibility.Visible;
                }
                else
                {
                    lblAvailable.Text = "Come back another day to play Color Chaos";
                }
            }
            // Shape Shift gets a description but never a Begin button, and btnBeginExercise_Click
            // has no branch for 6.
            if (menuexercise == 6)
            {
                lblExerciseHeader.Content = "Shape Shift";
                lblExerciseDesc.Text = "You will be shown a shape, and asked to picture how it would look if it were rotated by a particular angle. A selection of options will be given, click the correct one. Advanced Mode has some more complex shapes and more possible options.";
                gridDifficulty.Visibility = Visibility.Visible;
                imgSource = new BitmapImage(uriKSSHAPE);
                imgExercise.Source = imgSource;
                imgResultsExercise.Source = imgSource;
                if (radDiff3Genius.IsChecked == true || radDiff3Genius.IsChecked == null)
                {
                    radDiff3Adv.IsChecked = true;
                }
                lblAvailable.Text = "Shape Shift is not available on the Web Edition";
            }
            FadeInDesc.Begin();
        }

        /// <summary>
        /// Each game button sets menuexercise at once, fades the description out, and rebuilds the
        /// panel 300 ms later, after the fade has had time to run.
        /// </summary>
        private void btnSpeedMath_Click(object sender, RoutedEventArgs e)
        {

            menuexercise = 1;
            FadeOutDesc.Begin();
            Perform(() => ExerciseChanger(), 300);
            if(sound == true)
            {
                // Stop comes first to rewind the tap sound, so rapid clicks replay it from the
                // start.
                soundTap.Stop();
                soundTap.Play();
            }

        }

        private void btnBalloon_Click(object sender, RoutedEventArgs e)
        {

            menuexercise = 2;
            FadeOutDesc.Begin();
            Perform(() => ExerciseChanger(), 300);
            if (sound == true)
            {
                soundTap.Stop();
                soundTap.Play();
            }

        }

        private void btnCards_Click(object sender, RoutedEventArgs e)
        {

            menuexercise = 3;
            FadeOutDesc.Begin();
            Perform(() => ExerciseChanger(), 300);
            if (sound == true)
            {
                soundTap.Stop();
                soundTap.Play();
            }

        }

        private void btnSigns_Click(object sender, RoutedEventArgs e)
        {

            menuexercise = 4;
            FadeOutDesc.Begin();
            Perform(() => ExerciseChanger(), 300);
            if (sound == true)
            {
                soundTap.Stop();
                soundTap.Play();
            }

        }

        private void btnColors_Click(object sender, RoutedEventArgs e)
        {

            menuexercise = 5;
            FadeOutDesc.Begin();
            Perform(() => ExerciseChanger(), 300);
            if (sound == true)
            {
                soundTap.Stop();
                soundTap.Play();
            }

        }

        private void btnShapeShift_Click(object sender, RoutedEventArgs e)
        {

            menuexercise = 6;
            FadeOutDesc.Begin();
            Perform(() => ExerciseChanger(), 300);

            if (sound == true)
            {
                soundTap.Stop();
                soundTap.Play();
            }
        }

        /// <summary>
        /// Runs myMethod after delayInMilliseconds without blocking the UI. The worker sleeps on a
        /// background thread, and its completion event, raised back on the thread that started it,
        /// calls myMethod. Pending calls cannot be cancelled and can overlap: CreateCards queues
        /// CardsOn at 300 ms and EnableButtons at 600 ms from the same moment.
        /// </summary>
        private void Perform(Action myMethod, int delayInMilliseconds)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate(object s, DoWorkEventArgs e)
            {
                System.Threading.Thread.Sleep(delayInMilliseconds);
            };
            worker.RunWorkerCompleted += delegate(object s,
               RunWorkerCompletedEventArgs e)
            {
                myMethod();
            };
            worker.RunWorkerAsync();
        }
        
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {

            // Each index from 0 to 6 of cmbDevice opens one download page in the browser. Any
            // other index, including -1 for no selection, does nothing.
            if (cmbDevice.SelectedIndex == 0)
            {
                System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://www.downloads.example/pcversion.html"));
            }
            if (cmbDevice.SelectedIndex == 1)
            {
                System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://www.downloads.example/win7version.html"));
            }
            if (cmbDevice.SelectedIndex == 2)
            {
                System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://www.downloads.example/macversion.html"));
            }
            if (cmbDevice.SelectedIndex == 3)
            {
                System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://www.downloads.example/ipadversion.html"));
            }
            if (cmbDevice.SelectedIndex == 4)
            {
                System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://www.downloads.example/iphoneversion.html"));
            }
            if (cmbDevice.SelectedIndex == 5)
            {
                System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://www.downloads.example/wp7version.html"));
            }
            if (cmbDevice.SelectedIndex == 6)
            {
                System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://www.downloads.example/kindleversion.html"));
            }
            
        }

        /// <summary>
        /// Turns the selected radio buttons into menumode, shows the game grid, hides the menu and
        /// calls the game's Setup method. A radio button counts as selected when IsChecked is true
        /// or null. For example, Speed Math with 60 seconds and Advanced gives 600 + 2 = 602.
        /// </summary>
        private void btnBeginExercise_Click(object sender, RoutedEventArgs e)
        {

            if (menuexercise == 1)
            {
                // Time sets the base code first and the difficulty is added afterwards, so this
                // order matters.
                if (radTime30.IsChecked == true || radTime30.IsChecked == null)
                { menumode = 300; }
                if (radTime60.IsChecked == true || radTime60.IsChecked == null)
                { menumode = 600; }
                if (radDiff3Easy.IsChecked == true || radDiff3Easy.IsChecked == null)
                {
                    menumode = menumode + 1;
                }
                if (radDiff3Adv.IsChecked == true || radDiff3Adv.IsChecked == null)
                {
                    menumode = menumode + 2;
                }
                if (radDiff3Genius.IsChecked == true || radDiff3Genius.IsChecked == null)
                {
                    menumode = menumode + 3;
                }
                gridSpeedMath.Visibility = Visibility.Visible;
                gridMainMenu.Visibility = Visibility.Collapsed;
                SetupSpeedMath();
            }

            if (menuexercise == 2)
            {
                // Balloon Burst has no time choice and no Genius level, so it always ends up at
                // 991 or 992.
                menumode = 990;
                if (radDiff3Easy.IsChecked == true || radDiff3Easy.IsChecked == null)
                {
                    menumode = menumode + 1;
                }
                if (radDiff3Adv.IsChecked == true || radDiff3Adv.IsChecked == null)
                {
                    menumode = menumode + 2;
                }
                gridBalloonBurst.Visibility = Visibility.Visible;
                gridMainMenu.Visibility = Visibility.Collapsed;
                SetupBalloonBurst();
            }

            if (menuexercise == 3)
            {
                // Card Count offers only Easy and Advanced, giving 801 or 802.
                menumode = 800;
                if (radDiff3Easy.IsChecked == true || radDiff3Easy.IsChecked == null)
                {
                    menumode = menumode + 1;
                }
                if (radDiff3Adv.IsChecked == true || radDiff3Adv.IsChecked == null)
                {
                    menumode = menumode + 2;
                }
                gridCardCount.Visibility = Visibility.Visible;
                gridMainMenu.Visibility = Visibility.Collapsed;
                SetupCardCount();
            }

            if (menuexercise == 4)
            {
                // Missing Signs offers all three levels, giving 701, 702 or 703.
                menumode = 700;
                if (radDiff3Easy.IsChecked == true || radDiff3Easy.IsChecked == null)
                {
                    menumode = menumode + 1;
                }
                if (radDiff3Adv.IsChecked == true || radDiff3Adv.IsChecked == null)
                {
                    menumode = menumode + 2;
                }
                if (radDiff3Genius.IsChecked == true || radDiff3Genius.IsChecked == null)
                {
                    menumode = menumode + 3;
                }
                gridMissingSigns.Visibility = Visibility.Visible;
                gridMainMenu.Visibility = Visibility.Collapsed;
                SetupMissingSigns();
            }

            if (menuexercise == 5)
            {
                // Color Chaos offers only Easy and Advanced, giving 401 or 402.
                menumode = 400;
                if (radDiff3Easy.IsChecked == true || radDiff3Easy.IsChecked == null)
                {
                    menumode = menumode + 1;
                }
                if (radDiff3Adv.IsChecked == true || radDiff3Adv.IsChecked == null)
                {
                    menumode = menumode + 2;
                }
                gridColorChaos.Visibility = Visibility.Visible;
                gridMainMenu.Visibility = Visibility.Collapsed;
                SetupColorChaos();
            }
        }

        #endregion
        #region Countdown Timer

        /// <summary>
        /// Attaches the intervals and tick handlers to both timers without starting them. The
        /// constructor calls this once; a second call would attach each handler again and double
        /// every tick.
        /// </summary>
        private void StartCountdown()
        {
            tmr.Interval = TimeSpan.FromSeconds(1);
            tmr.Tick += new EventHandler(CountdownSeconds);
            tmrBounce.Interval = TimeSpan.FromSeconds(0.12f);
            tmrBounce.Tick += new EventHandler(BounceLevel);
        }

        /// <summary>
        /// Runs every second while tmr is going. It counts timeremaining down and shows it on the
        /// current game's label, and rings the bell at 5 seconds left. At 0 it ends the game:
        /// clears the play area, shows the results and updates the best for menumode. It then sets
        /// timeremaining to -1, which makes this same call stop both timers.
        /// </summary>
        private void CountdownSeconds(object sender, EventArgs e)
        {

            if (timeremaining > 0)
            {
                timeremaining = timeremaining - 1;
                if (menuexercise == 1)
                {
                    lblSMTime.Text = timeremaining.ToString();
                }
                if (menuexercise == 2)
                {
                    lblBBTime.Text = timeremaining.ToString();
                }
                if (menuexercise == 3)
                {
                    lblCaTime.Text = timeremaining.ToString();
                }
                if (menuexercise == 4)
                {
                    lblMSTime.Text = timeremaining.ToString();
                }
                if (menuexercise == 5)
                {
                    lblCoTime.Text = timeremaining.ToString();
                }
            }

            // timeremaining passes 5 only once per game, so the bell sounds once.
            if(timeremaining == 5 && sound == true)
            {
                soundBell.Stop();
                soundBell.Play();
            }

            if (timeremaining == 0)
            {
                if (menuexercise == 1)
                {
                    lblEquation.Text = "";
                }
                if (menuexercise == 2)
                {
                    // Balloon heights go back to the resting values that RefreshBalloons also
                    // uses, since bouncing stops on this tick.
                    gridB1.Height = 740;
                    gridB2.Height = 710;
                    gridB3.Height = 760;
                }
                if (menuexercise == 3)
                {
                    gridCard1.Width = 217;
                    gridCard2.Width = 217;
                    gridCard3.Width = 217;
                }
                if (menuexercise == 4)
                {
                    lblMSEquation.Text = "";
                }
                if (menuexercise == 5)
                {
                    lblWord1.Text = "";
                    lblWord2.Text = "";
                    lblWord3.Text = "";
                    lblWord4.Text = "";
                    lblWord5.Text = "";
                }

                timeremaining = -1;


                gridResults.Visibility = Visibility.Visible;
                gridDarken.Visibility = Visibility.Visible;

                // Each wrong answer cancels one right one, and the score never drops below 0. For
                // example, 14 right and 17 wrong gives 0.
                result = correctcount - incorrectcount;
                if (result < 0)
                {
                    result = 0;
                }

                lblResultsCorrect.Content = correctcount.ToString();
                lblResultsIncorrect.Content = incorrectcount.ToString();
                lblResultsScore.Content = result.ToString();
                lblResultsRecord.Content = "";


                // record still holds the best from before this game. If it is 0 because the mode
                // was never scored, the line stays empty. If this game beat it, the new score is
                // shown instead: a record of 12 and a result of 15 shows 15.
                if (record != 0 && result <= record)
                {
                    lblResultsRecord.Content = "Your record in this mode is " + record.ToString();
                }
                if (result > record && record != 0)
                {
                    lblResultsRecord.Content = "Your record in this mode is " + result.ToString();
                }
                // Only the field matching menumode can change, and only upwards. The change
                // reaches storage when the player returns to the menu.
                if (menumode == 301 && result > record301)
                {
                    record301 = result;
                }
                if (menumode == 302 && result > record302)
                {
                    record302 = result;
                }
                if (menumode == 303 && result > record303)
                {
                    record303 = result;
                }
                if (menumode == 601 && result > record601)
                {
                    record601 = result;
                }
                if (menumode == 602 && result > record602)
                {
                    record602 = result;
                }
                if (menumode == 603 && result > record603)
                {
                    record603 = result;
                }
                if (menumode == 991 && result > record991)
                {
                    record991 = result;
                }
                if (menumode == 992 && result > record992)
                {
                    record992 = result;
                }
                if (menumode == 801 && result > record801)
                {
                    record801 = result;
                }
                if (menumode == 802 && result > record802)
                {
                    record802 = result;
                }
                if (menumode == 701 && result > record701)
                {
                    record701 = result;
                }
                if (menumode == 702 && result > record702)
                {
                    record702 = result;
                }
                if (menumode == 703 && result > record703)
                {
                    record703 = result;
                }
                if (menumode == 401 && result > record401)
                {
                    record401 = result;
                }
                if (menumode == 402 && result > record402)
                {
                    record402 = result;
                }
                // Like the return sound on the menu, the cheer plays only for scores above 3.
                if (sound == true && result > 3)
                {
                    soundCheer.Stop();
                    soundCheer.Play();
                }
            }
            // Stopping here, and not inside the 0 branch, also stops the timers for any tick that
            // arrives while no game is running.
            if (timeremaining == -1)
            {
                tmrBounce.Stop();
                tmr.Stop();
            }

        }

        #endregion
        #region Speed Math

        /// <summary>
        /// Fills the six answer buttons for Speed Math (1) or Card Count (3). Each slot first gets
        /// a fake from FakeAnswer, then one slot chosen at random from 0 to 5 is overwritten with
        /// eqAnswer. FakeAnswer leaves randomoffset equal to eqAnswer minus the fake, so eqAnswer -
        /// randomoffset gives the fake back. Fakes are not checked against each other or eqAnswer,
        /// so two buttons can show the same value, and any button whose value equals eqAnswer
        /// scores as correct.
        /// </summary>
        private void CreateAnswers()
        {

            if (menuexercise == 1)
            {
                FakeAnswer();
                answer1value = eqAnswer - randomoffset;
                btnSMA1.Content = answerUpdate;

                FakeAnswer();
                answer2value = eqAnswer - randomoffset;
                btnSMA2.Content = answerUpdate;

                FakeAnswer();
                answer3value = eqAnswer - randomoffset;
                btnSMA3.Content = answerUpdate;

                FakeAnswer();
                answer4value = eqAnswer - randomoffset;
                btnSMA4.Content = answerUpdate;

                FakeAnswer();
                answer5value = eqAnswer - randomoffset;
                btnSMA5.Content = answerUpdate;

                FakeAnswer();
                answer6value = eqAnswer - randomoffset;
                btnSMA6.Content = answerUpdate;

                randomanswer = random.Next(0, 6);
                if (randomanswer == 0)
                {
                    btnSMA1.Content = eqAnswer.ToString();
                    answer1value = eqAnswer;
                }
                if (randomanswer == 1)
                {
                    btnSMA2.Content = eqAnswer.ToString();
                    answer2value = eqAnswer;
                }
                if (randomanswer == 2)
                {
                    btnSMA3.Content = eqAnswer.ToString();
                    answer3value = eqAnswer;
                }
                if (randomanswer == 3)
                {
                    btnSMA4.Content = eqAnswer.ToString();
                    answer4value = eqAnswer;
                }
                if (randomanswer == 4)
                {
                    btnSMA5.Content = eqAnswer.ToString();
                    answer5value = eqAnswer;
                }
                if (randomanswer == 5)
                {
                    btnSMA6.Content = eqAnswer.ToString();
                    answer6value = eqAnswer;
                }
            }

            if (menuexercise == 3)
            {
                FakeAnswer();
                answer1value = eqAnswer - randomoffset;
                btnCCA1.Content = answerUpdate;

                FakeAnswer();
                answer2value = eqAnswer - randomoffset;
                btnCCA2.Content = answerUpdate;

                FakeAnswer();
                answer3value = eqAnswer - randomoffset;
                btnCCA3.Content = answerUpdate;

                FakeAnswer();
                answer4value = eqAnswer - randomoffset;
                btnCCA4.Content = answerUpdate;

                FakeAnswer();
                answer5value = eqAnswer - randomoffset;
                btnCCA5.Content = answerUpdate;

                FakeAnswer();
                answer6value = eqAnswer - randomoffset;
                btnCCA6.Content = answerUpdate;

                randomanswer = random.Next(0, 6);
                if (randomanswer == 0)
                {
                    btnCCA1.Content = eqAnswer.ToString();
                    answer1value = eqAnswer;
                }
                if (randomanswer == 1)
                {
                    btnCCA2.Content = eqAnswer.ToString();
                    answer2value = eqAnswer;
                }
                if (randomanswer == 2)
                {
                    btnCCA3.Content = eqAnswer.ToString();
                    answer3value = eqAnswer;
                }
                if (randomanswer == 3)
                {
                    btnCCA4.Content = eqAnswer.ToString();
                    answer4value = eqAnswer;
                }
                if (randomanswer == 4)
                {
                    btnCCA5.Content = eqAnswer.ToString();
                    answer5value = eqAnswer;
                }
                if (randomanswer == 5)
                {
                    btnCCA6.Content = eqAnswer.ToString();
                    answer6value = eqAnswer;
                }
            }

        }

        /// <summary>
        /// Makes one wrong-looking answer near eqAnswer. The offset is a random value from 0 to
        /// offsetlimit - 1, plus 2, minus offsetlimit / 3. That gives 1 to 4 when offsetlimit is 4,
        /// 1 to 5 when it is 5, and -2 to 9 for Card Count's 12, where 0 is possible. The offset is
        /// then added or subtracted at random.
        /// </summary>
        private void FakeAnswer()
        {
            if (menuexercise == 1 || menuexercise == 3)
            {
                randomoffset = random.Next(0, offsetlimit);
                randomoffset = randomoffset + 2 - (offsetlimit / 3);
                randomdirection = random.Next(0, 2);
                if (randomdirection == 0)
                {
                    truefake = eqAnswer - randomoffset;
                }
                if (randomdirection == 1)
                {
                    truefake = eqAnswer + randomoffset;
                }
                // A negative fake is turned positive unless that would make it equal the answer.
                // For example, eqAnswer 3 with offset 4 subtracted gives -1, shown as 1; eqAnswer
                // 2 with a fake of -2 stays -2, because 2 is the answer.
                if (truefake < 0)
                {
                    if (truefake * -1 != eqAnswer)
                    {
                        truefake = truefake * -1;
                    }
                }
                // Stores the signed distance so that callers can rebuild the fake as eqAnswer -
                // randomoffset.
                randomoffset = eqAnswer - truefake;
                answerUpdate = truefake.ToString();
            }
        }

        /// <summary>
        /// Counts a right answer and shows the feedback for the current game. Speed Math and
        /// Missing Signs show the finished equation with the true result and the tick. Card Count
        /// shows the tick and slides the cards out.
        /// </summary>
        private void CorrectAnswer()
        {
            if (menuexercise == 1)
            {
                correctcount++;
                // The operator comes from randomsign, which in Missing Signs is the sign the
                // player pressed.
                if (randomsign == 0)
                {
                    lblEquationComplete.Text = eqNum1 + "-" + eqNum2 + "=" + eqAnswer;
                }
                if (randomsign == 1)
                {
                    lblEquationComplete.Text = eqNum1 + "+" + eqNum2 + "=" + eqAnswer;
                }
                if (randomsign == 2)
                {
                    lblEquationComplete.Text = eqNum1 + "x" + eqNum2 + "=" + eqAnswer;
                }
                // The tick stays up until the next answer replaces it with the tick or the cross.
                imgSMCorrect.Visibility = Visibility.Visible;
                imgSMIncorrect.Visibility = Visibility.Collapsed;
            }
            if (menuexercise == 3)
            {
                correctcount++;
                imgCaCorrect.Visibility = Visibility.Visible;
                imgCaIncorrect.Visibility = Visibility.Collapsed;
                CardsOff();
            }
            if (menuexercise == 4)
            {
                correctcount++;
                if (randomsign == 0)
                {
                    lblMSComplete.Text = eqNum1 + " - " + eqNum2 + "=" + eqAnswer;
                }
                if (randomsign == 1)
                {
                    lblMSComplete.Text = eqNum1 + " + " + eqNum2 + "=" + eqAnswer;
                }
                if (randomsign == 2)
                {
                    lblMSComplete.Text = eqNum1 + " x " + eqNum2 + "=" + eqAnswer;
                }
                imgMSCorrect.Visibility = Visibility.Visible;
                imgMSIncorrect.Visibility = Visibility.Collapsed;
            }
            if (sound == true)
            {
                soundCorrect.Stop();
                soundCorrect.Play();
            }
        }

        /// <summary>
        /// Same as CorrectAnswer, but counts a miss and builds the equation with wronganswer, the
        /// value the player chose. In Missing Signs wronganswer equals eqAnswer, so the line shows
        /// the player's sign with the true result: for 3 x 4 = 12, pressing + shows "3 + 4=12".
        /// </summary>
        private void IncorrectAnswer()
        {
            if (menuexercise == 1)
            {
                incorrectcount++;
                if (randomsign == 0)
                {
                    lblEquationComplete.Text = eqNum1 + "-" + eqNum2 + "=" + wronganswer;
                }
                if (randomsign == 1)
                {
                    lblEquationComplete.Text = eqNum1 + "+" + eqNum2 + "=" + wronganswer;
                }
                if (randomsign == 2)
                {
                    lblEquationComplete.Text = eqNum1 + "x" + eqNum2 + "=" + wronganswer;
                }
                imgSMIncorrect.Visibility = Visibility.Visible;
                imgSMCorrect.Visibility = Visibility.Collapsed;
            }
            if (menuexercise == 3)
            {
                incorrectcount++;
                imgCaIncorrect.Visibility = Visibility.Visible;
                imgCaCorrect.Visibility = Visibility.Collapsed;
                CardsOff();
            }
            if (menuexercise == 4)
            {
                incorrectcount++;
                if (randomsign == 0)
                {
                    lblMSComplete.Text = eqNum1 + " - " + eqNum2 + "=" + wronganswer;
                }
                if (randomsign == 1)
                {
                    lblMSComplete.Text = eqNum1 + " + " + eqNum2 + "=" + wronganswer;
                }
                if (randomsign == 2)
                {
                    lblMSComplete.Text = eqNum1 + " x " + eqNum2 + "=" + wronganswer;
                }
                imgMSIncorrect.Visibility = Visibility.Visible;
                imgMSCorrect.Visibility = Visibility.Collapsed;
            }
            if(sound == true)
            {
                soundIncorrect.Stop();
                soundIncorrect.Play();
            }
        }

        /// <summary>
        /// Leaves a game. It hides the grid named by menuexercise, closes the results panel and
        /// resets the menu to its welcome state with the last score. The grid must be hidden before
        /// menuexercise is cleared to 0, because that value picks which grid to hide.
        /// </summary>
        private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
        {

            gridMainMenu.Visibility = Visibility.Visible;
            if (menuexercise == 1)
            {
                gridSpeedMath.Visibility = Visibility.Collapsed;
            }
            if (menuexercise == 2)
            {
                gridBalloonBurst.Visibility = Visibility.Collapsed;
            }
            if (menuexercise == 3)
            {
                gridCardCount.Visibility = Visibility.Collapsed;
            }
            if (menuexercise == 4)
            {
                gridMissingSigns.Visibility = Visibility.Collapsed;
            }
            if (menuexercise == 5)
            {
                gridColorChaos.Visibility = Visibility.Collapsed;
            }
            gridResults.Visibility = Visibility.Collapsed;
            gridDarken.Visibility = Visibility.Collapsed;
            menuexercise = 0;
            lblExerciseHeader.Content = "Welcome Back...";
            // result still holds the last game's score here, since only the Setup methods reset
            // it.
            lblExerciseDesc.Text = "You scored " + result.ToString() + " points. In the full versions of Brain App your performance would be analysed, your progress tracked, and a Brain App IQ score would be determined." + "\r\n" + "\r\n" + "Your score has been recorded on the Score Pad. Play again?";
            gridTime.Visibility = Visibility.Collapsed;
            gridDifficulty.Visibility = Visibility.Collapsed;
            btnBeginExercise.Visibility = Visibility.Collapsed;
            imgSource = new BitmapImage(uriIcon);
            imgExercise.Source = imgSource;
            // RefreshScores runs before SaveScores, and both read the record fields that
            // CountdownSeconds updated.
            RefreshScores();
            if (sound == true && result > 3)
            {
                soundReturn.Stop();
                soundReturn.Play();
            }
            SaveScores();
        }

        /// <summary>
        /// Starts Speed Math. It clears the counters, takes 30 or 60 seconds from the hundreds of
        /// menumode and the operand and offset limits from its last digit, copies the mode's best
        /// into record, starts the timer and deals the first equation.
        /// </summary>
        private void SetupSpeedMath()
        {

            result = 0;
            correctcount = 0;
            incorrectcount = 0;
            lblResultsExercise.Content = "Speed Math";

            // For example, 302 falls in 301 to 303: 30 seconds, Advanced, operands below 20,
            // offset spread 5, compared against record302.
            if (menumode >= 301 && menumode <= 303)
            {
                lblSMTime.Text = "30";
                timeremaining = 30;
                lblResultsTime.Content = "30 Seconds";
                if (menumode == 301)
                {
                    lblResultsDifficulty.Content = "Easy";
                    numberlimit = 10;
                    offsetlimit = 4;
                    record = record301;
                }
                if (menumode == 302)
                {
                    lblResultsDifficulty.Content = "Advanced";
                    numberlimit = 20;
                    offsetlimit = 5;
                    record = record302;
                }
                if (menumode == 303)
                {
                    lblResultsDifficulty.Content = "Genius";
                    numberlimit = 30;
                    offsetlimit = 5;
                    record = record303;
                }
            }

            if (menumode >= 601 && menumode <= 603)
            {
                lblSMTime.Text = "60";
                timeremaining = 60;
                lblResultsTime.Content = "60 Seconds";
                if (menumode == 601)
                {
                    lblResultsDifficulty.Content = "Easy";
                    numberlimit = 10;
                    offsetlimit = 4;
                    record = record601;
                }
                if (menumode == 602)
                {
                    lblResultsDifficulty.Content = "Advanced";
                    numberlimit = 20;
                    offsetlimit = 5;
                    record = record602;
                }
                if (menumode == 603)
                {
                    lblResultsDifficulty.Content = "Genius";
                    numberlimit = 30;
                    offsetlimit = 5;
                    record = record603;
                }
            }

            tmr.Start();
            lblEquationComplete.Text = "";
            imgSMCorrect.Visibility = Visibility.Collapsed;
            imgSMIncorrect.Visibility = Visibility.Collapsed;

            CreateEquation();

        }

        /// <summary>
        /// Deals one equation. The sign is chosen first, then operands are redrawn until they suit
        /// it. Subtraction needs eqNum2 &lt;= eqNum1 so the answer is not negative, 0 with 0 is
        /// never used, and multiplication keeps eqNum1 at most numberlimit / 3. With numberlimit
        /// 10, operands run from 0 to 9 and a product's eqNum1 from 0 to 3, so the largest product
        /// is 3 x 9 = 27.
        /// </summary>
        private void CreateEquation()
        {

            // The slide animation starts before the new text is set.
            TransitionEquation();


            randomsign = random.Next(0, 3);
            while (true)
            {
                eqNum1 = random.Next(0, numberlimit);
                eqNum2 = random.Next(0, numberlimit);
                if (eqNum2 > eqNum1)
                {
                    if (randomsign == 0)
                    {
                        continue;
                    }
                }
                if (eqNum2 == 0)
                {
                    if (eqNum1 == 0)
                    {
                        continue;
                    }
                }
                if (eqNum1 > (numberlimit / 3))
                {
                    if (randomsign == 2)
                    {
                        continue;
                    }
                }
                break;
            }

            if (randomsign == 0)
            {
                eqAnswer = eqNum1 - eqNum2;
            }
            if (randomsign == 1)
            {
                eqAnswer = eqNum1 + eqNum2;
            }
            if (randomsign == 2)
            {
                eqAnswer = eqNum1 * eqNum2;
            }

            // CreateAnswers needs eqAnswer, so it runs only after the result has been computed.
            CreateAnswers();

            if (randomsign == 0)
            {
                lblEquation.Text = eqNum1 + "-" + eqNum2 + "=?";
            }
            if (randomsign == 1)
            {
                lblEquation.Text = eqNum1 + "+" + eqNum2 + "=?";
            }
            if (randomsign == 2)
            {
                lblEquation.Text = eqNum1 + "x" + eqNum2 + "=?";
            }

        }

        /// <summary>
        /// Resets both off-screen panels to their starting widths and runs the slide storyboard for
        /// a new equation.
        /// </summary>
        private void TransitionEquation()
        {
            gridOffLeft.Width = 804;
            gridOffRight.Width = 2200;
            TransitionEquationStoryBoard.Begin();
        }

        /// <summary>
        /// Each answer button compares its stored value with eqAnswer, scores the click, and deals
        /// the next equation straight away. Speed Math has no delay and never disables its buttons.
        /// </summary>
        private void btnSMA1_Click(object sender, RoutedEventArgs e)
        {
            
            lblEquationComplete.Text = lblEquationComplete.Text + answer1value;
            wronganswer = answer1value;
            if (answer1value == eqAnswer)
            {
                CorrectAnswer();
            }
            if (answer1value != eqAnswer)
            {
                IncorrectAnswer();
            }
            CreateEquation();
        }

        private void btnSMA2_Click(object sender, RoutedEventArgs e)
        {
            
            lblEquationComplete.Text = lblEquationComplete.Text + answer2value;
            wronganswer = answer2value;
            if (answer2value == eqAnswer)
            {
                CorrectAnswer();
            }
            if (answer2value != eqAnswer)
            {
                IncorrectAnswer();
            }
            CreateEquation();
        }

        private void btnSMA3_Click(object sender, RoutedEventArgs e)
        {
            lblEquationComplete.Text = lblEquationComplete.Text + answer3value;
            wronganswer = answer3value;
            if (answer3value == eqAnswer)
            {
                CorrectAnswer();
            }
            if (answer3value != eqAnswer)
            {
                IncorrectAnswer();
            }
            CreateEquation();
        }

        private void btnSMA4_Click(object sender, RoutedEventArgs e)
        {
            lblEquationComplete.Text = lblEquationComplete.Text + answer4value;
            wronganswer = answer4value;
            if (answer4value == eqAnswer)
            {
                CorrectAnswer();
            }
            if (answer4value != eqAnswer)
            {
                IncorrectAnswer();
            }
            CreateEquation();
        }

        private void btnSMA5_Click(object sender, RoutedEventArgs e)
        {
            lblEquationComplete.Text = lblEquationComplete.Text + answer5value;
            wronganswer = answer5value;
            if (answer5value == eqAnswer)
            {
                CorrectAnswer();
            }
            if (answer5value != eqAnswer)
            {
                IncorrectAnswer();
            }
            CreateEquation();
        }

        private void btnSMA6_Click(object sender, RoutedEventArgs e)
        {
            lblEquationComplete.Text = lblEquationComplete.Text + answer6value;
            wronganswer = answer6value;
            if (answer6value == eqAnswer)
            {
                CorrectAnswer();
            }
            if (answer6value != eqAnswer)
            {
                IncorrectAnswer();
            }
            CreateEquation();
        }

        /// <summary>
        /// Flips sound and swaps the button's label and picture to match. Every sound in the class
        /// checks this flag before playing.
        /// </summary>
        private void btnSoundToggle_Click(object sender, RoutedEventArgs e)
        {
            if (sound == true)
            {
                sound = false;
                lblSoundToggle.Content = "Sound Off";
                btnSoundToggle.Background = brushSoundOff;
            }
            else
            {
                sound = true;
                lblSoundToggle.Content = "Sound On";
                btnSoundToggle.Background = brushSoundOn;
            }

        }

        #endregion
        #region Balloon Burst

        /// <summary>
        /// Starts Balloon Burst for 60 seconds. It clears the counters, takes the mode's best,
        /// deals the first set, and starts both the countdown and the bounce timer.
        /// </summary>
        private void SetupBalloonBurst()
        {

            result = 0;
            correctcount = 0;
            incorrectcount = 0;
            timeremaining = 60;
            lblResultsExercise.Content = "Balloon Burst";
            lblResultsTime.Content = "60 Seconds";
            lblBBTime.Text = "60";

            if (menumode == 991)
            {
                lblResultsDifficulty.Content = "Easy";
                record = record991;
            }
            if (menumode == 992)
            {
                lblResultsDifficulty.Content = "Advanced";
                record = record992;
            }

            RefreshBalloons();
            // Both timers start together, and CountdownSeconds stops both when the game ends.
            tmr.Start();
            tmrBounce.Start();
        }

        /// <summary>
        /// Deals a new set of three balloons. It fades out any tick or cross still fully shown,
        /// picks the numbers, clears the popped flags, resets the heights, shows all three balloons
        /// and picks the order. The entry animation then runs, and the order indicator moves only
        /// if its width does not already match the chosen order.
        /// </summary>
        private void RefreshBalloons()
        {

            if (imgBBIncorrect.Opacity == 1 || imgBBCorrect.Opacity == 1)
            {
                FadeBBMarkingStoryBoard.Begin();
            }

            // Next excludes its upper bound, so numbers run from 1 to 98. Repeats are possible,
            // and ties still work because the click checks use <= and >=.
            b1value = random.Next(1,99);
            b2value = random.Next(1,99);
            b3value = random.Next(1,99);
            lblB1.Text = b1value.ToString();
            lblB2.Text = b2value.ToString();
            lblB3.Text = b3value.ToString();
            b1popped = false;
            b2popped = false;
            b3popped = false;

            gridB1.Height = 740;
            gridB2.Height = 710;
            gridB3.Height = 760;
            gridB1.Visibility = Visibility.Visible;
            gridB2.Visibility = Visibility.Visible;
            gridB3.Visibility = Visibility.Visible;

            if (menumode == 992 || menumode == 991)
            {
                SetBalloonDirection();

            }
            
            RefreshBalloonsStoryBoard.Begin();
            // Low2High runs unless gridLowest already has width 181, and High2Low unless it
            // already has 412, so the indicator animates only when the order changes.
            if (reverseballoons == false)
            {
                if (gridLowest.Width != 181)
                {
                    Low2HighStoryBoard.Begin();
                }
            }
            else if (reverseballoons == true && menumode == 992)
            {
                if (gridLowest.Width != 412)
                {
                    High2LowStoryBoard.Begin();
                }
            }

        }

        /// <summary>
        /// Advanced (992) picks the order at random for every set, which is how the order changes
        /// mid-game. Easy (991) always pops lowest first.
        /// </summary>
        private void SetBalloonDirection()
        {
            if (menumode == 992)
            {
                temp = random.Next(0, 2);
                if (temp == 0)
                {
                    reverseballoons = false;
                }
                else if (temp == 1)
                {
                    reverseballoons = true;
                }
            }
            if (menumode == 991)
            {
                reverseballoons = false;
            }
        }

        /// <summary>
        /// A point is earned for each finished set of three, not for each balloon.
        /// </summary>
        private void CorrectBalloon()
        {
            if(sound == true)
            {
                soundCorrect.Stop();
                soundCorrect.Play();
            }
            correctcount++;
        }

        /// <summary>
        /// Any wrong pop ends the set. All three balloons vanish, a miss is counted, the cross
        /// shows, the colors change while the balloons are hidden, and a fresh set arrives 700 ms
        /// later.
        /// </summary>
        private void IncorrectBalloon()
        {
            gridB1.Visibility = Visibility.Collapsed;
            gridB2.Visibility = Visibility.Collapsed;
            gridB3.Visibility = Visibility.Collapsed;
            if (sound == true)
            {
                soundIncorrect.Stop();
                soundIncorrect.Play();
            }
            incorrectcount++;
            imgBBIncorrect.Opacity = 1;
            ColorBalloons();
            Perform(() => RefreshBalloons(), 700);
        }

        /// <summary>
        /// Picks one of seven fixed color sets for the three balloons. Labels go back to white
        /// first and turn black only on white and yellow balloons, so a black label from the last
        /// set never stays on a darker balloon.
        /// </summary>
        private void ColorBalloons()
        {
            ballooncolor = random.Next(0, 7);
            lblB1.Foreground = new SolidColorBrush(Colors.White);
            lblB2.Foreground = new SolidColorBrush(Colors.White);
            lblB3.Foreground = new SolidColorBrush(Colors.White);

            if (ballooncolor == 0)
            {
                btnB1.Background = brushRedBalloon;
                btnB2.Background = brushWhiteBalloon;
                lblB2.Foreground = new SolidColorBrush(Colors.Black);
                btnB3.Background = brushYellowBalloon;
                lblB3.Foreground = new SolidColorBrush(Colors.Black);
            }
            if (ballooncolor == 1)
            {
                btnB1.Background = brushGreenBalloon;
                btnB2.Background = brushBlueBalloon;
                btnB3.Background = brushRedBalloon;
            }
            if (ballooncolor == 2)
            {
                btnB1.Background = brushPinkBalloon;
                btnB2.Background = brushGreenBalloon;
                btnB3.Background = brushPurpleBalloon;
            }
            if (ballooncolor == 3)
            {
                btnB1.Background = brushWhiteBalloon;
                lblB1.Foreground = new SolidColorBrush(Colors.Black);
                btnB2.Background = brushYellowBalloon;
                lblB2.Foreground = new SolidColorBrush(Colors.Black);
                btnB3.Background = brushPinkBalloon;
            }
            if (ballooncolor == 4)
            {
                btnB1.Background = brushBlueBalloon;
                btnB2.Background = brushRedBalloon;
                btnB3.Background = brushWhiteBalloon;
                lblB3.Foreground = new SolidColorBrush(Colors.Black);
            }
            if (ballooncolor == 5)
            {
                btnB1.Background = brushPurpleBalloon;
                btnB2.Background = brushGreenBalloon;
                btnB3.Background = brushBlueBalloon;
            }
            if (ballooncolor == 6)
            {
                btnB1.Background = brushPinkBalloon;
                btnB2.Background = brushYellowBalloon;
                lblB2.Foreground = new SolidColorBrush(Colors.Black);
                btnB3.Background = brushPurpleBalloon;
            }
        }

        /// <summary>
        /// A balloon is right if it is the lowest of those still unpopped, or the highest when
        /// reversed. With both others popped it is right; with one popped it is compared with the
        /// remaining one; with none popped it is compared with both. Example with values 40, 12 and
        /// 75: B2 first (12 &lt;= 40 and 12 &lt;= 75), then B1 (40 &lt;= 75), then B3 with both
        /// others popped.
        /// </summary>
        private void btnB1_Click(object sender, RoutedEventArgs e)
        {
            
            correctballoon = false;
            if (reverseballoons == false)
            {
                if (b2popped == true && b3popped == true)
                {
                    correctballoon = true;
                }
                if (b2popped == true && b3popped == false || b2popped == false && b3popped == true)
                {
                    if (b2popped == true && b3popped == false )
                    {
                        if (b1value <= b3value)
                        {
                            correctballoon = true;
                        }
                    }
                    if (b2popped == false && b3popped == true)
                    {
                        if (b1value <= b2value)
                        {
                            correctballoon = true;
                        }
                    }
                }
                if (b1popped == false && b2popped == false && b3popped == false)
                {
                    if (b1value <= b2value && b1value <= b3value)
                    {
                        correctballoon = true;
                    }
                }
            }
            if (reverseballoons == true)
            {
                if (b2popped == true && b3popped == true)
                {
                    correctballoon = true;
                }
                if (b2popped == true && b3popped == false || b2popped == false && b3popped == true)
                {
                    if (b2popped == true && b3popped == false)
                    {
                        if (b1value >= b3value)
                        {
                            correctballoon = true;
                        }
                    }
                    if (b2popped == false && b3popped == true)
                    {
                        if (b1value >= b2value)
                        {
                            correctballoon = true;
                        }
                    }
                }
                if (b1popped == false && b2popped == false && b3popped == false)
                {
                    if (b1value >= b2value && b1value >= b3value)
                    {
                        correctballoon = true;
                    }
                }
            }
            // A right pop hides this balloon. If it was the last of the three, the tick shows, the
            // colors change, the point is counted and a new set follows 500 ms later.
            if (correctballoon == true)
            {
                if(sound == true)
                {
                    soundBurst.Stop();
                    soundBurst.Play();
                }
                b1popped = true;
                gridB1.Visibility = Visibility.Collapsed;
                if (b1popped == true && b2popped == true && b3popped == true)
                {
                    imgBBCorrect.Opacity = 1;
                    ColorBalloons();
                    Perform(() => RefreshBalloons(), 500);
                    this.CorrectBalloon();
                }
            }
            if (correctballoon == false)
            {
                this.IncorrectBalloon();
            }
        }

        /// <summary>
        /// Same rule as btnB1_Click, seen from balloon 2.
        /// </summary>
        private void btnB2_Click(object sender, RoutedEventArgs e)
        {
            
            correctballoon = false;
            if (reverseballoons == false)
            {
                if (b1popped == true && b3popped == true)
                {
                    correctballoon = true;
                }
                if (b1popped == true && b3popped == false || b1popped == false && b3popped == true)
                {
                    if (b1popped == true && b3popped == false)
                    {
                        if (b2value <= b3value)
                        {
                            correctballoon = true;
                        }
                    }
                    if (b1popped == false && b3popped == true)
                    {
                        if (b2value <= b1value)
                        {
                            correctballoon = true;
                        }
                    }
                }
                if (b2popped == false && b1popped == false && b3popped == false)
                {
                    if (b2value <= b1value && b2value <= b3value)
                    {
                        correctballoon = true;
                    }
                }
            }
            if (reverseballoons == true)
            {
                if (b1popped == true && b3popped == true)
                {
                    correctballoon = true;
                }
                if (b1popped == true && b3popped == false || b1popped == false && b3popped == true)
                {
                    if (b1popped == true && b3popped == false)
                    {
                        if (b2value >= b3value)
                        {
                            correctballoon = true;
                        }
                    }
                    if (b1popped == false && b3popped == true)
                    {
                        if (b2value >= b1value)
                        {
                            correctballoon = true;
                        }
                    }
                }
                if (b2popped == false && b1popped == false && b3popped == false)
                {
                    if (b2value >= b1value && b2value >= b3value)
                    {
                        correctballoon = true;
                    }
                }
            }
            if (correctballoon == true)
            {
                if(sound == true)
                {
                    soundBurst.Stop();
                    soundBurst.Play();
                }
                b2popped = true;
                gridB2.Visibility = Visibility.Collapsed;
                if (b1popped == true && b2popped == true && b3popped == true)
                {
                    imgBBCorrect.Opacity = 1;
                    ColorBalloons();
                    Perform(() => RefreshBalloons(), 500);
                    this.CorrectBalloon();
                }
            }
            if (correctballoon == false)
            {
                this.IncorrectBalloon();
            }
        }

        /// <summary>
        /// Same rule as btnB1_Click, seen from balloon 3.
        /// </summary>
        private void btnB3_Click(object sender, RoutedEventArgs e)
        {
            
            correctballoon = false;
            if (reverseballoons == false)
            {
                if (b1popped == true && b2popped == true)
                {
                    correctballoon = true;
                }
                if (b1popped == true && b2popped == false || b1popped == false && b2popped == true)
                {
                    if (b1popped == true && b2popped == false)
                    {
                        if (b3value <= b2value)
                        {
                            correctballoon = true;
                        }
                    }
                    if (b1popped == false && b2popped == true)
                    {
                        if (b3value <= b1value)
                        {
                            correctballoon = true;
                        }
                    }
                }
                if (b2popped == false && b1popped == false && b3popped == false)
                {
                    if (b3value <= b1value && b3value <= b2value)
                    {
                        correctballoon = true;
                    }
                }
            }
            if (reverseballoons == true)
            {
                if (b1popped == true && b2popped == true)
                {
                    correctballoon = true;
                }
                if (b1popped == true && b2popped == false || b1popped == false && b2popped == true)
                {
                    if (b1popped == true && b2popped == false)
                    {
                        if (b3value >= b2value)
                        {
                            correctballoon = true;
                        }
                    }
                    if (b1popped == false && b2popped == true)
                    {
                        if (b3value >= b1value)
                        {
                            correctballoon = true;
                        }
                    }
                }
                if (b2popped == false && b1popped == false && b3popped == false)
                {
                    if (b3value >= b1value && b3value >= b2value)
                    {
                        correctballoon = true;
                    }
                }
            }
            if (correctballoon == true)
            {
                if(sound == true)
                {
                    soundBurst.Stop();
                    soundBurst.Play();
                }
                b3popped = true;
                gridB3.Visibility = Visibility.Collapsed;
                if (b1popped == true && b2popped == true && b3popped == true)
                {
                    imgBBCorrect.Opacity = 1;
                    ColorBalloons();
                    Perform(() => RefreshBalloons(), 500);
                    this.CorrectBalloon();
                }
            }
            if (correctballoon == false)
            {
                this.IncorrectBalloon();
            }
        }

        /// <summary>
        /// Bobs the balloons one pixel per tick in a six-step cycle. Over steps 0 to 5 each balloon
        /// moves three pixels one way and three back; balloon 1 goes -1, -1, -1, +1, +1, +1.
        /// Heights therefore return to where the cycle began every six ticks, which is 0.72
        /// seconds.
        /// </summary>
        private void BounceLevel(object sender, EventArgs e)
        {
            
            if (bouncevalue == 0)
            {
                gridB1.Height = gridB1.Height - 1;
                gridB2.Height = gridB2.Height + 1;
                gridB3.Height = gridB3.Height - 1;
                bouncevalue = 1;
            }
            else if (bouncevalue == 1)
            {
                gridB1.Height = gridB1.Height - 1;
                gridB2.Height = gridB2.Height + 1;
                gridB3.Height = gridB3.Height + 1;
                bouncevalue = 2;
            }
            else if (bouncevalue == 2)
            {
                gridB1.Height = gridB1.Height - 1;
                gridB2.Height = gridB2.Height + 1;
                gridB3.Height = gridB3.Height + 1;
                bouncevalue = 3;
            }
            else if (bouncevalue == 3)
            {
                gridB1.Height = gridB1.Height + 1;
                gridB2.Height = gridB2.Height - 1;
                gridB3.Height = gridB3.Height + 1;
                bouncevalue = 4;
            }
            else if (bouncevalue == 4)
            {
                gridB1.Height = gridB1.Height + 1;
                gridB2.Height = gridB2.Height - 1;
                gridB3.Height = gridB3.Height - 1;
                bouncevalue = 5;
            }
            else if (bouncevalue == 5)
            {
                gridB1.Height = gridB1.Height + 1;
                gridB2.Height = gridB2.Height - 1;
                gridB3.Height = gridB3.Height - 1;
                bouncevalue = 0;
            }
        }

        #endregion
        #region Card Count

        /// <summary>
        /// Starts Card Count for 60 seconds. offsetlimit 12 gives FakeAnswer the wider spread used
        /// for card totals.
        /// </summary>
        private void SetupCardCount()
        {

            result = 0;
            correctcount = 0;
            incorrectcount = 0;
            timeremaining = 60;
            lblResultsExercise.Content = "Card Count";
            lblResultsTime.Content = "60 Seconds";
            lblCaTime.Text = "60";
            offsetlimit = 12;

            if (menumode == 801)
            {
                // The extra instructions label appears only in Advanced, where values run up to
                // 13.
                lblCardsInstructions.Visibility = Visibility.Collapsed;
                lblResultsDifficulty.Content = "Easy";
                record = record801;
            }
            if (menumode == 802)
            {
                lblCardsInstructions.Visibility = Visibility.Visible;
                lblResultsDifficulty.Content = "Advanced";
                record = record802;
            }

            CreateCards();
            tmr.Start();
        }

        /// <summary>
        /// Deals three cards and their answers. The cards slide in after 300 ms, and the answer
        /// buttons stay off until EnableButtons runs at 600 ms.
        /// </summary>
        private void CreateCards()
        {
            // Cleared at once so that clicks made while a deal is under way are ignored.
            buttonsenabled = false;
            gridCard1.Width = 217;
            gridCard2.Width = 217;
            gridCard3.Width = 217;
            // Easy draws 2 to 10 and Advanced 1 to 13, since Next excludes its upper bound.
            if (menumode == 801)
            {
                card1value = random.Next(2,11);
                card2value = random.Next(2, 11);
                card3value = random.Next(2, 11);
            }
            if (menumode == 802)
            {
                card1value = random.Next(1,14);
                card2value = random.Next(1, 14);
                card3value = random.Next(1, 14);
            }
            cardsuit = random.Next(1,5);
            if (cardsuit == 1)
            {
                card1filename = "cardh" + card1value.ToString() + ".png";
            }
            if (cardsuit == 2)
            {
                card1filename = "cardd" + card1value.ToString() + ".png";
            }
            if (cardsuit == 3)
            {
                card1filename = "cards" + card1value.ToString() + ".png";
            }
            if (cardsuit == 4)
            {
                card1filename = "cardc" + card1value.ToString() + ".png";
            }

            // Card 2's suit is redrawn until its file name differs from card 1's, so the same card
            // never appears twice; this can only loop when the values match. With four suits and
            // three cards a free suit always exists, so both loops end.
            do 
            {

            cardsuit = random.Next(1,5);
            if (cardsuit == 1)
            {
                card2filename = "cardh" + card2value.ToString() + ".png";
            }
            if (cardsuit == 2)
            {
                card2filename = "cardd" + card2value.ToString() + ".png";
            }
            if (cardsuit == 3)
            {
                card2filename = "cards" + card2value.ToString() + ".png";
            }
            if (cardsuit == 4)
            {
                card2filename = "cardc" + card2value.ToString() + ".png";
            }
            }
            while (card2filename == card1filename);

            do
            {
                cardsuit = random.Next(1,5);
                if (cardsuit == 1)
                {
                    card3filename = "cardh" + card3value.ToString() + ".png";
                }
                if (cardsuit == 2)
                {
                    card3filename = "cardd" + card3value.ToString() + ".png";
                }
                if (cardsuit == 3)
                {
                    card3filename = "cards" + card3value.ToString() + ".png";
                }
                if (cardsuit == 4)
                {
                    card3filename = "cardc" + card3value.ToString() + ".png";
                }
            }
            while (card3filename == card1filename || card3filename == card2filename);

            // For example, cards of 7, 10 and 3 give an eqAnswer of 20.
            eqAnswer = card1value + card2value + card3value;

            CreateAnswers();

            imgCard1.Source = null;
            imgCard2.Source = null;
            imgCard3.Source = null;

            // The same three bitmap objects are reused for every deal; only their UriSource
            // changes.
            bmpcard1.UriSource = new Uri("Images/Cards/" + card1filename, UriKind.Relative);
            imgCard1.Source = bmpcard1;
            bmpcard2.UriSource = new Uri("Images/Cards/" + card2filename, UriKind.Relative);
            imgCard2.Source = bmpcard2;
            bmpcard3.UriSource = new Uri("Images/Cards/" + card3filename, UriKind.Relative);
            imgCard3.Source = bmpcard3;

            // Both delays count from this moment: the cards appear at 300 ms and answers are
            // accepted from 600 ms.
            Perform(() => CardsOn(), 300);
            Perform(() => EnableButtons(), 600);
        }

        /// <summary>
        /// Reopens the Card Count answer buttons and hides the last tick or cross.
        /// </summary>
        private void EnableButtons()
        {
            buttonsenabled = true;
            imgCaCorrect.Visibility = Visibility.Collapsed;
            imgCaIncorrect.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Resets the card widths, plays the deal sound and runs the slide-in storyboard.
        /// </summary>
        private void CardsOn()
        {
            gridCard1.Width = 217;
            gridCard2.Width = 217;
            gridCard3.Width = 217;
            if(sound == true)
            {
                soundCards.Stop();
                soundCards.Play();
            }
            CardsOnStoryBoard.Begin();
        }

        /// <summary>
        /// Locks the answer buttons before the slide-out, so a second click cannot score the same
        /// deal twice.
        /// </summary>
        private void CardsOff()
        {
            buttonsenabled = false;
            CardsOffStoryBoard.Begin();
        }

        /// <summary>
        /// Ignored while a deal is under way. Otherwise it scores the click, which also slides the
        /// cards out, and deals again 300 ms later. Adding CreateCards' own 600 ms, the next click
        /// is accepted about 900 ms after this one.
        /// </summary>
        private void btnCCA1_Click(object sender, RoutedEventArgs e)
        {
            
            if (buttonsenabled == true)
                {
                wronganswer = answer1value;
                if (answer1value == eqAnswer)
                {
                    this.CorrectAnswer();
                }
                else
                {
                    this.IncorrectAnswer();
                }
                Perform(() => CreateCards(), 300);
            }
        }

        /// <summary>
        /// Same as btnCCA1_Click for the second answer button.
        /// </summary>
        private void btnCCA2_Click(object sender, RoutedEventArgs e)
        {
            
            if (buttonsenabled == true)
            {
                wronganswer = answer2value;
                if (answer2value == eqAnswer)
                {
                    this.CorrectAnswer();
                }
                else
                {
                    this.IncorrectAnswer();
                }
                Perform(() => CreateCards(), 300);
            }
        }

        /// <summary>
        /// Same as btnCCA1_Click for the third answer button.
        /// </summary>
        private void btnCCA3_Click(object sender, RoutedEventArgs e)
        {
            
            if (buttonsenabled == true)
            {
                wronganswer = answer3value;
                if (answer3value == eqAnswer)
                {
                    this.CorrectAnswer();
                }
                else
                {
                    this.IncorrectAnswer();
                }
                Perform(() => CreateCards(), 300);
            }
        }

        /// <summary>
        /// Same as btnCCA1_Click for the fourth answer button.
        /// </summary>
        private void btnCCA4_Click(object sender, RoutedEventArgs e)
        {
            
            if (buttonsenabled == true)
            {
                wronganswer = answer4value;
                if (answer4value == eqAnswer)
                {
                    this.CorrectAnswer();
                }
                else
                {
                    this.IncorrectAnswer();
                }
                Perform(() => CreateCards(), 300);
            }
        }

        /// <summary>
        /// Same as btnCCA1_Click for the fifth answer button.
        /// </summary>
        private void btnCCA5_Click(object sender, RoutedEventArgs e)
        {
            
            if (buttonsenabled == true)
            {
                wronganswer = answer5value;
                if (answer5value == eqAnswer)
                {
                    this.CorrectAnswer();
                }
                else
                {
                    this.IncorrectAnswer();
                }
                Perform(() => CreateCards(), 300);
            }
        }

        /// <summary>
        /// Same as btnCCA1_Click for the sixth answer button.
        /// </summary>
        private void btnCCA6_Click(object sender, RoutedEventArgs e)
        {
            
            if (buttonsenabled == true)
            {
                wronganswer = answer6value;
                if (answer6value == eqAnswer)
                {
                    this.CorrectAnswer();
                }
                else
                {
                    this.IncorrectAnswer();
                }
                Perform(() => CreateCards(), 300);
            }
        }

        #endregion
        #region Missing Signs

        /// <summary>
        /// Each difficulty uses the limits that Speed Math uses for it.
        /// </summary>
        private void SetupMissingSigns()
        {
            
            // Missing Signs always runs for 60 seconds; only the last digit of menumode varies the
            // settings below.
            result = 0;
            correctcount = 0;
            incorrectcount = 0;
            lblResultsExercise.Content = "Missing Signs";
            lblMSTime.Text = "60";
            timeremaining = 60;
            lblResultsTime.Content = "60 Seconds";
            if (menumode == 701)
            {
                lblResultsDifficulty.Content = "Easy";
                numberlimit = 10;
                offsetlimit = 4;
                record = record701;
            }
            if (menumode == 702)
            {
                lblResultsDifficulty.Content = "Advanced";
                numberlimit = 20;
                offsetlimit = 5;
                record = record702;
            }
            if (menumode == 703)
            {
                lblResultsDifficulty.Content = "Genius";
                numberlimit = 30;
                offsetlimit = 5;
                record = record703;
            }
            tmr.Start();
            lblMSComplete.Text = "";
            imgMSCorrect.Visibility = Visibility.Collapsed;
            imgMSIncorrect.Visibility = Visibility.Collapsed;
            // The first equation is dealt only after the timer has started and the feedback has
            // been cleared.
            CreateMissingSign();

        }

        /// <summary>
        /// Builds an equation by the same rules as CreateEquation, but shows both numbers and the
        /// result with a box where the sign goes. randomsign records the sign used, though the
        /// buttons test the numbers rather than this value.
        /// </summary>
        private void CreateMissingSign()
        {

            TransitionMissingSign();

            randomsign = random.Next(0, 3);
            while (true)
            {
                eqNum1 = random.Next(0, numberlimit);
                eqNum2 = random.Next(0, numberlimit);
                if (eqNum2 > eqNum1)
                {
                    if (randomsign == 0)
                    {
                        continue;
                    }
                }
                if (eqNum2 == 0)
                {
                    if (eqNum1 == 0)
                    {
                        continue;
                    }
                }
                if (eqNum1 > (numberlimit / 3))
                {
                    if (randomsign == 2)
                    {
                        continue;
                    }
                }
                break;
            }

            if (randomsign == 0)
            {
                eqAnswer = eqNum1 - eqNum2;
            }
            if (randomsign == 1)
            {
                eqAnswer = eqNum1 + eqNum2;
            }
            if (randomsign == 2)
            {
                eqAnswer = eqNum1 * eqNum2;
            }

            lblMSEquation.Text = eqNum1 + " ▢ " + eqNum2 + "=" + eqAnswer;
        }

        private void TransitionMissingSign()
        {
            gridMSOffLeft.Width = 804;
            gridMSOffRight.Width = 2200;
            TransitionMissingSignStoryBoard.Begin();
        }

        /// <summary>
        /// Any sign that makes the equation true is accepted, because the check uses the numbers.
        /// For example, 2 ▢ 2 = 4 accepts both + and x, and 5 ▢ 0 = 5 accepts both + and -.
        /// randomsign is set to the pressed sign so that the feedback shows it.
        /// </summary>
        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            randomsign = 1;
            wronganswer = eqAnswer;
            
            if (eqNum1 + eqNum2 == eqAnswer)
            {
                this.CorrectAnswer();
            }
            else
            {
                this.IncorrectAnswer();
            }
            CreateMissingSign();
            TransitionMissingSign();
        }

        /// <summary>
        /// Same as btnPlus_Click, testing multiplication.
        /// </summary>
        private void btnMulti_Click(object sender, RoutedEventArgs e)
        {
            
            randomsign = 2;
            wronganswer = eqAnswer;
            if (eqNum1 * eqNum2 == eqAnswer)
            {
                this.CorrectAnswer();
            }
            else
            {
                this.IncorrectAnswer();
            }
            CreateMissingSign();
            TransitionMissingSign();
        }

        /// <summary>
        /// Same as btnPlus_Click, testing subtraction.
        /// </summary>
        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            
            randomsign = 0;
            wronganswer = eqAnswer;
            if (eqNum1 - eqNum2 == eqAnswer)
            {
                this.CorrectAnswer();
            }
            else
            {
                this.IncorrectAnswer();
            }
            CreateMissingSign();
            TransitionMissingSign();
        }

        #endregion
        #region Color Chaos

        /// <summary>
        /// Starts Color Chaos for 60 seconds. Easy shows the three-button row with colorlimit 3,
        /// and Advanced shows the five-button row with colorlimit 5. Both rows are hidden first so
        /// that only one ends up visible.
        /// </summary>
        private void SetupColorChaos()
        {

            result = 0;
            correctcount = 0;
            incorrectcount = 0;
            timeremaining = 60;
            lblResultsExercise.Content = "Color Chaos";
            lblResultsTime.Content = "60 Seconds";
            lblCoTime.Text = "60";
            offsetlimit = 12;
            gridButtons3.Visibility = Visibility.Collapsed;
            gridButtons5.Visibility = Visibility.Collapsed;
            if (menumode == 401)
            {
                lblResultsDifficulty.Content = "Easy";
                record = record401;
                colorlimit = 3;
                gridButtons3.Visibility = Visibility.Visible;
            }
            if (menumode == 402)
            {
                lblResultsDifficulty.Content = "Advanced";
                record = record402;
                colorlimit = 5;
                gridButtons5.Visibility = Visibility.Visible;
            }


            CreateColor();
            tmr.Start();
        }

        /// <summary>
        /// Deals one word. It hides the marks, shows one of the five word labels at random, and
        /// picks the word and its ink separately from the first colorlimit colors, storing the ink
        /// index in color. Because the draws are independent, word and ink may match, such as "Red"
        /// in red. On Easy, Next(1, 4) gives 1 to 3, so only red, green and blue occur.
        /// </summary>
        private void CreateColor()
        {

            imgCoCorrect.Opacity = 0;
            imgCoIncorrect.Opacity = 0;
            lblWord1.Visibility = Visibility.Collapsed;
            lblWord2.Visibility = Visibility.Collapsed;
            lblWord3.Visibility = Visibility.Collapsed;
            lblWord4.Visibility = Visibility.Collapsed;
            lblWord5.Visibility = Visibility.Collapsed;
            temp = random.Next(0,5);
            if (temp == 0)
            {
                lblWord1.Visibility = Visibility.Visible;
            }
            if (temp == 1)
            {
                lblWord2.Visibility = Visibility.Visible;
            }
            if (temp == 2)
            {
                lblWord3.Visibility = Visibility.Visible;
            }
            if (temp == 3)
            {
                lblWord4.Visibility = Visibility.Visible;
            }
            if (temp == 4)
            {
                lblWord5.Visibility = Visibility.Visible;
            }

            temp = random.Next(1,colorlimit+1);
            if (temp == 1)
            {
                lblWord1.Text = "Red";
            }
            if (temp == 2)
            {
                lblWord1.Text = "Green";
            }
            if (temp == 3)
            {
                lblWord1.Text = "Blue";
            }
            if (temp == 4)
            {
                lblWord1.Text = "Yellow";
            }
            if (temp == 5)
            {
                lblWord1.Text = "Purple";
            }
            // All five labels get the same word and ink, so whichever one is visible is ready.
            lblWord2.Text = lblWord1.Text;
            lblWord3.Text = lblWord1.Text;
            lblWord4.Text = lblWord1.Text;
            lblWord5.Text = lblWord1.Text;

            temp = random.Next(1,colorlimit+1);
            if (temp == 1)
            {
                lblWord1.Foreground = new SolidColorBrush(Colors.Red);
            }
            if (temp == 2)
            {
                lblWord1.Foreground = new SolidColorBrush(Colors.Green);
            }
            if (temp == 3)
            {
                lblWord1.Foreground = new SolidColorBrush(Colors.Blue);
            }
            if (temp == 4)
            {
                lblWord1.Foreground = new SolidColorBrush(Colors.Yellow);
            }
            if (temp == 5)
            {
                lblWord1.Foreground = new SolidColorBrush(Colors.Purple);
            }
            lblWord2.Foreground = lblWord1.Foreground;
            lblWord3.Foreground = lblWord1.Foreground;
            lblWord4.Foreground = lblWord1.Foreground;
            lblWord5.Foreground = lblWord1.Foreground;

            color = temp;
            // Clicks are accepted again only once the new word is fully set.
            buttonsenabled = true;
        }

        /// <summary>
        /// Correct when the ink index is 1 (red). Either way the click counts once, plays its sound
        /// and locks the buttons until the next word arrives 500 ms later. Clicks while the buttons
        /// are locked do nothing.
        /// </summary>
        private void btnRed5_Click(object sender, RoutedEventArgs e)
        {
            if (buttonsenabled == true && color == 1)
            {
                correctcount++;
                if (sound == true)
                {
                    soundCorrect.Stop();
                    soundCorrect.Play();
                }
                CorrectColor();
            }
            else if (buttonsenabled == true)
            {
                incorrectcount++;
                if (sound == true)
                {
                    soundIncorrect.Stop();
                    soundIncorrect.Play();
                }
                IncorrectColor();
            }


        }

        /// <summary>
        /// Same as btnRed5_Click for green, index 2.
        /// </summary>
        private void btnGreen5_Click(object sender, RoutedEventArgs e)
        {
            if (buttonsenabled == true && color == 2)
            {
                correctcount++;
                if (sound == true)
                {
                    soundCorrect.Stop();
                    soundCorrect.Play();
                }
                CorrectColor();
            }
            else if (buttonsenabled == true)
            {
                incorrectcount++;
                if (sound == true)
                {
                    soundIncorrect.Stop();
                    soundIncorrect.Play();
                }
                IncorrectColor();
            }

        }

        /// <summary>
        /// Same as btnRed5_Click for blue, index 3.
        /// </summary>
        private void btnBlue5_Click(object sender, RoutedEventArgs e)
        {
            if (buttonsenabled == true && color == 3)
            {
                correctcount++;
                if (sound == true)
                {
                    soundCorrect.Stop();
                    soundCorrect.Play();
                }
                CorrectColor();
            }
            else if (buttonsenabled == true)
            {
                incorrectcount++;
                if (sound == true)
                {
                    soundIncorrect.Stop();
                    soundIncorrect.Play();
                }
                IncorrectColor();
            }

        }

        /// <summary>
        /// Same as btnRed5_Click for yellow, index 4, which appears only on Advanced.
        /// </summary>
        private void btnYellow5_Click(object sender, RoutedEventArgs e)
        {
            if (buttonsenabled == true && color == 4)
            {
                correctcount++;
                if (sound == true)
                {
                    soundCorrect.Stop();
                    soundCorrect.Play();
                }
                CorrectColor();
            }
            else if (buttonsenabled == true)
            {
                incorrectcount++;
                if (sound == true)
                {
                    soundIncorrect.Stop();
                    soundIncorrect.Play();
                }
                IncorrectColor();
            }

        }

        /// <summary>
        /// Same as btnRed5_Click for purple, index 5, which appears only on Advanced.
        /// </summary>
        private void btnPurple5_Click(object sender, RoutedEventArgs e)
        {
            if (buttonsenabled == true && color == 5)
            {
                correctcount++;
                if (sound == true)
                {
                    soundCorrect.Stop();
                    soundCorrect.Play();
                }
                CorrectColor();
            }
            else if (buttonsenabled == true)
            {
                incorrectcount++;
                if (sound == true)
                {
                    soundIncorrect.Stop();
                    soundIncorrect.Play();
                }
                IncorrectColor();
            }

        }

        /// <summary>
        /// Shows the tick and deals the next word after 500 ms. Clicks during that wait are ignored.
        /// </summary>
        private void CorrectColor()
        {
            buttonsenabled = false;
            imgCoCorrect.Opacity = 1;
            Perform(() => CreateColor(), 500);
        }

        /// <summary>
        /// Same as CorrectColor, but shows the cross instead of the tick.
        /// </summary>
        private void IncorrectColor()
        {
            buttonsenabled = false;
            imgCoIncorrect.Opacity = 1;
            Perform(() => CreateColor(), 500);
        }

        #endregion



    }


}
