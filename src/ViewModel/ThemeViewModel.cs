/*
 * Supplies the theme settings with the names of every named WPF brush, found by reflection, and a
 * command that puts the four shared theme colors back to built-in values. The colors themselves
 * live on Common, and this class only writes to them.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;

namespace Torvitor.ViewModel
{
    public class ThemeViewModel : WorkspaceViewModel
    {
        #region Commands
        private RelayCommand _resetToDefaultCommand;
        #endregion

        /// <summary>
        /// Filled once in the constructor with names such as "Red" or "AliceBlue", not brushes, in
        /// the order reflection returns the properties.
        /// </summary>
        public ObservableCollection<string> ThemeColors { get; set; }

        #region Constructor
        public ThemeViewModel()
        {
            ThemeColors = new ObservableCollection<string>();

            Type brushesType = typeof(System.Windows.Media.Brushes);
            // Brushes exposes each named color as a public static property, so the property names
            // are exactly the color names.
            PropertyInfo[] properties = brushesType.GetProperties();

            foreach (var prop in properties)
            {
                ThemeColors.Add(prop.Name);
            }
        }
        #endregion

        #region Commands

        public ICommand ResetToDefaultCommand
        {
            get
            {
                if (_resetToDefaultCommand == null)
                {
                    _resetToDefaultCommand = new RelayCommand(
                        (param) => ResetToDefault(),
                        param => true
                    );
                }

                return _resetToDefaultCommand;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each color is first set to null and then given a new brush parsed from a hex string;
        /// ColorConverter returns an object that is cast to Color. Background and dark font share
        /// one value, and content background and light font share another.
        /// </summary>
        private void ResetToDefault()
        {
            Common.BackgroundColor = null;
            Common.BackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2C5274"));

            Common.ContentBackgroundColor = null;
            Common.ContentBackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ECF2FA"));

            Common.DarkFontColor = null;
            Common.DarkFontColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2C5274"));

            Common.LightFontColor = null;
            Common.LightFontColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ECF2FA"));
        }
        #endregion
    }
}
