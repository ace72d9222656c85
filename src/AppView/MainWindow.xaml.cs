using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Xact;
using Xact.CommandVisibility;
using Xact.Controls;
using Xact.Properties.StaticText;
using Xact.Themes;
using Xact.Views;

namespace AppView
{
    /// <summary>
    /// The main window: the menu of XactButtons, one content area that shows one master view at a
    /// time (or the LoginView), the busy state, the toasts and F12 for the diagnostics.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The menu's groups, each under its title, in this order.
        /// </summary>
        private enum MenuGroup
        {
            Testing,
            Settings,
        }

        private sealed record MenuEntry(XactButton Button, Type? ViewType, Func<FrameworkElement>? CreateView);

        /// <summary>
        /// How long a toast that is not sticky stays before it goes by itself.
        /// </summary>
        private static readonly TimeSpan ToastLifetime = TimeSpan.FromSeconds(6);

        private static readonly XactDiag.Logger Log = XactDiag.CreateLogger("MainWindow");

        private readonly List<MenuEntry> menuEntries = new();
        private readonly Dictionary<MenuGroup, (TextBlock Title, StackPanel Entries)> menuGroups = new();

        /// <summary>
        /// One instance of each master view, made the first time it is shown. Dropped on sign-in
        /// and sign-out, since the visibility deciders inside a view bind to the user active when
        /// the view was built.
        /// </summary>
        private readonly Dictionary<Type, FrameworkElement> masterViews = new();
        private Type? shownViewType;
        private bool isRegistered;

        private readonly object toastsLock = new();

        public MainWindow()
        {
            // Toasts may be raised on another thread; WPF then brings the change to this one.
            BindingOperations.EnableCollectionSynchronization(XactToast.Toasts, toastsLock);

            InitializeComponent();

            // The deciders of the super-user and admin entries bind to the user active when they
            // are built, so the menu is built anew on each sign-in and sign-out.
            Session.CurrentSession.OnSignIn += Session_OnSignIn;
            Session.CurrentSession.OnSignOut += Session_OnSignOut;

            foreach (var toast in XactToast.Toasts.ToList())
                ExpireLater(toast);
            XactToast.Toasts.CollectionChanged += Toasts_CollectionChanged;

            // The menu stays hidden until the first sign-in builds it.
        }

        #region Menu

        /// <summary>
        /// Each master view joins the menu with one line here: its group, its text, its icon (a
        /// Font Awesome code point), the view and its visibility decider (null: always shown). The
        /// order of the lines is the order of the menu.
        /// </summary>
        private void BuildMenu()
        {
            menuEntries.Clear();
            menuGroups.Clear();
            MenuPanel.Children.Clear();
            BottomMenuPanel.Children.Clear();
            masterViews.Clear();

            AddView<VickersView>(MenuGroup.Testing, StaticText.AppView_VickersButton_Content, "\uF219", new VickersVisibilityDecider());
            AddView<KnoopView>(MenuGroup.Testing, StaticText.AppView_KnoopButton_Content, "\uF3A5", new KnoopVisibilityDecider());
            AddView<TestRecordListView>(MenuGroup.Testing, StaticText.AppView_TestRecordsButton_Content, "\uF15C", null);
            AddView<CalibrationListView>(MenuGroup.Settings, StaticText.AppView_CalibrationButton_Content, "\uF545", null);
            AddView<ToupTekConfigView>(MenuGroup.Settings, StaticText.AppView_CamConfigButton_Content, "\uF030", new XactSUCommandVisibilityDecider());
            AddView<CompanyProfileView>(MenuGroup.Settings, StaticText.AppView_CompanyProfileButton_Content, "\uF1AD", new XactAdminCommandVisibilityDecider());
            AddView<UserListView>(MenuGroup.Settings, StaticText.AppView_OperatorsButton_Content, "\uF0C0", new XactAdminCommandVisibilityDecider());
            AddAction(StaticText.AppView_LogoutButton_Content, "\uF2F5", Logout);

            foreach (var (title, entries) in menuGroups.Values)
                BindGroupTitleVisibility(title, entries);

            MenuScrollViewer.Visibility = Visibility.Visible;
            BottomMenuPanel.Visibility = Visibility.Visible;
            MarkActiveEntry();
        }

