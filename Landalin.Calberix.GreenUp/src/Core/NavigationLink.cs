/*
 * Provides two helpers for page models. NavigationLink is an abstract link that, given the
 * navigation methods and the current page model, loads itself asynchronously and reports success
 * as a bool. ScreenUnavailabilityContext marks a page model as unavailable for the length of a
 * using block and marks it available again when disposed.
 */
using System;
using System.Threading.Tasks;
using FreshMvvm;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;

namespace Landalin.Calberix.GreenUp.Core
{
	public abstract class NavigationLink
	{
		public IPageModelCoreMethods CoreMethods { get; set; }
		public PageModelBase CurrentPageModel { get; set; }
		public abstract Task<bool> LoadLink();
	}

	public class ScreenUnavailabilityContext : IDisposable
	{
		#region Declaration
		private bool disposed;
		#endregion

		#region Constructors
		public ScreenUnavailabilityContext(PageModelBase pageModel, bool isBusy = true)
		{
			// With isBusy false, PageModel stays null and the page is never touched, so a later
			// Dispose only sets the disposed flag.
			if (isBusy == false)
				return;

			disposed = false;

			PageModel = pageModel;
			PageModel.IsAvailable = false;
		}

		~ScreenUnavailabilityContext()
		{
			Dispose(false);
		}
		#endregion

		#region Properties
		public PageModelBase PageModel { get; private set; }
		#endregion

		#region Methods
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}
			// The finalizer passes false here, so only an explicit Dispose makes the page
			// available again.
			if (disposing && PageModel != null)
			{
				PageModel.IsAvailable = true;
			}

			disposed = true;
		}
		#endregion
	}
}
