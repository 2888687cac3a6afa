/*
 * Persists user settings in PlayerPrefs: every getter reads storage afresh and every setter writes
 * it, with a default for keys never saved.
 */
using Planet.Enums;
using UnityEngine;

namespace Planet.Model.Options
{
    public interface IOptions
    {
        string CurrentLanguage { get; set; }
        SessionType LastSessionType { get; set; }
        string FacebookName { get; }
        string ServerAddress { get; }
    }

    public class Options : IOptions
    {
        public string CurrentLanguage
        {
            get { return PlayerPrefs.GetString("CurrentLanguage", LangResources.English); }
            set { PlayerPrefs.SetString("CurrentLanguage", value); }
        }

        public SessionType LastSessionType
        {
            // The enum is stored as its int value; a missing key reads as None.
            get { return (SessionType)PlayerPrefs.GetInt("LastSessionType", (int)SessionType.None); }
            set { PlayerPrefs.SetInt("LastSessionType", (int)value); }
        }

        public string FacebookName
        {
            get { return PlayerPrefs.GetString("FacebookName", string.Empty); }
        }

        public string ServerAddress
        {
            // Read-only here; the default is a host:port string, the format ConnectionService
            // splits at the colon.
            get { return PlayerPrefs.GetString("ServerAddress", "127.0.0.1:7531"); }
        }
    }
}
