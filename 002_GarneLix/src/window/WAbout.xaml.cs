/*
 * Shows an about dialog that picks one of two fixed title strings by the Root.RV.Is1001 flag when
 * loaded and closes on OK.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    /// <summary>
    /// Interaction logic for WAbout.xaml
    /// </summary>
    public partial class WAbout : WToolsBase
    {
        public WAbout()
        {
            InitializeComponent();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (GarneLix.Root.RV.Is1001)
            {
                titleName.Text = "大学教师专用版";
            }
            else
            {
                titleName.Text = "高校教师专用版";
            }
            // Shows the running assembly's version as text, e.g. 1.0.0.0.
            code.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
