// Stand-in for the game's high-score web service (ScoreSvc/SubmitScore.aspx), kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace ScoreServer
{
    public static class ScoreService
    {
        private record Entry(string PlayerName, int Score, DateTime Date);

        public static WebApplication Start(string url)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            WebApplication app = builder.Build();
            app.Urls.Add(url);
            Dictionary<string, List<Entry>> games = new Dictionary<string, List<Entry>>();
            app.MapGet("/ScoreSvc/SubmitScore.aspx", (HttpRequest request) =>
            {
                lock (games)
                {
                    return Results.Content(Answer(games, request.Query), "text/xml", Encoding.UTF8);
                }
            });
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        private static string Answer(Dictionary<string, List<Entry>> games, IQueryCollection query)
        {
            string gameName = query["gameName"].ToString();
            string playerName = query["playerName"].ToString();
            string scoreText = query["score"].ToString();
            List<Entry> scores = games.TryGetValue(gameName, out scores) ? scores : (games[gameName] = new List<Entry>());
            Entry stored = null;
            if (playerName.Length > 0
                && int.TryParse(scoreText, NumberStyles.Integer, CultureInfo.InvariantCulture, out int score)
                && query["gameId"].ToString() == GameId(gameName + playerName + scoreText))
            {
                stored = new Entry(playerName, score, DateTime.UtcNow);
                scores.Add(stored);
            }
            // OrderByDescending is stable, so equal scores keep their submission order (earlier first).
            List<Entry> ordered = scores.OrderByDescending(e => e.Score).ToList();
            if (!int.TryParse(query["count"].ToString(), out int count) || count < 0)
            {
                count = ordered.Count;
            }
            XElement root = new XElement("Scores", ordered.Take(count).Select(e => new XElement("ScoreData",
                new XElement("PlayerName", e.PlayerName),
                new XElement("Score", e.Score),
                new XElement("Date", XmlConvert.ToString(e.Date, XmlDateTimeSerializationMode.RoundtripKind)))));
            if (stored != null)
            {
                root.Add(new XElement("PlayerScoreInfo",
                    new XElement("ScorePosition", ordered.FindIndex(e => ReferenceEquals(e, stored)) + 1),
                    new XElement("TotalScoreCount", scores.Count)));
            }
            return root.ToString();
        }

        private static string GameId(string text)
        {
            // The client's generateGameId: sum of the chars, times 6719, wrapping as int.
            return unchecked(text.Aggregate(0, (total, c) => total + c) * 6719).ToString(CultureInfo.InvariantCulture);
        }
    }
}
