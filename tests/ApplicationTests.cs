/*
 * Drives the game's start-up and connection life through Game.Start and a loopback server,
 * checking only what can be observed: which UI paths are shown, label texts, the console log, the
 * server's connection count and received messages, and whether the engine quit. Network work runs
 * on its own threads, so tests wait with Until while Engine.Frame advances the scene.
 * Server.Command injects events such as a dropped connection, a quit request or an action for a
 * chosen game state.
 */
using System;
using Ninject;
using Planet.Enums;
using Planet.Service.Network;
using protocol;
using UnityEngine;
using Xunit;

public class ApplicationTests : Game
{
    [Fact]
    public void StartConnectsAndShowsTheMainMenuToAGuest()
    {
        Start();
        // Before any frame runs the spinner already reads Connecting and the background alpha is
        // 0.4, the value ShowBackground(true) sets.
        Assert.Equal("Connecting...", Text(Spinner + "/Label"));
        Assert.Equal(0.4f, GameObject.Find("UI Root/MainMenu/Background/FadingSprite").GetComponent<UIWidget>().color.a);
        Until(() => Shown(Menu));
        Assert.False(Shown(Spinner));
        Assert.Equal("Playing as guest", Text(Menu + "/Account/AccountLabel"));
        Assert.Equal("Version 1.6", Text(Menu + "/VersionLabel"));
        // Reaching the menu also leaves both ad agents in the scene.
        Assert.NotNull(GameObject.Find("FlurryAdAgent"));
        Assert.NotNull(GameObject.Find("MmediaAdAgent"));
    }

    [Fact]
    public void ServerDownAtStartIsRetriedUntilItAnswers()
    {
        // With the server down the spinner stays up; starting the server later must still lead to
        // the menu without restarting the client.
        Start(false);
        Until(() => Log.Contains("Network error"));
        Assert.True(Shown(Spinner));
        Server.Start();
        Until(() => Shown(Menu));
    }

    [Theory]
    [InlineData("PositiveButton", true)]
    [InlineData("NegativeButton", false)]
    public void UpdateAvailableDialogThenStartUpGoesOn(string button, bool opensMarket)
    {
        Start(true, ClientUpdateUrgency.UpdateAvailable, "market://new");
        Until(() => Shown(Window));
        Assert.False(Shown(Spinner));
        Engine.Click(Window + "/" + button);
        // PositiveButton opens the fixed store page, not the marketUrl the server sent;
        // NegativeButton opens nothing, and either way the menu follows.
        Assert.Equal(opensMarket, Log.Contains("OpenURL: market://details?id=com.example.game"));
        Assert.True(Shown(Menu));
    }