        /// <summary>
        /// A menu entry that shows a master view; the button shows while its decider's
        /// CommandVisibility is Visible.
        /// </summary>
        private void AddView<TView>(MenuGroup group, string text, string icon, XactCommandVisibilityDecider? decider)
            where TView : FrameworkElement, IXactMasterView, new()
        {
            var button = NewMenuButton(text, icon, decider);
            var entry = new MenuEntry(button, typeof(TView), () => new TView());
            button.Click += (s, e) => ShowMasterView(entry);
            menuEntries.Add(entry);
            GroupPanel(group).Children.Add(button);
        }

        /// <summary>
        /// A menu entry at the bottom of the menu that runs an action instead of showing a view.
        /// </summary>
        private void AddAction(string text, string icon, Action action, XactCommandVisibilityDecider? decider = null)
        {
            var button = NewMenuButton(text, icon, decider);
            button.Click += (s, e) => action();
            menuEntries.Add(new MenuEntry(button, null, null));
            BottomMenuPanel.Children.Add(button);
        }

        private static XactButton NewMenuButton(string text, string icon, XactCommandVisibilityDecider? decider)
        {
            var button = new XactButton
            {
                Text = text,
                Icon = icon,
                TextSize = 16,
                IconSize = 20,
                Padding = new Thickness(16, 10, 16, 10),
                HorizontalContentAlignment = HorizontalAlignment.Left,
                Background = Brushes.Transparent,
            };
            if (decider != null) {
                button.SetBinding(VisibilityProperty, new Binding
                {
                    Source = decider,
                    Path = new PropertyPath(XactCommandVisibilityDecider.CommandVisibilityProperty),
                    Mode = BindingMode.OneWay,
                });
            }
            return button;
        }

        private StackPanel GroupPanel(MenuGroup group)
        {
            if (!menuGroups.TryGetValue(group, out var panels)) {
                var title = new TextBlock
                {
                    Text = group switch
                    {
                        MenuGroup.Testing => StaticText.AppView_TestingButton_Content,
                        MenuGroup.Settings => StaticText.AppView_SettingsButton_Content,
                        _ => group.ToString(),
                    },
                    FontSize = 13,
                    Margin = new Thickness(16, 14, 16, 4),
                    Padding = new Thickness(0, 0, 0, 4),
                    Foreground = ThemeFactory.CurrentTheme.MainMenuGroupTitleForeground,
                };
                var titleBorder = new Border
                {
                    BorderThickness = new Thickness(0, 0, 0, 1),
                    BorderBrush = ThemeFactory.CurrentTheme.MainMenuGroupTitleBorder,
                    Child = title,
                };
                var entries = new StackPanel();
                // The groups keep the order of MenuGroup, whatever order their first entries come.
                var index = menuGroups.Keys.Count(g => g < group) * 2;
                MenuPanel.Children.Insert(index, titleBorder);
                MenuPanel.Children.Insert(index + 1, entries);
                panels = (title, entries);
                menuGroups[group] = panels;
            }
            return panels.Entries;
        }

        /// <summary>
        /// A group's title shows while at least one of its entries does.
        /// </summary>
        private static void BindGroupTitleVisibility(TextBlock title, StackPanel entries)
        {
            var titleBorder = (FrameworkElement)title.Parent;
            var visibility = new MultiBinding { Converter = AnyVisibleConverter.Instance };
            foreach (UIElement entry in entries.Children) {
                visibility.Bindings.Add(new Binding
                {
                    Source = entry,
                    Path = new PropertyPath(VisibilityProperty),
                    Mode = BindingMode.OneWay,
                });
            }
            titleBorder.SetBinding(VisibilityProperty, visibility);
        }

