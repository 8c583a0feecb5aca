/*
 * Shows the Top100 page and fills its heading from the TOP100 key of a language JSON object that
 * Get downloads. The constructor starts the download, and the heading is set in a continuation
 * after the constructor returns.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Json;
using System.Runtime.ConstrainedExecution;
using Window = Microsoft.UI.Xaml.Window;

namespace Solridor.com
{
    /// <summary>
    /// Top100.xaml 的交互逻辑
    /// </summary>
    public sealed partial class Top100 : Page
    {
        public Top100()
        {
            this.InitializeComponent();
            // FromCurrentSynchronizationContext captures the UI thread's context here, so the
            // continuation runs there and may set title.
            Get("https://www.solridor.example/ajax/app/get_lang.php").ContinueWith(json =>
            {
                var lang = JObject.Parse(json.Result);
                // A missing TOP100 key makes SelectToken return null, which the cast turns into a
                // null heading.
                title.Text = (String)lang.SelectToken("TOP100");
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Same as Settings.Get: it awaits the download, and a non-success status faults the task.
        /// </summary>
        public async Task<string> Get(string url)
        {
            using var client = new HttpClient();
            var jsonTask = client.GetStringAsync(url);
            return await jsonTask;
        }

    }
}
