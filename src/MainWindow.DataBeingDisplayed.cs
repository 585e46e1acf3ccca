/*
 * Switches the main ribbon window between its record sections (passwords, credit cards, banks,
 * general notes and user accounts) by showing one section canvas and the ribbon commands that fit
 * it. It also shows or hides the administrator-only parts of the ribbon. The navigator node
 * handlers first try to save the current record, then store data, then set DataBeingDisplayed.
 * That setter resets the other sections' update flags, prepares the chosen section's controls and,
 * for four sections, sets CopyFieldValuesToBeDisplayed to lay out the Copy Field menu.
 * SetAdministratorAccessibleFeatures ties the administrator pieces to the current user's Owner or
 * Administrator role.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;

namespace DC_Password_Saver
{
    public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        /// <summary>
        /// Selects which Copy Field menu entries fit the section on screen. The branch is picked by
        /// data_being_displayed, not by the assigned value. The DataBeingDisplayed setter stores
        /// that field before assigning this property, so the two agree. UserAccounts has no branch
        /// here, so for it the entries keep whatever state the previous section left.
        /// </summary>
        public MainWindow.DisplayableData CopyFieldValuesToBeDisplayed
        {
            get { return copy_field_values_to_be_displayed; }
            set
            {
                copy_field_values_to_be_displayed = value;
                if (data_being_displayed == MainWindow.DisplayableData.Passwords)
                {
                    // Password records show name, URL, categories and note. Every card and bank
                    // entry is collapsed, including PaymentTypeOther, which the credit card branch
                    // leaves to its own call.
                    CopyName_ribbonsplitmenuitem.Visibility                    =
                    CopyURL_ribbonsplitmenuitem.Visibility                     =
                    CopyCategories_ribbonsplitmenuitemn.Visibility             =
                    CopyNote_ribbonsplitmenuitem.Visibility                    = Visibility.Visible;

                    CopyCreditCardNumber_ribbonsplitmenuitem.Visibility        =
                    CopyPaymentType_ribbonsplitmenuitem.Visibility             =
                    CopyPaymentTypeOther_ribbonsplitmenuitem.Visibility        =
                    CopyExpirationDateMonth_ribbonsplitmenuitem.Visibility     =
                    CopyExpirationDateYear_ribbonsplitmenuitem.Visibility      =
                    CopyCSC_ribbonsplitmenuitem.Visibility                     =
                    CopyRoutingNumber_ribbonsplitmenuitem.Visibility           =
                    CopyAccountNumber_ribbonsplitmenuitem.Visibility           =
                    CopyPIN_ribbonsplitmenuitem.Visibility                     =
                    CopyCardholderName_ribbonsplitmenuitemn.Visibility         =
                    CopyBillingAddressLine1_ribbonsplitmenuitem.Visibility     =
                    CopyBillingAddressLine2_ribbonsplitmenuitemn.Visibility    =
                    CopyBillingAddressLine3_ribbonsplitmenuitem.Visibility     =
                    CopyCity_ribbonsplitmenuitem.Visibility                    =
                    CopyState_ribbonsplitmenuitem.Visibility                   =
                    CopyZip_ribbonsplitmenuitemn.Visibility                    =
                    CopyTelephoneNumber_ribbonsplitmenuitem.Visibility         =
                    CopyEmail_ribbonsplitmenuitem.Visibility                   = Visibility.Collapsed;
                }
                else if (data_being_displayed == MainWindow.DisplayableData.CreditCards)
                {
                    // Credit cards keep name and note, drop the password-only and bank-only
                    // entries, and show every card and billing entry listed below.
                    CopyName_ribbonsplitmenuitem.Visibility   =
                    CopyNote_ribbonsplitmenuitem.Visibility = Visibility.Visible;
                    CopyURL_ribbonsplitmenuitem.Visibility                     =
                    CopyCategories_ribbonsplitmenuitemn.Visibility             =
                    CopyRoutingNumber_ribbonsplitmenuitem.Visibility           =
                    CopyAccountNumber_ribbonsplitmenuitem.Visibility           = Visibility.Collapsed;

                    CopyCreditCardNumber_ribbonsplitmenuitem.Visibility        =
                    CopyPaymentType_ribbonsplitmenuitem.Visibility             =
                    CopyExpirationDateMonth_ribbonsplitmenuitem.Visibility     =
                    CopyExpirationDateYear_ribbonsplitmenuitem.Visibility      =
                    CopyCSC_ribbonsplitmenuitem.Visibility                     =
                    CopyPIN_ribbonsplitmenuitem.Visibility                     =
                    CopyCardholderName_ribbonsplitmenuitemn.Visibility         =
                    CopyBillingAddressLine1_ribbonsplitmenuitem.Visibility     =
                    CopyBillingAddressLine2_ribbonsplitmenuitemn.Visibility    =
                    CopyBillingAddressLine3_ribbonsplitmenuitem.Visibility     =
                    CopyCity_ribbonsplitmenuitem.Visibility                    =
                    CopyState_ribbonsplitmenuitem.Visibility                   =
                    CopyZip_ribbonsplitmenuitemn.Visibility                    =
                    CopyTelephoneNumber_ribbonsplitmenuitem.Visibility         =
                    CopyEmail_ribbonsplitmenuitem.Visibility                   = Visibility.Visible;

                    // CopyPaymentTypeOther is not set in this branch; its visibility is left to
                    // this call, which runs after the other entries are set.
                    CreditCards.RecordsManager.AutoSetCopyPaymentTypeOtherFieldCommandVisibility();
                }
                else if (data_being_displayed == MainWindow.DisplayableData.Banks)
                {
                    // Banks keep name and note and, below, show routing number, account number and
                    // PIN. PIN is the one entry shared with credit cards, so it is visible in both
                    // of those branches.
                    CopyName_ribbonsplitmenuitem.Visibility   =
                    CopyNote_ribbonsplitmenuitem.Visibility = Visibility.Visible;
                    CopyURL_ribbonsplitmenuitem.Visibility                     =
                    CopyCategories_ribbonsplitmenuitemn.Visibility             =
                    CopyCreditCardNumber_ribbonsplitmenuitem.Visibility        =
                    CopyPaymentType_ribbonsplitmenuitem.Visibility             =
                    CopyPaymentTypeOther_ribbonsplitmenuitem.Visibility        =
                    CopyExpirationDateMonth_ribbonsplitmenuitem.Visibility     =
                    CopyExpirationDateYear_ribbonsplitmenuitem.Visibility      =
                    CopyCSC_ribbonsplitmenuitem.Visibility                     =
                    CopyCardholderName_ribbonsplitmenuitemn.Visibility         =
                    CopyBillingAddressLine1_ribbonsplitmenuitem.Visibility     =
                    CopyBillingAddressLine2_ribbonsplitmenuitemn.Visibility    =
                    CopyBillingAddressLine3_ribbonsplitmenuitem.Visibility     =
                    CopyCity_ribbonsplitmenuitem.Visibility                    =
                    CopyState_ribbonsplitmenuitem.Visibility                   =
                    CopyZip_ribbonsplitmenuitemn.Visibility                    =
                    CopyTelephoneNumber_ribbonsplitmenuitem.Visibility         =
                    CopyEmail_ribbonsplitmenuitem.Visibility                   = Visibility.Collapsed;

                    CopyRoutingNumber_ribbonsplitmenuitem.Visibility           =
                    CopyAccountNumber_ribbonsplitmenuitem.Visibility           =
                    CopyPIN_ribbonsplitmenuitem.Visibility                     = Visibility.Visible;
                }
                else if (data_being_displayed == MainWindow.DisplayableData.GeneralNotes)
                {
                    // General notes show only name and categories. CopyNote is collapsed here;
                    // DataBeingDisplayed shows the separate CopyNote ribbon button for this
                    // section instead.
                    CopyName_ribbonsplitmenuitem.Visibility                    =
                    CopyCategories_ribbonsplitmenuitemn.Visibility             = Visibility.Visible;
                    CopyURL_ribbonsplitmenuitem.Visibility                     =
                    CopyNote_ribbonsplitmenuitem.Visibility                    =
                    CopyCreditCardNumber_ribbonsplitmenuitem.Visibility        =
                    CopyPaymentType_ribbonsplitmenuitem.Visibility             =
                    CopyPaymentTypeOther_ribbonsplitmenuitem.Visibility        =
                    CopyExpirationDateMonth_ribbonsplitmenuitem.Visibility     =
                    CopyExpirationDateYear_ribbonsplitmenuitem.Visibility      =
                    CopyCSC_ribbonsplitmenuitem.Visibility                     =
                    CopyRoutingNumber_ribbonsplitmenuitem.Visibility           =
                    CopyAccountNumber_ribbonsplitmenuitem.Visibility           =
                    CopyPIN_ribbonsplitmenuitem.Visibility                     =
                    CopyCardholderName_ribbonsplitmenuitemn.Visibility         =
                    CopyBillingAddressLine1_ribbonsplitmenuitem.Visibility     =
                    CopyBillingAddressLine2_ribbonsplitmenuitemn.Visibility    =
                    CopyBillingAddressLine3_ribbonsplitmenuitem.Visibility     =
                    CopyCity_ribbonsplitmenuitem.Visibility                    =
                    CopyState_ribbonsplitmenuitem.Visibility                   =
                    CopyZip_ribbonsplitmenuitemn.Visibility                    =
                    CopyTelephoneNumber_ribbonsplitmenuitem.Visibility         =
                    CopyEmail_ribbonsplitmenuitem.Visibility                   = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Shows or hides the four administrator file commands in the Application Menu.
        /// CreateNewMainDataFile stands for the whole group: the four change only when the flag and
        /// that item's visibility disagree, so setting the same value twice does nothing. If that
        /// item is Hidden rather than Visible or Collapsed, neither branch matches and all four are
        /// left as they are.
        /// </summary>
        public bool DisplayAdministratorApplicationMenuItems
        {
            get { return display_administrator_application_menu_items; }
            set
            {
                display_administrator_application_menu_items = value;
                if (display_administrator_application_menu_items && CreateNewMainDataFile_ribbonapplicationmenuitem.Visibility == Visibility.Collapsed)
                {
                    CreateNewMainDataFile_ribbonapplicationmenuitem.Visibility      =
                    Open_ribbonapplicationmenuitem.Visibility                       =
                    SaveAs_ribbonapplicationmenuitem.Visibility                     =
                    OpenCurrentFileLocation_ribbonapplicationmenuitem.Visibility    = Visibility.Visible;
                }
                else if (!display_administrator_application_menu_items && CreateNewMainDataFile_ribbonapplicationmenuitem.Visibility == Visibility.Visible)
                {
                    CreateNewMainDataFile_ribbonapplicationmenuitem.Visibility      =
                    Open_ribbonapplicationmenuitem.Visibility                       =
                    SaveAs_ribbonapplicationmenuitem.Visibility                     =
                    OpenCurrentFileLocation_ribbonapplicationmenuitem.Visibility    = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Uses the same check-then-toggle pattern as the administrator items, for the single data
        /// synchronization group. The stored flag is always updated; the group changes only when it
        /// is in the opposite state.
        /// </summary>
        public bool DisplayDataSynchronizationRibbonGroup
        {
            get { return display_data_synchronization_ribbon_group; }
            set
            {
                display_data_synchronization_ribbon_group = value;
                if (display_data_synchronization_ribbon_group && DataSynchronization_ribbongroup.Visibility == Visibility.Collapsed)
                {
                    DataSynchronization_ribbongroup.Visibility = Visibility.Visible;
                }
                else if (!display_data_synchronization_ribbon_group && DataSynchronization_ribbongroup.Visibility == Visibility.Visible)
                {
                    DataSynchronization_ribbongroup.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Uses the same check-then-toggle pattern for the activation group.
        /// SetAdministratorAccessibleFeatures sets it together with the synchronization group.
        /// </summary>
        public bool DisplayActivationRibbonGroup
        {
            get { return display_activation_ribbon_group; }
            set
            {
                display_activation_ribbon_group = value;
                if (display_activation_ribbon_group && Activation_ribbongroup.Visibility == Visibility.Collapsed)
                {
                    Activation_ribbongroup.Visibility = Visibility.Visible;
                }
                else if (!display_activation_ribbon_group && Activation_ribbongroup.Visibility == Visibility.Visible)
                {
                    Activation_ribbongroup.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Unlike the other flags, this one applies its layout on every set without comparing with
        /// the current state. Besides showing or hiding the file location label and text box, it
        /// moves the user name label: top margin 15 when the location is shown, 8 when it is
        /// collapsed, so the gap closes up when the location rows disappear. The user name text
        /// block and roles label get the same margins in both branches.
        /// </summary>
        public bool DisplayCurrentFileLocationInApplicationMenu
        {
            get { return display_current_file_location_in_application_menu; }
            set
            {
                display_current_file_location_in_application_menu = value;
                if (display_current_file_location_in_application_menu)
                {
                    RibbonApplicationMenu_CurrentFileLocation_label.Visibility =
                    RibbonApplicationMenu_CurrentFileLocation_textbox.Visibility   = Visibility.Visible;

                    RibbonApplicationMenu_UserName_label.Margin         = new Thickness(20, 15, 0, 0);
                    RibbonApplicationMenu_UserName_textblock.Margin     = new Thickness(26, 5, 0, 0);
                    RibbonApplicationMenu_Roles_label.Margin            = new Thickness(20, 5, 0, 0);
                }
                else
                {
                    RibbonApplicationMenu_CurrentFileLocation_label.Visibility =
                    RibbonApplicationMenu_CurrentFileLocation_textbox.Visibility = Visibility.Collapsed;

                    RibbonApplicationMenu_UserName_label.Margin        = new Thickness(20, 8, 0, 0);
                    RibbonApplicationMenu_UserName_textblock.Margin    = new Thickness(26, 5, 0, 0);
                    RibbonApplicationMenu_Roles_label.Margin           = new Thickness(20, 5, 0, 0);
                }
            }
        }

        // Shows the administrator menu items and the current file location in the Application Menu only for Owner and Administrator role users.
        public void SetApplicationMenu()
        {
            // Either role is enough. A user with neither role gets both parts hidden, so calling
            // this after the current user changes also removes what an earlier user was shown.
            if (DataManager.CurrentUser.Administrator || DataManager.CurrentUser.Owner)
            {
                DisplayAdministratorApplicationMenuItems = true;
                DisplayCurrentFileLocationInApplicationMenu = true;
            }
            else
            {
                DisplayAdministratorApplicationMenuItems = false;
                DisplayCurrentFileLocationInApplicationMenu = false;
            }
        }

        /// <summary>
        /// Applies every administrator-only part of the window for the current user.
        /// SetApplicationMenu must run first, because the lines after it read
        /// DisplayAdministratorApplicationMenuItems as the role decision.
        /// </summary>
        public void SetAdministratorAccessibleFeatures()
        {
            SetApplicationMenu();
            // Chained assignment: the value of DisplayAdministratorApplicationMenuItems goes to
            // the synchronization group, and that same value to the activation group, so all three
            // follow the role. For an Owner both groups become visible; for a user with neither
            // role both collapse.
            DisplayActivationRibbonGroup = DisplayDataSynchronizationRibbonGroup = DisplayAdministratorApplicationMenuItems;
            // ConfigureTriewViewControl receives the same role flag.
            ConfigureTriewViewControl(DisplayAdministratorApplicationMenuItems);
        }

        /// <summary>
        /// Switches the window to one record section. For each section it clears the update flags
        /// of the four other sections with ResetFlags(false) and prepares the chosen section's
        /// controls for its record count. It then shows that section's canvas, collapses the other
        /// four and sets the ribbon buttons that apply. The backing field is written first because
        /// the CopyFieldValuesToBeDisplayed setter branches on it.
        /// </summary>
        public MainWindow.DisplayableData DataBeingDisplayed
        {
            get { return data_being_displayed; }
            set
            {
                data_being_displayed = value;
                if (data_being_displayed == MainWindow.DisplayableData.Passwords)
                {
                    UserAccounts.UpdateRecord.ResetFlags(false);
                    Banks.UpdateRecord.ResetFlags(false);
                    GeneralNotes.UpdateRecord.ResetFlags(false);
                    CreditCards.UpdateRecord.ResetFlags(false);

                    // A pending category refresh is applied on entry, and the flag is cleared so
                    // the refresh does not repeat on the next switch.
                    if (Passwords.RecordsManager.CategoriesFieldToBeUpdated)
                    {
                        Passwords.RecordsManager.UpdateCategoryComboBox();
                        Passwords.RecordsManager.CategoriesFieldToBeUpdated = false;
                    }

                    // With no records, the controls are disabled and cleared and the record number
                    // indicator is set for the empty case. Otherwise the record collection's
                    // current index is aligned with the selection in the names list box, so both
                    // point at the same entry.
                    if (Passwords.CurrentRecords.Count == 0)
                    {
                        Passwords.DisableAndClearControls(true, false);
                        Passwords.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        Passwords.EnableControls();
                        Passwords.CurrentRecords.CurrentIndex = PasswordsCanvas_Names_listbox.SelectedIndex;
                    }

                    // The Show All Records check box is shared by Passwords and GeneralNotes. On
                    // entry it is reloaded from this section's own setting and written only when
                    // it differs.
                    if (ShowAllRecords_ribboncheckbox.IsChecked != Settings.PasswordsData.ShowAllRecords) ShowAllRecords_ribboncheckbox.IsChecked = Settings.PasswordsData.ShowAllRecords;

                    Passwords_canvas.Visibility = Visibility.Visible;

                    UserAccounts_canvas.Visibility = GeneralNotes_canvas.Visibility = CreditCards_canvas.Visibility = Banks_canvas.Visibility = Visibility.Collapsed;
                    // Passwords get the full set of copy, clipboard, note, filter, web site,
                    // category and generator buttons; the Copy Note button and the PIN toggle stay
                    // collapsed.
                    CopyUserName_ribbonbutton.Visibility = CopyPassword_ribbonbutton.Visibility = CopyEmail_ribbonbutton.Visibility = CopyField_ribbonsplitbutton.Visibility = ClearClipboard_ribbonbutton.Visibility = HideNote_ribbontogglebutton.Visibility = ShowAllRecords_ribboncheckbox.Visibility = LaunchWebSite_ribbonbutton.Visibility = EditCategories_ribbonbutton.Visibility = PasswordGenerator_ribbonbutton.Visibility = Visibility.Visible;
                    CopyNote_ribbonbutton.Visibility = ShowPINValue_ribbontogglebutton.Visibility = Visibility.Collapsed;

                    CopyFieldValuesToBeDisplayed = MainWindow.DisplayableData.Passwords;
                }
                else if (data_being_displayed == MainWindow.DisplayableData.CreditCards)
                {
                    // Credit cards use Records rather than CurrentRecords, and have no category
                    // refresh or Show All Records sync, unlike Passwords and GeneralNotes.
                    Passwords.UpdateRecord.ResetFlags(false);
                    Banks.UpdateRecord.ResetFlags(false);
                    GeneralNotes.UpdateRecord.ResetFlags(false);
                    UserAccounts.UpdateRecord.ResetFlags(false);

                    if (CreditCards.Records.Count == 0)
                    {
                        CreditCards.DisableAndClearControls(true);
                        CreditCards.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        CreditCards.EnableControls();
                        CreditCards.Records.CurrentIndex = CreditCardsCanvas_Names_listbox.SelectedIndex;
                    }

                    // One chained assignment collapses the other canvases together with the
                    // password, filter, web site, category, note-copy and generator buttons. The
                    // split copy button, clipboard clear, PIN toggle and note toggle are then made
                    // visible.
                    Passwords_canvas.Visibility = UserAccounts_canvas.Visibility = GeneralNotes_canvas.Visibility = Banks_canvas.Visibility =
                    CopyUserName_ribbonbutton.Visibility = CopyPassword_ribbonbutton.Visibility = CopyEmail_ribbonbutton.Visibility = CopyNote_ribbonbutton.Visibility = ShowAllRecords_ribboncheckbox.Visibility = LaunchWebSite_ribbonbutton.Visibility = EditCategories_ribbonbutton.Visibility = PasswordGenerator_ribbonbutton.Visibility = Visibility.Collapsed;
                    CreditCards_canvas.Visibility = CopyField_ribbonsplitbutton.Visibility = ClearClipboard_ribbonbutton.Visibility = ShowPINValue_ribbontogglebutton.Visibility = HideNote_ribbontogglebutton.Visibility = Visibility.Visible;

                    CopyFieldValuesToBeDisplayed = MainWindow.DisplayableData.CreditCards;
                }
                else if (data_being_displayed == MainWindow.DisplayableData.Banks)
                {
                    // Banks follow the same steps and button set as credit cards; only the canvas,
                    // list box and record collection differ.
                    Passwords.UpdateRecord.ResetFlags(false);
                    CreditCards.UpdateRecord.ResetFlags(false);
                    GeneralNotes.UpdateRecord.ResetFlags(false);
                    UserAccounts.UpdateRecord.ResetFlags(false);

                    if (Banks.Records.Count == 0)
                    {
                        Banks.DisableAndClearControls(true);
                        Banks.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        Banks.EnableControls();
                        Banks.Records.CurrentIndex = BanksCanvas_Names_listbox.SelectedIndex;
                    }

                    Passwords_canvas.Visibility = UserAccounts_canvas.Visibility = GeneralNotes_canvas.Visibility = CreditCards_canvas.Visibility =
                    CopyUserName_ribbonbutton.Visibility = CopyPassword_ribbonbutton.Visibility = CopyEmail_ribbonbutton.Visibility = CopyNote_ribbonbutton.Visibility = ShowAllRecords_ribboncheckbox.Visibility = LaunchWebSite_ribbonbutton.Visibility = EditCategories_ribbonbutton.Visibility = PasswordGenerator_ribbonbutton.Visibility = Visibility.Collapsed;
                    Banks_canvas.Visibility = CopyField_ribbonsplitbutton.Visibility = ClearClipboard_ribbonbutton.Visibility = ShowPINValue_ribbontogglebutton.Visibility = HideNote_ribbontogglebutton.Visibility = Visibility.Visible;

                    CopyFieldValuesToBeDisplayed = MainWindow.DisplayableData.Banks;
                }
                else if (data_being_displayed == MainWindow.DisplayableData.GeneralNotes)
                {
                    // General notes follow the Passwords pattern: a pending category refresh,
                    // CurrentRecords, and the shared Show All Records check box.
                    Passwords.UpdateRecord.ResetFlags(false);
                    Banks.UpdateRecord.ResetFlags(false);
                    CreditCards.UpdateRecord.ResetFlags(false);
                    UserAccounts.UpdateRecord.ResetFlags(false);

                    if (GeneralNotes.RecordsManager.CategoriesFieldToBeUpdated)
                    {
                        GeneralNotes.RecordsManager.UpdateCategoryComboBox();
                        GeneralNotes.RecordsManager.CategoriesFieldToBeUpdated = false;
                    }

                    if (GeneralNotes.CurrentRecords.Count == 0)
                    {
                        GeneralNotes.DisableAndClearControls(true, false);
                        GeneralNotes.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        GeneralNotes.EnableControls();
                        GeneralNotes.CurrentRecords.CurrentIndex = GeneralNotesCanvas_Names_listbox.SelectedIndex;
                    }

                    if (ShowAllRecords_ribboncheckbox.IsChecked != Settings.GeneralNotesData.ShowAllRecords) ShowAllRecords_ribboncheckbox.IsChecked = Settings.GeneralNotesData.ShowAllRecords;

                    // Notes hide the password, e-mail, user name, web site, generator and PIN
                    // controls, and show the Copy Note button with the category editor and the
                    // Show All Records check box.
                    Passwords_canvas.Visibility = UserAccounts_canvas.Visibility = CreditCards_canvas.Visibility = Banks_canvas.Visibility =
                    CopyPassword_ribbonbutton.Visibility = CopyEmail_ribbonbutton.Visibility = CopyUserName_ribbonbutton.Visibility = LaunchWebSite_ribbonbutton.Visibility = PasswordGenerator_ribbonbutton.Visibility = ShowPINValue_ribbontogglebutton.Visibility = Visibility.Collapsed;
                    GeneralNotes_canvas.Visibility = CopyNote_ribbonbutton.Visibility = CopyField_ribbonsplitbutton.Visibility = ClearClipboard_ribbonbutton.Visibility = ShowAllRecords_ribboncheckbox.Visibility = HideNote_ribbontogglebutton.Visibility = EditCategories_ribbonbutton.Visibility = Visibility.Visible;

                    CopyFieldValuesToBeDisplayed = MainWindow.DisplayableData.GeneralNotes;
                }
                else if (data_being_displayed == MainWindow.DisplayableData.UserAccounts)
                {
                    // User accounts collapse every listed ribbon button, including the Copy Field
                    // split button, and show only their canvas. CopyFieldValuesToBeDisplayed is
                    // not assigned, so the Copy Field entries keep their previous state behind the
                    // collapsed button.
                    Passwords.UpdateRecord.ResetFlags(false);
                    Banks.UpdateRecord.ResetFlags(false);
                    CreditCards.UpdateRecord.ResetFlags(false);
                    GeneralNotes.UpdateRecord.ResetFlags(false);

                    if (UserAccounts.Records.Count == 0)
                    {
                        UserAccounts.DisableAndClearControls(true);
                        UserAccounts.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        UserAccounts.EnableControls();
                        UserAccounts.Records.CurrentIndex = UserAccountsCanvas_UserNames_listbox.SelectedIndex;
                    }

                    Passwords_canvas.Visibility = GeneralNotes_canvas.Visibility = CreditCards_canvas.Visibility = Banks_canvas.Visibility =
                    CopyUserName_ribbonbutton.Visibility = CopyEmail_ribbonbutton.Visibility = CopyPassword_ribbonbutton.Visibility = CopyNote_ribbonbutton.Visibility = CopyField_ribbonsplitbutton.Visibility = ClearClipboard_ribbonbutton.Visibility = ShowPINValue_ribbontogglebutton.Visibility = HideNote_ribbontogglebutton.Visibility = ShowAllRecords_ribboncheckbox.Visibility = LaunchWebSite_ribbonbutton.Visibility = EditCategories_ribbonbutton.Visibility = PasswordGenerator_ribbonbutton.Visibility = Visibility.Collapsed;
                    UserAccounts_canvas.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Handles selection of a data section node in the app navigator.
        /// SmartSaveCurrentRecordForDataSwitching decides whether leaving the current record is
        /// allowed. When it returns false, the node selection is reverted and nothing else runs, so
        /// no data is stored and the display does not change.
        /// </summary>
        private void DataNode_Selected(object sender, RoutedEventArgs e)
        {
            if (!SmartSaveCurrentRecordForDataSwitching())
            {
                AppNavigationManager.DeselectAppNavigatorNodePreviouslySelectedByUser();
                return;
            }

            // Runs only once the save check has passed, before any section state changes.
            StoreData(true, false);

            // DataBeingDisplayed is set first in each branch; it makes the section's canvas and
            // toggle buttons visible. The calls after it restore the toggle states and fit the
            // scroll bar and canvas to the current window height. Scroll bar visibility is settled
            // before the canvas is positioned, and the thumb is positioned before it is sized.
            if (AppNavigatorNodes.PasswordsNode.IsSelected)
            {
                DataBeingDisplayed = MainWindow.DisplayableData.Passwords;
                Passwords.HideNoteSetting.RestoreButtonSetting();
                Passwords.AutoHideScrollBar(Main_window.Height);
                Passwords.AutoPositionCanvas(Main_window.Height);
                Passwords.AutoPositionScrollBarThumb();
                Passwords.AdjustScrollBarThumbSize();
            }
            else if (AppNavigatorNodes.CreditCardsNode.IsSelected)
            {
                DataBeingDisplayed = MainWindow.DisplayableData.CreditCards;
                // Credit cards and banks have both a PIN toggle and a note toggle to restore;
                // Passwords and GeneralNotes only have the note toggle.
                CreditCards.ShowPINSetting.RestoreButtonSetting();
                CreditCards.HideNoteSetting.RestoreButtonSetting();
                CreditCards.AutoHideScrollBar(Main_window.Height);
                CreditCards.AutoPositionCanvas(Main_window.Height);
                CreditCards.AutoPositionScrollBarThumb();
                CreditCards.AdjustScrollBarThumbSize();
            }
            else if (AppNavigatorNodes.BanksNode.IsSelected)
            {
                DataBeingDisplayed = MainWindow.DisplayableData.Banks;
                Banks.ShowPINSetting.RestoreButtonSetting();
                Banks.HideNoteSetting.RestoreButtonSetting();
                Banks.AutoHideScrollBar(Main_window.Height);
                Banks.AutoPositionCanvas(Main_window.Height);
                Banks.AutoPositionScrollBarThumb();
                Banks.AdjustScrollBarThumbSize();
            }
            else if (AppNavigatorNodes.GeneralNotesNode.IsSelected)
            {
                DataBeingDisplayed = MainWindow.DisplayableData.GeneralNotes;
                GeneralNotes.HideNoteSetting.RestoreButtonSetting();
                GeneralNotes.AutoHideScrollBar(Main_window.Height);
                GeneralNotes.AutoPositionCanvas(Main_window.Height);
                GeneralNotes.AutoPositionScrollBarThumb();
                GeneralNotes.AdjustScrollBarThumbSize();
            }

            // Text box widths are fitted to the window width after any branch. If no node checked
            // above is selected, this is the only step that runs after the save and store.
            ResizeTextBoxControlsManager.AutoAdjustWidthOfTextBoxes(Main_window.Width);
        }

        /// <summary>
        /// Handles the navigator node for user accounts, with the same save guard and store step as
        /// DataNode_Selected. Only UserAccountsNode is checked. No toggle settings are restored,
        /// since the note and PIN toggles are collapsed for that section, and no text box width
        /// adjustment follows.
        /// </summary>
        private void GeneralNode_Selected(object sender, RoutedEventArgs e)
        {
            if (!SmartSaveCurrentRecordForDataSwitching())
            {
                AppNavigationManager.DeselectAppNavigatorNodePreviouslySelectedByUser();
                return;
            }

            StoreData(true, false);

            if (AppNavigatorNodes.UserAccountsNode.IsSelected)
            {
                // As in DataNode_Selected, the section is switched before the scroll bar and
                // canvas are fitted to the window height.
                DataBeingDisplayed = MainWindow.DisplayableData.UserAccounts;
                UserAccounts.AutoHideScrollBar(Main_window.Height);
                UserAccounts.AutoPositionCanvas(Main_window.Height);
                UserAccounts.AutoPositionScrollBarThumb();
                UserAccounts.AdjustScrollBarThumbSize();
            }
        }
    }
}
