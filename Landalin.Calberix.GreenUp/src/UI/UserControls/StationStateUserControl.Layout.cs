/*
 * Builds the station status card in code: a tappable panel whose style, icon and status text
 * follow the bound ChargeStatus and EtatBorne values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.UI.Renderers;
using Landalin.Calberix.GreenUp.UI.Resources.Other;


namespace Landalin.Calberix.GreenUp.UI.UserControls
{
    public partial class StationStateUserControl : ContentView
    {
        /// <summary>
        /// The tap command binds to this control's TapView, while the other bindings use the
        /// inherited binding context. The icon and status label start empty and get content only
        /// when a trigger's conditions match.
        /// </summary>
        void InitializeComponent()
        {
            var rootLayout = new StackLayout();
            rootLayout.Style = (Style)Application.Current.Resources["StackLayoutStyle"];
            rootLayout.Padding = new Thickness(0d, 15d);

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TapView", source: this));
            rootLayout.GestureRecognizers.Add(tapGesture);

            rootLayout.Triggers.Add(new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("ChargeStatus"),
                Value = Domain.Enums.ChargeStatus.ErreurResetable,
                Setters =
                {
                    new Setter { Property = VisualElement.StyleProperty, Value = Application.Current.Resources["ErrorLayoutStyle"] },
                },
            });
            rootLayout.Triggers.Add(new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("ChargeStatus"),
                Value = Domain.Enums.ChargeStatus.ErreurNonResetable,
                Setters =
                {
                    new Setter { Property = VisualElement.StyleProperty, Value = Application.Current.Resources["ErrorLayoutStyle"] },
                },
            });
            rootLayout.Triggers.Add(new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("ChargeStatus"),
                Value = Domain.Enums.ChargeStatus.ChargeTerminee,
                Setters =
                {
                    new Setter { Property = VisualElement.StyleProperty, Value = Application.Current.Resources["ChargeCompleteLayoutStyle"] },
                },
            });

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, new Binding("DeviceName"));
            nameLabel.Style = (Style)Application.Current.Resources["TitleLabelStyle"];
            rootLayout.Children.Add(nameLabel);

            var etatGrid = new Grid();

            var chargeImage = new GifImageViewControl();
            chargeImage.SetValue(Image.SourceProperty, (ImageSource)ImagePaths.PictoBatteryChargeLarge);
            chargeImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCharging"));
            chargeImage.HorizontalOptions = LayoutOptions.FillAndExpand;
            chargeImage.VerticalOptions = LayoutOptions.FillAndExpand;
            chargeImage.HeightRequest = 55d;
            chargeImage.WidthRequest = 55d;
            etatGrid.Children.Add(chargeImage);

            var waitingImage = new GifImageViewControl();
            waitingImage.SetValue(Image.SourceProperty, (ImageSource)ImagePaths.PictoLoadLarge);
            waitingImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaiting"));
            waitingImage.HorizontalOptions = LayoutOptions.FillAndExpand;
            waitingImage.VerticalOptions = LayoutOptions.FillAndExpand;
            waitingImage.HeightRequest = 55d;
            waitingImage.WidthRequest = 55d;
            etatGrid.Children.Add(waitingImage);

            var etatIcon = new Image();
            etatIcon.HorizontalOptions = LayoutOptions.Center;
            etatIcon.SetValue(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString(""));
            etatIcon.IsVisible = true;
            etatIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.EnCharge },
                },
                Setters =
                {
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = false },
                },
            });
            etatIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.ChargeTerminee },
                },
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImagePaths.PictoBattery },
                },
            });
            etatIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.ErreurNonResetable },
                },
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImagePaths.PictoMystationsProblem },
                },
            });
            etatIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.ErreurResetable },
                },
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImagePaths.PictoMystationsProblem },
                },
            });
            etatIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Inactif },
                },
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImagePaths.PictoOffLarge },
                },
            });
            etatIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.NonConnecte },
                },
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImagePaths.PictoReadyLarge },
                },
            });
            etatIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.BrancheEnAttente_StartStop },
                },
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImagePaths.PictoWaitingLarge },
                },
            });
            etatIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.BrancheEnAttente_Externe },
                },
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImagePaths.PictoWaitingLarge },
                },
            });
            etatIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.BrancheEnAttente_VE },
                },
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImagePaths.PictoCarLarge },
                },
            });
            etatGrid.Children.Add(etatIcon);
            rootLayout.Children.Add(etatGrid);

            var actionLabel = new Label();
            actionLabel.Text = "";
            actionLabel.Style = (Style)Application.Current.Resources["GreyLabelStyle"];
            actionLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.ChargeTerminee },
                },
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new TranslateExtension { Text = "StationState_ChargeTerminee" }.ProvideValue(null) },
                },
            });
            actionLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.ErreurNonResetable },
                },
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new TranslateExtension { Text = "StationState_ErreurNonResetable" }.ProvideValue(null) },
                },
            });
            actionLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.ErreurResetable },
                },
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new TranslateExtension { Text = "StationState_ErreurResetable" }.ProvideValue(null) },
                },
            });
            actionLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Inactif },
                },
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new TranslateExtension { Text = "StationState_Off" }.ProvideValue(null) },
                },
            });
            actionLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.NonConnecte },
                },
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new TranslateExtension { Text = "StationState_NonConnecte" }.ProvideValue(null) },
                },
            });
            actionLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.BrancheEnAttente_Externe },
                },
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new TranslateExtension { Text = "StationState_BrancheEnAttente" }.ProvideValue(null) },
                },
            });
            actionLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.BrancheEnAttente_StartStop },
                },
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new TranslateExtension { Text = "StationState_BrancheEnAttente" }.ProvideValue(null) },
                },
            });
            actionLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.BrancheEnAttente_VE },
                },
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new TranslateExtension { Text = "StationState_BrancheEnAttente" }.ProvideValue(null) },
                },
            });
            actionLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("EtatBorne"), Value = Domain.Enums.EtatBorne.Actif },
                    new BindingCondition { Binding = new Binding("ChargeStatus"), Value = Domain.Enums.ChargeStatus.EnCharge },
                },
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new TranslateExtension { Text = "StationState_EnCharge" }.ProvideValue(null) },
                },
            });
            rootLayout.Children.Add(actionLabel);

            Content = rootLayout;
        }
    }
}
