/*
 * Handles a ribbon button click on the main window by calling the license manager's protection
 * check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Resources;
using SharpAESCrypt;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        /// <summary>
        /// Runs when the ribbon button is clicked; the sender and event arguments are not read.
        /// </summary>
        private void PurchaseApplication_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Passes true to the license manager and keeps its integer status in a local variable.
            int ProtectionStatus_INT = DNALicenseManager.DNA_ProtectionOK_SOURCE(true);
        }
    }
}
