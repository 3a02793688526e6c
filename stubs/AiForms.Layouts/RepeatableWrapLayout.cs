// Stand-in for AiForms.Layouts: RepeatableWrapLayout builds one child per ItemsSource item from
// ItemTemplate (BindingContext = item), lays them out in UniformColumns columns and runs
// ItemTapCommand with the tapped item.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Layouts
{
    public class RepeatableWrapLayout : Layout<View>
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeatableWrapLayout),
                propertyChanged: (b, o, n) => ((RepeatableWrapLayout)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeatableWrapLayout),
                propertyChanged: (b, o, n) => ((RepeatableWrapLayout)b).Rebuild());

        public static readonly BindableProperty ItemTapCommandProperty =
            BindableProperty.Create(nameof(ItemTapCommand), typeof(ICommand), typeof(RepeatableWrapLayout));

        public static readonly BindableProperty UniformColumnsProperty =
            BindableProperty.Create(nameof(UniformColumns), typeof(int), typeof(RepeatableWrapLayout), 0,
                propertyChanged: (b, o, n) => ((RepeatableWrapLayout)b).InvalidateLayout());

        public static readonly BindableProperty IsSquareProperty =
            BindableProperty.Create(nameof(IsSquare), typeof(bool), typeof(RepeatableWrapLayout), false,
                propertyChanged: (b, o, n) => ((RepeatableWrapLayout)b).InvalidateLayout());

        public static readonly BindableProperty SpacingProperty =
            BindableProperty.Create(nameof(Spacing), typeof(double), typeof(RepeatableWrapLayout), 0.0,
                propertyChanged: (b, o, n) => ((RepeatableWrapLayout)b).InvalidateLayout());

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

        public ICommand ItemTapCommand
        {
            get => (ICommand)GetValue(ItemTapCommandProperty);
            set => SetValue(ItemTapCommandProperty, value);
        }

        public int UniformColumns
        {
            get => (int)GetValue(UniformColumnsProperty);
            set => SetValue(UniformColumnsProperty, value);
        }

        public bool IsSquare
        {
            get => (bool)GetValue(IsSquareProperty);
            set => SetValue(IsSquareProperty, value);
        }

        public double Spacing
        {
            get => (double)GetValue(SpacingProperty);
            set => SetValue(SpacingProperty, value);
        }

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldNotify)
                oldNotify.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newNotify)
                newNotify.CollectionChanged += OnCollectionChanged;
            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        void Rebuild()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null)
                    continue;
                view.BindingContext = item;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    if (ItemTapCommand?.CanExecute(item) == true)
                        ItemTapCommand.Execute(item);
                };
                view.GestureRecognizers.Add(tap);
                Children.Add(view);
            }
        }

        /// <summary>
        /// With UniformColumns at 0, as by default, this layout puts every item in one full-width
        /// column, and IsSquare still applies. The AiForms layout instead treats 0 as non-uniform
        /// wrapping, where items flow by their own widths, and applies IsSquare only when
        /// UniformColumns is above 0.
        /// </summary>
        int Columns => Math.Max(1, UniformColumns);

        double CellWidth(double width) => (width - Spacing * (Columns - 1)) / Columns;

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var visible = Children.Where(c => c.IsVisible).ToList();
            if (visible.Count == 0)
                return new SizeRequest(Size.Zero);
            var width = double.IsInfinity(widthConstraint) ? visible.Max(c => c.Measure(double.PositiveInfinity, double.PositiveInfinity).Request.Width) * Columns : widthConstraint;
            var cell = CellWidth(width);
            double height = 0;
            for (int row = 0; row * Columns < visible.Count; row++)
            {
                var rowHeight = visible.Skip(row * Columns).Take(Columns)
                    .Max(c => IsSquare ? cell : c.Measure(cell, double.PositiveInfinity).Request.Height);
                height += rowHeight + (row > 0 ? Spacing : 0);
            }
            return new SizeRequest(new Size(width, height));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var visible = Children.Where(c => c.IsVisible).ToList();
            var cell = CellWidth(width);
            var top = y;
            for (int row = 0; row * Columns < visible.Count; row++)
            {
                var cells = visible.Skip(row * Columns).Take(Columns).ToList();
                var rowHeight = cells.Max(c => IsSquare ? cell : c.Measure(cell, double.PositiveInfinity).Request.Height);
                for (int col = 0; col < cells.Count; col++)
                    LayoutChildIntoBoundingRegion(cells[col], new Rectangle(x + col * (cell + Spacing), top, cell, rowHeight));
                top += rowHeight + Spacing;
            }
        }
    }
}
