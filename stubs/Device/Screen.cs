// Stand-in for the phone: its screen, read as text, with the elements that take input numbered.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;

namespace DalvoZo.Device
{
    /// <summary>One numbered element: the element, and for a list item the list's item (or ListView cell).</summary>
    public sealed class Target
    {
        public Element Element { get; set; }

        public object Item { get; set; }

        public Element Owner { get; set; }

        public string Line { get; set; }
    }

    /// <summary>Walks the visible tree of the topmost page or popup. Item views of CollectionViews are built from
    /// their templates once per item and added to the list as its logical children, as the platform does.</summary>
    internal sealed class Screen
    {
        /// <summary>
        /// Only this many items of a list or bindable layout are read, and only they get item views
        /// here. A phone's list builds views just for the rows that fit on the screen, and more as
        /// it scrolls.
        /// </summary>
        private const int MaxItems = 20;

        private readonly ConditionalWeakTable<Element, Dictionary<object, Element>> itemViews = new ConditionalWeakTable<Element, Dictionary<object, Element>>();
        private StringBuilder text;

        public List<Target> Targets { get; private set; } = new List<Target>();

        /// <summary>The screen's text; call on the UI thread.</summary>
        public string Read(Element top)
        {
            text = new StringBuilder();
            Targets = new List<Target>();
            Render(top, 0, true);
            return text.ToString();
        }

        /// <summary>The page shown by a page: a flyout's detail (or its open menu), a tab's current page, the top of a navigation stack.</summary>
        public static Page Shown(Page page) => page switch
        {
            FlyoutPage f => Shown(f.IsPresented ? f.Flyout : f.Detail),
            NavigationPage n => n.CurrentPage == null ? n : Shown(n.CurrentPage),
            MultiPage<Page> m => m.CurrentPage == null ? m : Shown(m.CurrentPage),
            _ => page
        };

        private void Render(Element element, int depth, bool input)
        {
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible || Offscreen(visual))
                    return;
                input &= !visual.InputTransparent;
            }

            bool enabled = !(element is VisualElement v) || v.IsEnabled;
            string line = Describe(element);
            bool target = input && TakesInput(element);
            if (line != null || target)
            {
                line ??= $"({element.GetType().Name})";
                Line(depth++, target && enabled ? new Target { Element = element } : null, line + (target && !enabled ? " (disabled)" : ""));
            }

            switch (element)
            {
                case Page p when !(p is ContentPage):
                    foreach (var child in p.InternalChildren.ToList())
                        Render(child is Page inner ? Shown(inner) : child, depth, input);
                    return;
                case ItemsView items:
                    RenderItems(items, depth, input);
                    return;
                case ListView list:
                    RenderList(list, depth, input);
                    return;
                case Popup popup:
                    if (popup.Content != null)
                        Render(popup.Content, depth, input);
                    return;
                case Map map:
                    foreach (var pin in map.Pins.ToList())
                        Line(depth, input ? new Target { Element = pin } : null, $"Pin: {pin.Label}{(string.IsNullOrEmpty(pin.Address) ? "" : $" ({pin.Address})")}");
                    return;
                case Label label when label.FormattedText != null:
                    foreach (var span in label.FormattedText.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
                        Line(depth, input ? new Target { Element = span, Owner = label } : null, $"Span: {Clean(span.Text)}");
                    return;
            }

            var children = element.LogicalChildren.ToList();
            int more = BindableLayout.GetItemsSource(element) != null ? children.Count - MaxItems : 0;
            foreach (var child in more > 0 ? children.Take(MaxItems) : children)
                Render(child, depth, input);
            if (more > 0)
                Line(depth, null, $"... {more} more");
        }

