// Stand-in for Xamarin.Forms (not served by any registry here): the text renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms.Platform.Text
{
    // Implemented by stand-in controls of other libraries (SfButton, SfPicker, Lottie, CachedImage, ...)
    // so that they describe themselves and react to tap/pick.
    public interface ITextElement
    {
        // Text shown after the type and x:Name (null: the renderer's default).
        string Describe();

        // True when the control handled the tap.
        bool Tap();

        // True when the control took the item.
        bool Pick(string item);
    }

    // Prints the current page as an indented tree and acts on it (tap, type, pick, back). Call on the main thread.
    public static class TextRenderer
    {
        public static double ScreenWidth { get; set; } = 360;

        public static double ScreenHeight { get; set; } = 640;

        // What `back` does; default: the Android back button (modal pop, NavigationPage pop).
        public static Func<Task<bool>> BackRequested { get; set; }

        // The page on screen: the top modal page or the main page, through navigation and tabbed pages.
        public static Page CurrentPage
        {
            get
            {
                var page = TopPage;
                while (true)
                {
                    if (page is NavigationPage navigation && navigation.CurrentPage != null)
                    {
                        page = navigation.CurrentPage;
                    }
                    else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                    {
                        page = container.CurrentPage;
                    }
                    else
                    {
                        return page;
                    }
                }
            }
        }

        private static Page TopPage
        {
            get
            {
                var app = Application.Current;
                if (app == null)
                {
                    return null;
                }
                return app.ModalPages.Count > 0 ? app.ModalPages[app.ModalPages.Count - 1] : app.MainPage;
            }
        }

        public static string Render()
        {
            var sb = new StringBuilder();
            var page = TopPage;
            if (page == null)
            {
                return "(no page)";
            }
            RenderPage(page, sb, 0);
            return sb.ToString().TrimEnd();
        }

        public static void Print()
        {
            TextConsole.Out.WriteLine(Render());
            TextConsole.Out.Flush();
        }

        private static void RenderPage(Page page, StringBuilder sb, int depth)
        {
            var indent = new string(' ', depth * 2);
            if (page is NavigationPage navigation)
            {
                var current = navigation.CurrentPage;
                var back = navigation.Stack.Count > 1 && current != null && NavigationPage.GetHasNavigationBar(current) ? " [< back]" : "";
                sb.Append(indent).Append(Head(page)).Append($" (stack {navigation.Stack.Count})").Append(back).AppendLine();
                if (current != null)
                {
                    RenderPage(current, sb, depth + 1);
                }
                return;
            }
            if (page is IPageContainer<Page> container && page is MultiPage<Page> multi)
            {
                var tabs = string.Join(" ", multi.Children.Select(c => c == container.CurrentPage ? $"*{TabTitle(c)}*" : $"[{TabTitle(c)}]"));
                sb.Append(indent).Append(Head(page)).Append(" tabs: ").Append(tabs).AppendLine();
                if (container.CurrentPage != null)
                {
                    RenderPage(container.CurrentPage, sb, depth + 1);
                }
                return;
            }
            RenderElement(page, sb, depth);
        }

        private static string TabTitle(Page page)
        {
            return page.Title ?? page.GetType().Name;
        }

        private static void RenderElement(Element element, StringBuilder sb, int depth)
        {
            sb.Append(new string(' ', depth * 2)).Append(Describe(element));
            var visual = element as VisualElement;
            if (visual != null && !visual.IsVisible)
            {
                sb.AppendLine(" (hidden)");
                return;
            }
            sb.AppendLine();
            foreach (var child in element.LogicalChildren)
            {
                if (child is Page childPage)
                {
                    RenderPage(childPage, sb, depth + 1);
                }
                else
                {
                    RenderElement(child, sb, depth + 1);
                }
            }
        }

        private static string Head(Element element)
        {
            var name = element.StyleId;
            var head = element.GetType().Name;
            if (!string.IsNullOrEmpty(name))
            {
                head += " #" + name;
            }
            if (element is Page page && !string.IsNullOrEmpty(page.Title))
            {
                head += $" \"{page.Title}\"";
            }
            return head;
        }

        // One line for an element: type, #name, text or value, flags.
        public static string Describe(Element element)
        {
            var sb = new StringBuilder(Head(element));
            string custom = (element as ITextElement)?.Describe();
            if (custom != null)
            {
                if (custom.Length > 0)
                {
                    sb.Append(' ').Append(custom);
                }
            }
            else
            {
                switch (element)
                {
                    case Page _:
                        break;
                    case Label label:
                        sb.Append($" \"{label.Text}\"");
                        break;
                    case Button button:
                        sb.Append($" \"{button.Text}\"");
                        break;
                    case Entry entry:
                        sb.Append(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? $" text=\"{new string('*', entry.Text.Length)}\"" : $" text=\"{entry.Text}\"");
                        if (!string.IsNullOrEmpty(entry.Placeholder))
                        {
                            sb.Append($" placeholder=\"{entry.Placeholder}\"");
                        }
                        break;
                    case InputView input:
                        sb.Append($" text=\"{input.Text}\"");
                        break;
                    case Switch toggle:
                        sb.Append(toggle.IsToggled ? " on" : " off");
                        break;
                    case ImageButton imageButton:
                        sb.Append($" [{imageButton.Source}]");
                        break;
                    case Image image:
                        sb.Append($" [{image.Source}]");
                        break;
                    case WebView webView:
                        sb.Append($" {webView.Source}");
                        break;
                    default:
                        var text = TextOf(element);
                        if (!string.IsNullOrEmpty(text))
                        {
                            sb.Append($" \"{text}\"");
                        }
                        break;
                }
            }
            if (element is VisualElement visual && !(element is Page))
            {
                if (!visual.IsEnabled || (element is Button b && !b.CanExecute) || (element is ImageButton ib && !ib.CanExecute))
                {
                    sb.Append(" (disabled)");
                }
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    sb.Append(" (tappable)");
                }
            }
            return sb.ToString();
        }

        // Text of an element for display and search: Text, else Title, else Placeholder (also on stand-in controls).
        private static string TextOf(Element element)
        {
            foreach (var name in new[] { "Text", "Title", "Placeholder", "HeaderText" })
            {
                var property = element.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.GetIndexParameters().Length == 0 && property.PropertyType == typeof(string))
                {
                    var value = (string)property.GetValue(element);
                    if (!string.IsNullOrEmpty(value))
                    {
                        return value;
                    }
                }
            }
            return null;
        }

        // ---- finding ----

        private static List<Element> ShownElements()
        {
            var ordered = new List<Element>();
            var page = CurrentPage;
            if (page != null)
            {
                Walk(page, ordered);
            }
            return ordered;
        }

        private static void Walk(Element element, List<Element> into)
        {
            into.Add(element);
            foreach (var child in element.LogicalChildren)
            {
                if (!(child is Page))
                {
                    Walk(child, into);
                }
            }
        }

        private static bool IsShown(Element element)
        {
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement visual && !visual.IsVisible)
                {
                    return false;
                }
            }
            return true;
        }

        // By x:Name (with or without '#'), then exact text, then text containing it; shown elements first.
        public static Element Find(string nameOrText)
        {
            if (string.IsNullOrEmpty(nameOrText))
            {
                return null;
            }
            var key = nameOrText.StartsWith("#", StringComparison.Ordinal) ? nameOrText.Substring(1) : nameOrText;
            var all = ShownElements();
            var shown = all.Where(IsShown).ToList();
            var hidden = all.Where(e => !IsShown(e)).ToList();
            foreach (var set in new[] { shown, hidden })
            {
                var match = set.FirstOrDefault(e => e.StyleId == key)
                    ?? set.FirstOrDefault(e => Texts(e).Any(t => t == nameOrText))
                    ?? set.FirstOrDefault(e => Texts(e).Any(t => t.Trim().Replace(" ", "") == nameOrText.Replace(" ", "")))
                    ?? set.FirstOrDefault(e => Texts(e).Any(t => t.Contains(nameOrText)));
                if (match != null)
                {
                    return match;
                }
            }
            return FindTab(nameOrText);
        }

        private static IEnumerable<string> Texts(Element element)
        {
            var text = TextOf(element);
            if (text != null)
            {
                yield return text;
            }
            if (element is Entry entry && entry.Placeholder != null)
            {
                yield return entry.Placeholder;
            }
            if (element is Switch toggle)
            {
                yield return toggle.IsToggled ? "on" : "off";
            }
            if (element is ImageButton imageButton && imageButton.Source != null)
            {
                yield return imageButton.Source.ToString();
            }
            if (element is Image image && image.Source != null)
            {
                yield return image.Source.ToString();
            }
            if (element is ITextElement custom)
            {
                var described = custom.Describe();
                if (!string.IsNullOrEmpty(described))
                {
                    yield return described;
                }
            }
        }

        private static Page FindTab(string title)
        {
            for (Element e = CurrentPage; e != null; e = e.Parent)
            {
                if (e is MultiPage<Page> multi)
                {
                    var tab = multi.Children.FirstOrDefault(p => p.Title == title) ?? multi.Children.FirstOrDefault(p => p.Title != null && p.Title.Contains(title));
                    if (tab != null)
                    {
                        return tab;
                    }
                }
            }
            return null;
        }

        // ---- acting ----

        public static bool Tap(string nameOrText)
        {
            var element = Find(nameOrText);
            if (element == null)
            {
                TextConsole.Write($"nothing named or showing \"{nameOrText}\"");
                return false;
            }
            return Tap(element);
        }

        // Tap: the control's own handling, buttons, switches, tabs; else the nearest tap gesture or command up the tree.
        public static bool Tap(Element element)
        {
            if (element is Page tab && tab.Parent is MultiPage<Page> tabs)
            {
                tabs.CurrentPage = tab;
                return true;
            }
            if (!IsShown(element))
            {
                TextConsole.Write($"{Head(element)} is hidden");
                return false;
            }
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement visual && !visual.IsEnabled)
                {
                    TextConsole.Write($"{Head(e)} is disabled");
                    return false;
                }
                if (e is ITextElement custom && custom.Tap())
                {
                    return true;
                }
                switch (e)
                {
                    case Button button:
                        if (!button.CanExecute)
                        {
                            TextConsole.Write($"{Head(e)} is disabled");
                            return false;
                        }
                        button.SendClicked();
                        return true;
                    case ImageButton imageButton:
                        if (!imageButton.CanExecute)
                        {
                            TextConsole.Write($"{Head(e)} is disabled");
                            return false;
                        }
                        imageButton.SendClicked();
                        return true;
                    case Switch toggle:
                        toggle.IsToggled = !toggle.IsToggled;
                        return true;
                    case InputView input:
                        input.Focus();
                        return true;
                }
                if (e is View view)
                {
                    var recognizers = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    if (recognizers.Count > 0)
                    {
                        foreach (var recognizer in recognizers)
                        {
                            recognizer.SendTapped(view);
                        }
                        return true;
                    }
                }
                if (TryCommand(e))
                {
                    return true;
                }
            }
            TextConsole.Write($"{Head(element)} does not react to a tap");
            return false;
        }

        // Controls of other libraries with a Command (and CommandParameter) property.
        private static bool TryCommand(Element element)
        {
            var type = element.GetType();
            var commandProperty = type.GetProperty("Command", BindingFlags.Public | BindingFlags.Instance);
            if (commandProperty == null || !typeof(ICommand).IsAssignableFrom(commandProperty.PropertyType))
            {
                return false;
            }
            var command = (ICommand)commandProperty.GetValue(element);
            if (command == null)
            {
                return false;
            }
            var parameter = type.GetProperty("CommandParameter", BindingFlags.Public | BindingFlags.Instance)?.GetValue(element);
            if (!command.CanExecute(parameter))
            {
                TextConsole.Write($"{Head(element)} is disabled");
                return true;
            }
            command.Execute(parameter);
            return true;
        }

        public static bool Type(string nameOrText, string text)
        {
            var element = Find(nameOrText);
            if (element == null)
            {
                TextConsole.Write($"nothing named or showing \"{nameOrText}\"");
                return false;
            }
            return Type(element, text);
        }

        // Focus, set the text, unfocus (as typing into an Entry and leaving it).
        public static bool Type(Element element, string text)
        {
            if (!(element is InputView input))
            {
                TextConsole.Write($"{Head(element)} takes no text");
                return false;
            }
            if (!IsShown(input) || !input.IsEnabled)
            {
                TextConsole.Write($"{Head(element)} cannot be typed into now");
                return false;
            }
            input.Focus();
            input.Text = text;
            input.Unfocus();
            return true;
        }

        public static bool Pick(string nameOrText, string item)
        {
            var element = Find(nameOrText);
            if (element == null)
            {
                TextConsole.Write($"nothing named or showing \"{nameOrText}\"");
                return false;
            }
            if (element is ITextElement custom && custom.Pick(item))
            {
                return true;
            }
            TextConsole.Write($"{Head(element)} cannot pick \"{item}\"");
            return false;
        }

        // The Android back button; false when nothing was left to go back to (the app would close).
        public static async Task<bool> BackAsync()
        {
            if (BackRequested != null)
            {
                return await BackRequested();
            }
            var app = Application.Current;
            if (app == null)
            {
                return false;
            }
            if (app.ModalPages.Count > 0)
            {
                var top = app.ModalPages[app.ModalPages.Count - 1];
                if (!top.SendBackButtonPressed())
                {
                    await app.PopModal();
                }
                return true;
            }
            return app.MainPage?.SendBackButtonPressed() ?? false;
        }
    }
}
