/*
 * Builds the main menu screen from its prefab and sets the anchors, localized labels and widget
 * visibility once, in the constructor. After that, each button press becomes a single
 * ButtonClicked event carrying a MainMenuButtonType. A language change in the popup list is raised
 * again as LocalizationChanged with the selected value. Show refreshes the account line from the
 * shared options before showing the view and hiding banner ads. The options object seeds the popup
 * with CurrentLanguage and gives UpdateInfo its LastSessionType and FacebookName.
 */
using System;
using Planet.Ads;
using Planet.View.UIRootInheritor;
using UnityEngine;
using Uniject;
using Uniject.Impl;
using Planet.Enums;
using Planet.Enums.View;
using Planet.Model.Options;
using Planet.Tools.NGUIExtensions;

namespace Planet.View.MainMenu.MainMenuView
{
    public class MainMenuView: InteractableViewBase, IMainMenuView
    {
        private readonly IOptions _options;

        [Specify("Buttons/0.HelpButton")]
        private UIButtonAdv _helpButton;

        [Specify("Buttons/1.MoreButton")]
        private UIButtonAdv _moreButton;

        [Specify("Buttons/2.OptionsButton")]
        private UIButtonAdv _optionsButton;

        [Specify("Buttons/4.PlayButton")]
        private UIButtonAdv _playButton;

        [Specify("Buttons/5.RateUsButton")]
        private UIButtonAdv _rateUsButton;

        [Specify("Buttons/3.SkinButton")]
        private UIButtonAdv _skinButton;

        [Specify("StoreButton")]
        private UIButtonAdv _storeButton;
        
        [Specify("ServerAddressInput")]
        private UIInput _serverAddressInput;

        [Specify("LanguageDDL")]
        private UIPopupList _languageDdlPopupList;

        [Specify("VersionLabel")]
        private UILabel _versionLabel;

        [Specify("Account/LogOutButton")]
        private UIButtonAdv _logOutButton;

        [Specify("Account/AccountLabel")]
        private UILabel _accountLabel;

        [Specify("InviteFriendsButton")]
        private UIButtonAdv _inviteButton;

        public MainMenuView([Resource("Prefabs/View/MainMenu/MainMenu", ScenePath = "UI Root/MainMenu")]TestableGameObject obj,
            IUIRootInheritor uiRootInheritor, IOptions options)
            : base(obj)
        {
            _options = options;

            // The logout button background, the invite button background and the version label are
            // anchored to the UI root transform supplied by the inheritor.
            Transform anchor = uiRootInheritor.Transform;

            _logOutButton.Background.SetAnchor(anchor);
            _inviteButton.Background.SetAnchor(anchor);
            _versionLabel.SetAnchor(anchor);

            _optionsButton.Label.text = LangResources.Common.Options;
            _moreButton.Label.text = LangResources.MainMenu.More;
            _rateUsButton.Label.text = LangResources.MainMenu.Rate;
            _playButton.Label.text = LangResources.Common.Play;
            _skinButton.Label.text = LangResources.Common.Skin;
            _inviteButton.Label.text = LangResources.Common.InviteFriends;
            // The label is the localized prefix, a space and the fixed string 1.6.
            _versionLabel.text = string.Format("{0} {1}", LangResources.MainMenu.Version, "1.6");
            // The account line stays empty until Show calls UpdateInfo.
            _accountLabel.text = null;
            // The help button is disabled and gets no Clicked handler, so it never raises
            // ButtonClicked. Its label is set only in UpdateLocalization.
            _helpButton.Enabled = false;
            
            // Moves the More button to x = 0 within its parent and keeps its y and z.
            _moreButton.transform.localPosition = new Vector3(0f,_moreButton.transform.localPosition.y, _moreButton.transform.localPosition.z);

            _moreButton.Clicked += () =>OnButtonClicked(MainMenuButtonType.More);
            _optionsButton.Clicked += () => OnButtonClicked(MainMenuButtonType.Options);
            _skinButton.Clicked += () => OnButtonClicked(MainMenuButtonType.Skin);
            _playButton.Clicked += () => OnButtonClicked(MainMenuButtonType.Play);
            _rateUsButton.Clicked += () => OnButtonClicked(MainMenuButtonType.RateUs);

            // The onChange handler is added after this initial value is set, so this assignment
            // does not reach OnLocalizationChanged.
            _languageDdlPopupList.value = _options.CurrentLanguage;
            EventDelegate.Add(_languageDdlPopupList.onChange, OnLocalizationChanged);

            // Logging out clears the account label before the event is raised, so the old name
            // does not stay on screen.
            _logOutButton.Clicked += () =>
            {
                _accountLabel.text = null;
                OnButtonClicked(MainMenuButtonType.LogOut);
            };

            _inviteButton.Clicked += () => OnButtonClicked(MainMenuButtonType.Invite);

            // The store button gets a handler only when the platform enables the store. Otherwise
            // it is disabled.
            if(PlatformDependentConstants.StoreEnabled)
                _storeButton.Clicked += () => OnButtonClicked(MainMenuButtonType.Store);
            else
                _storeButton.Enabled = false;

            // The server address input is hidden when the menu is built.
            _serverAddressInput.gameObject.SetActive(false);

            // Hides the Icon child of each of the six main buttons.
            _helpButton.transform.FindChild("Icon").gameObject.SetActive(false);
            _moreButton.transform.FindChild("Icon").gameObject.SetActive(false);
            _optionsButton.transform.FindChild("Icon").gameObject.SetActive(false);
            _skinButton.transform.FindChild("Icon").gameObject.SetActive(false);
            _rateUsButton.transform.FindChild("Icon").gameObject.SetActive(false);
            _playButton.transform.FindChild("Icon").gameObject.SetActive(false);

            // With the icons hidden, each of those six labels has its left anchor offset set to
            // -35.
            _helpButton.Label.leftAnchor.absolute = -35;
            _moreButton.Label.leftAnchor.absolute = -35;
            _optionsButton.Label.leftAnchor.absolute = -35;
            _skinButton.Label.leftAnchor.absolute = -35;
            _rateUsButton.Label.leftAnchor.absolute = -35;
            _playButton.Label.leftAnchor.absolute = -35;

        }

