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
    public sealed partial class Messages : Page
    {
        public Messages()
        {
            this.InitializeComponent();

            // The page title comes from the shared language endpoint; any network error propagates
            // out of the constructor.
            string result_lang = Get("https://www.portal.example/ajax/app/get_lang.php");
            JObject jsonRaw_lang = JObject.Parse(result_lang);
            title.Text = (string)jsonRaw_lang.SelectToken("MESSAGES");
        }

        public string Get(string url)
        {
            var httpGet = new HttpClient();
            // This blocks the UI thread until the response arrives; unlike MainView.Get, it does
            // not catch exceptions.
            var result = httpGet.GetStringAsync(url).Result;
            return result;
        }
    }
}
