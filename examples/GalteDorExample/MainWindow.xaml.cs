/*
 * Fills the window's controls after InitializeComponent: three taskbar buttons, three radio
 * labels, grid headers and two rows of text. Picking a radio button shows its label in the
 * transition control, which starts on "Day", the first label.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalteDor;

namespace GalteDorExample
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            foreach (string strName in new[] { "Home", "Measure", "Report" })
                taskbar.AddButton(new ObberaMainTaskBarButton { Content = strName });
            radioGroup.RadioButtonLabels = new[] { "Day", "Week", "Month" };
            transition.Content = "Day";
            grid.Headers = new ObservableCollection<string> { "Time", "Volt", "Ampere" };
            grid.DataSource = new[] { new[] { "08:00", "1.5", "0.2" }, new[] { "09:00", "1.7", "0.3" } };
        }

        private void OnCheckedIndexChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // NewValue indexes RadioButtonLabels directly, so it must lie in 0–2; for example,
            // index 1 shows "Week".
            transition.Content = radioGroup.RadioButtonLabels[e.NewValue];
        }
    }
}
