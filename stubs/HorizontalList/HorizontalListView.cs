// Stand-in for HorizontalList (not served by NuGet here): the HorizontalListView type this app registers in its container.
using Xamarin.Forms;

namespace HorizontalList
{
    /// <summary>A horizontally scrolling view; the app only registers it.</summary>
    public class HorizontalListView : ScrollView
    {
        public HorizontalListView()
        {
            Orientation = ScrollOrientation.Horizontal;
        }
    }
}
