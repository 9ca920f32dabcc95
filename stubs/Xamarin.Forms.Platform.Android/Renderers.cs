// Stand-in for Xamarin.Forms' Android renderers and effects (Xamarin.Forms.Platform.Android, not served by NuGet here): the bases the Android head derives from, keeping element and native control in step.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    /// <summary>What a host needs to drive any renderer: give it its element, show its view.</summary>
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    /// <summary>
    /// A renderer is the native ViewGroup of one Forms element. SetElement calls OnElementChanged(old, new), then
    /// forwards the element's PropertyChanged to OnElementPropertyChanged until another element is set or it is disposed.
    /// As the element's effect provider it hands effects their container (this) and control.
    /// </summary>
    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }
        protected VisualElementRenderer() : this(Forms.Context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public AView View => this;

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            var args = new ElementChangedEventArgs<TElement>(old, element);
            OnElementChanged(args);
            ElementChanged?.Invoke(this, args);
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
                element.EffectControlProvider = this;
            }
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        /// <summary>The native view effects change; the renderer itself unless a ViewRenderer has a control.</summary>
        protected virtual AView EffectControl => this;

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(this);
                platformEffect.SetControl(EffectControl);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null) Element.PropertyChanged -= OnElementPropertyChanged;
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        protected ViewRenderer() { }

        public TNativeView Control { get; private set; }
        protected override AView EffectControl => (AView)Control ?? this;

        /// <summary>Makes the control the renderer's one child, replacing the previous one.</summary>
        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            if (control != null) AddView(control);
        }
    }

    /// <summary>
    /// The renderer of a view no renderer is exported for, with the native control a stock renderer uses: an EditText
    /// for text input and pickers, a TextView for labels and buttons, a Switch, an ImageView; none for layouts.
    /// </summary>
    internal sealed class DefaultRenderer : ViewRenderer<View, AView>
    {
        public DefaultRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);
            if (Control != null || e.NewElement == null) return;
            switch (e.NewElement)
            {
                case Entry _: case Editor _: case Picker _: case DatePicker _: case TimePicker _: case SearchBar _:
                    SetNativeControl(new EditText(Context)); break;
                case Label _: case Button _:
                    SetNativeControl(new TextView(Context)); break;
                case Switch _:
                    SetNativeControl(new global::Android.Widget.Switch(Context)); break;
                case Image _:
                    SetNativeControl(new ImageView(Context)); break;
            }
        }
    }

    /// <summary>A TextView showing the Label's Text, colour and size.</summary>
    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        public LabelRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(new TextView(Context));
            UpdateText();
            UpdateTextColor();
            UpdateFontSize();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null) return;
            if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.FormattedTextProperty.PropertyName) UpdateText();
            else if (e.PropertyName == Label.TextColorProperty.PropertyName) UpdateTextColor();
            else if (e.PropertyName == Label.FontSizeProperty.PropertyName) UpdateFontSize();
        }

        private void UpdateText() => Control.Text = Element.FormattedText?.ToString() ?? Element.Text;
        private void UpdateFontSize() => Control.TextSize = (float)Element.FontSize;

        private void UpdateTextColor()
        {
            if (Element.TextColor == Color.Default) Control.SetTextColor(AColor.Black);
            else Control.SetTextColor(Element.TextColor.ToAndroid());
        }
    }

    /// <summary>A native Switch whose Checked follows IsToggled both ways.</summary>
    public class SwitchRenderer : ViewRenderer<Switch, global::Android.Widget.Switch>
    {
        public SwitchRenderer(Context context) : base(context) { }
        public SwitchRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null)
            {
                var native = new global::Android.Widget.Switch(Context);
                native.CheckedChange += OnNativeCheckedChange;
                SetNativeControl(native);
            }
            Control.Checked = e.NewElement.IsToggled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Switch.IsToggledProperty.PropertyName && Control != null) Control.Checked = Element.IsToggled;
        }

        private void OnNativeCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (Element != null) ((IElementController)Element).SetValueFromRenderer(Switch.IsToggledProperty, e.IsChecked);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Control != null) Control.CheckedChange -= OnNativeCheckedChange;
            base.Dispose(disposing);
        }
    }

    /// <summary>The native view of a Page; OnLayout runs on each layout pass.</summary>
    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context) { }
        public PageRenderer() { }
    }

    /// <summary>Effect on Android: Container is the renderer, Control its native control (both set before OnAttached).</summary>
    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView> { }

    public static class ColorExtensions
    {
        /// <summary>Forms colour (0..1 components) to ARGB; Color.Default has no colour and gives transparent black.</summary>
        public static AColor ToAndroid(this Color self) =>
            self == Color.Default ? AColor.Transparent : new AColor((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }
}
