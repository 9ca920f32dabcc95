// Stand-in for Rg.Plugins.Popup (not served by NuGet here): popup page, scale animation settings and the static popup stack this app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    /// <summary>Marker for the animation a popup shows with (settings only, nothing is animated here).</summary>
    public interface IPopupAnimation { }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center, Top, Bottom, Left, Right }
}

namespace Rg.Plugins.Popup.Extensions
{
    // The app imports this namespace without using anything from it.
    internal static class PopupExtensions { }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.SinOut;
        public Easing EasingOut { get; set; } = Easing.SinIn;
        public bool HasBackgroundAnimation { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>Called when the area around the popup is tapped; true closes the popup.</summary>
        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>For the host: a tap on the background. Removes this popup when OnBackgroundClicked returns true.</summary>
        public async Task SendBackgroundClick()
        {
            if (OnBackgroundClicked() && Services.PopupNavigation.PopupStack.Contains(this))
                await Services.PopupNavigation.RemovePageAsync(this);
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    /// <summary>The popup stack shown above the current page. Push raises Appearing; pop and remove raise Disappearing.</summary>
    public static class PopupNavigation
    {
        private static readonly List<PopupPage> Stack = new List<PopupPage>();

        public static IReadOnlyList<PopupPage> PopupStack => Stack.AsReadOnly();

        /// <summary>Raised after every push, pop or removal.</summary>
        public static event EventHandler PopupStackChanged;

        // Like an async library, failures come back in the returned task rather than being thrown.
        public static Task PushAsync(PopupPage page, bool animate = true) => Run(() => Push(page));

        public static Task PopAsync(bool animate = true) => Run(() =>
        {
            if (Stack.Count == 0)
                throw new InvalidOperationException("PopAsync: the popup stack is empty.");
            Remove(Stack[Stack.Count - 1]);
        });

        public static Task PopAllAsync(bool animate = true) => Run(() =>
        {
            while (Stack.Count > 0)
                Remove(Stack[Stack.Count - 1]);
        });

        public static Task RemovePageAsync(PopupPage page, bool animate = true) => Run(() => Remove(page));

        private static Task Run(Action action)
        {
            try
            {
                action();
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        private static void Push(PopupPage page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (Stack.Contains(page))
                throw new InvalidOperationException("PushAsync: the page is already on the popup stack.");
            Stack.Add(page);
            if (page.Parent == null && Application.Current != null)
                page.Parent = Application.Current;
            ((IPageController)page).SendAppearing();
            PopupStackChanged?.Invoke(null, EventArgs.Empty);
        }

        private static void Remove(PopupPage page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (!Stack.Remove(page))
                throw new InvalidOperationException("RemovePageAsync: the page is not on the popup stack.");
            ((IPageController)page).SendDisappearing();
            if (page.Parent == Application.Current)
                page.Parent = null;
            PopupStackChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
