/*
 * Copies the Title and Content of the ErrorModel given to Init into two bound properties, each
 * raising PropertyChanged when set.
 */
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.UI.Screens.Models;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    /// <summary>
    /// Shows the title and text of the ErrorModel it is opened with.
    /// </summary>
    public class ErrorPageModel : PageModelBase
    {
        private string _errorTitle;
        public string ErrorTitle
        {
            get => _errorTitle;
            set
            {
                _errorTitle = value;
                RaisePropertyChanged();
            }
        }

        private string _errorContent;
        public string ErrorContent
        {
            get => _errorContent;
            set
            {
                _errorContent = value;
                RaisePropertyChanged();
            }
        }

        #region Lifecycle
        public override void Init(object initData)
        {
            base.Init(initData);

            // Init data that is null or not an ErrorModel sets both properties to null rather than
            // throwing.
            var error = initData as ErrorModel;
            ErrorTitle = error?.Title;
            ErrorContent = error?.Content;
        }
        #endregion
    }
}