        /// <summary>
        /// Raised with the popup list's current value each time its selection changes.
        /// </summary>
        public event Action<string> LocalizationChanged;

        public event Action<MainMenuButtonType> ButtonClicked;
        public event Action AkkaServerAddressChanged;

        /// <summary>
        /// Reapplies the button labels for the current language. The help button's text is set only
        /// here. The version, account and store labels are not refreshed.
        /// </summary>
        protected override void UpdateLocalization()
        {
            _optionsButton.Label.text = LangResources.Common.Options;
            _moreButton.Label.text = LangResources.MainMenu.More;
            _helpButton.Label.text = LangResources.OnlineHelp.Videos;
            _rateUsButton.Label.text = LangResources.MainMenu.Rate;
            _playButton.Label.text = LangResources.Common.Play;
            _skinButton.Label.text = LangResources.Common.Skin;
            _inviteButton.Label.text = LangResources.Common.InviteFriends;
        }
        private void OnLocalizationChanged()
        {

            // The change is logged even when no one has subscribed.
            if (LocalizationChanged != null)
                LocalizationChanged(_languageDdlPopupList.value);

            Tools.Logger.LogForcibly("ChangeLanguage: " + _languageDdlPopupList.value);
        }
        /// <summary>
        /// Sets the account line from the last session type. Guest gets the guest text, and
        /// Facebook gets the localized greeting formatted with the stored Facebook name. None
        /// writes a fixed placeholder string, and any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateInfo()
        {
            switch (_options.LastSessionType)
            {
                case SessionType.None:
                    _accountLabel.text = "This shouldn't happen";
                    break;
                case SessionType.Guest:
                    _accountLabel.text = LangResources.MainMenu.PlayingAsGuest;
                    break;
                case SessionType.Facebook:
                    _accountLabel.text = string.Format(LangResources.MainMenu.HelloUsername, _options.FacebookName);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// UpdateInfo runs before base.Show, so the account line is current when the view appears.
        /// Banner ads are hidden after that.
        /// </summary>
        public override void Show()
        {
            UpdateInfo();
            base.Show();
            AdsManager.HideAllBannerAds();
        }
        
        /// <summary>
        /// Every button event goes through here, and nothing is raised when there is no subscriber.
        /// </summary>
        private void OnButtonClicked(MainMenuButtonType buttonType)
        {
            if (ButtonClicked != null)
                ButtonClicked(buttonType);
        }
    }
}
