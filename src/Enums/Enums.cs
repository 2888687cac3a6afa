/*
 * Small enums shared by controllers, services and views.
 */
namespace Planet.Enums
{
    public enum WaitingType
    {
        None,
        Connecting
    }

    /// <summary>
    /// These values also go on the wire in pMessage.RequiredGameState. Init, the default, is what
    /// ProcessActionService assumes until SetGameState is called.
    /// </summary>
    public enum GameState
    {
        Init,
        Game
    }

    /// <summary>
    /// Options stores this as an int, so reordering members changes what saved values mean.
    /// </summary>
    public enum SessionType
    {
        None,
        Guest,
        Facebook
    }
}

namespace Planet.Enums.View
{
    public enum MainMenuButtonType
    {
        More,
        Options,
        Skin,
        Play,
        RateUs,
        Invite,
        Store,
        LogOut
    }

    public enum HelpType
    {
        Facebook,
        Twitter,
        Videos,
        Wiki,
        Everyplay,
        ReportProblem
    }

    public enum WindowButtonType
    {
        Positive,
        Negative,
        Neutral
    }
}
