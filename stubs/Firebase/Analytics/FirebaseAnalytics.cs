// Stand-in for Firebase Analytics: events go to the log.
using System.Globalization;
using UnityEngine;

namespace Firebase.Analytics
{
    /// One named value of an event: text, a whole number or a real number.
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public override string ToString()
        {
            return Name + "=" + System.Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    /// Writes each event to the log as "Analytics event: name (param=value, ...)". Nothing is
    /// sent anywhere.
    public static class FirebaseAnalytics
    {
        /// Firebase's own event and parameter names that the game uses.
        public static string EventScreenView { get { return "screen_view"; } }
        public static string ParameterScreenName { get { return "screen_name"; } }
        public static string ParameterItemName { get { return "item_name"; } }

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (parameters == null)
            {
                parameters = new Parameter[0];
            }
            string line = "Analytics event: " + name;
            if (parameters.Length > 0)
            {
                string[] values = new string[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = parameters[i] == null ? "null" : parameters[i].ToString();
                }
                line += " (" + string.Join(", ", values) + ")";
            }
            Debug.Log(line);
        }
    }
}
