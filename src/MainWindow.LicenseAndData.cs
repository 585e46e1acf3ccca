/*
 * Checks the product license at start-up, sets up the resizable text boxes, loads decrypted
 * records into the Passwords, CreditCards, Banks, GeneralNotes and UserAccounts screens, refreshes
 * them when new data arrives, saves them back, and builds the navigator tree. LoadData pulls every
 * data set from DataManager, applies the per-screen Settings (category filter, hidden notes) and
 * only then starts the auto-save timer. The Update methods each replace one data set and reload
 * its screen. StoreData hands every set back to DataManager and then encrypts and writes it. These
 * members share Settings, DataBeingDisplayed, ApplicationClosing and the DataManager timers, so
 * call order matters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.XPath;
using BAL = BusinessLogic;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using softworkz;


namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        #region Validate License

        /// <summary>
        /// Returns true when no product-key problem was found. The DNA_Validate code decides the
        /// path: zero or less passes at once. Any other positive code except 16 first tries
        /// automatic activation, whose result 0 means true and 1 means false. Any other activation
        /// result, and the code 16, fall through to DNA_ProtectionOK_SOURCE, which passes at zero
        /// or less. Example: Validate returns 16, the protection check returns 0, so the result is
        /// true.
        /// </summary>
        private bool VerifyLicense()
        {
            int nError;
            bool NoProductKeyProblemFound = false;

            // Auto-save is off while the license is checked; only the path that reaches the final
            // return turns it back on.
            DataManager.AutoSaveTimer.DisableAutoSave = true;
            DNA.DNA_SetLanguage(0);

            // A failed CheckMD5 ends the check at once with false.
            if (!DNALicenseManager.CheckMD5())
            {
                return NoProductKeyProblemFound;
            }

            nError = DNA.DNA_Validate(DNALicenseManager.ProductKey);
            
            if (nError > 0)
            {
                if (nError != 16)
                {
                    // Only values 0 and 1 decide the outcome here; any other value continues to
                    // the protection check below.
                    int res = DNALicenseManager.AutoActivateApplication();
                    if (res == 0)
                        return true;
                    else if (res == 1)
                        return false;
                }
                // evaluate protection data
                nError = DNALicenseManager.DNA_ProtectionOK_SOURCE(false);
                // The protection result replaces the validation code in nError, so only this later
                // value decides the outcome.
                if (nError <= 0)
                {
                    NoProductKeyProblemFound = true;
                }
            }
            else
            {
                NoProductKeyProblemFound = true;
            }

            DataManager.AutoSaveTimer.DisableAutoSave = false;

            return NoProductKeyProblemFound;
        }

        #endregion Validate License

        #region Administration

        /// <summary>
        /// Shows the number as text in a modal box with one OK button; ShowDialog blocks until the
        /// box is closed.
        /// </summary>
        private void DisplayErrorValue(int Value)
        {
            string DisplayValue = Value.ToString();

            CustomMessageBox DisplayErrorValueMessagePrompt = new CustomMessageBox()
            {
                Message = DisplayValue,
                Caption = "Error Value",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Information,
            };

            DisplayErrorValueMessagePrompt.ShowDialog();
        }

        /// <summary>
        /// Makes the ribbon check box and the sync timer match IntraUserSettings.DataSyncActivated:
        /// the timer runs only when sync is on.
        /// </summary>
        private void SetDataSyncSettings()
        {
            if (IntraUserSettings.DataSyncActivated)
            {
                // The flag is true only while IsChecked is set, so anything that reads it during
                // the Checked event this assignment raises sees true; it is cleared again right
                // after.
                IntraUserSettings.DoNotShowReferToOnlineHelpMessagePrompt = true;
                SynchronizeData_ribboncheckbox.IsChecked = true;
                IntraUserSettings.DoNotShowReferToOnlineHelpMessagePrompt = false;
                DataManager.DataSyncTimer.Start();
            }
            else
            {
                SynchronizeData_ribboncheckbox.IsChecked = false;
                DataManager.DataSyncTimer.Stop();
            }
        }

        /// <summary>
        /// The CanvasControlsService has to exist before the four calls below, because each one
        /// assigns its own property on it.
        /// </summary>
        private void ConfigureResizeTextBoxControlsManager()
        {
            ResizeTextBoxControlsManager = new CanvasControlsService(this);

            ConfigureResizeTextBoxControlsManagerForPasswordsCanvas();
            ConfigureResizeTextBoxControlsManagerForCreditCardsCanvas();
            ConfigureResizeTextBoxControlsManagerForBanksCanvas();
            ConfigureResizeTextBoxControlsManagerForGeneralNotesCanvas();
        }

        /// <summary>
        /// Groups the Passwords text boxes into three sets; each set carries one width for all its
        /// boxes and a minimum width of 50. The first set goes to the service's constructor and the
        /// others are added after it.
        /// </summary>
        private void ConfigureResizeTextBoxControlsManagerForPasswordsCanvas()
        {
            var ResizeTextBox_TextBoxControlSet1 = new ResizeTextBoxControlsService.TextBoxControlSet()
            {
                WidthOfTextBoxes = 547,
                MinimumWidthOfTextBoxes = 50,
            };
            ResizeTextBox_TextBoxControlSet1.Add(PasswordsCanvas_URL_textbox);
            ResizeTextBox_TextBoxControlSet1.Add(PasswordsCanvas_Note_textbox);

            var ResizeTextBox_TextBoxControlSet2 = new ResizeTextBoxControlsService.TextBoxControlSet()
            {
                WidthOfTextBoxes = 376,
                MinimumWidthOfTextBoxes = 50,
            };
            ResizeTextBox_TextBoxControlSet2.Add(PasswordsCanvas_Email_textbox);
            ResizeTextBox_TextBoxControlSet2.Add(PasswordsCanvas_Categories_textbox);

            var ResizeTextBox_TextBoxControlSet3 = new ResizeTextBoxControlsService.TextBoxControlSet()
            {
                WidthOfTextBoxes = 320,
                MinimumWidthOfTextBoxes = 50,
            };
            ResizeTextBox_TextBoxControlSet3.Add(PasswordsCanvas_Name_textbox);
            ResizeTextBox_TextBoxControlSet3.Add(PasswordsCanvas_Username_textbox);
            ResizeTextBox_TextBoxControlSet3.Add(PasswordsCanvas_Password_textbox);

            var ResizeTextBoxControlsManagerForPasswords = new ResizeTextBoxControlsService(ResizeTextBox_TextBoxControlSet1);
            ResizeTextBoxControlsManagerForPasswords.Add(ResizeTextBox_TextBoxControlSet2);
            ResizeTextBoxControlsManagerForPasswords.Add(ResizeTextBox_TextBoxControlSet3);

            ResizeTextBoxControlsManager.PasswordsTextBoxes = ResizeTextBoxControlsManagerForPasswords;
        }

        /// <summary>
        /// The Credit Cards screen has a single set, holding only the note box.
        /// </summary>
        private void ConfigureResizeTextBoxControlsManagerForCreditCardsCanvas()
        {
            var ResizeTextBox_TextBoxControlSet1 = new ResizeTextBoxControlsService.TextBoxControlSet()
            {
                WidthOfTextBoxes = 547,
                MinimumWidthOfTextBoxes = 50,
            };
            ResizeTextBox_TextBoxControlSet1.Add(CreditCardsCanvas_Note_textbox);

            var ResizeTextBoxControlsManagerForCreditCards = new ResizeTextBoxControlsService(ResizeTextBox_TextBoxControlSet1);

            ResizeTextBoxControlsManager.CreditCardsTextBoxes = ResizeTextBoxControlsManagerForCreditCards;
        }

        /// <summary>
        /// Three sets as on the Passwords screen; the PIN box forms a set of its own with the
        /// smallest width, 124.
        /// </summary>
        private void ConfigureResizeTextBoxControlsManagerForBanksCanvas()
        {
            var ResizeTextBox_TextBoxControlSet1 = new ResizeTextBoxControlsService.TextBoxControlSet()
            {
                WidthOfTextBoxes = 547,
                MinimumWidthOfTextBoxes = 50,
            };
            ResizeTextBox_TextBoxControlSet1.Add(BanksCanvas_Note_textbox);

            var ResizeTextBox_TextBoxControlSet2 = new ResizeTextBoxControlsService.TextBoxControlSet()
            {
                WidthOfTextBoxes = 376,
                MinimumWidthOfTextBoxes = 50,
            };
            ResizeTextBox_TextBoxControlSet2.Add(BanksCanvas_Name_textbox);
            ResizeTextBox_TextBoxControlSet2.Add(BanksCanvas_RoutingNumber_textbox);
            ResizeTextBox_TextBoxControlSet2.Add(BanksCanvas_AccountNumber_textbox);

            var ResizeTextBox_TextBoxControlSet3 = new ResizeTextBoxControlsService.TextBoxControlSet()
            {
                WidthOfTextBoxes = 124,
                MinimumWidthOfTextBoxes = 50,
            };
            ResizeTextBox_TextBoxControlSet3.Add(BanksCanvas_PIN_textbox);

            var ResizeTextBoxControlsManagerForBanks = new ResizeTextBoxControlsService(ResizeTextBox_TextBoxControlSet1);
            ResizeTextBoxControlsManagerForBanks.Add(ResizeTextBox_TextBoxControlSet2);
            ResizeTextBoxControlsManagerForBanks.Add(ResizeTextBox_TextBoxControlSet3);

            ResizeTextBoxControlsManager.BanksTextBoxes = ResizeTextBoxControlsManagerForBanks;
        }

        /// <summary>
        /// Two sets: the note box, and the name and categories boxes together.
        /// </summary>
        private void ConfigureResizeTextBoxControlsManagerForGeneralNotesCanvas()
        {
            var ResizeTextBox_TextBoxControlSet1 = new ResizeTextBoxControlsService.TextBoxControlSet()
            {
                WidthOfTextBoxes = 547,
                MinimumWidthOfTextBoxes = 50,
            };
            ResizeTextBox_TextBoxControlSet1.Add(GeneralNotesCanvas_Note_textbox);

            var ResizeTextBox_TextBoxControlSet2 = new ResizeTextBoxControlsService.TextBoxControlSet()
            {
                WidthOfTextBoxes = 376,
                MinimumWidthOfTextBoxes = 50,
            };
            ResizeTextBox_TextBoxControlSet2.Add(GeneralNotesCanvas_Name_textbox);
            ResizeTextBox_TextBoxControlSet2.Add(GeneralNotesCanvas_Categories_textbox);
            
            var ResizeTextBoxControlsManagerForGeneralNotes = new ResizeTextBoxControlsService(ResizeTextBox_TextBoxControlSet1);
            ResizeTextBoxControlsManagerForGeneralNotes.Add(ResizeTextBox_TextBoxControlSet2);

            ResizeTextBoxControlsManager.GeneralNotesTextBoxes = ResizeTextBoxControlsManagerForGeneralNotes;
        }


        #endregion Administration

        #region Event Handlers
        /// <summary>
        /// Sends mouse-wheel events from the five list boxes and the navigator tree to one shared
        /// handler.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true for handledEventsToo makes the handler run even when the list box's own
            // scrolling has already marked the wheel event handled.
            PasswordsCanvas_Names_listbox.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(Main_window_MouseWheel), true); //Specify callback in MainWindow_Loaded.
            CreditCardsCanvas_Names_listbox.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(Main_window_MouseWheel), true); //Specify callback in MainWindow_Loaded.
            BanksCanvas_Names_listbox.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(Main_window_MouseWheel), true); //Specify callback in MainWindow_Loaded.
            GeneralNotesCanvas_Names_listbox.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(Main_window_MouseWheel), true); //Specify callback in MainWindow_Loaded.
            UserAccountsCanvas_UserNames_listbox.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(Main_window_MouseWheel), true); //Specify callback in MainWindow_Loaded.

            AppNavigator_treeview.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(Main_window_MouseWheel), true); //Specify callback in MainWindow_Loaded.
        }

        #endregion Event Handlers
        #region Load Records

        /// <summary>
        /// Loads every data set for the logged-in user and prepares all screens. The encrypted data
        /// is read first, then each getter fills one set. Category defaults are applied next, the
        /// lists are loaded, note hiding and sync are set up, and the auto-save timer starts last.
        /// </summary>
        public void LoadData()
        {
            bool DataConflictEncountered = false;
            bool AnyDataConflictEncountered = false;
            // Admin-only features are set before any data is loaded.
            SetAdministratorAccessibleFeatures();

            // The Get…Data calls below read from the data this call fetches, so it has to come
            // first.
            DataManager.GetEncryptedData();

            // Each getter reports its own conflict through the shared out variable.
            // AnyDataConflictEncountered keeps a true from any of them, so the user sees one
            // prompt for all sets together.
            Passwords.Records = DataManager.Passwords.GetPasswordsData(out DataConflictEncountered);
            if (DataConflictEncountered) AnyDataConflictEncountered = true;

            Passwords.Categories = DataManager.Passwords.Categories.GetCategoriesData(out DataConflictEncountered);
            if (DataConflictEncountered) AnyDataConflictEncountered = true;

            CreditCards.Records = DataManager.CreditCards.GetCreditCardsData(out DataConflictEncountered);
            if (DataConflictEncountered) AnyDataConflictEncountered = true;

            Banks.Records = DataManager.Banks.GetBanksData(out DataConflictEncountered);
            if (DataConflictEncountered) AnyDataConflictEncountered = true;

            GeneralNotes.Records = DataManager.GeneralNotes.GetGeneralNotesData(out DataConflictEncountered);
            if (DataConflictEncountered) AnyDataConflictEncountered = true;

            GeneralNotes.Categories = DataManager.GeneralNotes.Categories.GetCategoriesData(out DataConflictEncountered);
            if (DataConflictEncountered) AnyDataConflictEncountered = true;

            Settings = DataManager.Settings.GetSettingsData(out DataConflictEncountered);
            if (DataConflictEncountered) AnyDataConflictEncountered = true;

            CustomMessageBox.Selection DataConflictMessagePromptResult;
            if (AnyDataConflictEncountered)
            {
                DataConflictMessagePromptResult = TryingToAccessIncompatibleVersionOfDataMessagePrompt(true);
                // The prompt gives the user a choice; only the OnlineHelp choice leads to a
                // further action.
                if (DataConflictMessagePromptResult == CustomMessageBox.Selection.OnlineHelp) CallDataConflictOnlineHelp();
            }

            // When a category filter is in use and no category is stored, the first category is
            // used. Categories[0] needs at least one category to exist.
            if (!Settings.PasswordsData.ShowAllRecords)
            {
               if (string.IsNullOrEmpty(Settings.PasswordsData.CurrentCategory)) Settings.PasswordsData.CurrentCategory = Passwords.Categories[0];
            }

            if (!Settings.GeneralNotesData.ShowAllRecords)
            {
               if (string.IsNullOrEmpty(Settings.GeneralNotesData.CurrentCategory)) Settings.GeneralNotesData.CurrentCategory = GeneralNotes.Categories[0];
            }

            // Each screen's flag, list and category combo follow this user's settings; the shared check box follows the screen displayed next
            Passwords.RecordsManager.ShowAllRecords = Settings.PasswordsData.ShowAllRecords;
            GeneralNotes.RecordsManager.ShowAllRecords = Settings.GeneralNotesData.ShowAllRecords;

            // Cleared after the category defaults above are written, so loading ends with Settings
            // marked unchanged.
            Settings.DataHasBeenChanged = false;

            // The two screens that have categories get LoadRecords(false); the others use the
            // parameterless overload.
            Passwords.RecordsManager.LoadRecords(false);
            CreditCards.RecordsManager.LoadRecords();
            Banks.RecordsManager.LoadRecords();
            GeneralNotes.RecordsManager.LoadRecords(false);
            UserAccounts.RecordsManager.LoadRecords();

            // The chained assignment copies the stored HideNote setting into both the ribbon
            // button state and the records manager.
            Passwords.RecordsManager.HideNoteValue = Passwords.HideNoteSetting.ButtonDepressed = Settings.PasswordsData.HideNote;
            CreditCards.RecordsManager.HideNoteValue = CreditCards.HideNoteSetting.ButtonDepressed = Settings.CreditCardsData.HideNote;
            Banks.RecordsManager.HideNoteValue = Banks.HideNoteSetting.ButtonDepressed = Settings.BanksData.HideNote;
            GeneralNotes.RecordsManager.HideNoteValue = GeneralNotes.HideNoteSetting.ButtonDepressed = Settings.GeneralNotesData.HideNote;

            SetDataSyncSettings();

            // Started only after every set is loaded, so an auto-save can never store a set that
            // is still empty.
            DataManager.AutoSaveTimer.AutoSaveTimer.Start();
        }

        /// <summary>
        /// Replaces the password records and works out which ones the screen shows. With
        /// ShowAllRecords off and CurrentCategory empty, the first category is stored and
        /// CurrentRecords becomes the subset for it. With ShowAllRecords on, the whole set is
        /// shown.
        /// </summary>
        public void UpdatePasswordsData(BAL.PasswordInfoRecords PasswordRecords)
        {
            Passwords.Records = PasswordRecords;

            if (!Settings.PasswordsData.ShowAllRecords)
            {
                if (string.IsNullOrEmpty(Settings.PasswordsData.CurrentCategory)) Settings.PasswordsData.CurrentCategory = Passwords.Categories[0];
                Passwords.CurrentRecords = Passwords.Records.GetSubset(Settings.PasswordsData.CurrentCategory);
            }
            else
                Passwords.CurrentRecords = Passwords.Records;

            // The category default written above does not count as a user change.
            Settings.DataHasBeenChanged = false;

            Passwords.RecordsManager.LoadRecords(false);
        }

       /// <summary>
       /// Credit cards have no category filter, so the new set is stored and the list reloaded.
       /// </summary>
       public void UpdateCreditCardsData(BAL.CreditCardInfoRecords CreditCardRecords)
       {
          CreditCards.Records = CreditCardRecords;

          CreditCards.RecordsManager.LoadRecords();
       }

       public void UpdateBanksData(BAL.BankInfoRecords BankRecords)
       {
          Banks.Records = BankRecords;

          Banks.RecordsManager.LoadRecords();
       }

       /// <summary>
       /// Same steps as UpdatePasswordsData, applied to general notes and their CurrentCategory.
       /// </summary>
       public void UpdateGeneralNotesData(BAL.GeneralNotesInfoRecords GeneralNoteRecords)
       {
          GeneralNotes.Records = GeneralNoteRecords;

          if (!Settings.GeneralNotesData.ShowAllRecords)
          {
             if (string.IsNullOrEmpty(Settings.GeneralNotesData.CurrentCategory)) Settings.GeneralNotesData.CurrentCategory = GeneralNotes.Categories[0];
             GeneralNotes.CurrentRecords = GeneralNotes.Records.GetSubset(Settings.GeneralNotesData.CurrentCategory);
          }
          else
             GeneralNotes.CurrentRecords = GeneralNotes.Records;

          Settings.DataHasBeenChanged = false;

          GeneralNotes.RecordsManager.LoadRecords(false);
       }

       /// <summary>
       /// Stores the new user accounts and reloads their list, then refreshes the current user from
       /// them. If UpdateProperties reports false, sync stops and the regular login screen is
       /// shown. Otherwise the admin features and the displayed name and roles are refreshed.
       /// </summary>
       public void UpdateUserAccountsData(BAL.UserAccountInfoRecords UserAccountRecords)
       {
          UserAccounts.Records = UserAccountRecords;

          UserAccounts.RecordsManager.LoadRecords();

          bool UserPropertiesUpdated = DataManager.CurrentUser.UpdateProperties(UserAccountRecords);
          if (!UserPropertiesUpdated)
          {
             DataManager.DataSyncTimer.Stop();

             UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.RegularLoginScreen;
          }
          else
          {
             SetAdministratorAccessibleFeatures();

             UserDataDisplay.UserName = DataManager.CurrentUser.UserName;
             // GetRecord is looked up by the current user's name, which UpdateProperties has just
             // refreshed.
             UserDataDisplay.Roles = UserAccounts.Records.GetRecord(DataManager.CurrentUser.UserName).GetRoles(true);
          }
       }

        /// <summary>
        /// Clears the change flag on all five record sets so none of them reports pending changes.
        /// Then it stops sync and brings back the login screen.
        /// </summary>
        public void LogUserOutOfApplication()
        {
            Passwords.Records.DataHasBeenChanged = false;
            CreditCards.Records.DataHasBeenChanged = false;
            Banks.Records.DataHasBeenChanged = false;
            GeneralNotes.Records.DataHasBeenChanged = false;
            UserAccounts.Records.DataHasBeenChanged = false;

            DataManager.DataSyncTimer.Stop();

            UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.RegularLoginScreen;
        }

        /// <summary>
        /// Unlike UpdatePasswordsData, this also checks that the stored category still exists in
        /// the new list. Example: the current category is "Work" and the new list is ["Home",
        /// "Misc"]; "Work" is not found, so CurrentCategory becomes "Home" and the subset is
        /// rebuilt for it.
        /// </summary>
        public void UpdatePasswordsCategoriesData(BAL.CategoryRecords PasswordsCategoryRecords)
        {
           Passwords.Categories = PasswordsCategoryRecords;

           if (!Settings.PasswordsData.ShowAllRecords)
           {
              bool CurrentCategoryNotFound = false;

              if (string.IsNullOrEmpty(Settings.PasswordsData.CurrentCategory))
                 CurrentCategoryNotFound = true;
              else
              {
                 var CategoriesAsList = Passwords.Categories.ToList<string>();
                 // The categories are turned into a list of strings because DetermineIfValueInList
                 // searches a list.
                 CurrentCategoryNotFound = !BusinessLogic.StringFunctions.DetermineIfValueInList(CategoriesAsList, Settings.PasswordsData.CurrentCategory);
              }

              // Falling back to Categories[0] needs the new category list to hold at least one
              // entry.
              if (CurrentCategoryNotFound) Settings.PasswordsData.CurrentCategory = Passwords.Categories[0];
              Passwords.CurrentRecords = Passwords.Records.GetSubset(Settings.PasswordsData.CurrentCategory);
           }
           else
              Passwords.CurrentRecords = Passwords.Records;

           Settings.DataHasBeenChanged = false;

           Passwords.RecordsManager.LoadRecords(false);
        }

        /// <summary>
        /// Same steps as UpdatePasswordsCategoriesData, applied to the general-notes categories and
        /// their CurrentCategory.
        /// </summary>
        public void UpdateGeneralNotesCategoriesData(BAL.CategoryRecords GeneralNotesCategoryRecords)
        {
           GeneralNotes.Categories = GeneralNotesCategoryRecords;

           if (!Settings.GeneralNotesData.ShowAllRecords)
           {
              bool CurrentCategoryNotFound = false;

              if (string.IsNullOrEmpty(Settings.GeneralNotesData.CurrentCategory))
                 CurrentCategoryNotFound = true;
              else
              {
                 var CategoriesAsList = GeneralNotes.Categories.ToList<string>();
                 CurrentCategoryNotFound = !BusinessLogic.StringFunctions.DetermineIfValueInList(CategoriesAsList, Settings.GeneralNotesData.CurrentCategory);
              }

              if (CurrentCategoryNotFound) Settings.GeneralNotesData.CurrentCategory = GeneralNotes.Categories[0];
              GeneralNotes.CurrentRecords = GeneralNotes.Records.GetSubset(Settings.GeneralNotesData.CurrentCategory);
           }
           else
              GeneralNotes.CurrentRecords = GeneralNotes.Records;

           Settings.DataHasBeenChanged = false;

           GeneralNotes.RecordsManager.LoadRecords(false);
        }

        #endregion Load Records
        #region Store Records

        public void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // As other tasks do: a save running in the background, which the closing save would skip, finishes before the application exits
            if (DataManager.DataBeingSaved) { IndicateDataBeingSavedInBackground(); e.Cancel = true; return; }

            // ApplicationClosing is true only while the closing save runs. SmartSaveCurrentRecord
            // passes it on to the Passwords and GeneralNotes managers.
            ApplicationClosing = true;
            SmartSaveCurrentRecord();
            // The full store and encrypted write run only when DataManager reports unsaved data.
            if (DataManager.DataWaitingToBeSaved)
            {
                StoreData(false, false);
            }
            ApplicationClosing = false;
        }

        /// <summary>
        /// Owner ties the modal warning to this window; ShowDialog blocks until the user closes it.
        /// </summary>
        private void IndicateDataNeedsToBeSavedBeforeApplicationExits()
        {
            CustomMessageBox DataNeedsToBeSavedMessagePrompt = new CustomMessageBox()
            {
                Owner = this,
                Message = "The data in this application needs to be saved to file before you may exit the application. This process was just automatically initiated. After you close this message, please try to exit the application again. Your data should be saved.",
                Caption = "Application Data Needs To Be Saved",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning,
                WideWindow = true,
            };

            DataNeedsToBeSavedMessagePrompt.ShowDialog();
        }

        /// <summary>
        /// Shown when a task is refused because a background save is still running, as in
        /// MainWindow_Closing; the user is told to retry afterwards.
        /// </summary>
        public void IndicateDataBeingSavedInBackground()
        {
            CustomMessageBox DataNeedsToBeSavedMessagePrompt = new CustomMessageBox()
            {
                Owner = this,
                Message = "Data is currently being saved in the background. After you close this message, please retry your task. Your data should be saved.",
                Caption = "Application Data Being Saved In Background",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning,
                WideWindow = true,
            };

            DataNeedsToBeSavedMessagePrompt.ShowDialog();
        }

        // Hands every data set to its manager (each stores only what changed), then writes the stored data to file.
        public void StoreData(bool AutoDataSave = false, bool SaveInBackground = false)
        {
            // The status bar shows Saving only when there is data waiting to be saved.
            if (DataManager.DataWaitingToBeSaved) StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.Saving;

            // Every set is handed over on each call, whether or not it changed. All of them must
            // be stored before the encrypted write below, so that the file includes every set.
            DataManager.Passwords.StorePasswordsData(Passwords.Records);
            DataManager.Passwords.Categories.StoreCategoriesData(Passwords.Categories);
            DataManager.CreditCards.StoreCreditCardsData(CreditCards.Records);
            DataManager.Banks.StoreBanksData(Banks.Records);
            DataManager.GeneralNotes.StoreGeneralNotesData(GeneralNotes.Records);
            DataManager.GeneralNotes.Categories.StoreCategoriesData(GeneralNotes.Categories);
            DataManager.Settings.StoreSettingsData(Settings);
            DataManager.IntraUserSettings.StoreSettingsData(IntraUserSettings);
            DataManager.UserAccounts.StoreUserAccountsData(UserAccounts.Records);

            // Sets the status bar back to NotSaving when done
            DataManager.EncryptAndSaveConfidentialData(SaveInBackground);
        }

        // Saves the record being added or modified on the screen being displayed; returns false if it could not be saved.
        public bool SmartSaveCurrentRecord()
        {
            // Chooses the manager from DataBeingDisplayed; only the Passwords and GeneralNotes
            // managers take ApplicationClosing as a second argument.
            if (DataBeingDisplayed == DisplayableData.Passwords) return Passwords.RecordsManager.SaveCurrentRecord(true, ApplicationClosing);
            else if (DataBeingDisplayed == DisplayableData.CreditCards) return CreditCards.RecordsManager.SaveCurrentRecord(true);
            else if (DataBeingDisplayed == DisplayableData.Banks) return Banks.RecordsManager.SaveCurrentRecord(true);
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) return GeneralNotes.RecordsManager.SaveCurrentRecord(true, ApplicationClosing);
            else if (DataBeingDisplayed == DisplayableData.UserAccounts) return UserAccounts.RecordsManager.SaveCurrentRecord(true);

            // Any other screen, such as the introduction, has no record to save, so the result is
            // true.
            return true;
        }

        // Same, when the user switches to another screen: the focus stays on the navigator node instead of moving to the list box of the screen being left.
        public bool SmartSaveCurrentRecordForDataSwitching()
        {
            // Passes false as the first argument, and for the two screens with categories also
            // false instead of ApplicationClosing.
            if (DataBeingDisplayed == DisplayableData.Passwords) return Passwords.RecordsManager.SaveCurrentRecord(false, false);
            else if (DataBeingDisplayed == DisplayableData.CreditCards) return CreditCards.RecordsManager.SaveCurrentRecord(false);
            else if (DataBeingDisplayed == DisplayableData.Banks) return Banks.RecordsManager.SaveCurrentRecord(false);
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) return GeneralNotes.RecordsManager.SaveCurrentRecord(false, false);
            else if (DataBeingDisplayed == DisplayableData.UserAccounts) return UserAccounts.RecordsManager.SaveCurrentRecord(false);

            return true;
        }

        #endregion TStore Records
        #region Intialize controls

        /// <summary>
        /// Builds the navigator tree, sets the back-button captions and wraps the password, PIN and
        /// note boxes in ConcealedTextTextBox.
        /// </summary>
        public void InitializeControls()
        {
            #region initialize triewview control
            InitializeTriewViewControl();
            #endregion

            #region it's a lot easier to do these assignments here...

            // In XAML markup a literal '<' would have to be written as an entity; set in code it
            // is plain text.
            PasswordsCanvas_Back_button.Content = "<<";
            GeneralNotesCanvas_Back_button.Content = "<<";
            UserAccountsCanvas_Back_button.Content = "<<";
            CreditCardsCanvas_Back_button.Content = "<<";
            BanksCanvas_Back_button.Content = "<<";
            #endregion

            #region initialize special validation textboxes
            // The password and PIN boxes are wrapped with false as the second argument. The note
            // boxes below use true and start with HideTextValue off; the HideNote settings are
            // applied later in LoadData.
            PasswordTextBox = new ConcealedTextTextBox(PasswordsCanvas_Password_textbox, false);
            CreditCardsPINTextBox = new ConcealedTextTextBox(CreditCardsCanvas_PIN_textbox, false);
            BanksPINTextBox = new ConcealedTextTextBox(BanksCanvas_PIN_textbox, false);

            PasswordsNoteTextBox = new ConcealedTextTextBox(PasswordsCanvas_Note_textbox, true) { HideTextValue = false };
            CreditCardsNoteTextBox = new ConcealedTextTextBox(CreditCardsCanvas_Note_textbox, true) { HideTextValue = false };
            BanksNoteTextBox = new ConcealedTextTextBox(BanksCanvas_Note_textbox, true) { HideTextValue = false };
            GeneralNotesNoteTextBox = new ConcealedTextTextBox(GeneralNotesCanvas_Note_textbox, true) { HideTextValue = false };
            #endregion
        }

        #region Applicaton Navigator

        /// <summary>
        /// Builds the navigator: Intro holds Data, which holds the four record screens, and
        /// General, which holds User Accounts. Only Intro is added to the tree view itself, and all
        /// three parent nodes start expanded.
        /// </summary>
        private void InitializeTriewViewControl()
        {
            AppNavigatorNodes.IntroNode = CreateCompositeTreeViewItem("Intro", "Introduction", "\uF19D");
            AppNavigatorNodes.DataNode = CreateCompositeTreeViewItem("Data", "Data", "\uF1C0");
            AppNavigatorNodes.PasswordsNode = CreateCompositeTreeViewItem("Passwords", "Passwords", "\uF084");
            AppNavigatorNodes.CreditCardsNode = CreateCompositeTreeViewItem("CreditCards", "Credit Cards", "\uF09D");
            AppNavigatorNodes.BanksNode = CreateCompositeTreeViewItem("Banks", "Banks", "\uF19C");
            AppNavigatorNodes.GeneralNotesNode = CreateCompositeTreeViewItem("GeneralNotes", "General Notes", "\uF0F6");
            AppNavigatorNodes.GeneralNode = CreateCompositeTreeViewItem("General", "General", "\uF085");
            AppNavigatorNodes.UserAccountsNode = CreateCompositeTreeViewItem("UserAccounts", "User Accounts", "\uF235");

            AppNavigatorNodes.DataNode.Items.Add(AppNavigatorNodes.PasswordsNode);
            AppNavigatorNodes.DataNode.Items.Add(AppNavigatorNodes.CreditCardsNode);
            AppNavigatorNodes.DataNode.Items.Add(AppNavigatorNodes.BanksNode);
            AppNavigatorNodes.DataNode.Items.Add(AppNavigatorNodes.GeneralNotesNode);
            AppNavigatorNodes.IntroNode.Items.Add(AppNavigatorNodes.DataNode);

            AppNavigatorNodes.GeneralNode.Items.Add(AppNavigatorNodes.UserAccountsNode);
            AppNavigatorNodes.IntroNode.Items.Add(AppNavigatorNodes.GeneralNode);
            AppNavigator_treeview.Items.Add(AppNavigatorNodes.IntroNode);

            AppNavigatorNodes.IntroNode.IsExpanded = true;
            AppNavigatorNodes.DataNode.IsExpanded = true;
            AppNavigatorNodes.GeneralNode.IsExpanded = true;

            // TreeViewItem.Selected is a bubbling routed event, so these handlers also receive
            // selections of child nodes, with the child as OriginalSource.
            AppNavigatorNodes.DataNode.Selected += DataNode_Selected;
            AppNavigatorNodes.GeneralNode.Selected += GeneralNode_Selected;
        }

        // Builds a navigator node whose header shows an icon-font (FontAwesome) glyph beside the node's text.
        private TreeViewItem CreateCompositeTreeViewItem(string NodeName, string HeaderText, string Glyph)
        {
            StackPanel HeaderPanel = new StackPanel() { Orientation = Orientation.Horizontal };

            // The glyph is drawn in the FontAwesome font family, with a right margin of 5 to keep
            // it apart from the node's text.
            HeaderPanel.Children.Add(new TextBlock()
            {
                Text = Glyph,
                FontFamily = new System.Windows.Media.FontFamily("FontAwesome"),
                Margin = new Thickness(0, 0, 5, 0),
                VerticalAlignment = VerticalAlignment.Center,
            });

            HeaderPanel.Children.Add(new TextBlock()
            {
                Text = HeaderText,
                VerticalAlignment = VerticalAlignment.Center,
            });

            // NodeName becomes the element's Name and has to be a valid XAML name, for example
            // with no spaces; the readable text, such as "Credit Cards", goes in HeaderText.
            return new TreeViewItem()
            {
                Name = NodeName,
                Header = HeaderPanel,
            };
        }
        /// <summary>
        /// Shows the General node, with User Accounts under it, only for administrators. The
        /// Contains checks stop the node from being added twice or removed when it is absent.
        /// Expansion is set again afterwards, and General is expanded only when it is shown.
        /// </summary>
        public void ConfigureTriewViewControl(bool DisplayAdministratorRelatedNodes)
        {
            if (DisplayAdministratorRelatedNodes)
            {
                if (!AppNavigatorNodes.IntroNode.Items.Contains(AppNavigatorNodes.GeneralNode)) AppNavigatorNodes.IntroNode.Items.Add(AppNavigatorNodes.GeneralNode);
            }
            else
            {
                if (AppNavigatorNodes.IntroNode.Items.Contains(AppNavigatorNodes.GeneralNode)) AppNavigatorNodes.IntroNode.Items.Remove(AppNavigatorNodes.GeneralNode);
            }

            AppNavigatorNodes.IntroNode.IsExpanded = true;
            AppNavigatorNodes.DataNode.IsExpanded = true;
            if (DisplayAdministratorRelatedNodes)
                AppNavigatorNodes.GeneralNode.IsExpanded = true;
        }
        #endregion


        #endregion
    }
}
