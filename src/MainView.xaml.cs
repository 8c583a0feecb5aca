/*
 * Runs the log-in page. It fills labels from a language endpoint, then checks the stored uid
 * against a session endpoint. On a live session it refreshes the cached profile and shows the
 * user's photo; otherwise it clears settings and shows a default image. The constructor wires
 * three buttons (forgot password, register and log in) to helper methods. Each helper creates its
 * own HttpClient and blocks until the response text arrives. A successful register or log-in
 * writes uid and profile keys to local settings and replaces the window content with Home.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.WebSockets;
using System.Net.Sockets;
using System.Text;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using System.Runtime.InteropServices;
using WinRT.Interop;
using Microsoft.UI.Xaml.Navigation;
using System.IO;

namespace Solridor.com
{
    public sealed partial class MainView : Page
    {

        /// <summary>
        /// These are Win32 message and icon-size values for SendMessage below. WM_SETICON sets a
        /// window icon, WM_GETICON reads it, and the ICON_ values choose the size.
        /// </summary>
        public const int WM_SETICON = 0x0080;
        public const int WM_GETICON = 0x007F;
        public const int ICON_SMALL = 0;
        public const int ICON_BIG = 1;
        public const int ICON_SMALL2 = 2;

        /// <summary>
        /// P/Invoke to user32 SendMessage. SetLastError lets a caller read the Win32 error through
        /// Marshal.GetLastWin32Error after a call.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int SendMessage(System.IntPtr hWnd, uint msg, int wParam, System.IntPtr lParam);


        /// <summary>
        /// Settings persist between runs. The constructor declares locals with the same names, so
        /// its handlers read the container through those locals.
        /// </summary>
        Windows.Storage.ApplicationDataContainer localSettings =
Windows.Storage.ApplicationData.Current.LocalSettings;

        Windows.Storage.StorageFolder localFolder =
Windows.Storage.ApplicationData.Current.LocalFolder;

        public MainView()
        {
            this.InitializeComponent();
            // Collapsed takes the element out of layout as well as out of view.
            loaded_modules.Visibility = Visibility.Collapsed;

            Windows.Storage.ApplicationDataContainer localSettings =
Windows.Storage.ApplicationData.Current.LocalSettings;

            Windows.Storage.StorageFolder localFolder =
Windows.Storage.ApplicationData.Current.LocalFolder;

            // Every label and caption comes from one JSON object with keys such as EMAIL and
            // LOGIN. Get returns an empty string if the request throws.
            string result_lang = Get("https://www.portal.example/ajax/app/get_lang.php");
            JObject jsonRaw_lang = JObject.Parse(result_lang);
            // The label joins two keys because GetLogin sends the typed text as both email and
            // username.
            lbl_email.Text = (string)jsonRaw_lang.SelectToken("EMAIL") + " / " + (string)jsonRaw_lang.SelectToken("USERNAME");
            lbl_pass.Text= (string)jsonRaw_lang.SelectToken("PASS");
            lbl_reg.Text = (string)jsonRaw_lang.SelectToken("REG");
            lbl_forgot.Text = (string)jsonRaw_lang.SelectToken("FORGOTPASS");
            qr_code.Text = (string)jsonRaw_lang.SelectToken("QR_CODE_LOGIN");
            lbl_login.Text = (string)jsonRaw_lang.SelectToken("LOGIN");

            login_btn.Content = (string)jsonRaw_lang.SelectToken("LOGIN");
            reg_btn.Content = (string)jsonRaw_lang.SelectToken("REG");
            // The forgot-password button uses the SEND key, while FORGOTPASS titles its label.
            forgot_btn.Content = (string)jsonRaw_lang.SelectToken("SEND");

            var uid = localSettings.Values["uid"];
            var photo = localSettings.Values["photo"];
            var photo_cover = localSettings.Values["photo_cover"];

            // The session check sends the stored "uid", which log-in and register set. If that key
            // is absent, the cast gives null and the query ends up as "uid=&uid_zelf_app=".
            string result2 = GetWithUid("https://www.portal.example/ajax/app/login_async.php", (string)localSettings.Values["uid"]);
            // The session response carries "result" as a string. Only "1" counts as a live
            // session; any other value takes the else branch.
            JObject jsonRaw = JObject.Parse(result2);
            string result = (string)jsonRaw.SelectToken("result");
            // The raw uid fills the e-mail box until a live session replaces it with the stored
            // e-mail.
            text_email.Text = (string)localSettings.Values["uid"];

            if (result.Equals("1"))
            {
                // These overwrite the profile fields saved at log-in with the values the server
                // holds now.
                localSettings.Values["first_name"] = (string)jsonRaw.SelectToken("first_name");
                localSettings.Values["last_name"] = (string)jsonRaw.SelectToken("last_name");
                localSettings.Values["email"] = (string)jsonRaw.SelectToken("email");
                localSettings.Values["photo"] = (string)jsonRaw.SelectToken("photo");
                localSettings.Values["photo_cover"] = (string)jsonRaw.SelectToken("photo_cover");

                text_email.Text = (string)localSettings.Values["email"];

                image.Height = 100; // set as you want
                image.Width = 100; // set as you want

                // LoadPicture downloads the photo URL and re-encodes it as PNG for the Image
                // control.
                BitmapImage bitmapImage = LoadPicture((string)localSettings.Values["photo"]);
                image.Source = bitmapImage;
            }
            else
            {
                image.Height = 100; // set as you want
                image.Width = 100; // set as you want

                BitmapImage bitmapImage = LoadPicture("https://www.portal.example/i/ic_launcher_foreground.png");
                image.Source = bitmapImage;
                // This wipes all local settings when there is no session; the page keeps no files.
                localSettings.Values.Clear();
            }

            // The server message is shown whether result is true or false; the boolean changes
            // nothing else here.
            forgot_btn.Click += (sender, args) =>
            {
                string result_forgot = GetForgot("https://www.portal.example/ajax/app/forgot.php", forgot_email_text.Text);
                JObject jsonRaw_forgot = JObject.Parse(result_forgot);
                // The cast needs "result" to be a JSON boolean here, unlike the "1" string in the
                // session check.
                bool result = (bool)jsonRaw_forgot.SelectToken("result");
                String message = (string)jsonRaw_forgot.SelectToken("message");

                if (result)
                {
                    this.result_forgot.Text = message;
                }
                else
                {
                    this.result_forgot.Text = message;
                }
            };

            // On success, register stores uid, e-mail and photo and blanks first_name. It leaves
            // photo_cover unchanged, then switches the window to Home.
            reg_btn.Click += (sender, args) =>
            {
                string result_email_register = GetReg("https://www.portal.example/ajax/app/reg_email.php", reg_email_text.Text);
                JObject jsonRaw_email_register = JObject.Parse(result_email_register);
                bool result = (bool)jsonRaw_email_register.SelectToken("result");
                String message = (string)jsonRaw_email_register.SelectToken("message");

                if (result)
                {
                    String uid = (string)jsonRaw_email_register.SelectToken("uid");
                    String uid_photo = (string)jsonRaw_email_register.SelectToken("uid_photo");
                    String email = (string)jsonRaw_email_register.SelectToken("uid_email");

                    localSettings.Values["uid"] = uid;
                    localSettings.Values["email"] = email;
                    localSettings.Values["first_name"] = "";
                    localSettings.Values["photo"] = uid_photo;

                    // Setting App.w.Content swaps the whole window view instead of navigating a
                    // frame.
                    App.w.Content = new Home();
                    result_reg.Text = message;
                }
                else
                {
                    result_reg.Text = message;
                }
            };

            login_btn.Click += (sender, args) =>
            {
                string result_email = GetLogin("https://www.portal.example/ajax/app/login.php", text_email.Text, text_pass.Text);
                JObject jsonRaw_email = JObject.Parse(result_email);
                // Log-in reports success in a boolean "status" key rather than "result".
                bool status = (bool)jsonRaw_email.SelectToken("status");
                String message = (string)jsonRaw_email.SelectToken("message");

                if (status)
                {
                    var data = jsonRaw_email.SelectToken("data");
                    // The uid is read from the nested data object, while first_name, photo and
                    // photo_cover come from the top level.
                    string uid = (string)data.SelectToken("uid");
                    string first_name = (string)jsonRaw_email.SelectToken("first_name");
                    string photo = (string)jsonRaw_email.SelectToken("photo");
                    string photo_cover = (string)jsonRaw_email.SelectToken("photo_cover");

                    localSettings.Values["uid"] = uid;
                    localSettings.Values["first_name"] = first_name;
                    // The e-mail saved is whatever the user typed, which may be a username.
                    localSettings.Values["email"] = text_email.Text;
                    localSettings.Values["photo"] = photo;
                    localSettings.Values["photo_cover"] = photo_cover;

                    App.w.Content = new Home();
                }
                else
                    this.result.Text = message;
            };


        }


        /// <summary>
        /// Writes the file path of every module loaded in this process into the dialog text, then
        /// awaits the dialog until it closes.
        /// </summary>
        private async void myButton_Click(object sender, RoutedEventArgs e)
        {
            myButton.Content = "Clicked";
            var modules = new StringBuilder();
            foreach (ProcessModule module in System.Diagnostics.Process.GetCurrentProcess().Modules)
            {
                modules.AppendLine(module.FileName);
            }
            cdTextBlock.Text = modules.ToString();
            await contentDialog.ShowAsync();
        }


        /// <summary>
        /// The uid goes in the query twice, as uid and as uid_zelf_app, and is appended as is.
        /// </summary>
        public string GetWithUid(string url, string uid)
        {
            var httpGet = new HttpClient();
            // .Result blocks the calling thread until the body arrives and wraps any failure in
            // AggregateException.
            var result = httpGet.GetStringAsync(url + "?uid=" + uid + "&uid_zelf_app=" + uid).Result;
            return result;
        }

        private string GetForgot(string url, string email)
        {
            var httpGet = new HttpClient();
            String email_encode = System.Web.HttpUtility.UrlEncode(email);
            var result = httpGet.GetStringAsync(url + "?email=" + email_encode + "&windows=1").Result;
            return result;
        }

        /// <summary>
        /// Same request shape as GetForgot; only the URL passed in differs.
        /// </summary>
        private string GetReg(string url, string email)
        {
            var httpGet = new HttpClient();
            String email_encode = System.Web.HttpUtility.UrlEncode(email);
            var result = httpGet.GetStringAsync(url + "?email=" + email_encode + "&windows=1").Result;
            return result;
        }

        private string GetLogin(string url, string email, string pass)
        {
            var httpGet = new HttpClient();

            // The same text goes in email and username so the server can match either one.
            // FormUrlEncodedContent sends the body as application/x-www-form-urlencoded.
            System.Collections.Generic.Dictionary<string, string> values = new System.Collections.Generic.Dictionary<string, string>();
            values["email"] = email;
            values["pass"] = pass;
            values["username"] = email;

            HttpContent content = new FormUrlEncodedContent(values);

            // PostAsync does not throw on a non-success status, so the body is returned for any
            // status code.
            var result = httpGet.PostAsync(url, content).Result;

            var result_json = result.Content.ReadAsStringAsync();
            var result_json_string = result_json.Result;

            return result_json_string;
        }

        /// <summary>
        /// Returns the response body, or an empty string if the request throws. Because .Result
        /// wraps network errors in AggregateException, the general catch is the one that handles
        /// them.
        /// </summary>
        public string Get(string url)
        {
            var httpGet = new HttpClient();

            string result = "";

            try
            {
                result = httpGet.GetStringAsync(url).Result;
            }
            catch (SocketException ex)
            {
                return result;
            }
            catch (Exception e)
            {
                return result;
            }

            return result;
        }

        private BitmapImage LoadPicture(string photowithpath)
        {
            using (var httpClient = new HttpClient())
            {
                // System.Drawing decodes whatever format the server sends, and the image is then
                // re-saved as PNG.
                var img = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(httpClient.GetStreamAsync(photowithpath).Result));

                var bitmapImage = new BitmapImage();

                using (var memStream = new MemoryStream())
                {
                    img.Save(memStream, System.Drawing.Imaging.ImageFormat.Png); // Save as PNG
                    // Saving leaves the position at the end of the stream, so it is rewound for
                    // SetSource to read from the first byte.
                    memStream.Position = 0;
                    bitmapImage.SetSource(memStream.AsRandomAccessStream());
                }

                return bitmapImage;
            }
        }
    }

    class Person
    {
        private string email;
        private string pass;

        public Person(string v1, string v2)
        {
            this.email = v1;
            this.pass = v2;
        }
    }
}
