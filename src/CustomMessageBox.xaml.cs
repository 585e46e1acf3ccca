/*
 * Provides a configurable message window: the caller sets message, caption, buttons, icon, width
 * and an optional "do not show again" check box through properties, then shows the window and
 * reads the outcome after it closes. Each button click stores its choice in SelectionResult before
 * closing, and DoNotShowMessageAgain reads the check box state. The property setters write
 * straight to controls, so they only work after the constructor's InitializeComponent has created
 * those controls.
 */
using System;

using System.Windows;
using System.Windows.Controls;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml
    /// </summary>
    public partial class CustomMessageBox : Window
    {
    // ********************************
    //  Class scope enums
    // ********************************
        public enum MessageBoxButton { OK, YesNo, OnlineHelpOK }

        public enum MessageBoxImage { Warning, Information }

        // OK is also the value of a window closed without clicking a button (never Yes)
        public enum Selection { OK, Yes, No, OnlineHelp }
    // ********************************
    //  Class scope globals
    // ********************************
        public Selection SelectionResult = Selection.OK;

        /// <summary>
        /// These fields start as OK and Warning, but the visible buttons and icon come from the
        /// XAML until the matching property is set, because only the setters change the controls.
        /// </summary>
        private MessageBoxButton buttons = MessageBoxButton.OK;
        private MessageBoxImage image = MessageBoxImage.Warning;
        private bool wide_window = false;
    // ********************************
    //  Intialization
    // ********************************
        public CustomMessageBox()
        {
            InitializeComponent();
        }
    // ********************************
    //  Properties
    // ********************************
        public String Message
        {
            get { return Message_textblock.Text; }
            set { Message_textblock.Text = value; }
        }

        public String Caption
        {
            get { return Title; }
            set { Title = value; }
        }

        public MessageBoxButton Buttons
        {
            get { return buttons; }
            set
            {
                buttons = value;

                // Yes and No appear only for YesNo, while OK is hidden only for YesNo. So OK shows
                // one button, YesNo shows two, and OnlineHelpOK shows Online Help beside OK.
                Yes_menuitem.Visibility = (buttons == MessageBoxButton.YesNo) ? Visibility.Visible : Visibility.Collapsed;
                No_menuitem.Visibility = (buttons == MessageBoxButton.YesNo) ? Visibility.Visible : Visibility.Collapsed;
                OnlineHelp_menuitem.Visibility = (buttons == MessageBoxButton.OnlineHelpOK) ? Visibility.Visible : Visibility.Collapsed;
                OK_menuitem.Visibility = (buttons == MessageBoxButton.YesNo) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        // Placeholder icon: a "!" for a warning, an "i" for information
        public MessageBoxImage Image
        {
            get { return image; }
            set
            {
                image = value;

                // Any value other than Information, which here means Warning, falls back to "!".
                Image_textblock.Text = (image == MessageBoxImage.Information) ? "i" : "!";
            }
        }

        public bool WideWindow
        {
            get { return wide_window; }
            set
            {
                wide_window = value;

                // The message text is wrapped to one of two fixed widths, 550 or 350
                // device-independent units, so a wide window fits longer lines.
                Message_textblock.Width = wide_window ? 550 : 350;
            }
        }

        public bool ShowDoNotShowMessageAgainCheckBox
        {
            get { return DoNotShowMessageAgain_checkbox.Visibility == Visibility.Visible; }
            set { DoNotShowMessageAgain_checkbox.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool DoNotShowMessageAgain
        {
            // IsChecked is a nullable bool, so comparing it with true turns both unchecked and
            // indeterminate (null) into false.
            get { return DoNotShowMessageAgain_checkbox.IsChecked == true; }
        }
    // ********************************
    //  The class's user interface event code
    // ********************************
        private void Yes_menuitem_Click(object sender, RoutedEventArgs e)
        {
            SelectionResult = Selection.Yes;
            Close();
        }

        private void No_menuitem_Click(object sender, RoutedEventArgs e)
        {
            SelectionResult = Selection.No;
            Close();
        }

        private void OnlineHelp_menuitem_Click(object sender, RoutedEventArgs e)
        {
            SelectionResult = Selection.OnlineHelp;
            Close();
        }

        private void OK_menuitem_Click(object sender, RoutedEventArgs e)
        {
            SelectionResult = Selection.OK;
            Close();
        }
    }
}
