/*
 * Turns a bound item sequence into the stack's children. Setting ItemsSource or ItemTemplate, or
 * any change raised by an observable source, runs Rebuild, which drops every child and creates a
 * fresh view for each item. The only state the handlers share is the subscription to the current
 * source's CollectionChanged, which OnItemsSourceChanged moves from the old source to the new one.
 * Taps reach ItemTapCommand through a recognizer that Rebuild attaches to each view it builds.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorvoNex.Controls
{
    /// <summary>
    /// A StackLayout that builds one child per ItemsSource item from ItemTemplate (BindingContext =
    /// item) and runs ItemTapCommand with the tapped item. The children are built again whenever
    /// the items, the template or an observable collection change.
    /// </summary>
    public class RepeatableStack : StackLayout
    {
        /// <summary>
        /// This property routes through OnItemsSourceChanged rather than straight to Rebuild, so
        /// the collection subscription follows the bound value.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeatableStack),
                propertyChanged: (b, o, n) => ((RepeatableStack)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeatableStack),
                propertyChanged: (b, o, n) => ((RepeatableStack)b).Rebuild());

        public static readonly BindableProperty ItemTapCommandProperty =
            BindableProperty.Create(nameof(ItemTapCommand), typeof(ICommand), typeof(RepeatableStack));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public ICommand ItemTapCommand
        {
            get { return (ICommand)GetValue(ItemTapCommandProperty); }
            set { SetValue(ItemTapCommandProperty, value); }
        }

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            // Unhooking the old source stops a replaced collection from rebuilding this stack when
            // it changes later.
            if (oldItems is INotifyCollectionChanged oldNotify)
                oldNotify.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newNotify)
                newNotify.CollectionChanged += OnCollectionChanged;
            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        /// <summary>
        /// Every change costs a full rebuild: adding one item to a ten-item collection recreates
        /// all eleven views. A null source or a null template leaves the stack empty.
        /// </summary>
        void Rebuild()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                // A DataTemplateSelector picks a template per item, with this stack passed as the
                // container; a plain template is used for every item.
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                // A template may produce a View directly or a ViewCell, in which case the cell's
                // View is used; content of any other kind is skipped, so that item has no child.
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null)
                    continue;
                view.BindingContext = item;
                var tap = new TapGestureRecognizer();
                // The handler captures this item and reads ItemTapCommand at tap time, so a
                // command set after the build still takes effect. A null command or a false
                // CanExecute makes the tap do nothing.
                tap.Tapped += (s, e) =>
                {
                    if (ItemTapCommand?.CanExecute(item) == true)
                        ItemTapCommand.Execute(item);
                };
                view.GestureRecognizers.Add(tap);
                Children.Add(view);
            }
        }
    }
}
