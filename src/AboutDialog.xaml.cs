/*
 * Shows an about window with the running assembly's version number and an activation code that the
 * caller sets through ActivationCode; the OK menu item closes it.
 */
using System;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
    // ********************************
    //  Intialization
    // ********************************
        public AboutDialog()
        {
            InitializeComponent();
            // The version is read from this program's own assembly metadata, and Version.ToString
            // gives dotted parts such as 1.0.0.0.
            Version_textblock.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    // ********************************
    //  Properties
    // ********************************
        public String ActivationCode
        {
            get { return ActivationCode_textblock.Text; }
            set { ActivationCode_textblock.Text = value; }
        }
    // ********************************
    //  The class's user interface event code
    // ********************************
        private void OK_menuitem_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
