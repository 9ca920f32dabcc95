// Stand-in for Xamarin.CustomControls.RepeaterView (not served by NuGet here): a StackLayout that repeats its item template for each item of its source.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CustomControls
{
    /// <summary>
    /// Rebuilds all its children whenever the item source, the template or the observable
    /// collection it listens to changes. Each item gets a view from the template, or from the
    /// template a selector picks for it, with a ViewCell's view unwrapped. The view is bound to the
    /// item and given a tap that runs SelectedItemCommand with the item. OnDataUpdate is raised
    /// after each rebuild.
    /// </summary>
    public class RepeaterView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView), null,
            propertyChanged: (b, o, n) => ((RepeaterView)b).Render());

        public static readonly BindableProperty SelectedItemCommandProperty = BindableProperty.Create(
            nameof(SelectedItemCommand), typeof(ICommand), typeof(RepeaterView));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>Executed with the item whose view is tapped.</summary>
        public ICommand SelectedItemCommand
        {
            get => (ICommand)GetValue(SelectedItemCommandProperty);
            set => SetValue(SelectedItemCommandProperty, value);
        }

        /// <summary>Raised after the children have been rebuilt from the source.</summary>
        public event EventHandler OnDataUpdate;

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (RepeaterView)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= view.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += view.OnCollectionChanged;
            view.Render();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Render();

        private void Render()
        {
            Children.Clear();
            if (ItemsSource != null && ItemTemplate != null)
            {
                foreach (var item in ItemsSource)
                    Children.Add(CreateItemView(item));
            }
            OnDataUpdate?.Invoke(this, EventArgs.Empty);
        }

        private View CreateItemView(object item)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template.CreateContent();
            View view;
            if (content is ViewCell cell)
            {
                view = cell.View;
                cell.View = null;
            }
            else
            {
                view = content as View ?? throw new InvalidOperationException("RepeaterView: the item template must create a ViewCell or a View.");
            }
            view.BindingContext = item;
            // The command is read at tap time, so a rebound SelectedItemCommand is the one executed.
            view.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(p =>
                {
                    var command = SelectedItemCommand;
                    if (command != null && command.CanExecute(p))
                        command.Execute(p);
                }),
                CommandParameter = item
            });
            return view;
        }
    }
}
