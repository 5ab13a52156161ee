/*
 * A confirmation popup: Yes quits the whole application, while No removes the topmost popup from
 * the popup stack and returns to the page beneath it.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;

namespace contrato
{
    public partial class CloseApp : PopupPage
    {
        public CloseApp()
        {
            InitializeComponent();
        }

        private void Yes_Clicked(object sender, EventArgs e)
        {
            Application.Current.Quit();
        }

        private void No_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }
    }
}
