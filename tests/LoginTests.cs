/*
 * Drives the login page against the test server and checks what each action leaves on screen and
 * in the stored settings. The actions covered are restoring a session at start, wiping settings
 * for an unknown uid, forgot-password and register messages, logging in by e-mail or username, and
 * the loaded-modules dialog. Results are read both from the controls and from the server's printed
 * request and mail lines.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Xunit;

namespace Solridor.com.Tests
{
    public class LoginTests
    {
        [Fact]
        public void ActiveSessionShowsStoredEmailAndPhotoAndRefreshesSettings()
        {
            UI.Run(() => UI.LogIn("anna", "anna-pass"));
            // Counts the photo fetches so far, so the final check can require exactly one more
            // from the new MainView.
            int photoLoads = Regex.Matches(UI.ServerLog(), "/i/photo_1.png").Count;
            UI.Run(() =>
            {
                // Clearing last_name makes the later Berg check prove that the session check fills
                // it back from the server's answer.
                UI.Settings["last_name"] = null;
                // A new MainView starts the stored-session check. The assertions follow in the
                // same call, so that check must finish before this line returns.
                App.w.Content = new MainView();
                Assert.Equal("anna@mail.example", UI.Find<TextBox>("text_email").Text);
                Assert.Equal("anna@mail.example", UI.Settings["email"]);
                Assert.Equal("Berg", UI.Settings["last_name"]);
                Assert.Equal("https://www.portal.example/i/cover_1.png", UI.Settings["photo_cover"]);
            });
            // One more photo_1 request means the new view loaded the photo once, from the URL the
            // server sent.
            Assert.Equal(photoLoads + 1, Regex.Matches(UI.ServerLog(), "/i/photo_1.png").Count);
        }

        [Fact]
        public void StaleSessionWipesLocalSettings()
        {
            UI.Run(() =>
            {
                // Uid 999 has no session on the server, which answers result 0. The view must then
                // remove every stored setting, not only uid and email.
                UI.Settings["uid"] = "999";
                UI.Settings["email"] = "old@mail.example";
                App.w.Content = new MainView();
                Assert.Empty(UI.Settings);
            });
        }

        [Fact]
        public void ForgotPasswordShowsServerMessage()
        {
            UI.Run(() =>
            {
                // The same FirstPage is put back each time, so its fields keep what earlier steps
                // typed into them.
                App.w.Content = UI.FirstPage;
                UI.Find<TextBox>("forgot_email_text").Text = "bram@mail.example";
                UI.Click("forgot_btn");
                // The server sends this text for any known address and prints the new password
                // instead of mailing it.
                Assert.Equal("A new password has been sent to bram@mail.example.", UI.Find<TextBlock>("result_forgot").Text);
                UI.Find<TextBox>("forgot_email_text").Text = "nobody@mail.example";
                UI.Click("forgot_btn");
                Assert.Equal("No account uses that e-mail address.", UI.Find<TextBlock>("result_forgot").Text);
            });
            Assert.Contains("mail to bram@mail.example: your new password is", UI.ServerLog());
        }

        [Fact]
        public void RegisterStoresAccountAndShowsHomeOrShowsServerMessage()
        {
            // A new random address on each run keeps this from colliding with accounts that
            // earlier runs added to the server's in-memory list.
            string email = Guid.NewGuid().ToString("N") + "@mail.example";
            UI.Run(() =>
            {
                App.w.Content = UI.FirstPage;
                UI.Find<TextBox>("reg_email_text").Text = email;
                UI.Click("reg_btn");
                Assert.IsType<Home>(App.w.Content);
                Assert.Equal(email, UI.Settings["email"]);
                // The server creates new accounts with empty names, and the stored photo URL is
                // built from the uid that the server returned.
                Assert.Equal("", UI.Settings["first_name"]);
                Assert.Equal($"https://www.portal.example/i/photo_{UI.Settings["uid"]}.png", UI.Settings["photo"]);

                App.w.Content = UI.FirstPage;
                // The e-mail box still holds the same address, so this second registration hits
                // the server's duplicate check and stays on FirstPage.
                UI.Click("reg_btn");
                Assert.Same(UI.FirstPage, App.w.Content);
                Assert.Equal("That e-mail address is already registered.", UI.Find<TextBlock>("result_reg").Text);
            });
        }

        [Fact]
        public void LogInStoresSettingsAndShowsHomeOrShowsServerMessage()
        {
            UI.Run(() =>
            {
                // With settings cleared, the values below can only come from this login's reply.
                UI.Settings.Clear();
                UI.LogIn("anna@mail.example", "anna-pass");
                Assert.IsType<Home>(App.w.Content);
                Assert.Equal("1", UI.Settings["uid"]);
                Assert.Equal("Anna", UI.Settings["first_name"]);
                Assert.Equal("anna@mail.example", UI.Settings["email"]);
                Assert.Equal("https://www.portal.example/i/photo_1.png", UI.Settings["photo"]);
                Assert.Equal("https://www.portal.example/i/cover_1.png", UI.Settings["photo_cover"]);

                // The same account by username: the server tries the e-mail first and falls back
                // to the username.
                UI.LogIn("anna", "anna-pass");
                Assert.IsType<Home>(App.w.Content);

                // A wrong password leaves FirstPage in place and shows the server's message in
                // result.
                UI.LogIn("anna", "wrong");
                Assert.Same(UI.FirstPage, App.w.Content);
                Assert.Equal("Wrong e-mail, username or password.", UI.Find<TextBlock>("result").Text);
            });
        }

        [Fact]
        public void LoadedModulesDialogListsModuleFiles()
        {
            UI.Run(() =>
            {
                App.w.Content = UI.FirstPage;
                UI.Click("myButton");
                Assert.Equal("Clicked", UI.Find<Button>("myButton").Content);
                // Looks among the open popups of FirstPage's XamlRoot; Single fails if no
                // ContentDialog is open, or more than one.
                var dialog = VisualTreeHelper.GetOpenPopupsForXamlRoot(UI.FirstPage.XamlRoot).Select(popup => popup.Child).OfType<ContentDialog>().Single();
                var modules = (TextBlock)((ScrollViewer)dialog.Content).Content;
                // Lines are trimmed before matching, and at least one must end with the .NET
                // runtime library libcoreclr.so.
                Assert.Contains(modules.Text.Split('\n'), line => line.Trim().EndsWith("/libcoreclr.so"));
                dialog.Hide();
            });
        }
    }
}
