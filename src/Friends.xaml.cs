/*
 * Code-behind for a friends page: on construction it binds a grouped contacts view, fetches
 * language JSON to set the heading, and calls a users endpoint with the uid kept in local
 * settings.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using System;
using Windows.Storage;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Solridor.com
{
    public sealed partial class Friends : Page
    {
        HttpClient client = new HttpClient();
        /// <summary>
        /// Holds the "uid" value that RequestUsers reads when the page is built.
        /// </summary>
        ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
        Windows.Storage.StorageFolder localFolder = Windows.Storage.ApplicationData.Current.LocalFolder;
        public Friends()
        {
            this.InitializeComponent();
            // The heading is set on the UI thread when the language file arrives, so a slow server
            // doesn't hold up the page; a failed request leaves it empty.
            Get("https://www.friendsapp.example/ajax/app/get_lang.php").ContinueWith(json =>
            {
                JObject lang = JObject.Parse(json.Result);
                title.Text = (string)lang.SelectToken("FRIENDS");
            }, TaskScheduler.FromCurrentSynchronizationContext());
            this.ContactsCVS.Source = FriendsClass.GetContactsGrouped(250);
            RequestUsers();
        }

        /// <summary>
        /// Sends the uid as both query parameters and asks for page 1 only; the task completes once
        /// the body has been read.
        /// </summary>
        public async Task get(string url, string uid)

        {

            using HttpClient httpClient = new HttpClient();

            await (await httpClient.GetAsync(url + "?uid=" + uid + "&uid_zelf_app=" + uid + "&page=1")).Content.ReadAsStringAsync();

        }
        private async void RequestUsers()
        {
            try
            {
                // Any exception from the request is caught below, so none escapes this async void
                // method.
                Task get_users4 = get("https://www.friendsapp.example/ajax/app/get_users4.php", (string)localSettings.Values["uid"]);
                await Task.WhenAll(get_users4);
            }
            catch (Exception ex) { }
        }

        public async Task<string> Get(string url)
        {
            using HttpClient client = new HttpClient();
            // GetStringAsync throws on a non-success status, which faults the returned task and
            // the heading continuation.
            string responseString = await client.GetStringAsync(url);
            return responseString;
        }
    }
}
