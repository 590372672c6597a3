/*
 * A wait overlay that shows an operation name in one of four ways: an indefinite spinner, the name
 * only, a progress bar that callers drive through setPercentComplete, or a timed countdown.
 * Countdown mode stores a start time and an interval in fields, then starts a timer. The timer
 * callback moves to the UI dispatcher, works out the time left, updates the label and optionally
 * the bar, and switches to the spinner once the interval is exceeded. Three colour-scheme methods
 * swap the background, artwork and label colours, separately from the display mode.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MainApplication.WindowsCommon.App.Interfaces;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for TitledWaitScreen.xaml
    /// </summary>
    public partial class TitledWaitScreen : UserControl, BlastShieldConfigurationInterface
    {
        /// <summary>
        /// Reused across countdowns. It is created on the first configureForAutoCountdown call and
        /// is stopped only by cancel or by the overrun branch of updateTimeRemaining.
        /// </summary>
        private Timer countdownTimer;
        /// <summary>
        /// UTC start of the countdown, reset each time one is configured. Elapsed time is measured
        /// from it rather than by counting ticks, so late ticks never drift the display.
        /// </summary>
        private DateTime lastTimeStamp;
        /// <summary>
        /// Total countdown length in seconds. It is used in the overrun test and as the denominator
        /// of the progress fraction.
        /// </summary>
        private double countdownInterval;
        private double refireIntervalMSecs = 10; // How often to fire a re-draw event in the countdown timer, in millisec
        /// <summary>
        /// When false, ticks update only the label and leave the progress bar at the 0 that
        /// configureForAutoCountdown set.
        /// </summary>
        private bool generateProgressValues = false;
        public TitledWaitScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Timer callback. System.Timers.Timer raises Elapsed on a thread-pool thread, so all
        /// control access is queued to the application dispatcher with BeginInvoke, and the body
        /// runs later on the UI thread.
        /// </summary>
        private void updateTimeRemaining(object source, ElapsedEventArgs e)
        {
            int hours;
            int minutes;
            int seconds;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                DateTime now = System.DateTime.UtcNow;
                TimeSpan timeElapsed = now.Subtract(this.lastTimeStamp);

                // With a secondsRemaining of zero, the very first tick already takes this branch.
                if (timeElapsed.TotalSeconds > this.countdownInterval)
                {
                    // We overran the countdown. We're not sure when this process will finish (as it is not Ralleria code)
                    // so let the spinner run rather than displaying "00:00" on the time remaining control.
                    countdownTimer.Enabled = false;
                    progressBar.Visibility = Visibility.Hidden;
                    timeRemainingLabel.Visibility = Visibility.Hidden;
                    infiniteSpinner.Visibility = Visibility.Visible;
                }
                else
                {
                    double timeRemainingSeconds = countdownInterval - timeElapsed.TotalSeconds;

                    // Whole seconds are split by truncation. For example, 3725.8 s left gives
                    // 3725, so seconds is 5, minutes is 2 (62 % 60) and hours is 1.
                    seconds = ((int)timeRemainingSeconds) % 60;
                    minutes = (((int)timeRemainingSeconds) / 60) % 60;
                    hours = ((int)timeRemainingSeconds) / 3600;

                    string timeRemainingStr;

                    // The largest nonzero unit picks the format, and smaller units still appear
                    // when zero. With hours 1 the label reads "1 Hours, 2 Minutes, 5 Seconds
                    // Remaining...".
                    if (hours >= 1)
                    {
                        timeRemainingStr = hours.ToString() + " Hours, " + minutes.ToString() + " Minutes, " + seconds.ToString() + " Seconds Remaining...";
                    }
                    else
                    {
                        if (minutes >= 1)
                        {
                            timeRemainingStr = minutes.ToString() + " Minutes, " + seconds.ToString() + " Seconds Remaining...";
                        }
                        else
                        {
                            if (seconds >= 1)
                            {
                                timeRemainingStr = seconds.ToString() + " Seconds Remaining...";
                            }
                            else
                            {
                                // Below one second, the fraction is shown in milliseconds. For
                                // example, 0.4 s left gives "400 Milliseconds Remaining...".
                                timeRemainingStr = ((int)(timeRemainingSeconds * 1000)).ToString() + " Milliseconds Remaining...";
                            }
                        }

                    }

                    if (this.generateProgressValues == true)
                    {
                        // The bar shows the elapsed share of the interval. With a 100 s interval
                        // and 75 s left, the value is 25.
                        progressBar.Value = 100 - 100 * (timeRemainingSeconds / countdownInterval);
                    }

                    timeRemainingLabel.Content = timeRemainingStr;
                }
            }));


        }

        /// <summary>
        /// This and the other mode methods only change visibility and the label. A running
        /// countdownTimer keeps ticking until cancel is called.
        /// </summary>
        public void configureForInfiniteMode(string operationName)
        {
            operationLabel.Content = operationName;
            infiniteSpinner.Visibility = Visibility.Visible;
            progressBar.Visibility = Visibility.Hidden;
            timeRemainingLabel.Visibility = Visibility.Hidden;
        }

        public void configureForStaticMode(string operationName)
        {
            operationLabel.Content = operationName;
            infiniteSpinner.Visibility = Visibility.Hidden;
            progressBar.Visibility = Visibility.Hidden;
            timeRemainingLabel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Starts or restarts a countdown. The bar is reset to 0, so passing generateProgressValues
        /// as false keeps it at 0 throughout.
        /// </summary>
        public void configureForAutoCountdown(string operationName, double secondsRemaining, bool generateProgressValues)
        {
            operationLabel.Content = operationName;
            infiniteSpinner.Visibility = Visibility.Hidden;
            progressBar.Visibility = Visibility.Visible;
            progressBar.Value = 0;
            timeRemainingLabel.Visibility = Visibility.Visible;

            this.countdownInterval = secondsRemaining;
            this.generateProgressValues = generateProgressValues;

            // The timer and its Elapsed handler are set up only once, so repeated countdowns never
            // attach the handler twice.
            if (this.countdownTimer == null)
            {
                this.countdownTimer = new Timer(refireIntervalMSecs);
                this.countdownTimer.AutoReset = true;
                this.countdownTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.updateTimeRemaining);
            }

            // The start time is set before the timer is enabled so the first tick measures from
            // this call. Calling again mid-countdown restarts it with the new interval.
            this.lastTimeStamp = System.DateTime.UtcNow;
            this.countdownTimer.Enabled = true;
        }

        public void configureForManualProgressMode(string operationName)
        {
            operationLabel.Content = operationName;
            infiniteSpinner.Visibility = Visibility.Hidden;
            progressBar.Visibility = Visibility.Visible;
            progressBar.Value = 0;
            timeRemainingLabel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Writes the bar whatever the mode. During a countdown with generateProgressValues true,
        /// the next tick overwrites this value.
        /// </summary>
        public void setPercentComplete(double percentComplete)
        {
            progressBar.Value = percentComplete;
        }

        public void setAstheticArtworkVisibility(Visibility visibility)
        {
            artwork.Visibility = visibility;
        }

        public string getOperationName()
        {
            return (string)this.operationLabel.Content;
        }

        /// <summary>
        /// Each scheme method sets the same background, three artwork and two label elements, so
        /// calling any one of them fully replaces the previous scheme.
        /// </summary>
        public void setAcousticMode()
        {
            var bc = new BrushConverter();
            mainGrid.Background = (Brush)bc.ConvertFrom("#8D6A49");
            artwork.Visibility = Visibility.Hidden;
            artworkAcoustic.Visibility = Visibility.Visible;
            artworkTM.Visibility = Visibility.Hidden;
            operationLabel.Foreground = (Brush)bc.ConvertFrom("#F5BC86");
            timeRemainingLabel.Foreground = (Brush)bc.ConvertFrom("#F5BC86");
        }

        public void setTMMode()
        {
            var bc = new BrushConverter();
            mainGrid.Background = (Brush)bc.ConvertFrom("#303030");
            artwork.Visibility = Visibility.Hidden;
            artworkAcoustic.Visibility = Visibility.Hidden;
            artworkTM.Visibility = Visibility.Visible;
            operationLabel.Foreground = (Brush)bc.ConvertFrom("#9C9C9B");
            timeRemainingLabel.Foreground = (Brush)bc.ConvertFrom("#9C9C9B");
        }

        public void setStandardMode()
        {
            var bc = new BrushConverter();
            mainGrid.Background = (Brush)bc.ConvertFrom("#f8e3c7");
            artwork.Visibility = Visibility.Visible;
            artworkAcoustic.Visibility = Visibility.Hidden;
            artworkTM.Visibility = Visibility.Hidden;
            operationLabel.Foreground = (Brush)bc.ConvertFrom("#684C38");
            timeRemainingLabel.Foreground = (Brush)bc.ConvertFrom("#684C38");
        }

        public void setOperationName(string operationName)
        {
            this.operationLabel.Content = operationName;
        }

        /// <summary>
        /// Only stops the ticks. Spinner, bar and label stay as the last tick left them.
        /// </summary>
        public void cancel()
        {
            if (this.countdownTimer != null)
            {
                this.countdownTimer.Enabled = false;
            }
        }
    }
}
