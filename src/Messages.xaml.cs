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
    public sealed partial class Messages : Page
    {
        public Messages()
        {
            this.InitializeComponent();

            // The page title comes from the shared language endpoint and is set on the UI thread
            // when it arrives; a network error leaves it empty.
            Get("https://www.portal.example/ajax/app/get_lang.php").ContinueWith(result_lang =>
            {
                JObject jsonRaw_lang = JObject.Parse(result_lang.Result);
                title.Text = (string)jsonRaw_lang.SelectToken("MESSAGES");
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public async Task<string> Get(string url)
        {
            using var httpGet = new HttpClient();
            // This waits without holding the UI thread; unlike MainView.Get, it does not catch
            // exceptions.
            var result = await httpGet.GetStringAsync(url);
            return result;
        }
    }
}
