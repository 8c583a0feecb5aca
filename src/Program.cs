/*
 * Starts the app through the Uno Platform host builder: it creates App and runs it on X11.
 */
using System;
using Uno.UI.Hosting;

namespace Solridor.com
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            UnoPlatformHostBuilder.Create().App(() => new App()).UseX11().Build().Run();
        }
    }
}