        private sealed class AnyVisibleConverter : IMultiValueConverter
        {
            public static readonly AnyVisibleConverter Instance = new();

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                return values.OfType<Visibility>().Any(v => v == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The entry of the view shown takes the theme's active colours and font.
        /// </summary>
        private void MarkActiveEntry()
        {
            var theme = ThemeFactory.CurrentTheme;
            foreach (var entry in menuEntries) {
                var button = entry.Button;
                if (entry.ViewType != null && entry.ViewType == shownViewType) {
                    button.Background = theme.MainMenuActiveButtonBackground;
                    button.TextColor = theme.MainMenuActiveButtonForeground;
                    button.IconColor = theme.MainMenuActiveButtonForeground;
                    if (theme.MainMenuActiveButtonFontFamily != null)
                        button.FontFamily = theme.MainMenuActiveButtonFontFamily;
                    else
                        button.ClearValue(FontFamilyProperty);
                } else {
                    button.Background = Brushes.Transparent;
                    button.TextColor = theme.MainMenuButtonForeground;
                    button.IconColor = theme.MainMenuButtonForeground;
                    button.ClearValue(FontFamilyProperty);
                }
            }
        }

        private void Logout()
        {
            Session.CurrentSession.SignOut();
            ShowLoginView();
        }

        #endregion

        #region Content

        /// <summary>
        /// Shows the master view of an entry (made the first time) and then calls its Activate.
        /// </summary>
        private void ShowMasterView(MenuEntry entry)
        {
            if (entry.ViewType == null || entry.CreateView == null)
                return;

            if (!masterViews.TryGetValue(entry.ViewType, out var view)) {
                view = entry.CreateView();
                masterViews[entry.ViewType] = view;
            }

            MasterViewHost.Content = view;
            shownViewType = entry.ViewType;
            MarkActiveEntry();

            ((IXactMasterView)view).Activate();
        }

        /// <summary>
        /// The first master view whose entry is visible, or an empty content area when none is.
        /// </summary>
        private void ShowFirstVisibleView()
        {
            var first = menuEntries.FirstOrDefault(entry => entry.ViewType != null && entry.Button.Visibility == Visibility.Visible);
            if (first != null) {
                ShowMasterView(first);
            } else {
                MasterViewHost.Content = null;
                shownViewType = null;
                MarkActiveEntry();
            }
        }

        /// <summary>
        /// The sign-in form in the content area, with the menu hidden until someone signs in.
        /// </summary>
        public void ShowLoginView()
        {
            MenuScrollViewer.Visibility = Visibility.Collapsed;
            BottomMenuPanel.Visibility = Visibility.Collapsed;
            shownViewType = null;
            MarkActiveEntry();
            MasterViewHost.Content = new LoginView();
        }

        private void Session_OnSignIn(object? sender, EventArgs e)
        {
            Log.I($"Signed in: {Session.CurrentSession.ActiveUser?.UserName}");
            BuildMenu();
            ShowFirstVisibleView();
        }

        private void Session_OnSignOut(object? sender, EventArgs e)
        {
            Log.I("Signed out.");
            BuildMenu();
        }

        #endregion

        #region Session, diagnostics

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The session needs the HWND, which the window has from here on.
            if (!isRegistered) {
                isRegistered = true;
                Session.CurrentSession.RegisterMainWindow(this);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F12) {
                Session.CurrentSession.ShowDiagnostics();
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        #endregion

        #region Toasts

        private void Toasts_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;
            foreach (XactToast.Toast toast in e.NewItems)
                ExpireLater(toast);
        }

        /// <summary>
        /// A toast that is not sticky goes by itself after ToastLifetime; a sticky one stays until
        /// it is dismissed.
        /// </summary>
        private void ExpireLater(XactToast.Toast toast)
        {
            if (toast.IsSticky)
                return;
            Dispatcher.BeginInvoke(() =>
            {
                var timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher) { Interval = ToastLifetime };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    RemoveToast(toast);
                };
                timer.Start();
            });
        }

        private void ToastDismissButton_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is XactToast.Toast toast)
                RemoveToast(toast);
        }

        /// <summary>
        /// Removes this very toast: Toast is a record, so Remove would take the first equal one.
        /// </summary>
        private void RemoveToast(XactToast.Toast toast)
        {
            lock (toastsLock) {
                for (var i = 0; i < XactToast.Toasts.Count; i++) {
                    if (ReferenceEquals(XactToast.Toasts[i], toast)) {
                        XactToast.Toasts.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
