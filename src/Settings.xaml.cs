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
        /// before the constructor returns.
        /// </summary>
        public Settings()
        {
            // Must run first, because it assigns the title field from the XAML.
            this.InitializeComponent();
            // JObject.Parse throws unless the response is a JSON object.
            var lang = JObject.Parse(Get("https://www.solridor.example/ajax/app/get_lang.php"));
            title.Text = (String)lang.SelectToken("SETTINGS");
        }
        /// <summary>
        /// Returns the response body of url. A non-success status throws, and Result wraps that in
        /// an AggregateException.
        /// </summary>
        public string Get(string url)
        {
            using var client = new HttpClient();
            var jsonTask = client.GetStringAsync(url);
            // Result waits for the download, so the client is disposed only after the body is
            // read.
            return jsonTask.Result;
        }
    }
}