        private static string Describe(Element element) => element switch
        {
            Page p => $"{p.GetType().Name}{(string.IsNullOrEmpty(p.Title) ? "" : $" \"{Clean(p.Title)}\"")}",
            Label l => l.FormattedText != null ? $"Label: {Clean(string.Concat(l.FormattedText.Spans.Select(s => s.Text)))}"
                : string.IsNullOrWhiteSpace(l.Text) ? null : $"Label: {Clean(l.Text)}",
            Button b => $"Button: {(string.IsNullOrEmpty(b.Text) ? Source(b.ImageSource) : Clean(b.Text))}",
            ImageButton ib => $"ImageButton: {Source(ib.Source)}",
            Entry e => $"Entry \"{e.Placeholder}\": {(e.IsPassword ? new string('•', e.Text?.Length ?? 0) : e.Text)}",
            InputView i => $"{i.GetType().Name} \"{i.Placeholder}\": {i.Text}",
            Picker p => $"Picker \"{p.Title}\": {(Native<Android.Widget.Spinner>(p) is { } s ? SpinnerItems(s).ElementAtOrDefault(s.SelectedItemPosition)
                : p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "")}",
            Switch s => $"Switch: {(s.IsToggled ? "on" : "off")}",
            CheckBox c => $"CheckBox: [{(c.IsChecked ? "x" : " ")}]",
            RadioButton r => $"RadioButton: ({(r.IsChecked ? "•" : " ")}) {Clean(r.ContentAsString())}",
            Image img => img.Source == null ? null : $"Image: {Source(img.Source)}",
            WebView w => $"WebView: {(w.Source is UrlWebViewSource u ? u.Url : w.Source is HtmlWebViewSource h ? "html " + Head(h.Html) : "")}",
            ActivityIndicator a => a.IsRunning ? "ActivityIndicator: busy" : null,
            ItemsView iv => $"{iv.GetType().Name}: {Items(iv.ItemsSource, iv is GroupableItemsView g && g.IsGrouped).Count} items",
            ListView lv => $"{lv.GetType().Name}: {lv.TemplatedItems.Count} items",
            Map m => $"Map: {m.Pins.Count} pins",
            RangeSlider r => System.FormattableString.Invariant($"RangeSlider: {r.LowerValue:0.##}-{r.UpperValue:0.##} (of {r.MinimumValue:0.##}-{r.MaximumValue:0.##})"),
            Popup _ => "Popup",
            _ => null
        };

        /// <summary>The native control of the element's renderer (one that an [assembly: ExportRenderer] registers), else null.</summary>
        internal static T Native<T>(VisualElement element) where T : Android.Views.View =>
            (element.GetRenderer()?.View as Android.Views.ViewGroup)?.GetChildAt(0) as T;

        /// <summary>A spinner's items as its ArrayAdapter shows them: each item's text.</summary>
        internal static List<string> SpinnerItems(Android.Widget.Spinner spinner) =>
            ((spinner.Adapter as Android.Widget.ArrayAdapter)?.Items?.Cast<object>() ?? Enumerable.Empty<object>()).Select(i => i?.ToString()).ToList();

        /// <summary>Moved (translated) wholly out of its laid-out parent, as a bar slid off the screen.</summary>
        private static bool Offscreen(VisualElement view)
        {
            if ((view.TranslationX == 0 && view.TranslationY == 0) || !(view.Parent is VisualElement parent) || parent.Height <= 0 || view.Height <= 0)
                return false;
            double x = view.X + view.TranslationX, y = view.Y + view.TranslationY;
            return y >= parent.Height || y + view.Height <= 0 || x >= parent.Width || x + view.Width <= 0;
        }

        private static bool TakesInput(Element element) =>
            element is Button || element is ImageButton || element is InputView || element is Picker || element is Switch
            || element is CheckBox || element is RadioButton || element is WebView || element is ItemsView || element is ListView
            || element is ScrollView || element is RangeSlider
            || element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
            || TouchEffect.GetCommand(element) != null;

        private void RenderItems(ItemsView view, int depth, bool input)
        {
            var structured = view as StructuredItemsView;
            RenderExtra(view, structured?.Header, structured?.HeaderTemplate, depth, input);
            var items = Items(view.ItemsSource, view is GroupableItemsView g && g.IsGrouped);
            if (items.Count == 0)
                RenderExtra(view, view.EmptyView, view.EmptyViewTemplate, depth, input);

            var selectable = view as SelectableItemsView;
            bool select = input && selectable != null && selectable.SelectionMode != SelectionMode.None;
            var views = itemViews.GetOrCreateValue(view);
            foreach (var gone in views.Keys.Except(items).ToList())
            {
                view.RemoveLogicalChild(views[gone]);
                views.Remove(gone);
            }

            foreach (var item in items.Take(MaxItems))
            {
                // An item's view is built once and kept in itemViews for as long as the item stays
                // in the source, so it survives later reads. Android's RecyclerView, which backs
                // CollectionView there, instead reuses a row's view for other items once it
                // scrolls away.
                if (!views.TryGetValue(item, out var itemView))
                {
                    itemView = Create(view.ItemTemplate, item, view) ?? new Label { Text = item.ToString() };
                    itemView.BindingContext = item;
                    view.AddLogicalChild(itemView);
                    views[item] = itemView;
                }

                if (select)
                {
                    bool selected = Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true;
                    Line(depth, new Target { Element = view, Item = item }, selected ? "Item (selected)" : "Item");
                }

                Render(itemView, select ? depth + 1 : depth, input);
            }

            if (items.Count > MaxItems)
                Line(depth, null, $"... {items.Count - MaxItems} more");
            RenderExtra(view, structured?.Footer, structured?.FooterTemplate, depth, input);
        }

        private void RenderList(ListView list, int depth, bool input)
        {
            if (list.HeaderElement != null)
                Render(list.HeaderElement, depth, input);
            var cells = list.TemplatedItems;
            for (int i = 0; i < cells.Count && i < MaxItems; i++)
            {
                var cell = cells[i];
                Line(depth, input && cell.IsEnabled ? new Target { Element = list, Item = cell } : null,
                    Equals(list.SelectedItem, cell.BindingContext) ? "Item (selected)" : "Item");
                if (cell is ViewCell viewCell && viewCell.View != null)
                    Render(viewCell.View, depth + 1, input);
                else if (cell is TextCell textCell)
                    Line(depth + 1, null, $"Label: {Clean(textCell.Text)}{(string.IsNullOrEmpty(textCell.Detail) ? "" : " | " + Clean(textCell.Detail))}");
            }

            if (cells.Count > MaxItems)
                Line(depth, null, $"... {cells.Count - MaxItems} more");
            if (list.FooterElement != null)
                Render(list.FooterElement, depth, input);
        }

        /// <summary>A list's header, footer or empty view: a view, or content shown with its template, or text.</summary>
        private void RenderExtra(ItemsView owner, object content, DataTemplate template, int depth, bool input)
        {
            if (content == null && template == null)
                return;
            if (!(content is Element element))
            {
                var views = itemViews.GetOrCreateValue(owner);
                object key = content ?? template;
                if (!views.TryGetValue(key, out element))
                {
                    element = Create(template, content, owner);
                    if (element == null)
                    {
                        Line(depth, null, $"Label: {Clean(content.ToString())}");
                        return;
                    }

                    element.BindingContext = content;
                    views[key] = element;
                }
            }

            if (element.Parent == null)
                owner.AddLogicalChild(element);
            Render(element, depth, input);
        }

        private static Element Create(DataTemplate template, object item, BindableObject container) =>
            (template is DataTemplateSelector selector ? selector.SelectTemplate(item, container) : template)?.CreateContent() as Element;

        private static List<object> Items(IEnumerable source, bool grouped)
        {
            var items = source?.Cast<object>().Where(i => i != null).ToList() ?? new List<object>();
            return grouped ? items.SelectMany(g => g is IEnumerable e && !(g is string) ? e.Cast<object>() : new[] { g }).ToList() : items;
        }

        private void Line(int depth, Target target, string line)
        {
            if (target != null)
            {
                Targets.Add(target);
                line = $"[{Targets.Count}] {line}";
                target.Line = line;
            }

            text.Append(' ', depth * 2).AppendLine(line);
        }

        private static string Source(ImageSource source) => source switch
        {
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.OriginalString,
            FontImageSource f => Clean(f.Glyph),
            null => "",
            _ => $"({source.GetType().Name})"
        };

        private static string Head(string html)
        {
            string flat = string.Join(" ", (html ?? "").Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries));
            return flat.Length > 80 ? flat.Substring(0, 80) + "…" : flat;
        }

        /// <summary>One line of text; icon-font glyphs (private use area) are shown as \uXXXX.</summary>
        private static string Clean(string value) =>
            string.Concat((value ?? "").Select(c => c >= '\uE000' && c <= '\uF8FF' ? $"\\u{(int)c:X4}" : c == '\n' || c == '\r' ? " " : c.ToString())).Trim();
    }
}
