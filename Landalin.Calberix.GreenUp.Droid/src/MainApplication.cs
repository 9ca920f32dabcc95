using System;
using Android.App;
using Android.Runtime;
using Plugin.CurrentActivity;

namespace Landalin.Calberix.GreenUp.Droid
{
    /// <summary>
    /// The process's application. It lets Plugin.CurrentActivity follow the activities, so the
    /// platform services that reach the activity in front find it.
    /// </summary>
    [Application]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transer) : base(handle, transer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            CrossCurrentActivity.Current.Init(this, null);
        }
    }
}
