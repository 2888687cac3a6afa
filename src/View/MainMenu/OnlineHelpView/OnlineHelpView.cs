/*
 * Builds the online help screen from its prefab and anchors its top strip and back button to the
 * UI root. Six item buttons map to HelpType values, which are raised through ButtonClicked. The
 * forum, support, updates and web site items are deactivated in the constructor, but
 * UpdateLocalization still sets their labels. The back button is routed to the base view's
 * OnEscapePressed rather than to ButtonClicked.
 */
using System;
using Planet.View.UIRootInheritor;
using UnityEngine;
using Uniject;
using Uniject.Impl;
using Planet.Enums;
using Planet.Enums.View;
using Planet.Tools.NGUIExtensions;

namespace Planet.View.MainMenu.OnlineHelpView
{
    public class OnlineHelpView: InteractableViewBase,IOnlineHelpView
    {

        [Specify("CancelButton")]
        private UIButtonAdv _cancelButton;

        [Specify("Items/Everyplay")]
        private UIButtonAdv _everyplayButton;

        [Specify("Items/Facebook")]
        private UIButtonAdv _facebookButton;

        [Specify("Items/Forum")]
        private UIButtonAdv _forumButton;

        [Specify("TopStrip/Label")]
        private UILabel _label;

        [Specify("Items/ProblemReport")]
        private UIButtonAdv _problemReportButton;

        [Specify("Items/Support")]
        private UIButtonAdv _supportButton;

        [Specify("TopStrip")]
        private UISprite _topStrip;

        [Specify("Items/Twitter")]
        private UIButtonAdv _twitterButton;

        [Specify("Items/Updates")]
        private UIButtonAdv _updatesButton;

        [Specify("Items/Videos")]
        private UIButtonAdv _videosButton;

        [Specify("Items/WebSite")]
        private UIButtonAdv _webSiteButton;

        [Specify("Items/Wiki")]
        private UIButtonAdv _wikiButton;

        public OnlineHelpView([Resource("Prefabs/View/MainMenu/OnlineHelp", ScenePath = "UI Root/MainMenu")] TestableGameObject obj,IUIRootInheritor uiRoot)
            : base(obj)
        {
            _topStrip.SetUnifiedAnchor(uiRoot.Transform);
            _cancelButton.Background.SetUnifiedAnchor(uiRoot.Transform);
            

            // Each visible item maps to exactly one HelpType, and the problem report button sends
            // ReportProblem.
            _facebookButton.Clicked += () => OnButtonClicked(HelpType.Facebook);
            _twitterButton.Clicked += () => OnButtonClicked(HelpType.Twitter);
            _videosButton.Clicked += () => OnButtonClicked(HelpType.Videos);
            _wikiButton.Clicked += () => OnButtonClicked(HelpType.Wiki);
            _everyplayButton.Clicked += () => OnButtonClicked(HelpType.Everyplay);
            _problemReportButton.Clicked += () => OnButtonClicked(HelpType.ReportProblem);


            // These four items remain in the prefab but are deactivated and have no click
            // handlers.
            _forumButton.gameObject.SetActive(false);
            _supportButton.gameObject.SetActive(false);
            _updatesButton.gameObject.SetActive(false);
            _webSiteButton.gameObject.SetActive(false);

            // The back button reuses the base view's escape handling instead of raising a
            // HelpType.
            _cancelButton.Clicked += OnEscapePressed;

           
        }

        public event Action<HelpType> ButtonClicked;

        /// <summary>
        /// Sets labels for all twelve widgets, including the four hidden items. The videos item
        /// gets the YouTube text, while the Everyplay item gets the Videos text.
        /// </summary>
        protected override void UpdateLocalization()
        {
            _label.text = LangResources.Common.Help;
            _facebookButton.Label.text = LangResources.OnlineHelp.Facebook;
            _forumButton.Label.text = LangResources.OnlineHelp.Forum;
            _supportButton.Label.text = LangResources.OnlineHelp.Support;
            _twitterButton.Label.text = LangResources.OnlineHelp.Twitter;
            _updatesButton.Label.text = LangResources.OnlineHelp.Updates;
            _videosButton.Label.text = LangResources.OnlineHelp.YouTube;
            _webSiteButton.Label.text = LangResources.OnlineHelp.WebSite;
            _wikiButton.Label.text = LangResources.OnlineHelp.Wiki;
            _cancelButton.Label.text = LangResources.Windows.Back;
            _everyplayButton.Label.text = LangResources.OnlineHelp.Videos;
            _problemReportButton.Label.text = LangResources.Messages.ReportTheProblem;
        }

        /// <summary>
        /// Forwards the clicked item's HelpType when there is a subscriber. Otherwise the click is
        /// dropped.
        /// </summary>
        private void OnButtonClicked(HelpType type)
        {
            if (ButtonClicked != null)
                ButtonClicked(type);
        }

    }
}
