/*
 * Checks the main menu, the online help and the option rows by clicking scene paths through Engine
 * and comparing the events the views raise with expected lists. The menu and help tests go through
 * Game.Start and the kernel, while the row tests wrap a fresh copy of the Prefabs/Row resource in
 * an option item and never start the game.
 */
using System;
using System.Collections.Generic;
using Ninject;
using Planet;
using Planet.Controller;
using Planet.Enums;
using Planet.Enums.View;
using Planet.Model.Options;
using Planet.Tools;
using Planet.View;
using Planet.View.MainMenu.Options.OptionsItem;
using Uniject;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ScreenTests : Game
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MainMenuButtonsRaiseTheirTypes(bool storeEnabled)
    {
        // StoreEnabled is read while the game starts, so it is set back to true right after Start
        // for later tests; with it off, the store click adds nothing.
        PlatformDependentConstants.StoreEnabled = storeEnabled;
        var kernel = Start();
        PlatformDependentConstants.StoreEnabled = true;
        Until(() => Shown(Menu));
        var clicked = new List<MainMenuButtonType>();
        kernel.Get<IMainMenuView>().ButtonClicked += clicked.Add;
        // Each numbered button's Icon must be hidden after its click; 0.HelpButton adds nothing to
        // the list.
        foreach (var button in new[] { "1.MoreButton", "2.OptionsButton", "3.SkinButton", "4.PlayButton", "5.RateUsButton", "0.HelpButton" })
        {
            Engine.Click(Menu + "/Buttons/" + button);
            Assert.False(Shown(Menu + "/Buttons/" + button + "/Icon"));
        }
        Engine.Click(Menu + "/InviteFriendsButton");
        Engine.Click(Menu + "/StoreButton");
        Engine.Click(Menu + "/Account/LogOutButton");
        var expected = new List<MainMenuButtonType> { MainMenuButtonType.More, MainMenuButtonType.Options, MainMenuButtonType.Skin, MainMenuButtonType.Play, MainMenuButtonType.RateUs, MainMenuButtonType.Invite, MainMenuButtonType.Store, MainMenuButtonType.LogOut };
        if (!storeEnabled)
            expected.Remove(MainMenuButtonType.Store);
        Assert.Equal(expected, clicked);
        // After LogOutButton the account label text is null.
        Assert.Null(Text(Menu + "/Account/AccountLabel"));
    }

    [Fact]
    public void FacebookPlayerIsGreetedByNameAndBannersAreHidden()
    {
        // The stored Facebook session and name are read at start, and for this player both banner
        // systems are hidden.
        PlayerPrefs.SetInt("LastSessionType", (int)SessionType.Facebook);
        PlayerPrefs.SetString("FacebookName", "Ann");
        Start();
        Until(() => Shown(Menu));
        Assert.Equal("Hello, Ann!", Text(Menu + "/Account/AccountLabel"));
        Assert.Contains("FlurryAd.HideBannerAd", Log);
        Assert.Contains("MmediaAd.DestroyBannerAd", Log);
    }

    [Fact]
    public void ChosenLanguageIsStoredAndShown()
    {
        var kernel = Start();
        Until(() => Shown(Menu));
        string chosen = null;
        // Setting the popup's value raises LocalizationChanged at once, stores the choice in
        // IOptions and relabels the menu.
        kernel.Get<IMainMenuView>().LocalizationChanged += language => chosen = language;
        GameObject.Find(Menu + "/LanguageDDL").GetComponent<UIPopupList>().value = "Deutsch";
        Assert.Equal("Deutsch", chosen);
        Assert.Contains("ChangeLanguage: Deutsch", Log);
        Assert.Equal("Deutsch", kernel.Get<IOptions>().CurrentLanguage);
        Assert.Equal("Spielen", Text(Menu + "/Buttons/4.PlayButton/Label"));
    }

    [Fact]
    public void BackgroundFadesOutAndIn()
    {
        var kernel = Start();
        var sprite = GameObject.Find("UI Root/MainMenu/Background/FadingSprite").GetComponent<UIWidget>();
        // Alpha is checked without running a frame: 0 right after hiding, 0.4 right after showing.
        kernel.Get<IMainMenuController>().ShowBackground(false);
        Assert.Equal(0f, sprite.color.a);
        kernel.Get<IMainMenuController>().ShowBackground(true);
        Assert.Equal(0.4f, sprite.color.a);
    }

    [Fact]
    public void OnlineHelpRaisesItsItemsAndEscape()
    {
        const string help = "UI Root/MainMenu/OnlineHelp";
        var view = Start().Get<IOnlineHelpView>();
        var clicked = new List<HelpType>();
        var escapes = 0;
        view.ButtonClicked += clicked.Add;
        view.EscapePressed += () => escapes++;
        // The view is used without waiting for the menu; Show alone fills its labels.
        view.Show();
        Assert.Equal("Help", Text(help + "/TopStrip/Label"));
        Assert.Equal("YouTube", Text(help + "/Items/Videos/Label"));
        foreach (var item in new[] { "Facebook", "Twitter", "Videos", "Wiki", "Everyplay", "ProblemReport", "Forum", "Support", "Updates", "WebSite" })
            Engine.Click(help + "/Items/" + item);
        // Only the first six items raise ButtonClicked; Forum, Support, Updates and WebSite add
        // nothing, and ProblemReport arrives as ReportProblem.
        Assert.Equal(new[] { HelpType.Facebook, HelpType.Twitter, HelpType.Videos, HelpType.Wiki, HelpType.Everyplay, HelpType.ReportProblem }, clicked);
        Engine.Click(help + "/CancelButton");
        Engine.Escape();
        // CancelButton and the Escape key both raise EscapePressed.
        Assert.Equal(2, escapes);
    }

    private static TestableGameObject Row()
    {
        // TestableGameObject adds a TestableBridge to the copy, so the option item's components
        // receive Update calls.
        return new TestableGameObject((GameObject)Object.Instantiate(Resources.Load("Prefabs/Row")));
    }

    [Fact]
    public void ClickableRowIsSizedByItsNameAndTakesNoClickWhenDisabled()
    {
        var row = new ValueOptionsItem(Row());
        var clicks = 0;
        row.Clicked += () => clicks++;
        // Setting Name resizes the collider: for Sound the width is 150 and the centre lies 50
        // below the row.
        row.Name = "Sound";
        var collider = GameObject.Find("Row").GetComponent<BoxCollider>();
        Assert.Equal(150f, collider.size.x);
        Assert.Equal(-50f, collider.center.y);
        Engine.Click("Row");
        row.Enabled = false;
        Engine.Click("Row");
        // Once Enabled is false the click is ignored, and the icon turns gray.
        Assert.Equal(1, clicks);
        Assert.Equal(Color.gray, row.Icon.color);
    }

    [Fact]
    public void SliderRowWritesTheStepNumber()
    {
        var row = new SliderOptionsItem(Row());
        var changes = new List<float>();
        row.Changed += changes.Add;
        // Five steps give values 0, 0.25, 0.5, 0.75 and 1; 0.5 is step index 2 shown as 3, and
        // dragging to 0.8 snaps to 0.75, index 3 shown as 4, each raising Changed.
        row.Initialize(5);
        row.SetValue(0.5f);
        Assert.Equal("3", Text("Row/Value/Label"));
        GameObject.Find("Row/Value").GetComponent<UISlider>().value = 0.8f;
        Assert.Equal("4", Text("Row/Value/Label"));
        Assert.Equal(new[] { 0.5f, 0.75f }, changes);
    }

    [Fact]
    public void ValueRowShowsStringsAndBoolsOnly()
    {
        var row = new ValueOptionsItem(Row());
        // A string is shown as is, false as No, and an int throws ArgumentException.
        row.SetValue("High");
        Assert.Equal("High", Text("Row/Value"));
        row.SetValue(false);
        Assert.Equal("No", Text("Row/Value"));
        Assert.Throws<ArgumentException>(() => row.SetValue(3));
    }

    [Fact]
    public void TextureRowMarksTheChosenPack()
    {
        var row = new TextureOptionsItem(Row());
        // true shows the Selection mark with empty text; false hides it and shows the current-pack
        // text.
        row.SetValue(true);
        Assert.True(Shown("Row/Value/Selection"));
        Assert.Equal("", Text("Row/Value"));
        row.SetValue(false);
        Assert.False(Shown("Row/Value/Selection"));
        Assert.Equal("Current texture pack", Text("Row/Value"));
    }

    [Fact]
    public void SkinRowShowsThePlayerIcon()
    {
        var row = new SkinOptionsItem(Row());
        var clicks = 0;
        row.Clicked += () => clicks++;
        var texture = new Texture2D(64, 64);
        // The inner Couple holds the texture and a Vector2 this test does not check.
        row.SetValue(new Couple<string, Couple<Texture2D, Vector2>>("Bob", new Couple<Texture2D, Vector2>(texture, new Vector2(1, 2))));
        Assert.Equal("Bob", Text("Row/Value/Name"));
        Assert.Same(texture, GameObject.Find("Row/Value/Texture").GetComponent<UITexture>().mainTexture);
        Engine.Click("Row/Value");
        // Clicks on the Value child and on the row both raise Clicked.
        Engine.Click("Row");
        Assert.Equal(2, clicks);
        // Disabling grays the texture and turns off the Value collider; EnableAnimation then
        // enables the texture's Animation.
        row.Enabled = false;
        Assert.Equal(Color.gray, GameObject.Find("Row/Value/Texture").GetComponent<UITexture>().color);
        Assert.False(GameObject.Find("Row/Value").GetComponent<BoxCollider>().enabled);
        row.EnableAnimation();
        Assert.True(GameObject.Find("Row/Value/Texture").GetComponent<Animation>().enabled);
    }
}
