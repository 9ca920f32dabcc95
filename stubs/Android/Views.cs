// Stand-in for Android's views and graphics (Xamarin.Android's Mono.Android and the Support library, not served by NuGet here): the widgets, colours, typefaces, text and units the Android head's renderers call, each keeping the state set on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text.Method;
using Android.Views;
using Java.Lang;

namespace Android.Graphics
{
    /// <summary>32-bit ARGB colour.</summary>
    public readonly struct Color : IEquatable<Color>
    {
        private readonly int _argb;

        public Color(int argb) { _argb = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { _argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff); }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;
        public int ToArgb() => _argb;

        public static Color Transparent => new Color(0);
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Gray => new Color(0x88, 0x88, 0x88);
        public static Color Green => new Color(0, 255, 0);

        public static implicit operator int(Color color) => color._argb;
        public static bool operator ==(Color a, Color b) => a._argb == b._argb;
        public static bool operator !=(Color a, Color b) => a._argb != b._argb;
        public bool Equals(Color other) => other._argb == _argb;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => _argb;
        public override string ToString() => "#" + _argb.ToString("X8");
    }

    /// <summary>A font: "default", or the full path of the font file it was made from.</summary>
    public class Typeface : Java.Lang.Object
    {
        private Typeface(string source) { Source = source; }
        public string Source { get; }

        public static Typeface Default { get; } = new Typeface("default");

        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            var full = System.IO.Path.Combine(mgr.Root, path);
            if (!File.Exists(full)) throw new RuntimeException("Font asset not found " + path);
            return new Typeface(full);
        }

        public static Typeface CreateFromFile(string path)
        {
            if (!File.Exists(path)) throw new RuntimeException("Font not found " + path);
            return new Typeface(System.IO.Path.GetFullPath(path));
        }
    }

    public class Paint : Java.Lang.Object
    {
        public float TextSize { get; set; } = 12f;
        public Color Color { get; set; } = Color.Black;
        public Typeface Typeface { get; private set; } = Typeface.Default;
        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            private readonly string _name;
            private Mode(string name) { _name = name; }
            public static Mode SrcAtop { get; } = new Mode("SRC_ATOP");
            public override string ToString() => _name;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The colour filter set last (null: none).</summary>
        public Color? FilterColor { get; private set; }
        public PorterDuff.Mode FilterMode { get; private set; }

        public void SetColorFilter(Color color, PorterDuff.Mode mode) { FilterColor = color; FilterMode = mode; }
        public void ClearColorFilter() { FilterColor = null; FilterMode = null; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }
}

namespace Android.Util
{
    /// <summary>The stand-in screen: 360 x 640 px at 160 dpi (1 dp = 1 px).</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1f;
        public float ScaledDensity { get; set; } = 1f;
        public int DensityDpi { get; set; } = 160;
        public int WidthPixels { get; set; } = 360;
        public int HeightPixels { get; set; } = 640;
        public float Xdpi { get; set; } = 160f;
        public float Ydpi { get; set; } = 160f;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        /// <summary>Converts a dimension to pixels.</summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Px => value,
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            ComplexUnitType.Pt => value * metrics.Xdpi / 72f,
            ComplexUnitType.In => value * metrics.Xdpi,
            ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f,
            _ => 0f
        };
    }
}

namespace Android.Views
{
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public Resources Resources => (Context ?? App.Application.Context).Resources;
        public ViewGroup Parent { get; internal set; }
        public Drawable Background { get; set; }
        public TextAlignment TextAlignment { get; set; }

        /// <summary>
        /// Always makes a new ColorDrawable. Android instead recolours the current background when
        /// that background already is a ColorDrawable.
        /// </summary>
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        /// <summary>
        /// Does nothing in this stub. On Android it schedules the view to be redrawn.
        /// </summary>
        public void Invalidate() { }

