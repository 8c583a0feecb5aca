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
using System.Threading.Tasks;

namespace Solridor.com
{
    public sealed partial class Notifications : Page
    {
        public Notifications()
        {
            this.InitializeComponent();

            // Same language endpoint as Messages, reading the NOTIFICATIONS key when it arrives; a
            // failed request leaves the title empty.
            Get("https://www.portal.example/ajax/app/get_lang.php").ContinueWith(result_lang =>
            {
                JObject jsonRaw_lang = JObject.Parse(result_lang.Result);
                title.Text = (string)jsonRaw_lang.SelectToken("NOTIFICATIONS");
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public async Task<string> Get(string url)
        {
            using var httpGet = new HttpClient();
            // This does not catch exceptions; the returned task carries a network error.
            var result = await httpGet.GetStringAsync(url);
            return result;
        }
    }
}
