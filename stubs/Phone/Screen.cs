// The phone stand-in (a device): its screen and a finger. Describe() tells what is on the screen,
// one element a line; Tap, Type, Back, Alert and Push do what a person would. All of them run on
// the phone's main thread (PhoneHost.Run); pump afterwards (PhoneHost.Settle) to let the app react.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.AppCenter.Push;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Phone
{
    public static class Screen
    {
        /// <summary>One line of the screen: what it shows, the element, and what a tap on it does (null: nothing).</summary>
        sealed class Item
        {
            public string Line;
            public Element Element;
            public Func<string> Tap;
            public View Owner;       // the view whose TapGestureRecognizer the tap uses
            public string[] Keys = new string[0];
        }

        const int MaxRows = 50;

        /// <summary>The screen as text, one element a line.</summary>
        public static string Describe() => PhoneHost.Run(() => string.Join("\n", Items().Select(i => i.Line.TrimEnd())));

        /// <summary>The page in front: the top popup, else the modal or main page followed down to the page shown.</summary>
        public static Page TopPage() => PhoneHost.Run(() =>
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0) return popups[popups.Count - 1];
            var chain = Chain(out _);
            return chain.Count > 0 ? chain[chain.Count - 1] : null;
        });

        /// <summary>Taps the visible element showing this text (or with this x:Name, or of this kind); "text #n" takes the n-th in screen order; tells what happened.</summary>
        public static string Tap(string text) => PhoneHost.Run(() =>
        {
            if (string.IsNullOrWhiteSpace(text)) throw new ArgumentException("Tap what? Give the text on the screen.");
            var items = Items();
            int n = Nth(ref text);
            var key = Norm(text);
            var hit = Match(items.Where(i => i.Tap != null), key, n);
            if (hit != null)
            {
                Said("tap " + hit.Line.Trim());
                return hit.Tap();
            }
            if (FindName(items, text) is View named && Visible(named)
                && (TapGesture(named, out _) ?? GestureInside(named)) is Func<string> tap)
            {
                Said("tap " + text);
                return tap();
            }
            var seen = items.FirstOrDefault(i => i.Keys.Any(k => Norm(k).Contains(key)));
            if (seen != null) return Said($"tap {seen.Line.Trim()}: nothing happens");
            throw new ArgumentException($"'{text}' is not on the screen\n" + string.Join("\n", items.Select(i => i.Line)));
        });

        /// <summary>Types into the entry, editor or search bar with this x:Name or placeholder (also picks a picker's item, sets a date "yyyy-MM-dd", a switch "on"/"off", a stepper or slider's number, and picks a day "yyyy-MM-dd" on the app's calendar).</summary>
        public static string Type(string nameOrPlaceholder, string text) => PhoneHost.Run(() =>
        {
            var items = Items();
            int n = Nth(ref nameOrPlaceholder);
            var key = Norm(nameOrPlaceholder);
            var fields = items.Where(i => IsField(i.Element)).ToList();
            var element = n == 1 ? FindName(items, nameOrPlaceholder) as Element : null;
            if (element == null || !fields.Any(f => f.Element == element))
                element = Match(fields, key, n)?.Element;
            if (element is VisualElement { IsEnabled: false }) return Said("nothing happens: the field is disabled");
            bool on = new[] { "on", "true", "yes", "1" }.Contains(text.Trim().ToLowerInvariant());
            switch (element)
            {
                case InputView input: input.Text = text; break;
                case Picker picker:
                    var index = picker.Items.ToList().FindIndex(s => Norm(s) == Norm(text));
                    if (index < 0) index = picker.Items.ToList().FindIndex(s => Norm(s).Contains(Norm(text)));
                    if (index < 0) throw new ArgumentException($"'{text}' is not among {string.Join(", ", picker.Items)}");
                    picker.SelectedIndex = index;
                    break;
                case DatePicker date: date.Date = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                case Switch toggle: toggle.IsToggled = on; break;
                case CheckBox check: check.IsChecked = on; break;
                case Stepper stepper: stepper.Value = double.Parse(text, CultureInfo.InvariantCulture); break;
                case Slider slider: slider.Value = double.Parse(text, CultureInfo.InvariantCulture); break;
                case TorvoNex.Controls.CalenderView calendar: calendar.Invoke(DateTime.Parse(text, CultureInfo.InvariantCulture)); break;
                default:
                    throw new ArgumentException($"No field '{nameOrPlaceholder}' on the screen\n" + string.Join("\n", items.Select(i => i.Line)));
            }
            return Said($"type {nameOrPlaceholder}: {text}");
        });

        /// <summary>Whether a field with exactly this x:Name, placeholder, title or kind ("… #n": n of them) is on the screen.</summary>
        public static bool HasField(string nameOrPlaceholder) => PhoneHost.Run(() =>
        {
            int n = Nth(ref nameOrPlaceholder);
            return Items().Count(i => IsField(i.Element) && i.Keys.Any(k => Norm(k) == Norm(nameOrPlaceholder))) >= n;
        });

        /// <summary>The n of a trailing " #n" (taken off the text), else 1.</summary>
        static int Nth(ref string text)
        {
            var m = Regex.Match(text ?? "", @"^(.*?)\s+#(\d+)$");
            if (!m.Success) return 1;
            text = m.Groups[1].Value;
            return int.Parse(m.Groups[2].Value);
        }

        /// <summary>The n-th item with this key, else the n-th whose key holds it, in screen order.</summary>
        static Item Match(IEnumerable<Item> items, string key, int n)
        {
            var exact = items.Where(i => i.Keys.Any(k => Norm(k) == key)).ToList();
            return (exact.Count > 0 ? exact : items.Where(i => i.Keys.Any(k => Norm(k).Contains(key))).ToList()).ElementAtOrDefault(n - 1);
        }

        static bool IsField(Element e) => e is InputView || e is Picker || e is DatePicker || e is Switch
            || e is CheckBox || e is Stepper || e is Slider || e is TorvoNex.Controls.CalenderView;

        /// <summary>Scrolls every list on the screen through its rows: each row appears (ListView.ItemAppearing), in order.</summary>
        public static string Scroll() => PhoneHost.Run(() =>
        {
            var lists = Items().Select(i => i.Element).OfType<Cell>().Select(c => c.Parent).OfType<ListView>().Distinct().ToList();
            foreach (var list in lists)
                foreach (var cell in list.TemplatedItems.ToList())
                    list.SendCellAppearing(cell);
            return Said("scroll");
        });

        /// <summary>The hardware back button: closes the top popup (unless it says no), else asks the page in front, which pops its navigation.</summary>
        public static string Back() => PhoneHost.Run(() =>
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                var popup = popups[popups.Count - 1];
                // Page's own OnBackButtonPressed would pop the modal stack: only the popup's override is asked.
                var own = popup.GetType().GetMethod("OnBackButtonPressed", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Page);
                if (own && popup.SendBackButtonPressed()) return Said("back: the popup stays");
                PopupNavigation.Instance.RemovePageAsync(popup);
                return Said("back: popup closed");
            }
            var app = Application.Current;
            if (app?.MainPage == null) return Said("back: no page");
            var modal = app.MainPage.Navigation.ModalStack.LastOrDefault();
            if ((modal ?? app.MainPage).SendBackButtonPressed()) return Said("back");
            if (modal != null)
            {
                app.MainPage.Navigation.PopModalAsync();
                return Said("back: modal page closed");
            }
            return Said("back: the app goes to the background");
        });

        /// <summary>Queues the answer to the next dialog (see PhoneHost.QueueAnswer).</summary>
        public static void Alert(string answer) => PhoneHost.QueueAnswer(answer);

        /// <summary>A push notification with "key=value" pairs as its custom data (a word without "=" goes on the value before it).</summary>
        public static void Push(params string[] keyValues)
        {
            var data = new Dictionary<string, string>();
            string last = null;
            foreach (var word in keyValues.SelectMany(s => s.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                int eq = word.IndexOf('=');
                if (eq > 0) data[last = word.Substring(0, eq)] = word.Substring(eq + 1);
                else if (last != null) data[last] += " " + word;
            }
            Push(data);
        }

        /// <summary>Delivers a push notification as the device's push service would, on the main thread.</summary>
        public static void Push(IDictionary<string, string> data, string title = "TorvoNex", string message = "")
        {
            PhoneHost.Say("[push] " + string.Join(" ", data.Select(kv => kv.Key + "=" + kv.Value)));
            PhoneHost.Run(() => global::Microsoft.AppCenter.Push.Push.Receive(
                new PushNotificationReceivedEventArgs { Title = title, Message = message, CustomData = data }));
        }

        static string Said(string s)
        {
            PhoneHost.Say("[phone] " + s);
            return s;
        }

        static string Norm(string s) => Regex.Replace(s ?? "", @"\s+", " ").Trim().ToLowerInvariant();

        /// <summary>The element with this x:Name in the shown page's XAML, if any (a page built in code has no names).</summary>
        static object FindName(List<Item> items, string name)
        {
            try { return (items.Count > 0 ? items[0].Element as Page : null)?.FindByName(name); }
            catch (InvalidOperationException) { return null; }
        }

        static bool Visible(Element e)
        {
            for (; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        /// <summary>The pages from the modal or main page down to the one shown.</summary>
        internal static List<Page> Chain(out bool modal)
        {
            var chain = new List<Page>();
            var app = Application.Current;
            modal = false;
            if (app?.MainPage == null) return chain;
            var page = app.MainPage.Navigation.ModalStack.LastOrDefault();
            modal = page != null;
            page ??= app.MainPage;
            while (page != null)
            {
                chain.Add(page);
                page = page is NavigationPage nav ? nav.CurrentPage
                     : page is TabbedPage tabs ? tabs.CurrentPage
                     : null;
            }
            return chain;
        }

        static List<Item> Items()
        {
            var items = new List<Item>();
            var popups = PopupNavigation.Instance.PopupStack;
            Page shown;
            if (popups.Count > 0)
            {
                shown = popups[popups.Count - 1];
                items.Add(new Item { Line = "Popup: " + PageName(shown), Element = shown });
            }
            else
            {
                var chain = Chain(out bool modal);
                if (chain.Count == 0) return new List<Item> { new Item { Line = "(no page)" } };
                shown = chain[chain.Count - 1];
                items.Add(new Item { Line = "Page: " + PageName(shown) + (modal ? " [modal]" : ""), Element = shown });
                foreach (var tabs in chain.OfType<TabbedPage>())
                    foreach (var child in tabs.Children)
                    {
                        var tab = child;
                        var title = string.IsNullOrEmpty(tab.Title) && tab is NavigationPage nav ? nav.CurrentPage?.Title : tab.Title;
                        items.Add(new Item { Line = (tab == tabs.CurrentPage ? "Tab*: " : "Tab: ") + title, Element = tab, Keys = new[] { title },
                            Tap = () => { tabs.CurrentPage = tab; return "tab selected"; } });
                    }
                foreach (var tool in chain.SelectMany(p => p.ToolbarItems).Distinct())
                    items.Add(new Item { Line = "Toolbar: " + (tool.Text ?? Icon(tool)), Element = tool, Keys = new[] { tool.Text, tool.StyleId, Icon(tool) },
                        Tap = () =>
                        {
                            if (!tool.IsEnabled) return Said("nothing happens: the item is disabled");
                            ((IMenuItemController)tool).Activate();
                            return "activated";
                        } });
            }
            // An open slide menu (SlideOverKit) lies over the page.
            if (shown is SlideOverKit.MenuContainerPage { SlideMenu: { IsShown: true } menu })
            {
                items.Add(new Item { Line = "Menu:", Element = menu });
                Walk(menu, items, "  ");
                return items;
            }
            if (NavigationPage.GetTitleView(shown) is View titleView)
                Walk(titleView, items, "");
            foreach (var child in shown.LogicalChildren.ToList())
                Walk(child, items, "");
            return items;
        }

        static string Icon(ToolbarItem tool) => (tool.IconImageSource as FileImageSource)?.File;

        static string PageName(Page page) =>
            (string.IsNullOrEmpty(page.Title) ? "" : page.Title + " ") + "(" + page.GetType().Name + ")";

        /// <summary>Adds a line; a field with no name, placeholder or title is reached by its kind (DatePicker, Slider, CheckBox, ...).</summary>
        static void Add(List<Item> items, string line, Element element, Func<string> tap, params string[] keys)
        {
            keys = keys.Where(k => !string.IsNullOrEmpty(k)).ToArray();
            if (keys.Length == 0 && IsField(element)) keys = new[] { Kind(element) };
            items.Add(new Item { Line = line, Element = element, Tap = tap, Keys = keys });
        }

        /// <summary>The Xamarin.Forms type an element is (DatePicker for the app's DatePickerBorderless).</summary>
        static string Kind(Element e)
        {
            var type = e.GetType();
            while (type.Namespace != "Xamarin.Forms") type = type.BaseType;
            return type.Name;
        }

        /// <summary>The last part of an image's file or address.</summary>
        static string FileName(ImageSource source) =>
            source is FileImageSource file ? file.File?.Split('/', '\\').Last()
            : source is UriImageSource uri ? uri.Uri?.Segments.Last()
            : null;

        /// <summary>Whether the view shows a text (a label's or a button's) anywhere inside it.</summary>
        static bool ShowsText(Element e) =>
            !(e is VisualElement { IsVisible: false })
            && (e is Label label && !string.IsNullOrWhiteSpace(label.Text ?? label.FormattedText?.ToString())
                || e is Button button && !string.IsNullOrWhiteSpace(button.Text)
                || e.LogicalChildren.Any(ShowsText));

        static string Name(string shown, Element e) => !string.IsNullOrEmpty(shown) ? shown : e.StyleId;

        static string Bracket(string name) => string.IsNullOrEmpty(name) ? "" : "[" + name + "]";

        static string OneLine(string s, TextTransform transform = TextTransform.Default)
        {
            s = Regex.Replace(s ?? "", @"\s+", " ").Trim();
            return transform == TextTransform.Uppercase ? s.ToUpper() : transform == TextTransform.Lowercase ? s.ToLower() : s;
        }

        static void Walk(Element e, List<Item> items, string indent)
        {
            if (e is VisualElement visual && !visual.IsVisible) return;
            switch (e)
            {
                case Label label:
                    var text = OneLine(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text, label.TextTransform);
                    if (text.Length > 0)
                    {
                        var tap = TapGesture(label, out var owner);
                        items.Add(new Item { Line = indent + "Label: " + text, Element = label, Tap = tap, Owner = owner, Keys = new[] { text } });
                    }
                    return;
                case Entry entry:
                    Add(items, $"{indent}Entry{Bracket(Name(entry.Placeholder, entry))}: {(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "***" : entry.Text)}",
                        entry, null, entry.Placeholder, entry.StyleId);
                    return;
                case Editor editor:
                    Add(items, $"{indent}Editor{Bracket(Name(editor.Placeholder, editor))}: {editor.Text}", editor, null, editor.Placeholder, editor.StyleId);
                    return;
                case SearchBar search:
                    Add(items, $"{indent}Search{Bracket(Name(search.Placeholder, search))}: {search.Text}", search,
                        () => { ((ISearchBarController)search).OnSearchButtonPressed(); return "search pressed"; }, search.Placeholder, search.StyleId);
                    return;
                case Button button:
                    var caption = OneLine(button.Text, button.TextTransform);
                    Add(items, $"{indent}Button: {Name(caption, button)}{(button.IsEnabled ? "" : " (disabled)")}", button,
                        () =>
                        {
                            if (!button.IsEnabled) return Said("nothing happens: the button is disabled");
                            button.SendClicked();
                            return "clicked";
                        }, caption, button.StyleId);
                    return;
                case ImageButton imageButton:
                    Add(items, $"{indent}ImageButton{Bracket(imageButton.StyleId)}", imageButton,
                        () => { imageButton.SendClicked(); return "clicked"; }, imageButton.StyleId);
                    return;
                case Switch toggle:
                    Add(items, $"{indent}Switch{Bracket(toggle.StyleId)}: {(toggle.IsToggled ? "on" : "off")}", toggle,
                        () => { toggle.IsToggled = !toggle.IsToggled; return toggle.IsToggled ? "on" : "off"; }, toggle.StyleId);
                    return;
                case CheckBox check:
                    Add(items, $"{indent}CheckBox{Bracket(check.StyleId)}: {(check.IsChecked ? "on" : "off")}", check,
                        () => { check.IsChecked = !check.IsChecked; return check.IsChecked ? "on" : "off"; }, check.StyleId);
                    return;
                case Picker picker:
                    Add(items, $"{indent}Picker{Bracket(Name(picker.Title, picker))}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")}",
                        picker, null, picker.Title, picker.StyleId);
                    return;
                case DatePicker date:
                    Add(items, $"{indent}DatePicker{Bracket(date.StyleId)}: {date.Date:yyyy-MM-dd}", date, null, date.StyleId);
                    return;
                case Stepper stepper:
                    Add(items, $"{indent}Stepper{Bracket(stepper.StyleId)}: {stepper.Value:0.##}", stepper, null, stepper.StyleId);
                    return;
                case Slider slider:
                    Add(items, $"{indent}Slider{Bracket(slider.StyleId)}: {slider.Value:0.##}", slider, null, slider.StyleId);
                    return;
                case TorvoNex.Controls.CalenderView calendar:
                    Add(items, $"{indent}Calendar{Bracket(calendar.StyleId)}: {calendar.CurrentSelected:yyyy-MM-dd}", calendar, null, calendar.StyleId);
                    return;
                case Image image:
                    // An image that a tap reaches: its own gesture, or that of the nearest container
                    // around it when that shows no text (a label would be tapped instead).
                    if (TapGesture(image, out var holder) is Func<string> tapImage && (holder == image || !ShowsText(holder))
                        && FileName(image.Source) is string file)
                        Add(items, indent + "Image: " + file, image, tapImage, file);
                    return;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning) Add(items, indent + "Busy", spinner, null);
                    return;
                case ListView list:
                    Rows(list, items, indent);
                    return;
            }
            foreach (var child in e.LogicalChildren.ToList())
                Walk(child, items, indent);
        }

        /// <summary>The nearest TapGestureRecognizer on the view or its ancestors (within its page or list cell).</summary>
        static Func<string> TapGesture(Element e, out View owner)
        {
            for (owner = e as View; owner != null; owner = owner.Parent as View)
            {
                var gesture = owner.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (gesture != null)
                {
                    var view = owner;
                    return () => { gesture.SendTapped(view); return "tapped"; };
                }
            }
            return null;
        }

        /// <summary>The first TapGestureRecognizer inside the view (its shown descendants, depth first).</summary>
        static Func<string> GestureInside(Element e)
        {
            foreach (var child in e.LogicalChildren)
            {
                if (child is VisualElement v && !v.IsVisible) continue;
                if (child is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer gesture)
                    return () => { gesture.SendTapped(view); return "tapped"; };
                if (GestureInside(child) is Func<string> inner) return inner;
            }
            return null;
        }

        static void Rows(ListView list, List<Item> items, string indent)
        {
            if (list.HeaderElement != null) Walk(list.HeaderElement, items, indent);
            var cells = list.TemplatedItems;
            int count = 0;
            if (list.IsGroupingEnabled)
            {
                var groups = (ITemplatedItemsList<Cell>)cells;
                for (int g = 0; g < cells.Count && count < MaxRows; g++)
                {
                    var group = groups.GetGroup(g);
                    var header = group.HeaderContent is TextCell headerCell ? headerCell.Text : group.Name;
                    if (!string.IsNullOrEmpty(header)) Add(items, indent + "Group: " + OneLine(header), list, null, header);
                    for (int i = 0; i < group.Count && count < MaxRows; i++, count++)
                    {
                        int gi = g, ii = i;
                        var cell = group[i];
                        Row(list, cell, () => list.NotifyRowTapped(gi, ii, cell), items, indent);
                    }
                }
            }
            else
                for (int i = 0; i < cells.Count && count < MaxRows; i++, count++)
                {
                    int index = i;
                    var cell = cells[i];
                    Row(list, cell, () => list.NotifyRowTapped(index, cell), items, indent);
                }
            int total = list.IsGroupingEnabled
                ? Enumerable.Range(0, cells.Count).Sum(g => ((ITemplatedItemsList<Cell>)cells).GetGroup(g).Count)
                : cells.Count;
            if (total == 0) Add(items, indent + "List: empty", list, null);
            else if (total > count) Add(items, $"{indent}List: {total - count} more rows", list, null);
            if (list.FooterElement != null) Walk(list.FooterElement, items, indent);
        }

        /// <summary>A row: its labels on one line (the tap goes to the cell's gesture, else the list's row tap); its other controls indented below.</summary>
        static void Row(ListView list, Cell cell, Action rowTapped, List<Item> items, string indent)
        {
            var parts = new List<string>();
            var inner = new List<Item>();
            Func<string> tap = () => { rowTapped(); return "row tapped"; };
            switch (cell)
            {
                case TextCell text:
                    parts.Add(OneLine(text.Text));
                    parts.Add(OneLine(text.Detail));
                    break;
                case ViewCell view when view.View != null:
                    if (TapGesture(view.View, out _) is Func<string> gesture) tap = gesture;
                    var found = new List<Item>();
                    Walk(view.View, found, indent + "  ");
                    foreach (var item in found)
                        if (item.Element is Label && (item.Owner == null || item.Owner == view.View)) parts.Add(item.Line.Substring(item.Line.IndexOf(": ") + 2));
                        else inner.Add(item);
                    break;
            }
            parts.RemoveAll(string.IsNullOrEmpty);
            var line = parts.Count > 0 ? string.Join(" | ", parts) : cell.BindingContext?.ToString() ?? "";
            items.Add(new Item { Line = indent + "Row: " + line, Element = cell, Tap = tap, Keys = parts.Append(line).ToArray() });
            items.AddRange(inner);
        }
    }
}
