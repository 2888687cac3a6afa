/*
 * Supplies UI strings in English or German. Every property calls Text with both translations, so
 * the language is chosen on each read rather than cached. Setting CurrentLanguage raises
 * LanguageChanged, so holders of earlier strings can read them again.
 */
using System;

namespace Planet.Enums
{
    public static class LangResources
    {
        public const string English = "English";
        public const string German = "Deutsch";

        /// <summary>
        /// Starts as English; MainMenuController replaces it with the saved option when it is
        /// constructed.
        /// </summary>
        private static string _currentLanguage = English;

        /// <summary>
        /// Static event, so subscribers stay referenced until they unsubscribe.
        /// </summary>
        public static event Action LanguageChanged;

        public static string CurrentLanguage
        {
            get { return _currentLanguage; }
            // Raises LanguageChanged on every set, even when the new value equals the old one.
            set
            {
                _currentLanguage = value;
                if (LanguageChanged != null)
                    LanguageChanged();
            }
        }

        /// <summary>
        /// An exact, case-sensitive comparison with German: "Deutsch" returns the German text, and
        /// any other value returns the English one. For example, Common.Yes gives "Ja" under
        /// "Deutsch" and "Yes" under "English" or "French".
        /// </summary>
        private static string Text(string english, string german)
        {
            return _currentLanguage == German ? german : english;
        }

        public static class Common
        {
            public static string Options { get { return Text("Options", "Optionen"); } }
            public static string Play { get { return Text("Play", "Spielen"); } }
            public static string Skin { get { return Text("Skin", "Aussehen"); } }
            public static string InviteFriends { get { return Text("Invite friends", "Freunde einladen"); } }
            public static string Help { get { return Text("Help", "Hilfe"); } }
            public static string Yes { get { return Text("Yes", "Ja"); } }
            public static string No { get { return Text("No", "Nein"); } }
            public static string Connecting { get { return Text("Connecting...", "Verbinde..."); } }
        }

        public static class MainMenu
        {
            public static string More { get { return Text("More", "Mehr"); } }
            public static string Rate { get { return Text("Rate us", "Bewerten"); } }
            public static string Version { get { return Text("Version", "Version"); } }
            public static string PlayingAsGuest { get { return Text("Playing as guest", "Du spielst als Gast"); } }
            /// <summary>
            /// A format pattern: callers supply the user name for {0}, for example through
            /// string.Format.
            /// </summary>
            public static string HelloUsername { get { return Text("Hello, {0}!", "Hallo, {0}!"); } }
        }

        public static class OnlineHelp
        {
            public static string Facebook { get { return Text("Facebook", "Facebook"); } }
            public static string Forum { get { return Text("Forum", "Forum"); } }
            public static string Support { get { return Text("Support", "Kundendienst"); } }
            public static string Twitter { get { return Text("Twitter", "Twitter"); } }
            public static string Updates { get { return Text("Updates", "Neuigkeiten"); } }
            public static string Videos { get { return Text("Videos", "Videos"); } }
            public static string YouTube { get { return Text("YouTube", "YouTube"); } }
            public static string WebSite { get { return Text("Web site", "Webseite"); } }
            public static string Wiki { get { return Text("Wiki", "Wiki"); } }
        }

        public static class Windows
        {
            public static string Back { get { return Text("Back", "Zurück"); } }
            public static string QuitGame { get { return Text("Quit the game?", "Spiel beenden?"); } }
            public static string Update { get { return Text("Update", "Aktualisieren"); } }
            public static string Later { get { return Text("Later", "Später"); } }
        }

        public static class Messages
        {
            public static string ReportTheProblem { get { return Text("Report the problem", "Problem melden"); } }
            public static string UpdateAvailable { get { return Text("A new version is available.", "Eine neue Version ist da."); } }
            public static string CriticalUpdateAvailable { get { return Text("This version is out of date. Please update.", "Diese Version ist veraltet. Bitte aktualisieren."); } }
        }

        /// <summary>
        /// Referenced as LangResources.Options; it is separate from the Options model class.
        /// </summary>
        public static class Options
        {
            public static string CurrentTexturePack { get { return Text("Current texture pack", "Aktuelles Texturpaket"); } }
        }
    }
}