        /// <summary>Places the view (the host's layout pass); calls OnLayout as Android does.</summary>
        public void Layout(int left, int top, int right, int bottom) => OnLayout(true, left, top, right, bottom);
        /// <summary>
        /// The stub's Layout keeps no bounds and always passes changed as true. Android stores the
        /// new frame and passes whether the view moved or changed size.
        /// </summary>
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child)
        {
            // Throws InvalidOperationException, where Android throws IllegalStateException with a
            // longer message.
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            child.Parent = this;
            _children.Add(child);
        }

        public virtual void RemoveView(View child)
        {
            if (_children.Remove(child)) child.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in _children) child.Parent = null;
            _children.Clear();
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = "";

        public TextView(Context context) : base(context) { }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public string Text { get => _text; set { _text = value ?? ""; TextFormatted = null; } }
        /// <summary>The styled text given to SetText, if any.</summary>
        public ICharSequence TextFormatted { get; private set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        public IMovementMethod MovementMethod { get; set; }
        public bool IncludeFontPadding { get; private set; } = true;
        public ColorStateList TextColors { get; private set; } = Single(Color.Black);
        public ColorStateList HintTextColors { get; private set; } = Single(Color.Gray);
        /// <summary>In sp.</summary>
        public float TextSize { get; set; } = 14f;
        public Typeface Typeface { get; set; } = Typeface.Default;

        /// <summary>
        /// Ignores the buffer type and keeps the given object as it is. Android uses the type to
        /// decide whether the text is stored as spannable or editable.
        /// </summary>
        public void SetText(ICharSequence text, BufferType type)
        {
            Text = text?.ToString();
            TextFormatted = text;
        }

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetIncludeFontPadding(bool includePad) => IncludeFontPadding = includePad;
        public void SetTextColor(Color color) => TextColors = Single(color);
        public void SetTextColor(ColorStateList colors) => TextColors = colors ?? throw new ArgumentNullException(nameof(colors));
        public void SetHintTextColor(Color color) => HintTextColors = Single(color);

        private static ColorStateList Single(Color color) => new ColorStateList(new[] { Array.Empty<int>() }, new int[] { color });
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public abstract class CompoundButton : TextView
    {
        private bool _checked;

        protected CompoundButton(Context context) : base(context) { }

        /// <summary>Setting a new value raises CheckedChange, as on Android.</summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Drawable ThumbDrawable { get; set; } = new Drawable();
        public Drawable TrackDrawable { get; set; } = new Drawable();
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    /// <summary>
    /// A wheel of values MinValue..MaxValue. Its one child is the EditText showing the current value (the displayed
    /// value when set). Setting Value clamps it to the range and, as on Android, does not raise ValueChanged.
    /// </summary>
    public class NumberPicker : LinearLayout
    {
        // Private on Android too; the head reaches them by reflection.
        private Drawable mSelectionDivider = new ColorDrawable(Color.Gray);
        private Paint mSelectorWheelPaint = new Paint();
        private readonly EditText _input;
        private string[] _displayedValues;
        private int _min, _max, _value;

        public NumberPicker(Context context) : base(context)
        {
            _input = new EditText(context);
            AddView(_input);
            UpdateInput();
        }

        public int MinValue
        {
            get => _min;
            set { if (value < 0) throw new ArgumentException("minValue must be >= 0"); _min = value; if (_max < _min) _max = _min; Value = _value; }
        }

        public int MaxValue
        {
            get => _max;
            set { if (value < 0) throw new ArgumentException("maxValue must be >= 0"); _max = value; if (_min > _max) _min = _max; Value = _value; }
        }

        public int Value
        {
            get => _value;
            set { _value = System.Math.Min(System.Math.Max(value, _min), _max); UpdateInput(); }
        }

        internal Drawable SelectionDivider => mSelectionDivider;
        internal Paint SelectorWheelPaint => mSelectorWheelPaint;

        public void SetDisplayedValues(string[] displayedValues) { _displayedValues = displayedValues; UpdateInput(); }
        public string[] GetDisplayedValues() => _displayedValues;

#pragma warning disable CS0067 // raised when the user turns the wheel; the host does not drive native wheels (yet)
        public event EventHandler<ValueChangeEventArgs> ValueChanged;
#pragma warning restore CS0067

        private void UpdateInput() =>
            _input.Text = _displayedValues != null && _value - _min < _displayedValues.Length ? _displayedValues[_value - _min] : _value.ToString();

        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(NumberPicker picker, int oldVal, int newVal) { Picker = picker; OldVal = oldVal; NewVal = newVal; }
            public NumberPicker Picker { get; }
            public int OldVal { get; }
            public int NewVal { get; }
        }
    }
}

