/*
 * Hosts the main window: at construction it shows a splash screen and loads dictionaries and
 * practice lists on a background worker, then reveals the window and starts a second worker that
 * compares a downloaded version file with the running assembly's version. The view model turns
 * clipboard search on and off by raising start and stop events. This window answers them by
 * joining or leaving the Win32 clipboard viewer chain and hooking its own message loop, so copied
 * text reaches the view model's search. Menu handlers switch the active dictionary or interface
 * language and move focus to the matching search box.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml.Linq;
using Torvitor.Dialogs;
using Torvitor.Helpers;
using Torvitor.Model;
using Torvitor.Util;
using Torvitor.ViewModel;
using JHVirtualKeyboard;

using Torvitor.Controls;

#endregion

namespace Torvitor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IVirtualKeyboardInjectable
    {
        #region Fields

        /// <summary>
        /// Target of the virtual keyboard; stays null until SetVKTextBox is called and is handed
        /// back through ControlToInjectInto.
        /// </summary>
        private Control _vkTextBox;

        /// <summary>
        /// Runs once, started from the constructor; its completion decides whether the window is
        /// shown or the application ends.
        /// </summary>
        private BackgroundWorker initWorker;
        /// <summary>
        /// Started only after initWorker reports success, so the update check never runs when
        /// loading failed.
        /// </summary>
        private BackgroundWorker updaterWorker;

        /// <summary>
        /// Created here but assigned to DataContext only after loading succeeds, so bindings see no
        /// data while the splash is visible.
        /// </summary>
        private MainWindowViewModel vm;

        // Handle to next viewer in clipboard chain, returned by SetClipboardViewer
        private IntPtr hWndNextViewer;
        // A handle to the window that receives notifications from the clipboard when the clipboard contents change
        private HwndSource hWndSource;

        #endregion

        #region Constructor

        public MainWindow()
        {
            InitializeComponent();

            vm = new MainWindowViewModel();

            // The handlers marshal onto the UI thread through Dispatcher.Invoke, so the view model
            // may raise these events from any thread.
            vm.ClipboardMonitorStarting += ClipboardMonitorStarted;
            vm.ClipboardMonitorStopping += ClipboardMonitorStopped;

            // The view model handles Closing itself and receives the CancelEventArgs of the close.
            Closing += vm.OnWindowClosing;

            initWorker = new BackgroundWorker();
            initWorker.DoWork += initWorker_DoWork;
            initWorker.RunWorkerCompleted += initWorker_RunWorkerCompleted;

            updaterWorker = new BackgroundWorker();
            updaterWorker.DoWork += updaterWorker_DoWork;
            updaterWorker.RunWorkerCompleted += updaterWorker_RunWorkerCompleted;

            // Set DataContext for the loading window
            var sVm = new SplashScreenViewModel();
            // The same instance becomes the splash control's DataContext, so whatever the main
            // view model writes to it is what the splash displays.
            vm.SplashScreenViewModel = sVm;

            // Start initialization thread
            initWorker.RunWorkerAsync();

            // Show loading window
            Splasher.Splash = new Controls.SplashScreen();
            Splasher.Splash.DataContext = sVm;
            Splasher.ShowSplash();

            // The window stays hidden until initWorker_RunWorkerCompleted calls Show.
            Hide();

            // The first tab is cast to TabItem, so the tab control must already hold at least one
            // TabItem here; its logical children are searched for the box named DictionarySearch.
            var tabDictionary = (TabItem)TabControl.Items[0];
            var textChildren = tabDictionary.GetLogicalChildCollection<TextBox>();
            if (textChildren.Any())
            {
                var txt = textChildren.FirstOrDefault(x => x.Name == "DictionarySearch");
                if (txt != null)
                {
                    txt.Focus();
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Dictionaries and practice lists loaded - close spash and checking for updates 
        /// (or terminate application if dictionaries could not be loaded from XML files)
        /// </summary>
        private void initWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {            
            // The splash closes in both outcomes, before either showing the window or shutting
            // down.
            Splasher.CloseSplash();
            var result = (bool)e.Result;
            if (result)
            {
                // DataContext is set on the UI thread only after the background load, so bindings
                // first see the loaded data.
                DataContext = vm;

                Show();

                // The setting was restored before this window subscribed to the monitor events.
                if (vm.AutomaticClipboardSearch)
                {
                    // Must come after Show: StartClipboardMonitoring reads the window handle from
                    // WindowInteropHelper, which is zero until the window has been created.
                    ClipboardMonitorStarted(vm, EventArgs.Empty);
                }

                // Starts only now because the check reads the active interface language from
                // CommonViewModel.
                updaterWorker.RunWorkerAsync();
            }
            else
            {
                Application.Current.Shutdown();
            }
        }

        private void initWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = vm.LoadDictionariesAndPracticeLists();
        }

        /// <summary>Notifying user about new version if any</summary>
        private void updaterWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {           
            Splasher.CloseSplash();
            try
            {
                // Layout matches the array built in updaterWorker_DoWork: availability flag,
                // version, changelog, language code. If DoWork left Result null because no
                // language was active, indexing throws inside the try and no dialog is shown.
                var result = (object[]) e.Result;
                var isNewVersionAvailable = (bool)result[0];
                var newVersion = result[1].ToString();
                var changelog = result[2].ToString();
                var interfaceLanguageCode = result[3].ToString();

                if (isNewVersionAvailable)
                {
                   var newVersionAvailableVM = new NewVersionAvailableViewModel(
                        newVersion,
                        changelog,
                        interfaceLanguageCode
                        );

                    var newVersionAvailableWindow = new NewVersionAvailableWindow
                    {
                        DataContext = newVersionAvailableVM
                    };

                    // ShowDialog returns a nullable bool; only an explicit true counts as
                    // acceptance, while false or null goes to the else branch.
                    var r = newVersionAvailableWindow.ShowDialog();
                    if (r != null && (bool)r)
                    {
                        Application.Current.Shutdown();

                        string localFolderPath = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            "Torvitor");

                        // Built from the same CommonApplicationData subfolder that CheckForUpdate
                        // downloads the version file into; the executable is started directly,
                        // without the shell and without a visible window.
                        string filePath = Path.Combine(localFolderPath, "torvitor.exe");

                        ProcessStartInfo psi = new ProcessStartInfo(filePath);
                        psi.UseShellExecute = false;
                        psi.CreateNoWindow = true;
                        psi.WindowStyle = ProcessWindowStyle.Hidden;

                        Process.Start(psi);
                    }
                    else
                    {
                        // Stored so CheckForUpdate returns false for exactly this version number
                        // on later runs; a different published version prompts again.
                        Configuration.Instance.SkippedVersion = newVersion;
                    }
                }
            }
            catch { }
        }

        private void updaterWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string newVersion = string.Empty;
            string changelog = string.Empty;

            // With no languages loaded or none active, e.Result stays null.
            if (CommonViewModel.Current.AvailableLanguages != null)
            {
                var active = CommonViewModel.Current.AvailableLanguages.FirstOrDefault(x => x.IsActive);
                if (active != null)
                {
                    var interfaceLanguageCode = active.Code;

                    // The ref parameters carry back the downloaded version and changelog even when
                    // the result is false.
                    var isAvailable = CheckForUpdate(interfaceLanguageCode, ref newVersion, ref changelog);

                    e.Result = new object[]
                    {
                        isAvailable,
                        newVersion,
                        changelog,
                        interfaceLanguageCode
                    };
                }
            }
        }

        /// <summary>
        ///     Sets the active dictionary. Raised by selecting an active dictionary from the dropdown list 
        /// </summary>
        private void SetActiveDictionary_Click(object sender, RoutedEventArgs e)
        {
            var element = sender as MenuItem;
            // Shadows the field and reads DataContext, which is null until loading completes; then
            // nothing is changed, but ResetListView at the end still runs.
            var vm = DataContext as MainWindowViewModel;
            if (element != null && vm != null)
            {
                var di = element.DataContext as DictionaryInfo;
                if (di != null)
                {
                    // Order matters: the practice-list dictionary is set from the newly active
                    // dictionary, and only then are the first practice lists selected.
                    vm.DictionaryRepository.SetActiveDictionary(di.DictionaryName);
                    vm.DictionaryRepository.SetActivePracticeListDictionary();
                    vm.SelectFirstPracticeLists();

                    // Only tabs named Dictionary or PracticeList get focus moved to their own
                    // search box; any other tab keeps its focus.
                    var tabItem = (TabItem)TabControl.SelectedItem;

                    // set focus on search textbox on change of dictionary
                    if (tabItem.Name == "Dictionary")
                    {
                        var textChildren = tabItem.GetLogicalChildCollection<TextBox>();
                        if (textChildren.Any())
                        {
                            var txt = textChildren.FirstOrDefault(x => x.Name == "DictionarySearch");
                            if (txt != null)
                            {
                                txt.Focus();
                            }
                        }
                    }

                    // set focus on search textbox on change of dictionary
                    if (tabItem.Name == "PracticeList")
                    {
                        var textChildren = tabItem.GetLogicalChildCollection<TextBox>();
                        if (textChildren.Any())
                        {
                            var txt = textChildren.FirstOrDefault(x => x.Name == "PracticeListSearch");
                            if (txt != null)
                            {
                                txt.Focus();
                            }
                        }
                    }
                }
            }

            Dictionaries.ResetListView();
        }


        /// <summary>
        /// Set active interface language. Raised by selecting an interface language from the drop down list.
        /// </summary>
        private void SetActiveInterfaceLanguage_Click(object sender, RoutedEventArgs e)
        {
            var element = sender as MenuItem;
            var vm = DataContext as MainWindowViewModel;
            if (element != null && vm != null)
            {
                var di = element.DataContext as UILanguage;
                if (di != null)
                {
                    // Clearing the old language first leaves at most one IsActive flag true, which
                    // updaterWorker_DoWork relies on when it takes the first active entry;
                    // choosing the current language sets the same object back to active.
                    CommonViewModel.Current.Language.IsActive = false;
                    di.IsActive = true;
                    CommonViewModel.Current.Language = di;
                }                
            }
        }
        #endregion

        #region Private methods

        private bool CheckForUpdate(string interfaceLanguageCode, ref string newVersion, ref string changelog)
        {
            // wait for a while to get correct info about files
            Thread.Sleep(5000);

            string localFolderPath = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            "Torvitor");
            // Each check overwrites this file before reading it.
            string fileName = Path.Combine(localFolderPath, "versioninfo.xml");
           
            var path = string.Empty; 

            // The French and Spanish codes choose their own source; every other code falls to the
            // default.
            switch (interfaceLanguageCode)
            {
                case "fr":
                    path = "http://fr.torvitor.example/download/dictionnaire/_version_info.xml";
                    break;
               
                case "es":
                    path = "http://www.torvitor.example/download/diccionario/_version_info.xml";
                    break;

                default:
                    path = "http://www.torvitor.example/download/dictionary/_version_info.xml";
                    break;
            }

            var url = string.Format(path, interfaceLanguageCode);

            try
            {
                // A failed download, unreadable XML or missing element all land in the catch and
                // give false, so the check never reports an error to the user.
                using (var client = new WebClient())
                {
                    client.DownloadFile(url, fileName);
                }

                var doc = XDocument.Load(fileName);

                // FirstOrDefault yields null when the element is absent, and reading Value then
                // throws into the catch.
                newVersion = doc.Descendants("VersionNumber").FirstOrDefault().Value;
                changelog = doc.Descendants("Changelog").FirstOrDefault().Value;

                Assembly assembly = Assembly.GetExecutingAssembly();
                AssemblyName an = new AssemblyName(assembly.FullName);
                var version = an.Version.ToString();

                // The skipped-version test runs first, so a skipped version is never offered even
                // when it differs from the running one.
                if (newVersion == Configuration.Instance.SkippedVersion)
                {
                    return false;
                }

                if (newVersion != version)
                {
                    return true;
                }
            }
            catch { return false; }
            return false;
        }

        #endregion

        /// <summary>
        /// Opens help window. Raised by pressing F1
        /// </summary>
        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Bound to the Help command, so F1 reaches the view model, which opens the help
            // window.
            vm.ShowHelp();
        }


        #region IVirtualKeyboardInjectable

        public void SetVKTextBox(TextBox vkTextBox)
        {
            // Stored as a TextBox but exposed as a Control through ControlToInjectInto.
            _vkTextBox = vkTextBox;
        }

        public Control ControlToInjectInto
        {
            get { return _vkTextBox; }
        }

        #endregion

        #region Clipboard monitoring methods

        private void StartClipboardMonitoring()
        {
            var wih = new WindowInteropHelper(this);
            // Requires a created window; the hook lets WinProc see the clipboard messages sent to
            // this handle.
            hWndSource = HwndSource.FromHwnd(wih.Handle);
            hWndSource.AddHook(WinProc);
            // SetClipboardViewer returns the previous first viewer, kept so WinProc can forward
            // messages along the chain.
            hWndNextViewer = Win32.SetClipboardViewer(hWndSource.Handle);
        }

        private void StopClipboardMonitoring()
        {
            // Null when monitoring never started, and then nothing happens; after a stop the
            // source is kept, and the next start replaces it.
            if (hWndSource != null)
            {
                Win32.ChangeClipboardChain(hWndSource.Handle, hWndNextViewer);
                hWndNextViewer = IntPtr.Zero;
                // The hook is removed only after leaving the chain, so chain messages sent during
                // removal are still processed.
                hWndSource.RemoveHook(WinProc);
            }
        }

        /// <summary>
        /// Windows procedure that listens for notifications about clipboard content changes
        /// </summary>
        private IntPtr WinProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // handled is never set and zero is returned, so WPF still processes every message as
            // usual.
            switch (msg)
            {
                // The WM_DRAWCLIPBOARD message is sent to the first window in the clipboard viewer chain when the content of the clipboard changes.
                case Win32.WM_DRAWCLIPBOARD:
                    // Only text content triggers a search; other clipboard formats are just
                    // forwarded.
                    if (Clipboard.ContainsText())
                    {
                        var vm = (MainWindowViewModel)DataContext;
                        vm.SearchFromClipboard(Clipboard.GetText());
                    }
                    //pass the received message to the next window in the clipboard viewer chain.
                    Win32.SendMessage(hWndNextViewer, msg, wParam, lParam);
                    break;
                
                // This window is about to be removed from the clipboard viewing chain.
                case Win32.WM_CHANGECBCHAIN:
                    // If hWndNextViewer wParam are equal, we are on top of the clipboard viewing chain.
                    if (wParam == hWndNextViewer)
                    {
                        // If wParam is the next clipboard viewer then it is being removed from the chain so we need to append the next item after wParam
                        hWndNextViewer = lParam;
                    }
                    else if (hWndNextViewer != IntPtr.Zero)
                    {
                        // just pass wParam and lParam to the next viewer because we are probably in a viewer between the two                    
                        Win32.SendMessage(hWndNextViewer, msg, wParam, lParam);
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        private void ClipboardMonitorStarted(object sender, EventArgs e)
        {
            // Joining the chain makes Windows send WM_DRAWCLIPBOARD at once; with the clipboard
            // cleared, that first notification finds no text and does not search old contents.
            Clipboard.Clear();
            // Invoke blocks the raising thread until the hook is installed.
            Dispatcher.Invoke(new Action(() =>
            {
                StartClipboardMonitoring();
            }));
        }

        private void ClipboardMonitorStopped(object sender, EventArgs e)
        {
            // Runs on the UI thread so the chain is left before the caller continues.
            Dispatcher.Invoke(new Action(() =>
            {
                StopClipboardMonitoring();
            }));
        }

        #endregion

       
    }
}
