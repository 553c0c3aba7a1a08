/*
 * Code-behind for building a practice list. Right-clicking a record in the active dictionary
 * copies it into the active practice dictionary, and double-clicking a practice record removes it.
 * Each change is saved through the view model. Search text and selection changes keep the
 * dictionary list scrolled to the relevant place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torvitor.Helpers;
using Torvitor.Util;
using Torvitor.ViewModel;
using JHVirtualKeyboard;

namespace Torvitor.View {
	/// <summary>
	/// Deze View wordt gebruikt voor het aanmaken van een eigen lijst voor oefening.
	/// </summary>
	public partial class PracticeListsView : UserControl {
		public PracticeListsView() {
			InitializeComponent();
		}

		private void UIElement_OnPreviewMouseRightButtonDown(object sender, RoutedEventArgs e) {
			// Only rows bound to a DictionaryRecord react. The cast of the view's DataContext
			// below throws if it is not a PracticeListsViewModel.
			if (((FrameworkElement)sender).DataContext is DictionaryRecord) {
				var control = (FrameworkElement)sender;
				PracticeListsViewModel plvm = (PracticeListsViewModel)DataContext;
				var record = (DictionaryRecord)control.DataContext;
				// Records are matched by Key only, so right-clicking a key already in the practice
				// list adds nothing and saves nothing.
				var foundRecord = plvm.DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Where(r => r.Key == record.Key).FirstOrDefault<DictionaryRecord>();
				if(foundRecord == null) {
					// A new record with the same key, value and guid is added, not the clicked
					// instance.
					plvm.DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Add(new DictionaryRecord(record.Key, record.Value, record.Guid));
					plvm.SavePracticeList();
				}
				// Any record whose key and value are both a single space is then dropped. This
				// removal happens after the save.
				var fakeRecord = plvm.DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Where(r => r.Key == " " && r.Value == " ").FirstOrDefault<DictionaryRecord>();
				plvm.DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Remove(fakeRecord);
				e.Handled = true;
			}
		}

		private void ActiveDictionaryListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var control = (ListView)sender;
			// Scrolling to the bottom first, then calling ScrollIntoView, leaves the selected item
			// near the top of the visible area.
			var sv = UserControlHelper.GetScrollViewer(control);
			sv.ScrollToBottom();
			control.ScrollIntoView(control.SelectedItem);
		}

		private void Search_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			var control = (TextBox)sender;
			// A search starting or ending with an asterisk jumps to the top instead of following
			// the selection.
			if (control.Text.StartsWith("*") || control.Text.EndsWith("*"))
			{
				var sv = UserControlHelper.GetScrollViewer(ActiveDictionaryListView);
				sv.ScrollToTop();
				return;
			}
			if (ActiveDictionaryListView.SelectedItem != null)
			{
				var sv = UserControlHelper.GetScrollViewer(ActiveDictionaryListView);
				sv.ScrollToBottom();
				ActiveDictionaryListView.ScrollIntoView(ActiveDictionaryListView.SelectedItem);
			}
		}
		private void Control_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
			if (((FrameworkElement)sender).DataContext is DictionaryRecord) {
				var control = (FrameworkElement)sender;
				PracticeListsViewModel plvm = (PracticeListsViewModel)DataContext;
				var record = (DictionaryRecord)control.DataContext;
				// With no matching Key nothing changes, but the event is still marked handled.
				var foundRecord = plvm.DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Where(r => r.Key == record.Key).FirstOrDefault<DictionaryRecord>();
				if (foundRecord != null) {
					plvm.DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Remove(foundRecord);
					plvm.SavePracticeList();
				}
				e.Handled = true;
			}
		}
	}
}
