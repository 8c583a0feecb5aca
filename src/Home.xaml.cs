/*
 * Hosts a navigation view that picks the page shown in contentFrame. The settings entry opens
 * Settings, and any other item is looked up as a type in the Solridor.com namespace by its Tag.
 */
using System;
using Microsoft.UI.Xaml.Controls;

namespace Solridor.com
{
    public sealed partial class Home : Page
    {
        public Home()
        {
            this.InitializeComponent();
        }

        private void NavigationView_ItemInvoked(Microsoft.UI.Xaml.Controls.NavigationView sender, Microsoft.UI.Xaml.Controls.NavigationViewItemInvokedEventArgs args)
        {
            // The frame shows the invoked item's page, named by its Tag, with the recommended
            // transition.
            var navOptions = new Microsoft.UI.Xaml.Navigation.FrameNavigationOptions();
            navOptions.TransitionInfoOverride = args.RecommendedNavigationTransitionInfo;

            // A Tag of "Messages" resolves to Solridor.com.Messages, so each item's Tag must match
            // a page class name exactly.
            Type page = args.IsSettingsInvoked ? typeof(Settings) : Type.GetType("Solridor.com." + args.InvokedItemContainer.Tag);
            contentFrame.NavigateToType(page, null, navOptions);
        }
    }
}
