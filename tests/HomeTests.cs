/*
 * Checks that each item in Home's NavigationView shows its own page with its heading, that the
 * Friends page groups its friends by first letter and asks the server for users, and that pages
 * still open at once when every request hangs. Every test starts with Open, which logs in and
 * waits for the navigation view to load. Show then invokes an item through its automation peer and
 * reads the page back from contentFrame. Heading polls the page's title, because that text comes
 * in after the page is shown.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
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
        /// Logs in as the program does, waits for Home to load, and shows the item's page.
        /// </summary>
        static Page Open(string item)
        {
            // Each call logs in again, so one test can call Open several times.
            UI.Run(() => UI.LogIn("anna", "anna-pass"));
            // Polls at most 100 times 50 ms, about five seconds; if the view never loads, the loop
            // just ends and Show runs anyway.
            for (int i = 0; i < 100 && !UI.Run(() => UI.Find<NavigationView>("navigation").IsLoaded); i++)
                System.Threading.Thread.Sleep(50);
            return Show(item);
        }

        /// <summary>
        /// Picks the item in Home's NavigationView as a click does; no name picks the built-in
        /// Settings item.
        /// </summary>
        static Page Show(string item)
        {
            return UI.Run(() =>
            {
                var navigation = UI.Find<NavigationView>("navigation");
                // Invoking the peer selects the item as a click would, and the test expects that
                // selection to put the matching page into contentFrame.
                new NavigationViewItemAutomationPeer((NavigationViewItem)(item == null ? navigation.SettingsItem : navigation.FindName(item))).Invoke();
                // Read in the same call, right after Invoke, so the page must already be in the
                // frame by then.
                return (Page)UI.Find<Frame>("contentFrame").Content;
            });
        }

        /// <summary>
        /// The page's heading, once the language file has arrived.
        /// </summary>
        static string Heading(Page page)
        {
            string text = "";
            // The assignment in the condition keeps the last text read. The loop stops on the
            // first non-empty title or after 100 tries of 50 ms, and then returns whatever it
            // read, possibly empty.
            for (int i = 0; i < 100 && string.IsNullOrEmpty(text = UI.Run(() => ((TextBlock)page.FindName("title")).Text)); i++)
                System.Threading.Thread.Sleep(50);
            return text;
        }

        [Fact]
        public void EachItemShowsItsPageWithItsHeading()
        {
            // All four pages are opened before any heading is read, so each page object must still
            // hold its title after later navigations have replaced it.
            Page messages = Open("messages_item");
            Page notifications = Open("notifications_item");
            Page top100 = Open("top100_item");
            Page settings = Open(null);
            Assert.Equal("Messages", Heading(Assert.IsType<Messages>(messages)));
            Assert.Equal("Notifications", Heading(Assert.IsType<Notifications>(notifications)));
            Assert.Equal("Top 100", Heading(Assert.IsType<Top100>(top100)));
            Assert.Equal("Settings", Heading(Assert.IsType<Settings>(settings)));
        }

        [Fact]
        public void FriendsShowsHeadingAndGroupedFriendsAndAsksForUsers()
        {
            Page friends = Open("friends_item");
            Assert.Equal("Friends", Heading(Assert.IsType<Friends>(friends)));
            var groups = UI.Run(() =>
            {
                // Takes the page's first visual child as the GridView and its ItemsSource as a
                // grouped view. Each group is flattened to "Key:Name,Name" so the whole grouping
                // can be compared as one array.
                var view = (ICollectionView)((GridView)VisualTreeHelper.GetChild(friends, 0)).ItemsSource;
                return view.CollectionGroups.Cast<ICollectionViewGroup>()
                    .Select(g => ((GroupInfoList)g.Group).Key + ":" + string.Join(",", g.GroupItems.Cast<FriendsClass>().Select(f => f.Name))).ToArray();
            });
            // For example, Anna Berg and Anouk Smit share the key A, and the groups come in key
            // order from A to E.
            Assert.Equal(new[] { "A:Anna Berg,Anouk Smit", "B:Bram de Vries,Bella Rossi", "C:Carlos Mendes", "D:Daan Jansen", "E:Eva Peters" }, groups);
            // The server prints each request as method, host, path and query, so this matches the
            // logged line from the host on, with the parameters in exactly this order.
            const string usersRequest = "www.friendsapp.example/ajax/app/get_users4.php?uid=1&uid_zelf_app=1&page=1";
            // The request may come after the page shows, so the log is polled up to 50 times 100
            // ms.
            for (int i = 0; i < 50 && !UI.ServerLog().Contains(usersRequest); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Contains(usersRequest, UI.ServerLog());
        }

        /// <summary>
        /// A server that takes the connection and never answers (here a proxy that every request
        /// goes through) must not hold up the pages, and its failure must not throw out of them.
        /// </summary>
        [Fact]
        public void PagesOpenAtOnceWhenTheServerDoesNotAnswer()
        {
            // This first Open logs in and loads Home before the proxy changes, so only the page
            // loads below meet the silent server.
            Open("friends_item");
            // Port 0 lets the system pick a free port. The listener takes connections but never
            // reads or replies, so any request sent through it hangs.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            var proxy = HttpClient.DefaultProxy;
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            Page[] pages;
            try
            {
                // All five pages are shown while the proxy is in place, with null giving Settings
                // last. If Show waited on a request, the test would hang here.
                pages = new[] { "friends_item", "messages_item", "notifications_item", "top100_item", null }.Select(Show).ToArray();
            }
            finally
            {
                // Restored in finally, so later tests never run behind the silent proxy. Stopping
                // the listener makes the waiting requests fail, and the pages must absorb that
                // failure.
                HttpClient.DefaultProxy = proxy;
                silent.Stop();
            }
            // The half second gives those failures time to reach the pages before they are
            // checked.
            System.Threading.Thread.Sleep(500);
            Assert.Equal(new[] { typeof(Friends), typeof(Messages), typeof(Notifications), typeof(Top100), typeof(Settings) }, pages.Select(page => page.GetType()));
            // An empty title on every page shows that no heading got through, yet every page was
            // still created and shown.
            Assert.All(pages, page => Assert.Equal("", UI.Run(() => ((TextBlock)page.FindName("title")).Text)));
        }
    }
}
