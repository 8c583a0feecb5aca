using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Windows.ApplicationModel;
using Window = Microsoft.UI.Xaml.Window;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.WebSockets;
using System.Net.Http;
using System.Threading.Tasks;
using static System.Collections.Specialized.BitVector32;
using System.Numerics;
using Microsoft.UI.Xaml.Media.Imaging;
using System.Runtime.ExceptionServices;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Text;
using System.Net;
using System.Net.Http.Json;
using System.Collections.Specialized;
using Microsoft.UI.Xaml.Automation.Peers;
using System.Timers;
using static System.Net.WebRequestMethods;
using Windows.Storage;
using static System.Net.Mime.MediaTypeNames;
using System.Reflection.PortableExecutable;
using System.Security.Cryptography;
using Microsoft.UI.Input;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace Solridor.com
{
    /// <summary>
    /// An empty page that can be used on its own or navigated to within a Frame.
    /// </summary>
    public sealed partial class Settings : Page
    {
        /// <summary>
        /// Builds the page and sets its heading from the language file, which is fetched and parsed
        /// after the constructor returns.
        /// </summary>
        public Settings()
        {
            // Must run first, because it assigns the title field from the XAML.
            this.InitializeComponent();
            // A failed request, or a response that isn't a JSON object, leaves the heading empty.
            Get("https://www.solridor.example/ajax/app/get_lang.php").ContinueWith(json =>
            {
                var lang = JObject.Parse(json.Result);
                title.Text = (String)lang.SelectToken("SETTINGS");
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Returns the response body of url. A non-success status faults the returned task.
        /// </summary>
        public async Task<string> Get(string url)
        {
            using var client = new HttpClient();
            var jsonTask = client.GetStringAsync(url);
            // The await waits for the download, so the client is disposed only after the body is
            // read.
            return await jsonTask;
        }
    }
}
