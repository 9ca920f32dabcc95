/*
 * Exposes the page's two list views as replaceable properties, raising a change notification only
 * when the assigned view differs from the current one.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.Core.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuContentPage : ContentPage
    {
        public ListView NavigationListView
        {
            get { return NavList; }
            set
            {
                // object.Equals also treats two nulls as equal, so assigning the same view again
                // raises no notification.
                if (object.Equals(NavList, value))
                    return;
                NavList = value;
                OnPropertyChanged("NavigationListView");
            }
        }

        public ListView LinkListView
        {
            get { return LinkList; }
            set
            {
                if (object.Equals(LinkList, value))
                    return;
                LinkList = value;
                OnPropertyChanged("LinkListView");
            }
        }

        public MenuContentPage()
        {
            // Loads the page's declared content; NavList and LinkList are normally only set once
            // this has run.
            InitializeComponent();
        }
    }
}
