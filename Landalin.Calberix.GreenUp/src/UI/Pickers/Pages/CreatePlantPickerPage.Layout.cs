/*
 * Builds the create-plant popup's view tree in code: a scale-animated scrollable panel with a GPS
 * row, text entries and cancel/validate buttons bound to the binding context.
 */
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.UI.Renderers;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Landalin.Calberix.GreenUp.UI.Pickers.Pages
{
    public partial class CreatePlantPickerPage
    {
        private void InitializeComponent()
        {
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);

            this.Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 0.8,
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };

            var rootStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = GetResource<Color>("Black90"),
                Margin = new Thickness(20, 0, 20, 0)
            };

            var headerGrid = new Grid
            {
                Margin = GetResource<Thickness>("ListItemMarginXXLarge"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var titleStackLayout = new StackLayout();
            Grid.SetRow(titleStackLayout, 0);
            var titleLabel = new Label
            {
                Text = Translate("CreatePlantPopup_Title"),
                Style = GetResource<Style>("TitleLabelStyle"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 10, 0, 5)
            };
            titleStackLayout.Children.Add(titleLabel);
            headerGrid.Children.Add(titleStackLayout);

            var gpsGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(32) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(gpsGrid, 1);

            GeolocButton = new Button
            {
                HeightRequest = 24,
                WidthRequest = 24,
                Image = ImagePaths.PictoGps,
                AutomationId = "CreatePlantPopUp_Geoloc_Btn",
                BorderColor = Color.Transparent,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };
            Grid.SetColumn(GeolocButton, 0);
            GeolocButton.SetBinding(Button.CommandProperty, new Binding("GeoLocButtonCmd"));
            GeolocButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: GetResource<IValueConverter>("InverseBoolean")));
            var geolocTrigger = new MultiTrigger(typeof(Button));
            geolocTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsGpsActivated"), Value = "True" });
            geolocTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsBusy"), Value = "False" });
            geolocTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            GeolocButton.Triggers.Add(geolocTrigger);
            gpsGrid.Children.Add(GeolocButton);

            var loadingStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(loadingStackLayout, 0);
            loadingStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            var loadingImage = new GifImageViewControl
            {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            loadingImage.SetValue(Image.SourceProperty, (ImageSource)ImagePaths.PictoLoadLarge);
            loadingStackLayout.Children.Add(loadingImage);
            gpsGrid.Children.Add(loadingStackLayout);

            var gpsLabel = new Label
            {
                Text = Translate("CreatePlantPopup_UseGps"),
                Style = GetResource<Style>("BodyLabelStyle"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetColumn(gpsLabel, 1);
            var loadingTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsBusy"),
                Value = "True"
            };
            loadingTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Translate("CreatePlantPicker_CreatePlant_Loading") });
            gpsLabel.Triggers.Add(loadingTrigger);
            gpsGrid.Children.Add(gpsLabel);
            headerGrid.Children.Add(gpsGrid);

            var separator = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = GetResource<Color>("White20")
            };
            Grid.SetRow(separator, 2);
            headerGrid.Children.Add(separator);
            rootStackLayout.Children.Add(headerGrid);

            var formStackLayout = new StackLayout
            {
                Padding = new Thickness(15, 10, 15, 0)
            };

            formStackLayout.Children.Add(new Label
            {
                Text = Translate("CreatePlantPopup_Name_Entry"),
                Style = GetResource<Style>("GreyLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            var nameEntry = new Entry
            {
                AutomationId = "CreatePlantPopup_Name_Entry",
                HeightRequest = 38,
                FontSize = 16,
                TextColor = GetResource<Color>("White"),
                BackgroundColor = GetResource<Color>("White20")
            };
            nameEntry.SetBinding(Entry.TextProperty, new Binding("TextField"));
            formStackLayout.Children.Add(nameEntry);

            formStackLayout.Children.Add(new Label
            {
                Text = Translate("CreatePlantPopup_Type_DD"),
                Style = GetResource<Style>("GreyLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            var typeStackLayout = new StackLayout
            {
                BackgroundColor = GetResource<Color>("White20"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 38
            };
            var typeLabel = new Label
            {
                TextColor = GetResource<Color>("White"),
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(3, 8, 3, 3)
            };
            typeLabel.SetBinding(Label.TextProperty, new Binding("PlantType", converter: GetResource<IValueConverter>("EnumToTranslatedString")));
            typeStackLayout.Children.Add(typeLabel);
            formStackLayout.Children.Add(typeStackLayout);

            formStackLayout.Children.Add(new Label
            {
                Text = Translate("CreatePlantPopup_Country_Entry"),
                Style = GetResource<Style>("GreyLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            var countryEntry = new Entry
            {
                AutomationId = "CreatePlantPopup_Country_Entry",
                HeightRequest = 38,
                FontSize = 16,
                TextColor = Color.WhiteSmoke,
                BackgroundColor = GetResource<Color>("White20")
            };
            countryEntry.SetBinding(Entry.TextProperty, new Binding("PlantCountry"));
            formStackLayout.Children.Add(countryEntry);

            formStackLayout.Children.Add(new Label
            {
                Text = Translate("CreatePlantPopup_ZipCode_Entry"),
                Style = GetResource<Style>("GreyLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            var zipCodeEntry = new Entry
            {
                AutomationId = "CreatePlantPopup_ZipCode_Entry",
                HeightRequest = 38,
                FontSize = 16,
                TextColor = Color.WhiteSmoke,
                BackgroundColor = GetResource<Color>("White20")
            };
            zipCodeEntry.SetBinding(Entry.TextProperty, new Binding("PlantZipCode"));
            formStackLayout.Children.Add(zipCodeEntry);

            formStackLayout.Children.Add(new Label
            {
                Text = Translate("CreatePlantPopup_Address_Entry"),
                Style = GetResource<Style>("GreyLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            var addressEntry = new Entry
            {
                AutomationId = "CreatePlantPopup_Address_Entry",
                HeightRequest = 38,
                FontSize = 16,
                TextColor = Color.WhiteSmoke,
                BackgroundColor = GetResource<Color>("White20")
            };
            addressEntry.SetBinding(Entry.TextProperty, new Binding("PlantAddress"));
            formStackLayout.Children.Add(addressEntry);

            var buttonGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 8),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            var cancelButton = new Button
            {
                AutomationId = "CreatePlantPopup_Cancel_Btn",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = GetResource<Style>("BackButtonStyle")
            };
            Grid.SetColumn(cancelButton, 0);
            cancelButton.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
            buttonGrid.Children.Add(cancelButton);

            ValidateButton = new Button
            {
                AutomationId = "CreatePlantPopup_Validate_Btn",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = GetResource<Style>("ValideButtonStyle")
            };
            Grid.SetColumn(ValidateButton, 1);
            ValidateButton.SetBinding(Button.CommandProperty, new Binding("PickCommand"));
            ValidateButton.SetBinding(VisualElement.OpacityProperty, new Binding("NextButtonOpacity"));
            ValidateButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("NextButtonEnabled"));
            buttonGrid.Children.Add(ValidateButton);

            formStackLayout.Children.Add(buttonGrid);
            rootStackLayout.Children.Add(formStackLayout);

            ((INameScope)nameScope).RegisterName("GeolocButton", GeolocButton);
            ((INameScope)nameScope).RegisterName("ValidateButton", ValidateButton);

            var scrollView = new ScrollView
            {
                Content = rootStackLayout
            };
            Content = scrollView;
        }

        private static T GetResource<T>(string key)
        {
            // The unchecked cast throws if the resource has another type.
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