    [Theory]
    [InlineData("market://new", "market://new")]
    [InlineData(null, "market://details?id=com.example.game")]
    public void CriticalUpdateStopsTheConnectionOpensTheMarketAndQuits(string marketUrl, string opened)
    {
        Start(true, ClientUpdateUrgency.CriticalUpdateAvailable, marketUrl);
        Until(() => Shown(Window + "/NeutralButton"));
        // The connection is dropped while the dialog is up to check that the resulting network
        // error does not bring the spinner back.
        Server.Command("drop");
        Until(() => Log.Contains("Network error"));
        Assert.False(Shown(Spinner));
        Engine.Click(Window + "/NeutralButton");
        // The server's marketUrl is opened when given, and the fixed store page when it is null;
        // the game then quits.
        Assert.Contains("OpenURL: " + opened, Log);
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void EscapeAsksToQuit()
    {
        Start();
        Until(() => Shown(Menu));
        Engine.Escape();
        Assert.Equal("Quit the game?", Text(Window + "/Text"));
        Engine.Click(Window + "/NegativeButton");
        Assert.False(Engine.HasQuit);
        // After NegativeButton, a second Escape must show the question again.
        Engine.Escape();
        Engine.Click(Window + "/PositiveButton");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void LostFocusKeepsTheSystemSleepAndReconnectsOnlyWhenFocusReturns()
    {
        Start();
        Until(() => Shown(Menu));
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Losing focus hands the sleep timeout back to the system and stops reconnecting, so the
        // drop below leaves no spinner.
        Engine.Focus(false);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        Server.Command("drop");
        Until(() => Log.Contains("Network error"));
        Assert.False(Shown(Spinner));
        // Regaining focus restores NeverSleep, logs the system UI visibility call, shows the
        // spinner at once and opens a second connection.
        Engine.Focus(true);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Contains("setSystemUiVisibility(5894)", Log);
        Assert.True(Shown(Spinner));
        Until(() => Server.Connections == 2 && !Shown(Spinner));
        Assert.True(Shown(Menu));
    }

    [Fact]
    public void DroppedConnectionResetsTheGameStateAndReconnects()
    {
        var kernel = Start();
        Until(() => Shown(Menu));
        kernel.Get<IProcessActionService>().SetGameState(GameState.Game);
        Server.Command("drop");
        Until(() => Shown(Spinner));
        Until(() => Server.Connections == 2 && !Shown(Spinner));
        // Init is accepted only if the drop reset the state that was forced to Game; otherwise
        // RequiredGameStateProblem would be logged, as in
        // ActionForAnotherGameStateIsReportedAndDisconnects.
        Server.Command("action Init");
        Until(() => Log.Contains("Action for game state Init"));
        Assert.DoesNotContain("RequiredGameStateProblem", Log);
    }

    [Fact]
    public void ServerQuitQuitsTheGame()
    {
        Start();
        Until(() => Shown(Menu));
        Server.Command("quit");
        Until(() => Engine.HasQuit);
    }

    [Fact]
    public void QuitWhileConnectedSendsTheDisconnectActionAndCloses()
    {
        var kernel = Start();
        Until(() => Shown(Menu));
        UnityEngine.Application.Quit();
        Until(() => Server.Received.Contains(pMessage.Type.MTYPE_CLIENT_DISCONNECTED) && Log.Contains("Client disconnected"));
        Assert.False(kernel.Get<IConnectionService>().IsConnected);
        Until(() => Log.Contains("Network threads ended"));
        // The extra frame checks that a deliberate close raises no network error and no reconnect,
        // so the server still counts one connection.
        Engine.Frame();
        Assert.DoesNotContain("Network error", Log);
        Assert.Equal(1, Server.Connections);
    }

    [Fact]
    public void QuitWhileNotConnectedEndsTheThreadsAtOnce()
    {
        Start(false);
        Until(() => Log.Contains("Network error"));
        UnityEngine.Application.Quit();
        // Without a connection the threads end inside the Quit call itself, with no frame in
        // between.
        Assert.Contains("Network threads ended", Log);
        Server.Start();
        // 150 frames plus 1.5 seconds give any retry the chance to connect; zero connections shows
        // none happened.
        for (var i = 0; i < 150; i++)
            Engine.Frame();
        System.Threading.Thread.Sleep(1500);
        Assert.Equal(0, Server.Connections);
    }

    [Fact]
    public void ActionForAnotherGameStateIsReportedAndDisconnects()
    {
        var kernel = Start();
        Until(() => Shown(Menu));
        Server.Command("action Game");
        Until(() => Log.Contains("Client disconnected"));
        // The problem report is sent as a mail link whose body names RequiredGameStateProblem, and
        // the client disconnects.
        Assert.Contains("mailto:support@example.com?subject=Problem%20report&body=RequiredGameStateProblem", Log);
        Assert.False(kernel.Get<IConnectionService>().IsConnected);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void UncaughtExceptionIsReportedUnlessIgnored(bool ignored)
    {
        Start();
        // Both cases log the exception; IgnoredException overrides only StackTrace, so only the
        // report depends on it.
        Thrower.Next = ignored ? new IgnoredException() : new InvalidOperationException("broken");
        GameObject.Find("Scripts").AddComponent<Thrower>();
        Engine.Frame();
        Assert.Contains("Exception: ", Log);
        Assert.Equal(!ignored, Log.Contains("body=Uncaught%20exception"));
    }

    private class Thrower : MonoBehaviour
    {
        internal static Exception Next;

        private void Update()
        {
            var next = Next;
            // Next is cleared before throwing, so the exception is thrown in one frame only and
            // later frames do nothing.
            Next = null;
            if (next != null)
                throw next;
        }
    }

    private class IgnoredException : Exception
    {
        /// <summary>
        /// A fixed trace inside the NGUI panel code, which UncaughtExceptionIsReportedUnlessIgnored
        /// expects to be logged but not reported.
        /// </summary>
        public override string StackTrace
        {
            get { return "at UIPanel.LateUpdate () (at Assets/NGUI/Scripts/UI/UIPanel.cs:1000)"; }
        }
    }
}
