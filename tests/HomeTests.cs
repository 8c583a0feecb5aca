using System.Linq;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using Xunit;

namespace Solridor.com.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Logs in as the program does, waits for Home to load, and picks the item in its
        /// NavigationView as a click does; no name picks the built-in Settings item.
        /// </summary>
        static Page Open(string item)
        {
            UI.Run(() => UI.LogIn("anna", "anna-pass"));
            for (int i = 0; i < 100 && !UI.Run(() => UI.Find<NavigationView>("navigation").IsLoaded); i++)
                System.Threading.Thread.Sleep(50);
            return UI.Run(() =>
            {
                var navigation = UI.Find<NavigationView>("navigation");
                new NavigationViewItemAutomationPeer((NavigationViewItem)(item == null ? navigation.SettingsItem : navigation.FindName(item))).Invoke();
                return (Page)UI.Find<Frame>("contentFrame").Content;
            });
        }

        static string Heading(Page page) => ((TextBlock)page.FindName("title")).Text;

        [Fact]
        public void EachItemShowsItsPageWithItsHeading()
        {
            Page messages = Open("messages_item");
            Page notifications = Open("notifications_item");
            Page top100 = Open("top100_item");
            Page settings = Open(null);
            UI.Run(() =>
            {
                Assert.Equal("Messages", Heading(Assert.IsType<Messages>(messages)));
                Assert.Equal("Notifications", Heading(Assert.IsType<Notifications>(notifications)));
                Assert.Equal("Top 100", Heading(Assert.IsType<Top100>(top100)));
                Assert.Equal("Settings", Heading(Assert.IsType<Settings>(settings)));
            });
        }

        [Fact]
        public void FriendsShowsHeadingAndGroupedFriendsAndAsksForUsers()
        {
            Page friends = Open("friends_item");
            var groups = UI.Run(() =>
            {
                var page = Assert.IsType<Friends>(friends);
                Assert.Equal("Friends", Heading(page));
                var view = (ICollectionView)((GridView)VisualTreeHelper.GetChild(page, 0)).ItemsSource;
                return view.CollectionGroups.Cast<ICollectionViewGroup>()
                    .Select(g => ((GroupInfoList)g.Group).Key + ":" + string.Join(",", g.GroupItems.Cast<FriendsClass>().Select(f => f.Name))).ToArray();
            });
            Assert.Equal(new[] { "A:Anna Berg,Anouk Smit", "B:Bram de Vries,Bella Rossi", "C:Carlos Mendes", "D:Daan Jansen", "E:Eva Peters" }, groups);
            const string usersRequest = "www.friendsapp.example/ajax/app/get_users4.php?uid=1&uid_zelf_app=1&page=1";
            for (int i = 0; i < 50 && !UI.ServerLog().Contains(usersRequest); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Contains(usersRequest, UI.ServerLog());
        }
    }
}
