/*
 * Numbers each repeated block of the page's content wrapper by its position. Whenever the wrapper
 * reports a data update, every view with a DynamicId inside child i has each "#" in that id
 * replaced by i. The views are found by walking the visual tree through reflection on Content and
 * Children properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Landalin.Calberix.GreenUp.UI.Resources.AttachedProperties;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{
    public partial class CGUPage
    {
        public CGUPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar (this, false);
            // The handler runs on every data update, so ids are rewritten after the wrapper's
            // children change.
            CguContentWrapper.OnDataUpdate += CguContentWrapperOnDataUpdate;
        }

        private void CguContentWrapperOnDataUpdate(object sender, EventArgs e)
        {
            IList<View> wrapperChildren = CguContentWrapper.Children;
	        
	        for (int i = 0; i < wrapperChildren.Count; i++)
	        {
	            foreach (View keyItem in this.GetChildrenByPropertyValue(wrapperChildren[i], "DynamicId"))
                {
                    String dynamicId = IterationAttachedProperties.GetDynamicId(keyItem);

					// Example: "row#" under the third child (i = 2) becomes "row2". An id that was
					// already rewritten has no "#" left and stays the same.
					IterationAttachedProperties.SetDynamicId (keyItem, dynamicId.Replace ("#", i.ToString ()));
                }
	        }
        }

        /// <summary>
        /// Returns the parent if its DynamicId is set, then recurses into each matching descendant.
        /// A nested view can therefore be returned more than once, but the later replacement finds
        /// no "#".
        /// </summary>
        private IEnumerable<View> GetChildrenByPropertyValue(View parent, string attributeName)
        {
            List<View> result = new List<View>();
            if (!String.IsNullOrEmpty(IterationAttachedProperties.GetDynamicId(parent)))
            {
                result.Add(parent);
            }

            foreach (View item in FindVisualChildren<View>(parent, parent, attributeName))
            {
                result.AddRange(this.GetChildrenByPropertyValue(item, attributeName));
            }

            return result;
        }

        /// <summary>
        /// Collects descendants of type T whose type has a field whose name contains
        /// containsStringName, ignoring case. With a null or empty name, nothing is added.
        /// </summary>
        public static List<T> FindVisualChildren<T>(VisualElement parentElement, VisualElement whereSearch, string containsStringName = null, List<T> result = null)
        {
            result = result ?? new List<T>();
            try
            {
                var properties = whereSearch.GetType().GetRuntimeProperties();
                var contentPropertie = properties.FirstOrDefault(w => w.Name == "Content");
                var childrenPropertie = properties.FirstOrDefault(w => w.Name == "Children");

                // Content is followed only when there is no Children property, and the content
                // element is walked but never itself tested.
                if (childrenPropertie == null)
                {
                    if (contentPropertie != null)
                    {
                        var contentElement = contentPropertie.GetValue(whereSearch) as VisualElement;
                        if (contentElement != null)
                            FindVisualChildren(parentElement, contentElement, containsStringName, result);
                    }

                    return result;
                }

                foreach (var item in childrenPropertie.GetValue(whereSearch) as System.Collections.IEnumerable)
                {
                    if (item is VisualElement)
                        FindVisualChildren(parentElement, item as VisualElement, containsStringName, result);
                    if ((item is T) && !string.IsNullOrEmpty(containsStringName))
                    {
                        var matchingFields = item.GetType().GetRuntimeFields().Where(w => w.Name.ToLower().Contains(containsStringName.ToLower())).ToList();
                        if (matchingFields.Any())
                            result.Add((T)item);
                    }
                }

                return result;
            }
            catch
            {
                // Any reflection or cast failure ends the walk and returns what was gathered so
                // far.
                return result;
            }
        }

    } 
}