namespace Android.Text
{
    public interface ISpanned : ICharSequence { }

    public class SpannedString : Java.Lang.Object, ISpanned
    {
        private readonly string _text;
        public SpannedString(string text) { _text = text ?? ""; }
        public int Length() => _text.Length;
        public char CharAt(int index) => _text[index];
        public override string ToString() => _text;
    }

    public class SpannableStringBuilder : Java.Lang.Object, ISpanned
    {
        private readonly StringBuilder _text;
        public SpannableStringBuilder(ICharSequence text) { _text = new StringBuilder(text?.ToString() ?? ""); }

        public int Length() => _text.Length;
        public char CharAt(int index) => _text[index];

        /// <summary>Removes [start, end); throws IndexOutOfRangeException outside the text, as Android does.</summary>
        public SpannableStringBuilder Delete(int start, int end)
        {
            if (start < 0 || end > _text.Length || start > end) throw new IndexOutOfRangeException($"delete ({start} ... {end}) on length {_text.Length}");
            _text.Remove(start, end - start);
            return this;
        }

        public override string ToString() => _text.ToString();
    }

    /// <summary>HTML to displayed text: tags dropped, entities decoded, white space collapsed; br ends a line, div and li start one, p is a paragraph followed by a blank line.</summary>
    public static class Html
    {
        public static ISpanned FromHtml(string source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            var text = new StringBuilder();
            foreach (var token in Regex.Split(source, "(<[^>]*>)"))
            {
                if (token.StartsWith("<"))
                {
                    var tag = Regex.Match(token, @"^</?\s*([A-Za-z0-9]+)").Groups[1].Value.ToLowerInvariant();
                    if (tag == "br") text.Append('\n');
                    else if (tag == "p") EndLines(text, 2);
                    else if (tag == "div" || tag == "li" || (tag.Length == 2 && tag[0] == 'h' && char.IsDigit(tag[1]))) EndLines(text, 1);
                    continue;
                }
                var chunk = WebUtility.HtmlDecode(Regex.Replace(token, @"\s+", " "));
                if (text.Length == 0 || text[text.Length - 1] == '\n') chunk = chunk.TrimStart();
                text.Append(chunk);
            }
            // Returns plain text without spans, so links, bold and other markup are lost. Android
            // keeps them as spans on the result.
            return new SpannedString(text.ToString());
        }

        private static void EndLines(StringBuilder text, int count)
        {
            if (text.Length == 0) return;
            var trailing = 0;
            while (trailing < text.Length && text[text.Length - 1 - trailing] == '\n') trailing++;
            for (; trailing < count; trailing++) text.Append('\n');
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : Android.Runtime.IJavaObject { }

    /// <summary>Makes links in a TextView's text follow taps.</summary>
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        private LinkMovementMethod() { }
        /// <summary>
        /// Carries no behaviour in this stub. On Android this instance handles taps on the link
        /// spans of a TextView and scrolls its text.
        /// </summary>
        public static LinkMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Support.V7.Widget
{
    public class AppCompatRadioButton : Android.Widget.RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context) { }
        public ColorStateList SupportButtonTintList { get; set; }
    }
}

// Namespaces the head only imports (unused usings): a namespace needs one type to exist.
namespace Android.Support.V4.Widget { internal static class NamespaceMarker { } }
namespace Android.Webkit { internal static class NamespaceMarker { } }
namespace Android.Preferences { internal static class NamespaceMarker { } }
namespace Android.Renderscripts { internal static class NamespaceMarker { } }
