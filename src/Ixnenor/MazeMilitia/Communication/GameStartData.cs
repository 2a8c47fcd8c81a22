using System;
using System.Globalization;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Communication
{
    /// <summary>
    /// The settings of a match, chosen by whoever makes the room and sent to everyone else as one
    /// string (the online room's "GSD" property). The string holds the values in a fixed order,
    /// separated by '|': maze name, buy time, round time, round limit, freeze time, bots,
    /// players, auto fire (1 or 0), e.g. "OneMaze|0|5|1|5|0|5|1".
    /// </summary>
    [Serializable]
    public class GameStartData
    {
        private const char Separator = '|';

        public string MazeName = string.Empty;

        /// <summary>
        /// Seconds.
        /// </summary>
        public int buyTime = 0;

        /// <summary>
        /// Minutes; set it through RoundTime.
        /// </summary>
        public int roundTime = 5;

        /// <summary>
        /// How many rounds (each ended by a player opening the gate) the match has before its
        /// results are shown; 0 leaves only the round time to end it.
        /// </summary>
        public int roundLimit = 1;

        /// <summary>
        /// Seconds at the start of each round during which nobody can take damage.
        /// </summary>
        public int freezeTime = 5;

        public int noOfBots = 0;

        /// <summary>
        /// Set it through NoOfPlayers.
        /// </summary>
        public int noOfPlayers = 5;

        public bool autoFire = true;

        /// <summary>
        /// The round time in minutes; a round lasts at least one minute.
        /// </summary>
        public int RoundTime
        {
            get { return roundTime; }
            set { roundTime = Mathf.Max(1, value); }
        }

        /// <summary>
        /// How many players the match is for; at least one.
        /// </summary>
        public int NoOfPlayers
        {
            get { return noOfPlayers; }
            set { noOfPlayers = Mathf.Max(1, value); }
        }

        public string SerializeGameStartData()
        {
            return string.Join(Separator.ToString(), new string[]
            {
                MazeName ?? string.Empty,
                ToText(buyTime),
                ToText(roundTime),
                ToText(roundLimit),
                ToText(freezeTime),
                ToText(noOfBots),
                ToText(noOfPlayers),
                autoFire ? "1" : "0"
            });
        }

        /// <summary>
        /// Reads a string made by SerializeGameStartData. A value that is missing or not a number
        /// keeps its default, so an empty string gives the default settings.
        /// </summary>
        public static GameStartData DeserializeGameStartData(string gameStartDataString)
        {
            GameStartData data = new GameStartData();
            if (string.IsNullOrEmpty(gameStartDataString))
            {
                return data;
            }

            string[] values = gameStartDataString.Split(Separator);
            data.MazeName = values[0];
            data.buyTime = ReadInt(values, 1, data.buyTime);
            data.RoundTime = ReadInt(values, 2, data.roundTime);
            data.roundLimit = ReadInt(values, 3, data.roundLimit);
            data.freezeTime = ReadInt(values, 4, data.freezeTime);
            data.noOfBots = ReadInt(values, 5, data.noOfBots);
            data.NoOfPlayers = ReadInt(values, 6, data.noOfPlayers);
            data.autoFire = ReadInt(values, 7, data.autoFire ? 1 : 0) != 0;
            return data;
        }

        private static string ToText(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static int ReadInt(string[] values, int index, int defaultValue)
        {
            int value;
            if (index < values.Length && int.TryParse(values[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }
    }
}
