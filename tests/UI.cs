using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;
using Uno.UI.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solridor.com.Tests
{
    /// <summary>
    /// Starts the real App on Uno's X11 host once, as Program does, and runs test code on its UI thread.
    /// </summary>
    static class UI
    {
        public static readonly MainView FirstPage = Start();

        static MainView Start()
        {
            var host = new Thread(() => UnoPlatformHostBuilder.Create().App(() => new App()).UseX11().Build().Run()) { IsBackground = true };
            host.Start();
            for (int i = 0; i < 600 && App.w?.Content == null; i++)
                Thread.Sleep(100);
            return (MainView)App.w.Content;
        }

        public static T Run<T>(Func<T> action)
        {
            _ = FirstPage;
            var done = new TaskCompletionSource<T>();
            App.w.DispatcherQueue.TryEnqueue(() =>
            {
                try { done.SetResult(action()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.WaitAsync(TimeSpan.FromSeconds(60)).GetAwaiter().GetResult();
        }

        public static void Run(Action action) => Run(() => { action(); return 0; });

        public static T Find<T>(string name) => (T)((FrameworkElement)App.w.Content).FindName(name);

        public static void Click(string button) => new ButtonAutomationPeer(Find<Button>(button)).Invoke();

        /// <summary>
        /// Types the user and password into the login page that App created and clicks Log in.
        /// </summary>
        public static void LogIn(string user, string pass)
        {
            App.w.Content = FirstPage;
            Find<TextBox>("text_email").Text = user;
            Find<TextBox>("text_pass").Text = pass;
            Click("login_btn");
        }

        public static Windows.Foundation.Collections.IPropertySet Settings => Windows.Storage.ApplicationData.Current.LocalSettings.Values;

        /// <summary>
        /// What the replacement server printed: one line a request, and the passwords it "mailed".
        /// </summary>
        public static string ServerLog() => File.ReadAllText(Environment.GetEnvironmentVariable("STUB_SERVER_LOG"));
    }
}
