/*
 * Shows a game's high-score table and can first ask the player for a name. GameName, PlayerScore,
 * ScoreCount and isSubmitScoreMode are read when the control loads, so they must be set before
 * that. In submit mode the name panel appears and the Submit click starts the request; otherwise
 * the request starts at load. A single HTTP GET both submits the score and returns XML, and its
 * completion hides the loading indicator and fills the grid and the rank line.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Net;

namespace SilverlightUtilLib
{
    public partial class HighScoreCtrl : UserControl
    {

        /// <summary>
        /// Number of scores requested unless the caller changes ScoreCount.
        /// </summary>
        private const int DefaultScoreCount = 100;

        public HighScoreCtrl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(HighScoreCtrl_Loaded);

            ScoreCount = DefaultScoreCount;
        }

        void HighScoreCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Submit button belongs to the child name-entry control, and this line routes
                // its click to submitButton_Click.
                SubmitScoreCtrl.submitButton.Click += new RoutedEventHandler(submitButton_Click);

                showLoadingFeedbackCtrl(false);
  
                if (isSubmitScoreMode)
                {
                    showSubmitScoreCtrl(true);
                }
                else
                {
                    showSubmitScoreCtrl(false);
                    downloadScores();
                }
            }
            catch (System.Exception) { throw; }
        }

        public string GameName { get; set; }
        public string PlayerName { get; set; }
        public int PlayerScore { get; set; }
        /// <summary>
        /// Sent as the count parameter of each request.
        /// </summary>
        public int ScoreCount { get; set; }

        public class ScoreData
        {
            public int Position { get; set; }
            public string PlayerName { get; set; }
            public int Score { get; set; }
            public string Date { get; set; }
        }

        /// <summary>
        /// Only the Loaded handler reads this, so changing it after load has no effect; false skips
        /// the name panel and downloads at once.
        /// </summary>
        public bool isSubmitScoreMode = true;

        void submitButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                showSubmitScoreCtrl(false);
                // The typed name replaces any PlayerName the caller set, before the request is
                // built.
                PlayerName = SubmitScoreCtrl.nameTextBox.Text;
                downloadScores();
            }
            catch (System.Exception) { throw; }
        }

        private void showSubmitScoreCtrl(bool show)
        {
            if (show)
            {
                SubmitScoreCtrl.Visibility = System.Windows.Visibility.Visible;
                SubmitScoreCtrl.nameTextBox.Focus();
            }
            else
            {
                SubmitScoreCtrl.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void showLoadingFeedbackCtrl(bool show)
        {
            if (show)
            {
                
                LoadingFeedbackCtrl.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                LoadingFeedbackCtrl.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Sums the UTF-16 code units of all three strings, with null strings adding nothing, and
        /// multiplies by 6719; for example "A", "B" and "7" give 65+66+55 = 186 and the result
        /// "1249734".
        /// </summary>
        private string generateGameId(string gameName, string playerName, string score)
        {
            int total = 0;
            if (gameName != null)
            {
                for (int chari = 0; chari < gameName.Length; chari++)
                {
                    total += gameName[chari];
                }
            }
            if (playerName != null)
            {
                for (int chari = 0; chari < playerName.Length; chari++)
                {
                    total += playerName[chari];
                }
            }
            if (score != null)
            {
                for (int chari = 0; chari < score.Length; chari++)
                {
                    total += score[chari];
                }
            }
            total *= 6719;
            return total.ToString();
        }
        public void downloadScores()
        {
            downloadScores(GameName, PlayerName, PlayerScore, null /*gameId*/);
        }

        public void downloadScores(string gameName, string playerName, int score)
        {
            downloadScores(gameName, playerName, score, null /*gameId*/);
        }
        //
        // Summary:
        //     Gets or sets whether or not the score was submitted 
        //
        // Returns:
        //     Boolean that is true if the score was submitted.
        //
        // Remarks:
        //     This property is read/writeable.
        public bool ScoreSubmitted { get; set; } 
        
        public void downloadScores(string gameName, string playerName, int score, string gameId)
        {
            showLoadingFeedbackCtrl(true);
            // A gameId from the caller is sent as given; otherwise it is derived from the same
            // values that go into the URL.
            if (gameId == null)
            {
                gameId = generateGameId(gameName, playerName, score.ToString());
            }
            // Names are escaped and null names are sent as empty; the rnd tick value makes each
            // URL differ, so an earlier cached response is not reused.
            string scoreWebSvc_Uri = System.String.Format("http://www.scores.example/ScoreSvc/SubmitScore.aspx?gameName={0}&playerName={1}&score={2}&gameId={3}&count={4}&rnd={5}",
                Uri.EscapeDataString(gameName ?? ""),
                Uri.EscapeDataString(playerName ?? ""),
                score,
                gameId,
                ScoreCount,
                DateTime.Now.Ticks);
            // Each call creates a new client, and the handlers are attached before the
            // asynchronous download starts.
            WebClient scoreWebSvc = new WebClient();
            scoreWebSvc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(scoreWebSvc_DownloadProgressChanged);
            scoreWebSvc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(scoreWebSvc_DownloadStringCompleted);
            scoreWebSvc.DownloadStringAsync(new Uri(scoreWebSvc_Uri));
        }

        void scoreWebSvc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
        }

        void scoreWebSvc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // The indicator is hidden on both success and failure; a failed request only shows its
            // message and leaves the grid unchanged.
            showLoadingFeedbackCtrl(false);
            if (e.Error == null)
            {
                setScores(e.Result);
            }
            else
            {
                MessageBox.Show(e.Error.Message);
            }
        }

        private void setScores(string xmlStr)
        {
            XDocument xmlDocument = System.Xml.Linq.XDocument.Parse(xmlStr);

            // The query is deferred and runs when the grid enumerates it. Position counts the
            // preceding sibling elements, so an element with two siblings before it gets 3; a
            // missing Score or Date element makes its cast throw.
            var scores = from score in xmlDocument.Descendants("ScoreData")
                         select new ScoreData
                         {
                             Position = score.ElementsBeforeSelf().Count() + 1,
                             PlayerName = (string)score.Element("PlayerName"),
                             Score = (int)score.Element("Score"),
                             Date = ((DateTime)score.Element("Date")).ToShortDateString()
                         };
            ScoresDataGrid.ItemsSource = scores;

            var playerScoreInfoArr = from PlayerScoreInfo in xmlDocument.Descendants("PlayerScoreInfo")
                                     select PlayerScoreInfo;
            // A PlayerScoreInfo element marks the score as submitted; with position 5, total 40
            // and score 1200 the text reads "Your Score of 1200 is ranked 5 out of 40 submitted
            // scores".
            if (playerScoreInfoArr.Count() > 0)
            {
                ScoreSubmitted = true;
                int ScorePosition = (int)playerScoreInfoArr.First().Element("ScorePosition");
                int TotalScoreCount = (int)playerScoreInfoArr.First().Element("TotalScoreCount");
                ScoreRankTextData.Text = System.String.Format("Your Score of {2} is ranked {0} out of {1} submitted scores", ScorePosition, TotalScoreCount, PlayerScore);
            }
            else
            {
                // ScoreSubmitted keeps its previous value here.
                ScoreRankTextData.Text = "";
            }
        }
    }
}
