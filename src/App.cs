/*
 * Starts the app with a single MainPage as its root page.
 */
using Xamarin.Forms;

namespace contrato
{
    public class App : Application
    {
        public App()
        {
            MainPage = new MainPage();
        }
    }
}
