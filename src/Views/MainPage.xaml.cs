/*
 * Drives a two-competitor scoreboard page with a countdown clock, keeping each side's score,
 * advantages and penalties in the Competitor, CountDown and MatchState objects read from App. The
 * main button steps matchState through Start, Finish and Ended. Start launches a one-second Device
 * timer. Finish sets _MatchFinished so the next tick ends the match. Ended resets everything
 * through SetMatchValues. When the clock reaches 0:00 or Finish is pressed, the tick calls
 * MatchEnded, which locks the point controls and shows an alert, while _Busy blocks the main
 * button until that alert is dismissed; a settings page opened from btnSetup reports back through
 * UpdateValues, and font sizes follow the screen width.
 */
using BJJScore.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BJJScore.Views
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Working copy of the clock that the timer ticks down; countDown keeps the configured
        /// start time, so a reset can copy it back in.
        /// </summary>
        int _currentMins = 0;
        int _currentSecs = 0;

        /// <summary>
        /// Set by the Finish press or by MatchEnded; the timer tick reads it to stop even while
        /// paused, and SetMatchValues clears it.
        /// </summary>
        bool _MatchFinished = false;
        /// <summary>
        /// True from the moment HasTimerEnded fires until the end-of-match alert is dismissed;
        /// MainButton_Clicked ignores every press while it is set.
        /// </summary>
        bool _Busy = false;
        /// <summary>
        /// Toggled by the pause image; while true the timer keeps firing each second but leaves the
        /// clock unchanged.
        /// </summary>
        bool _isPaued = false;

        /// <summary>
        /// Read once from App when the page is created; the rest of the page works through these
        /// fields.
        /// </summary>
        Competitor red = App.red;
        Competitor blue = App.blue;
        CountDown countDown = App.countDown;
        MatchState matchState = App.matchState;

        /// <summary>
        /// InitializeValues runs first so binding contexts and enabled controls are in place before
        /// SetMatchValues writes the names, the time and zeroed counts.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            InitializeValues();
            SetMatchValues();

            MainButton.Clicked += MainButton_Clicked;

            #region Blue Score +-
            BluePlus.Clicked += (sender, args) => { blue.Score++; };
            // Pressing minus at 0 leaves the score at 0.
            BlueMinus.Clicked += (sender, args) =>
            {
                if (blue.Score != 0)
                {
                    blue.Score--;
                }
            };
            #endregion

            #region Blue Advantages +-
            // Advantage and penalty buttons pass true for plus and a colour name; the Check
            // methods compare that string with "Red", so any other string acts on blue.
            blueMinuAdv.Clicked += (sender, args) =>
            {
                CheckAdvantageValue(false, "Blue");
            };

            bluePlusAdv.Clicked += (sender, args) =>
            {
                CheckAdvantageValue(true, "Blue");
            };
            #endregion

            #region Blue Penaltes +-
            blueMinuPen.Clicked += (sender, args) =>
            {
                CheckPenaltyValue(false, "Blue");
            };

            bluePlusPen.Clicked += (sender, args) =>
            {
                CheckPenaltyValue(true, "Blue");
            };
            #endregion

            #region Red Score +-
            RedPlus.Clicked += (sender, args) =>
            {
                red.Score++;
            };
            RedMinus.Clicked += (sender, args) =>
            {
                if (red.Score != 0)
                {
                    red.Score--;
                }
            };
            #endregion

            #region Red Advantages +-
            RedMinuAdv.Clicked += (sender, args) =>
            {
                CheckAdvantageValue(false, "Red");
            };

            RedPlusAdv.Clicked += (sender, args) =>
            {
                CheckAdvantageValue(true, "Red");

            };
            #endregion

            #region Red Penalties +-
            RedMinuPen.Clicked += (sender, args) =>
            {
                CheckPenaltyValue(false, "Red");
            };

            RedPlusPen.Clicked += (sender, args) =>
            {
                CheckPenaltyValue(true, "Red");

            };
            #endregion

            var gesture = new TapGestureRecognizer();
            gesture.Tapped += (s, e) =>
            {
                // Opens settings only when no modal page is showing, so repeated taps do not stack
                // several settings pages; its UpdateValues event refreshes this page.
                if (Navigation.ModalStack.Count == 0)
                {
                    var settingPage = new Settings();
                    settingPage.UpdateValues += SettingPage_UpdateValues;
                    Navigation.PushModalAsync(settingPage);
                }
            };
            btnSetup.GestureRecognizers.Add(gesture);

            // The pause image is only visible while a match is running: shown on Start, hidden on
            // Finish, on match end and on reset.
            var TapPause = new TapGestureRecognizer();
            TapPause.Tapped += (s, e) =>
            {
                _isPaued = !_isPaued;
                ButtonPauseState();
            };
            btnPause.GestureRecognizers.Add(TapPause);

            #region Set Initial values
            btnPause.IsVisible = false;
            #endregion

            // Copies the configured time into the working clock and shows it, e.g. the default 5
            // and 0 display as "5:00".
            _currentMins = countDown.minutes;
            _currentSecs = countDown.seconds;
            DisplayTime();
        }

        /// <summary>
        /// Update competitors name and timeValues
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingPage_UpdateValues(object sender, EventArgs e)
        {
            BlueName.Text = blue.Name;
            RedName.Text = red.Name;

            // Runs before the copy so a seconds value of 60 or more is folded into the minutes
            // first.
            ValideTime();
            _currentMins = countDown.minutes;
            _currentSecs = countDown.seconds;

            DisplayTime();
        }

        /// <summary>
        /// Manage Pause required images
        /// </summary>
        private void ButtonPauseState()
        {
            // While running the image offers pause; while paused it shows play.
            if (!_isPaued)
            {
                btnPause.Source = "pause.png";
            }
            else
            {
                btnPause.Source = "play.png";
            }
        }

        /// <summary>
        /// Check advantage value and select the related color to the respective action/competitor
        /// </summary>
        /// <param name="AddPoint"></param>
        /// <param name="Competitor"></param>
        private void CheckAdvantageValue(bool AddPoint, string Competitor)
        {
            // Adding always switches the competitor's advantage label to the highlight colour;
            // subtracting stops at zero and turns the label white once the count is 0.
            if (AddPoint)
            {
                if (Competitor == "Red")
                {
                    red.Advantages++;
                    RedAdvantage.TextColor = Color.FromHex("2ecc71");

                }
                else
                {
                    blue.Advantages++;
                    BlueAdvantage.TextColor = Color.FromHex("2ecc71");
                }
            }
            else
            {
                // At zero nothing is subtracted and the colour is just reset; e.g. 2 → 1 keeps the
                // highlight, 1 → 0 turns it white.
                if (Competitor == "Red")
                {
                    if (red.Advantages != 0)
                    {
                        red.Advantages--;

                        if (red.Advantages == 0)
                        {
                            RedAdvantage.TextColor = Color.White;
                        }
                    }
                    else
                    {
                        RedAdvantage.TextColor = Color.White;
                    }
                }
                else
                {
                    if (blue.Advantages != 0)
                    {
                        blue.Advantages--;
                        if (blue.Advantages == 0)
                        {
                            BlueAdvantage.TextColor = Color.White;
                        }
                    }
                    else
                    {
                        BlueAdvantage.TextColor = Color.White;
                    }
                }
            }
        }

        /// <summary>
        /// Check penalty value and select the related color to the respective action/competitor
        /// </summary>
        /// <param name="AddPoint"></param>
        /// <param name="Competitor"></param>
        private void CheckPenaltyValue(bool AddPoint, string Competitor)
        {
            // Penalties are counted downward: starting from 0, each plus press lowers the value,
            // so two penalties are stored as -2, and the label takes the penalty highlight colour.
            if (AddPoint)
            {
                if (Competitor == "Red")
                {
                    red.Penalties--;
                    RedPenalty.TextColor = Color.FromHex("f1c40f");
                }
                else
                {
                    blue.Penalties--;
                    BluePenalty.TextColor = Color.FromHex("f1c40f");
                }
            }
            else
            {
                // Minus moves a non-zero count back toward zero, e.g. -2 → -1; reaching 0, or
                // pressing at 0, restores white.
                if (Competitor == "Red")
                {
                    if (red.Penalties != 0)
                    {
                        red.Penalties++;
                        if (red.Penalties == 0)
                        {
                            RedPenalty.TextColor = Color.White;
                        }
                    }
                    else
                    {
                        RedPenalty.TextColor = Color.White;
                    }

                }
                else
                {
                    if (blue.Penalties != 0)
                    {
                        blue.Penalties++;
                        if (blue.Penalties == 0)
                        {
                            BluePenalty.TextColor = Color.White;
                        }
                    }
                    else
                    {
                        BluePenalty.TextColor = Color.White;
                    }
                }
            }
        }

        /// <summary>
        /// Start, End and Reset event of the main button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainButton_Clicked(object sender, EventArgs e)
        {
            // While _Busy, presses are ignored; otherwise exactly one branch runs, chosen by which
            // matchState flag is set.
            if (!_Busy)
            {
                if (matchState.Start)
                {
                    // Start: begins the countdown and moves the state to Finish; hiding and
                    // disabling setup removes the way to open settings during the match.
                    StartTimer();

                    matchState.Start = false;
                    matchState.Finish = true;

                    btnSetup.IsEnabled = false;
                    btnSetup.IsVisible = false;
                    btnPause.IsVisible = true;
                }
                else if (matchState.Finish)
                {
                    // Finish does not stop the timer itself; _MatchFinished makes the next tick
                    // call MatchEnded, and the main button stays disabled until that alert is
                    // dismissed.
                    MainButton.IsEnabled = false;
                    _MatchFinished = true;
                    matchState.Finish = false;
                    matchState.Ended = true;
                    btnPause.IsVisible = false;
                }
                else if (matchState.Ended)
                {
                    // Reset: re-enables the point buttons and captions, then SetMatchValues
                    // returns the state to Start and restores time and counts.
                    ButtonStates(true);
                    LabeStates(true);

                    SetMatchValues();
                    btnPause.IsVisible = false;
                }
                // Runs after every branch so the text follows the new state: Start → "Finish",
                // Finish → "Reset", Ended → "Start".
                MainButtonState();
            }
        }

        /// <summary>
        /// Manage MainButton Text, Status and values
        /// </summary>
        private void SetMatchValues()
        {
            // Returns the page to its pre-match state with only the Start flag set, so
            // MainButtonState shows "Start".
            matchState.Start = true;
            matchState.Ended = false;
            matchState.Finish = false;
            _MatchFinished = false;
            btnSetup.IsEnabled = true;
            btnSetup.IsVisible = true;
            MainButtonState();
            btnPause.Source = "pause.png";

            // MatchValues chooses between default and settings values and zeroes the counts;
            // ValideTime and DisplayTime then normalise countDown and show the working clock.
            MatchValues();
            ValideTime();
            DisplayTime();

            // All counts are zero now, so every advantage and penalty label goes back to white.
            RedAdvantage.TextColor = Color.White;
            BlueAdvantage.TextColor = Color.White;
            RedPenalty.TextColor = Color.White;
            BluePenalty.TextColor = Color.White;
        }

        /// <summary>
        /// Intialize values if counter was not sent from the settings page
        /// </summary>
        private void MatchValues()
        {
            // When matchState.Edited is false the defaults are applied; otherwise the chosen names
            // and time are kept and only the counts are cleared.
            if (!matchState.Edited)
            {
                InitalValues();
            }

            // Checked separately rather than with else; InitalValues leaves Edited untouched, so
            // only one of the two blocks runs.
            if (matchState.Edited)
            {
                BlueName.Text = blue.Name;
                RedName.Text = red.Name;

                // ValideTime changes countDown, so it runs before the copies are read.
                ValideTime();
                _currentMins = countDown.minutes;
                _currentSecs = countDown.seconds;

                DisplayTime();

                red.Score = 0;
                red.Advantages = 0;
                red.Penalties = 0;

                blue.Score = 0;
                blue.Advantages = 0;
                blue.Penalties = 0;

                RedAdvantage.TextColor = Color.White;
                BlueAdvantage.TextColor = Color.White;
                RedPenalty.TextColor = Color.White;
                BluePenalty.TextColor = Color.White;
            }
        }

        /// <summary>
        /// Intialize values
        /// </summary>
        private void InitalValues()
        {
            // Defaults: generic names, a 5:00 clock and all counts at zero; the working clock is
            // copied last so it matches the new countDown.
            blue.Name = "Competitor Blue";
            red.Name = "Competitor Red";

            BlueName.Text = blue.Name;
            RedName.Text = red.Name;


            countDown.minutes = 5;
            countDown.seconds = 0;

            red.Score = 0;
            red.Advantages = 0;
            red.Penalties = 0;

            blue.Score = 0;
            blue.Advantages = 0;
            blue.Penalties = 0;

            _currentMins = countDown.minutes;
            _currentSecs = countDown.seconds;
        }

        /// <summary>
        /// Start Count-down
        /// </summary>
        private void StartTimer()
        {
            // Device.StartTimer calls the callback every second until it returns false; each call
            // ticks the clock, holds it while paused, or ends the match and stops the timer.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (!_isPaued)
                {
                    if (!HasTimerEnded())
                    {
                        // Borrowing a minute: 3:00 becomes 2:59; otherwise only seconds drop, e.g.
                        // 0:01 → 0:00, and the following tick sees HasTimerEnded and finishes.
                        if ((_currentSecs == 0) && (_currentMins != 0))
                        {
                            _currentMins--;
                            _currentSecs = 59;
                        }
                        else
                        {
                            _currentSecs--;
                        }
                        DisplayTime();
                        return true;
                    }
                    else
                    {
                        MatchEnded();
                        return false;
                    }
                }
                else
                {
                    // Paused: the clock stays put, but a Finish press still ends the match on the
                    // next tick; returning true keeps the timer alive.
                    if (_MatchFinished)
                    {
                        MatchEnded();
                        return false;
                    }

                    return true;
                }
            });
        }

        /// <summary>
        /// Match Ended actions
        /// </summary>
        private async void MatchEnded()
        {
            // Locks scoring, then moves the state to Ended so the main button reads "Reset".
            ButtonStates(false);
            LabeStates(false);

            _MatchFinished = true;
            matchState.Finish = false;
            matchState.Ended = true;
            MainButtonState();

            btnPause.IsVisible = false;
            // Pause is cleared so the next match starts unpaused.
            _isPaued = false;

            // The main button stays disabled and _Busy stays set until the alert is dismissed;
            // only then does the callback re-enable it.
            await ShowMessage("The match has ended", "", "Ok",
            () =>
            {
                _Busy = false;
                MainButton.IsEnabled = true;
            });

            // Runs only after the alert closes, so an alarm started by HasTimerEnded keeps
            // sounding while the alert is shown.
            Audio.Manager.StopBackgroundMusic();
        }

        /// <summary>
        /// Show sucess message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="buttonText"></param>
        /// <param name="afterHideCallback"></param>
        /// <returns></returns>
        public async Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            // Waits for the alert to close before running the callback; a null callback is
            // skipped.
            await DisplayAlert(title, message, buttonText);
            afterHideCallback?.Invoke();
        }

        /// <summary>
        /// Set Point controllers Active/Inactive
        /// </summary>
        private void ButtonStates(bool active)
        {
            // Enables or disables all twelve score, advantage and penalty buttons together.
            BluePlus.IsEnabled = active;
            BlueMinus.IsEnabled = active;
            blueMinuAdv.IsEnabled = active;
            bluePlusAdv.IsEnabled = active;
            blueMinuPen.IsEnabled = active;
            bluePlusPen.IsEnabled = active;
            RedPlus.IsEnabled = active;
            RedMinus.IsEnabled = active;
            RedMinuAdv.IsEnabled = active;
            RedPlusAdv.IsEnabled = active;
            RedMinuPen.IsEnabled = active;
            RedPlusPen.IsEnabled = active;
        }

        /// <summary>
        /// Change label Text Active/Inactive colors
        /// </summary>
        /// <param name="active"></param>
        private void LabeStates(bool active)
        {
            // Grey marks the advantage and penalty captions as inactive; white restores them.
            if (!active)
            {
                lblAdvBlue.TextColor = Color.Gray;
                lblAdvRed.TextColor = Color.Gray;
                lblPenRed.TextColor = Color.Gray;
                lblPenBlue.TextColor = Color.Gray;

            }
            else
            {
                lblAdvBlue.TextColor = Color.White;
                lblAdvRed.TextColor = Color.White;
                lblPenRed.TextColor = Color.White;
                lblPenBlue.TextColor = Color.White;
            }
        }

        /// <summary>
        /// Dipslay time in format m:ss
        /// </summary>
        private void DisplayTime()
        {
            // Seconds are zero-padded to two digits, minutes are not: 5 and 0 give "5:00", 12 and
            // 7 give "12:07".
            lblTimer.Text = _currentMins + ":" + string.Format("{0:D2}", _currentSecs);
        }

        /// <summary>
        /// Finish Timer
        /// </summary>
        /// <returns></returns>
        private bool HasTimerEnded()
        {
            // True when the clock reads 0:00 or Finish was pressed; it also sets _Busy and starts
            // the alarm, and is only called from the unpaused tick.
            if (_currentMins == 0 && _currentSecs == 0 || _MatchFinished)
            {
                _Busy = true;
                Alarm();
                return true;

            }
            return false;
        }

        /// <summary>
        /// Play Alarm when Match ends
        /// </summary>
        private void Alarm()
        {
            // Plays through the platform IAudioManager resolved by Audio; MatchEnded stops it once
            // its alert closes.
            Audio.Manager.PlayBackgroundMusic("alarm.mp3");
        }

        /// <summary>
        /// Folds overflowing seconds into one extra minute: 4 min 60 s and 4 min 75 s both become
        /// 5:00, since seconds are set to 0 rather than reduced by 60. Only countDown changes;
        /// callers copy it into the working clock afterwards.
        /// </summary>
        private void ValideTime()
        {
            if (countDown.seconds >= 60)
            {
                countDown.seconds = 0;
                countDown.minutes += 1;
            }
        }

        /// <summary>
        /// Set padding on iOS, bind values and enable the point buttons and labels.
        /// </summary>
        private void InitializeValues()
        {
            // On iOS the timer row gets 20 units of top padding.
            if (Device.RuntimePlatform == Device.iOS)
            {
                TimeStack.Padding = new Thickness(0, 20, 0, 0);
            }

            #region BindingVaues
            //RED
            RedName.BindingContext = red;
            // Bindings on these labels resolve against the red or blue Competitor.
            RedScore.BindingContext = red;
            RedPenalty.BindingContext = red;
            RedAdvantage.BindingContext = red;


            //BLUE
            BlueName.BindingContext = blue;
            BluePenalty.BindingContext = blue;
            BlueAdvantage.BindingContext = blue;
            BlueScore.BindingContext = blue;
            #endregion

            #region Enable Buttons
            // Point buttons and captions start enabled and white.
            ButtonStates(true);
            LabeStates(true);
            #endregion

        }

        /// <summary>
        /// The checks are independent ifs, so if several flags were set the later one would win;
        /// the callers keep only one set at a time.
        /// </summary>
        private void MainButtonState()
        {
            if (matchState.Start)
            {
                MainButton.Text = "Start";
            }
            if (matchState.Finish)
            {
                MainButton.Text = "Finish";
            }
            if (matchState.Ended)
            {
                MainButton.Text = "Reset";
            }
        }

        /// <summary>
        /// Set text size depending on the operative system
        /// </summary>
        protected override void OnAppearing()
        {
            // Sizes are recomputed each time the page appears, from the current App.GetWidth().
            SetTextSize();
        }

        /// <summary>
        /// Set Android and iOS font size dependinng on the width of the device
        /// </summary>
        private void SetTextSize()
        {
            // Sizes are fixed fractions of the width; e.g. width 360 on Android gives names 36,
            // score numbers 60, advantage and penalty numbers about 32.7, and their captions and
            // buttons about 23.2. On other platforms these four stay 0.
            double sizeScore = 0;
            double sizeTixtButton = 0;
            double sizeNames = 0;
            double sizeSetup = 0;
            if (Device.RuntimePlatform == Device.Android)
            {
                sizeTixtButton = App.GetWidth() / 11;
                sizeSetup = App.GetWidth() / 6;
                sizeNames = App.GetWidth() / 10;
                sizeScore = (App.GetWidth() / 15.5);

            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                sizeTixtButton = App.GetWidth() / 10;
                sizeSetup = App.GetWidth() / 5;
                sizeNames = App.GetWidth() / 10;
                sizeScore = (App.GetWidth() / 13.5);
            }

            //Common on Android and iOS
            BlueName.FontSize = sizeNames;
            RedName.FontSize = sizeNames;
            // Timer and main button use width/7 on every platform, about 51.4 for a width of 360.
            lblTimer.FontSize = App.GetWidth() / 7;
            MainButton.FontSize = App.GetWidth() / 7;

            //Labels for Penalties/Advantage    
            lblAdvBlue.FontSize = sizeScore;
            lblAdvRed.FontSize = sizeScore;
            lblPenBlue.FontSize = sizeScore;
            lblPenRed.FontSize = sizeScore;

            //Increments / Decrements score
            RedPlus.FontSize = sizeNames;
            BluePlus.FontSize = sizeNames;
            RedMinus.FontSize = sizeNames;
            BlueMinus.FontSize = sizeNames;

            //Increments / Decrements advantage
            RedPlusAdv.FontSize = sizeScore;
            bluePlusAdv.FontSize = sizeScore;
            RedMinuAdv.FontSize = sizeScore;
            blueMinuAdv.FontSize = sizeScore;

            //Increments / Decrements penalty
            RedPlusPen.FontSize = sizeScore;
            bluePlusPen.FontSize = sizeScore;
            RedMinuPen.FontSize = sizeScore;
            blueMinuPen.FontSize = sizeScore;

            //Score, penalties and advantages
            BlueScore.FontSize = sizeSetup;
            // sizeSetup goes to the score numbers and sizeTixtButton to the advantage and penalty
            // numbers.
            BluePenalty.FontSize = sizeTixtButton;
            BlueAdvantage.FontSize = sizeTixtButton;
            RedScore.FontSize = sizeSetup;
            RedPenalty.FontSize = sizeTixtButton;
            RedAdvantage.FontSize = sizeTixtButton;
        }

    }
}
