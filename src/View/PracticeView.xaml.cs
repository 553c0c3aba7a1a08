/*
 * Code-behind for the practice view. A button opens the virtual keyboard aimed at the translation
 * text box, and Return in that box calls the view model's Enter handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JHVirtualKeyboard;
using Torvitor.ViewModel;
using System.Windows.Threading;
using Torvitor.Helpers;
using Torvitor.Dialogs;
using Torvitor.Util;

namespace Torvitor.View
{
	/// <summary>
	/// Deze View wordt gebruikt voor de oefeningen van woorden.
	/// </summary>
	public partial class PracticeView : UserControl
	{
		/// <summary>
		/// Kept between clicks and passed by ref, so ShowOrAttachTo can read and replace it.
		/// </summary>
		private VirtualKeyboard _virtualKeyboard; 
		public PracticeView()
		{
			InitializeComponent();
		}

		private void btnVK_Click(object sender, RoutedEventArgs e)
		{
			ShowTheVirtualKeyboard();
		}

		public void ShowTheVirtualKeyboard()
		{
			// The view must sit inside a MainWindow. The target text box is set before the
			// keyboard appears.
			MainWindow mainWindow = (MainWindow)Window.GetWindow(this);
			mainWindow.SetVKTextBox(TranslatedWordTextBox);
			VirtualKeyboard.ShowOrAttachTo(mainWindow, ref _virtualKeyboard);
		}

		private void TranslatedWordTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// The DataContext must be a PracticeViewModel. Other keys pass through untouched.
				PracticeViewModel practiceViewModel = (PracticeViewModel) this.DataContext;
				practiceViewModel.Enter_KeyDown();
			}
		}
	}


}
