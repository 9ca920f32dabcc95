/*
 * Shows a tappable summary area with a details area beneath it that starts hidden. The constructor
 * attaches a tap recogniser to SummaryRegion. Each tap flips DetailsRegion's visibility, animates
 * m_scrollView's height request, swaps the arrow between the down and up images, and updates
 * DetailIsVisible so that listeners are told. The Summary and Details setters place the given
 * layouts into their regions.
 */
using System;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CollapsableViewUserControl : ContentView
	{
		bool _detailIsVisible = false;
		public bool DetailIsVisible
		{
			get { return _detailIsVisible; }
			set
			{
				// Change notification is raised only when the value actually changes.
				if (_detailIsVisible == value)
					return;

				_detailIsVisible = value;
				OnPropertyChanged(nameof(DetailIsVisible));
			}
		}

		TapGestureRecognizer _tapRecogniser;

		public CollapsableViewUserControl()
		{
			InitializeComponent();

			InitializeGuestureRecognizer();
			SubscribeToGuestureHandler();
			// The details start hidden, which matches DetailIsVisible being false, so the first
			// tap opens them.
			DetailsRegion.IsVisible = false;
		}

		void InitializeGuestureRecognizer()
		{
			_tapRecogniser = new TapGestureRecognizer();
			SummaryRegion.GestureRecognizers.Add(_tapRecogniser);
		}
		void SubscribeToGuestureHandler()
		{
			_tapRecogniser.Tapped += TapRecogniser_Tapped;
		}

		StackLayout _summary;
		public virtual StackLayout Summary
		{
			get { return _summary; }
			set
			{
				if (object.Equals(_summary, value))
					return;

				_summary = value;
				// Each distinct value is appended as another child of SummaryRegion. Setting an
				// equal value does nothing.
				SummaryRegion.Children.Add(_summary);
				OnPropertyChanged(nameof(Summary));
			}
		}

		StackLayout _details;
		public virtual StackLayout Details
		{
			get { return _details; }
			set
			{
				if (object.Equals(_details, value))
					return;

				_details = value;
				DetailsRegion.Children.Add(_details);
				OnPropertyChanged(nameof(Details));
			}
		}

		void TapRecogniser_Tapped(object sender, EventArgs e)
		{
			// The branch is chosen from DetailsRegion.IsVisible, not from the DetailIsVisible
			// field.
			if(DetailsRegion.IsVisible)
			{
				// CloseDetail reads DetailsRegion.Height while the region is still visible.
				CloseDetail();
				DetailsRegion.IsVisible = false;
				ExpandingArrow.Source = ImageSource.FromFile(ImagePaths.PictoBtnSmallDown);
				DetailIsVisible = false;
			}
			else
			{
				OpenDetail();
				DetailsRegion.IsVisible = true;
				ExpandingArrow.Source = ImageSource.FromFile(ImagePaths.PictoBtnSmallUp);
				DetailIsVisible = true;
			}
		}

		void CloseDetail()
		{
			var animation = new Animation(d =>
			{
				m_scrollView.HeightRequest = d; 
			}, DetailsRegion.Height, 1);
			// The animation updates every 16 ms over 200 ms, which gives about 12 to 13 steps from
			// the region's height down to 1.
			animation.Commit(m_scrollView, "m_scrollView", 16, 200);
		}

		void OpenDetail()
		{
			var animation = new Animation(d => 
			{ 
				m_scrollView.HeightRequest = d; 
			}, 1,DetailsRegion.Height);
			animation.Commit(m_scrollView, "m_scrollView", 16, 200);
		}
	}
}
