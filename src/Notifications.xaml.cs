using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using WinRT.Interop;
using System.Net.Http;
using Microsoft.UI.Xaml.Media.Imaging;
using System.Net.WebSockets;
using Windows.Storage;
using Windows.Graphics.Imaging;
using Newtonsoft.Json.Linq;

namespace Solridor.com
{
    public sealed partial class Notifications : Page
    {
        public Notifications()
        {
            this.InitializeComponent();

            // Same language endpoint as Messages, reading the NOTIFICATIONS key; a failed request
            // throws during page construction.
            string result_lang = Get("https://www.portal.example/ajax/app/get_lang.php");
            JObject jsonRaw_lang = JObject.Parse(result_lang);
            title.Text = (string)jsonRaw_lang.SelectToken("NOTIFICATIONS");
        }

        public string Get(string url)
        {
            var httpGet = new HttpClient();
            // This blocks synchronously and does not catch exceptions, so a network error stops
            // the page from loading.
            var result = httpGet.GetStringAsync(url).Result;
            return result;
        }
    }
}
