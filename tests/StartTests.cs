/*
 * Checks that the first page shows the labels from the served language text and an image already
 * loaded.
 */
using Microsoft.UI.Xaml.Media.Imaging;
using Xunit;

namespace Solridor.com.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoginPageOpensWithServedLabelsAndLauncherPicture()
        {
            UI.Run(() =>
            {
                var page = UI.FirstPage;
                Assert.Equal("E-mail / Username", ((Microsoft.UI.Xaml.Controls.TextBlock)page.FindName("lbl_email")).Text);
                Assert.Equal("Log in with a QR code", ((Microsoft.UI.Xaml.Controls.TextBlock)page.FindName("qr_code")).Text);
                Assert.Equal("Send", ((Microsoft.UI.Xaml.Controls.Button)page.FindName("forgot_btn")).Content);
                var picture = (BitmapImage)((Microsoft.UI.Xaml.Controls.Image)page.FindName("image")).Source;
                // PixelWidth stays 0 until the bitmap is decoded, so 100 also proves that the
                // picture loaded.
                Assert.Equal(100, picture.PixelWidth);
            });
        }
    }
}
