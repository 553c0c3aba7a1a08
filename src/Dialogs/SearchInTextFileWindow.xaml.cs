/*
 * Code-behind for a search dialog whose DataContext is expected to be a SearchInTextFileViewModel.
 * Double-clicking a text box copies its trimmed selection into the dictionary's record-name
 * filter. The handlers also keep the list view's scrolling in step: a selection change, or search
 * text without a wildcard, brings the selected item into view, and search text starting or ending
 * with '*' scrolls back to the top.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torvitor.Helpers;
using Torvitor.ViewModel;

#endregion

namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for SearchInTextFileWindow.xaml
    /// </summary>
    public partial class SearchInTextFileWindow
    {
        public SearchInTextFileWindow()
        {
            InitializeComponent();
        }

        //------------------------------------------------------------------------
        private void FileContent_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The cast throws InvalidCastException if the DataContext is of another type.
            var vm = (SearchInTextFileViewModel) DataContext;
            var textBox = (TextBox) sender;
            // An empty or whitespace-only selection sets the filter to an empty string.
            vm.Dictionary.RecordNameFilter = textBox.SelectedText.Trim();
        }

        //------------------------------------------------------------------------
        private void Done_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

      
            //------------------------------------------------------------------------
            // Обеспечить видимость выбранной записи в конце списка
        private void ActiveDictionaryListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any exception from finding the scroll viewer or scrolling is caught and ignored, so
            // a selection change never raises an error from here.
            try
            {
                var lv = (ListView) sender;
                var sv = UserControlHelper.GetScrollViewer(lv);
                // Scrolling to the bottom first gives ScrollIntoView the same starting offset each
                // time, whatever the earlier scroll position was.
                sv.ScrollToBottom();
                lv.ScrollIntoView(lv.SelectedItem);
            }
            catch (Exception)
            {
                // Это, собственно, баг, когда выбираем новый диалог, но там прокрутка еще не установлена
            }
        }

        //------------------------------------------------------------------------
        private void Search_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Если таска у нас
            var tb = (TextBox) sender;
            // то в начало скроллируем
            // иначе -- к выбранной записи
            if (tb.Text.StartsWith("*") || tb.Text.EndsWith("*"))
            {
                var sv = UserControlHelper.GetScrollViewer(ActiveDictionaryListView);
                sv.ScrollToTop();
                return;
            }
            // else
            if (ActiveDictionaryListView.SelectedItem != null)
            {
                // With no selected item nothing is scrolled; otherwise this repeats the
                // bottom-then-ScrollIntoView sequence of the selection handler.
                var sv = UserControlHelper.GetScrollViewer(ActiveDictionaryListView);
                sv.ScrollToBottom();
                ActiveDictionaryListView.ScrollIntoView(ActiveDictionaryListView.SelectedItem);
            }
        }
    }
}
