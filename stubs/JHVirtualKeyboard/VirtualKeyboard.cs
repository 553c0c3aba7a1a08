// Stands in for the JHVirtualKeyboard library, which no package registry serves: a small
// on-screen keyboard with only the members Torvitor calls. A key types its letter into the
// owner's ControlToInjectInto at the caret.

using System;
using System.Windows;
using System.Windows.Controls;

namespace JHVirtualKeyboard
{
    public interface IVirtualKeyboardInjectable
    {
        Control ControlToInjectInto { get; }
    }

    public enum WhichKeyboardLayout
    {
        English,
        German,
        French,
        Spanish,
        Russian
    }

    public class VirtualKeyboard : Window
    {
        // The letters of each layout, in the order of WhichKeyboardLayout.
        private static readonly string[] LayoutLetters =
        {
            "qwertyuiopasdfghjklzxcvbnm",
            "qwertzuiopüasdfghjklöäyxcvbnmß",
            "azertyuiopqsdfghjklmwxcvbnéèàçù",
            "qwertyuiopasdfghjklñzxcvbnmáéíóú",
            "йцукенгшщзхъфывапролджэячсмитьбю"
        };

        private readonly IVirtualKeyboardInjectable _owner;
        private readonly WrapPanel _keys = new WrapPanel();
        private bool _closed;

        public static WhichKeyboardLayout LastKeyboardLayoutWasSetTo { get; set; }

        private VirtualKeyboard(IVirtualKeyboardInjectable owner)
        {
            _owner = owner;
            Title = "Keyboard";
            Width = 480;
            SizeToContent = SizeToContent.Height;
            ShowActivated = false;
            Closed += (sender, e) => _closed = true;

            var layoutChooser = new ComboBox
            {
                ItemsSource = Enum.GetValues(typeof(WhichKeyboardLayout)),
                SelectedItem = LastKeyboardLayoutWasSetTo,
                Margin = new Thickness(2)
            };
            layoutChooser.SelectionChanged += (sender, e) =>
            {
                LastKeyboardLayoutWasSetTo = (WhichKeyboardLayout)layoutChooser.SelectedItem;
                ShowKeys();
            };

            var panel = new DockPanel();
            DockPanel.SetDock(layoutChooser, Dock.Top);
            panel.Children.Add(layoutChooser);
            panel.Children.Add(_keys);
            Content = panel;

            ShowKeys();
        }

        /// <summary>
        /// Shows the keyboard, owned by the owner's window; a new one when there is none yet or
        /// the last one was closed.
        /// </summary>
        public static void ShowOrAttachTo(IVirtualKeyboardInjectable owner, ref VirtualKeyboard keyboard)
        {
            if (keyboard == null || keyboard._closed)
            {
                keyboard = new VirtualKeyboard(owner) { Owner = owner as Window };
            }
            keyboard.Show();
        }

        private void ShowKeys()
        {
            _keys.Children.Clear();
            foreach (char letter in LayoutLetters[(int)LastKeyboardLayoutWasSetTo])
            {
                var key = new Button { Content = letter.ToString(), MinWidth = 32, Margin = new Thickness(2), Focusable = false };
                key.Click += (sender, e) => TypeText((string)((Button)sender).Content);
                _keys.Children.Add(key);
            }
        }

        private void TypeText(string text)
        {
            var textBox = _owner.ControlToInjectInto as TextBox;
            if (textBox == null)
            {
                return;
            }

            int caret = textBox.CaretIndex;
            textBox.Text = textBox.Text.Insert(caret, text);
            textBox.CaretIndex = caret + text.Length;
        }
    }
}
