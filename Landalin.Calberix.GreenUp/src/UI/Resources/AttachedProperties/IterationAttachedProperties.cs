using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Resources.AttachedProperties
{
    /// <summary>
    /// Ids for views repeated by a list, written with "#" where the item's position goes, e.g.
    /// DynamicId="Checkbox_#". The page hosting the list replaces "#" (see CGUPage). Only views
    /// whose type declares a field named like "DynamicId" are found there (CGUPage's
    /// FindVisualChildren), which is why UI.Renderers.CheckBox re-exposes DynamicIdProperty.
    /// </summary>
    public static class IterationAttachedProperties
    {
        /// <summary>
        /// Empty by default; CGUPage only renumbers views whose id is not empty.
        /// </summary>
        public static readonly BindableProperty DynamicIdProperty = BindableProperty.CreateAttached("DynamicId", typeof(string), typeof(IterationAttachedProperties), string.Empty);

        public static string GetDynamicId(BindableObject view) => (string)view.GetValue(DynamicIdProperty);

        public static void SetDynamicId(BindableObject view, string value) => view.SetValue(DynamicIdProperty, value);
    }
}
