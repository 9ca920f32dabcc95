// Stand-in for the Android half of Refractored.XamForms.PullToRefresh (not served by NuGet here): the Init call the Android head makes at start.
namespace Refractored.XamForms.PullToRefresh.Droid
{
    public class PullToRefreshLayoutRenderer
    {
        /// <summary>Called at start so the library is linked in; the app uses no pull-to-refresh layout, so there is nothing to set up.</summary>
        public static void Init() { }
    }
}
