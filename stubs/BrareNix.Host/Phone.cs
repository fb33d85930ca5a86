using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BrareNix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrareNix.Host
{
    /// <summary>
    /// The phone: runs the app on its UI thread, prints the current page as text and turns each
    /// line typed into a tap, typed text or a choice.
    /// </summary>
    public class Phone
    {
        readonly TextReader input;
        readonly TextWriter output;
        readonly UiThread ui = new UiThread();
        readonly List<object> touchable = new List<object>();
        AlertArguments alert;
        TabbedPage tabs;
        Page currentTab;

        public Phone(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
        }

        public App App { get; private set; }

        public void Start(string server)
        {
            SynchronizationContext.SetSynchronizationContext(ui);
            Device.PlatformServices = new PlatformServices(ui);
            Device.Info = new PhoneInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => alert = args);

            var address = server.TrimEnd('/') + "/";
            Settings.WeatherAppApi = Settings.LakeAlertsApi = Settings.MidarenApi = address;

            Application.Current = App = new App();
            App.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Appear(App.MainPage);
            };
            Appear(App.MainPage);
            ui.RunUntilIdle(() => alert != null);
        }

        /// <summary>
        /// Prints the screen after each line, until "quit" or the end of input.
        /// </summary>
        public void Run()
        {
            output.Write(Screen());
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                Do(line);
                output.Write(Screen());
            }
        }

        /// <summary>
        /// Acts on one line: "N" taps element N, "N text" types into entry N ("N " empties it), "N I"
        /// picks item I of picker N, "tab NAME" switches tab; while an alert shows, the line is its
        /// answer.
        /// </summary>
        public void Do(string line)
        {
            SynchronizationContext.SetSynchronizationContext(ui);
            var trimmed = line.Trim();
            if (alert != null)
                Answer(trimmed);
            else if (trimmed.StartsWith("tab "))
                tabs?.Children.Where(p => string.Equals(p.Title, trimmed.Substring(4).Trim(), StringComparison.OrdinalIgnoreCase))
                    .ToList().ForEach(p => tabs.CurrentPage = p);
            else if (trimmed.Length > 0)
                Touch(line.TrimStart());
            ui.RunUntilIdle(() => alert != null);
        }

        void Answer(string line)
        {
            var accepted = string.Equals(line, alert.Accept, StringComparison.OrdinalIgnoreCase);
            if (!accepted && !string.Equals(line, alert.Cancel, StringComparison.OrdinalIgnoreCase))
                return;
            var answered = alert;
            alert = null;
            answered.SetResult(accepted);
        }

        void Touch(string line)
        {
            var parts = line.Split(' ', 2);
            if (!int.TryParse(parts[0], out var n) || n < 1 || n > touchable.Count)
                return;
            var text = parts.Length > 1 ? parts[1] : null;
            switch (touchable[n - 1])
            {
                // The whole text is set at once, so TextChanged fires once and the entry gets no
                // Focused or Unfocused, whereas typing on Android focuses the entry and changes
                // Text a character at a time.
                case Entry entry when text != null:
                    entry.Text = text;
                    break;
                // The click is sent whether or not the button is enabled, and Screen numbers
                // disabled buttons too, unlike Android, where a disabled button takes no tap.
                case Button button:
                    ((IButtonController)button).SendClicked();
                    break;
                // The box flips even when it is disabled, unlike Android, where a disabled
                // CheckBox ignores taps.
                case CheckBox box:
                    box.IsChecked = !box.IsChecked;
                    break;
                case RadioButton radio:
                    radio.IsChecked = true;
                    break;
                case Picker picker when int.TryParse(text, out var item):
                    picker.SelectedIndex = item;
                    break;
                // Only each recognizer's command runs, with no CanExecute check and no Tapped
                // event, unlike Xamarin.Forms, whose tap checks CanExecute and also raises Tapped.
                case Span span:
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.Command?.Execute(tap.CommandParameter);
                    break;
            }
        }

        // Android enables each page it shows (DisplayAlert waits for that) and sends Appearing to a
        // new root page and to each tab as it is shown.
        void Appear(Page page)
        {
            typeof(VisualElement).GetProperty(nameof(VisualElement.IsPlatformEnabled)).SetValue(page, true);
            tabs = (page as NavigationPage)?.CurrentPage as TabbedPage ?? page as TabbedPage;
            if (tabs != null)
            {
                currentTab = tabs.CurrentPage;
                tabs.CurrentPageChanged += TabChanged;
            }
            page.SendAppearing();
        }

        void TabChanged(object sender, EventArgs e)
        {
            if (sender != tabs)
                return;
            currentTab?.SendDisappearing();
            currentTab = tabs.CurrentPage;
            currentTab.SendAppearing();
        }

        /// <summary>
        /// The current page as text, with a number before each thing a user can touch.
        /// </summary>
        public string Screen()
        {
            touchable.Clear();
            var text = new StringBuilder();
            Page page = App.MainPage;
            if (page is NavigationPage navigation)
                page = navigation.CurrentPage;
            if (page is TabbedPage tabbed)
            {
                text.AppendLine(string.Join("  ", tabbed.Children.Select(p => p == tabbed.CurrentPage ? "[" + p.Title + "]" : p.Title)));
                page = tabbed.CurrentPage;
            }
            text.AppendLine("== " + (page.Title ?? page.GetType().Name) + " ==");
            if (page is ContentPage content)
                Print(content.Content, text);
            if (alert != null)
            {
                text.AppendLine("!! " + alert.Title + ": " + alert.Message);
                text.AppendLine("   answer " + string.Join(" or ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)));
            }
            return text.ToString();
        }

        void Print(View view, StringBuilder text)
        {
            if (view == null || !view.IsVisible)
                return;
            switch (view)
            {
                case ScrollView scroll:
                    Print(scroll.Content, text);
                    break;
                case ContentView frame:
                    Print(frame.Content, text);
                    break;
                case Grid grid:
                    foreach (var child in grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn))
                        Print(child, text);
                    break;
                case Layout<View> layout:
                    foreach (var child in layout.Children)
                        Print(child, text);
                    break;
                case Label label when label.FormattedText != null:
                    text.AppendLine(string.Concat(label.FormattedText.Spans.Select(span =>
                        span.GestureRecognizers.Count > 0 ? Number(span) + span.Text : span.Text)));
                    break;
                case Label label:
                    text.AppendLine(label.Text);
                    break;
                case Image image:
                    text.AppendLine("(image " + (image.Source as FileImageSource)?.File + ")");
                    break;
                case WebView web:
                    text.AppendLine("(web view " + (web.Source as UrlWebViewSource)?.Url + ")");
                    break;
                case ActivityIndicator busy when busy.IsRunning:
                    text.AppendLine("(working...)");
                    break;
                case Entry entry:
                    var shown = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    text.AppendLine((entry.IsEnabled ? Number(entry) : "    ") + entry.Placeholder + ": " + shown);
                    break;
                case Button button:
                    text.AppendLine(Number(button) + "<" + button.Text + ">");
                    break;
                case CheckBox box:
                    text.AppendLine(Number(box) + (box.IsChecked ? "[x]" : "[ ]"));
                    break;
                case Picker picker:
                    var items = picker.ItemsSource.Cast<object>().Select((item, i) => i + " " + item);
                    text.AppendLine(Number(picker) + picker.Title + ": " + picker.SelectedItem + "  (" + string.Join(", ", items) + ")");
                    break;
                case RadioButton radio:
                    text.AppendLine(Number(radio) + (radio.IsChecked ? "(o) " : "( ) ") + radio.Content);
                    break;
                case ListView list:
                    foreach (var item in list.ItemsSource ?? new object[0])
                    {
                        var cell = (ViewCell)list.ItemTemplate.CreateContent();
                        cell.BindingContext = item;
                        Print(cell.View, text);
                    }
                    break;
            }
        }

        string Number(object element)
        {
            touchable.Add(element);
            return "[" + touchable.Count + "] ";
        }
    }
}
