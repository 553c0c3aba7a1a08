/*
 * Code-behind for a view that edits the key/value records of the active dictionary and searches
 * them. The row text boxes share three fields. GotFocus snapshots the record, the first keyboard
 * TextChanged stores the row's index and sets RecordChanged, and KeyUp copies the typed text into
 * the record's Key or Value. LostFocus then asks whether to save the edit or revert it using the
 * snapshot and index. Other handlers scroll the list after a search, attach the virtual keyboard
 * to the search box, and mark the right-clicked record.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torvitor.Helpers;
using Torvitor.ViewModel;
using Torvitor.Util;

using JHVirtualKeyboard;

namespace Torvitor.View
{
    /// <summary>
    /// Interaction logic for DictionariesView.xaml
    /// </summary>
    public partial class DictionariesView
    {
        
        /// <summary>
        /// Passed by ref so ShowOrAttachTo can set it, and the same instance is reused on later
        /// clicks.
        /// </summary>
        private VirtualKeyboard _virtualKeyboard;

        /// <summary>
        /// Copy of the row as it was when its text box got focus, used by LostFocus to update or
        /// revert.
        /// </summary>
        private DictionaryRecord oldRecordValue;
        /// <summary>
        /// Position in DictionaryRecords of the row being edited, set once per edit by TextChanged.
        /// </summary>
        private int ChangedRecordIndex;
        /// <summary>
        /// True from the first keyboard edit until LostFocus handles the save prompt.
        /// </summary>
        private bool RecordChanged;

        public DictionariesView()
        {
            InitializeComponent();
        }

        private void btnVK_Click(object sender, RoutedEventArgs e)
        {
            ShowTheVirtualKeyboard();
        }

        public void ShowTheVirtualKeyboard()
        {
            // Requires the view to be hosted in a MainWindow; the search box becomes the virtual
            // keyboard's input target.
            MainWindow mainWindow = (MainWindow)Window.GetWindow(this);
            mainWindow.SetVKTextBox(DictionarySearch);
            VirtualKeyboard.ShowOrAttachTo(mainWindow, ref _virtualKeyboard);
        }


        private void ActiveDictionaryListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        public void ResetListView()
        {
            ScrollViewer scrollViewer = UserControlHelper.GetScrollViewer(ActiveDictionaryListView);
            scrollViewer.ScrollToTop();
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must be exactly Ctrl, so Ctrl+V and Ctrl+C are swallowed while, for
            // example, Ctrl+Shift+V still reaches the box.
            if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Handled = true;
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing a modifier alone writes nothing and does not flag the dictionary as
            // changed.
            if (e.Key == Key.LeftCtrl
                || e.Key == Key.RightCtrl
                || e.Key == Key.RightShift
                || e.Key == Key.LeftShift
                || e.Key == Key.RightAlt
                || e.Key == Key.LeftAlt)
            {
                e.Handled = true;
                return;
            }
             
            if (((FrameworkElement)sender).DataContext is DictionaryRecord)
            {
                var element = (FrameworkElement)sender;
                DictionaryViewModel viewModel = (DictionaryViewModel)DataContext;
                var rowData = (DictionaryRecord)element.DataContext;
                var bindingExpr = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty);
                var binding = bindingExpr.ParentBinding;
                // Any binding path other than "Key" writes to Value.
                if (binding.Path.Path == "Key")
                {
                    rowData.Key = ((TextBox)sender).Text;
                }
                else
                {
                    rowData.Value = ((TextBox)sender).Text;
                }

                // Set on every non-modifier key release, including keys that leave the text
                // unchanged.
                viewModel.DictionaryRepository.ActiveDictionary.DictionaryChanged = true;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is DictionaryRecord)
            {
                var element = (FrameworkElement)sender;
                var rowData = (DictionaryRecord)element.DataContext;

                // A separate object, so later assignments to rowData.Key or Value leave the
                // snapshot as it was at focus time.
                oldRecordValue = new DictionaryRecord(rowData.Key, rowData.Value, rowData.Guid);
            }

        }


        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(((FrameworkElement)sender).DataContext is DictionaryRecord)) return;

            var viewModel = (DictionaryViewModel)DataContext;

            // Leaving a box without a keyboard edit shows no prompt.
            if (!RecordChanged) 
                return;

            var oldRecord = (DictionaryRecord)((FrameworkElement)sender).DataContext;

            // Message and title are looked up in the active language.
            MessageBoxResult result = MessageBox.Show(CommonViewModel.Current.AvailableLanguages.FirstOrDefault(x => x.IsActive).GetTextValue("ConfirmationMessage_SaveChanges"), CommonViewModel.Current.AvailableLanguages.FirstOrDefault(x => x.IsActive).GetTextValue("ConfirmationMessageTitle_SaveChanges"), MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                
                // The bound row now holds the edited text and is passed along with the focus-time
                // snapshot; after saving, the reverse dictionary is also saved when one exists.
                viewModel.DictionaryRepository.ActiveDictionary.UpdateRecord(oldRecord, oldRecordValue);
                viewModel.DictionaryRepository.ActiveDictionary.SaveDictionary();
                RecordChanged = false;

                if(viewModel.DictionaryRepository.ActiveDictionary.ReverseDictionary != null)
                {
                    viewModel.DictionaryRepository.ActiveDictionary.SaveReversedDictionary();
                }

            }
            else
            {
                // Restores the snapshot at the index stored by TextChanged; both branches clear
                // RecordChanged so the next edit records its own index.
                viewModel.DictionaryRepository.ActiveDictionary.RevertRecordValue(ChangedRecordIndex, oldRecordValue);
                RecordChanged = false;
            }

        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is DictionaryRecord)
            {
                var element = (FrameworkElement)sender;
                DictionaryViewModel viewModel = (DictionaryViewModel)DataContext;
                var rowData = (DictionaryRecord)element.DataContext;

                // Only the first change per edit records the index, so later keystrokes keep the
                // original position; the flag is cleared in TextBox_LostFocus. Text that the row
                // bindings fill in while the box has no keyboard focus is no edit.
                if (RecordChanged || !element.IsKeyboardFocused)
                    return;

                ChangedRecordIndex = viewModel.DictionaryRepository.ActiveDictionary.DictionaryRecords.IndexOf(rowData);
                RecordChanged = true;
            }
        }

        private void Search_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var txtSearch = (TextBox)sender;

            // A search with a leading or trailing "*" scrolls the list to its top.
            if (txtSearch.Text.StartsWith("*") ||  txtSearch.Text.EndsWith("*"))
            {

                var scrollViewer = UserControlHelper.GetScrollViewer(ActiveDictionaryListView);
                scrollViewer.ScrollToTop();
                return;
            }

            if (ActiveDictionaryListView.SelectedItem != null)
            {
                var scrollViewer = UserControlHelper.GetScrollViewer(ActiveDictionaryListView);
                // Scrolling to the bottom first makes ScrollIntoView move up to the selected item,
                // so it lands near the top of the viewport.
                scrollViewer.ScrollToBottom();
                ActiveDictionaryListView.ScrollIntoView(ActiveDictionaryListView.SelectedItem);
            }

            
        }

        private void UIElement_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            DictionaryViewModel viewModel = (DictionaryViewModel)DataContext;
            var rowData = (DictionaryRecord)element.DataContext;
            // The preview event marks the right-clicked row's record before the row handles the
            // click; this requires the sender's DataContext to be a DictionaryRecord.
            viewModel.DictionaryRepository.ActiveDictionary.RecordName = rowData;
    }
}
}
