/*
 * Loads, saves, encrypts and synchronizes the data sets of a password manager on disk. ManageData
 * builds one manager per data set, and each keeps its serialized text in a DataItem whose Save
 * flag marks it for the next save. EncryptAndSaveConfidentialData writes the flagged plain-text
 * sets (categories, settings, shared settings and the user list) and encrypts the passwords,
 * credit cards, banks and general notes with the current user's password through SharpAESCrypt;
 * GetEncryptedData reads them back. The data files live in a folder beside the main .dps file and
 * named after it, most with the user name built into the file name, while the .dps file itself
 * holds the user list. Dialog-driven services open, copy or create main data files, and two
 * dispatcher timers drive auto-save and a 30-second sync that applies any set found newer on disk.
 * DataBeingSaved and DataBeingRead are flags shared by the save, read and sync paths so that they
 * keep out of each other's way.
 */
using System;
using System.IO;
using System.Data;
using System.Windows;
using System.Threading;
using System.Diagnostics;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;


namespace BusinessLogic
{
    /// <summary>
    /// Hub for all data handling. The main window, every data manager and every file service hang
    /// off this one instance, and each nested class receives it as its Parent and reaches its
    /// siblings through it, so the construction order below matters.
    /// </summary>
    public class ManageData
    {
        /// <summary>
        /// The main window. Nested classes reach the window's live record collections, status bar
        /// and ribbon through Parent.Parent.
        /// </summary>
        public DC_Password_Saver.MainWindow Parent;

        /// <summary>
        /// These managers hold only serialized text. The live record collections sit on the main
        /// window (Parent.Passwords.Records and the like), and each manager's Get...Data and
        /// Store...Data methods convert between that text and those collections.
        /// </summary>
        public ManagePasswordsData Passwords;
        public ManageUserAccountsData UserAccounts;
        public ManageCreditCardsData CreditCards;
        public ManageBanksData Banks;
        public ManageGeneralNotesData GeneralNotes;
        public ManageSettingsData Settings;
        public ManageIntraUserSettingsData IntraUserSettings;
        public ManageDataSynchronization DataSync;

        /// <summary>
        /// File services driven by dialogs. Each one switches MainDataFileName, so every later read
        /// and write goes to the new location.
        /// </summary>
        public SaveAsService SaveAs;
        public OpenFileService OpenFile;
        public CreateNewMainDataFileService CreateNewMainDataFile;

        /// <summary>
        /// Both timers are DispatcherTimers, so their ticks run on the dispatcher thread that built
        /// them.
        /// </summary>
        public AutoSaveTimerService AutoSaveTimer;
        public DataSyncTimerService DataSyncTimer;

        /// <summary>
        /// Path of the .dps main data file. Every data file path is derived from it, so assigning a
        /// new FullName redirects every read and write that follows.
        /// </summary>
        public DataFileNameManager MainDataFileName;

        public DataView EncryptedInfoDataView;

        /// <summary>
        /// Name and password used to build per-user file names and as the encryption password.
        /// AuthenticateUser and OpenFileService overwrite its fields in place.
        /// </summary>
        public User CurrentUser = new User();


        public ManageData(DC_Password_Saver.MainWindow ParentReference)
        {
            // Parent must be set before anything assigns MainDataFileName.FullName, because that
            // setter writes into a ribbon textbox on the window, and GetMainDataFileLocation below
            // triggers it.
            Parent = ParentReference;

            // Created before the services and before the location is read, since
            // GetMainDataFileLocation assigns its FullName and the services keep a reference to
            // this instance.
            MainDataFileName = new DataFileNameManager(this);

            SaveAs = new SaveAsService(this);
            OpenFile = new OpenFileService(this);
            CreateNewMainDataFile = new CreateNewMainDataFileService(this);

            // Runs before the existence check, which needs a path to test.
            GetMainDataFileLocation();

            // When the .dps file is missing, this creates the folder beside it and deletes any
            // files already in that folder; when the file exists, nothing is touched.
            EnsureMainDataFileExistence();

            // The data managers come after the file location is settled.
            // ManageDataSynchronization's constructor also reads, or creates, the device ID file
            // in the program folder.
            Passwords =  new ManagePasswordsData(this);
            GeneralNotes = new ManageGeneralNotesData(this);
            CreditCards = new ManageCreditCardsData(this);
            Banks = new ManageBanksData(this);
            Settings = new ManageSettingsData(this);
            IntraUserSettings = new ManageIntraUserSettingsData(this);
            UserAccounts = new ManageUserAccountsData(this);
            DataSync = new ManageDataSynchronization(this);

            // Built last because their ticks call into DataSync and the window. Building them does
            // not start them.
            AutoSaveTimer = new AutoSaveTimerService(this);
            DataSyncTimer = new DataSyncTimerService(this);
        }
        

        //********************************************************************************
        // Methods that deal with storing and getting the main data file's location
        //********************************************************************************

        public void SaveDatabaseLocation()
        {
            // Saves the current main data file path into DBFileLocation.txt in the program's
            // folder, so that the next start opens the same file. Any write failure is swallowed,
            // and the path is then simply not remembered.
            try
            {
                // The program folder comes from the running process's main module, not from the
                // working directory, so the file is found wherever the program was launched from.
                string DataFileLocation = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) +
                                          "\\DBFileLocation.txt";

                File.WriteAllText(DataFileLocation, MainDataFileName.FullName);
            }
            catch
            {
            }
        }
        

        public void GetMainDataFileLocation()
        {
            // Reads the remembered path. A missing or unreadable DBFileLocation.txt makes the
            // catch fall back to DCPasswordSaver.dps in the program folder and remember that path
            // for later starts.
            string DataFileLocation = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) +
                                      "\\DBFileLocation.txt";

            try
            {
                // The file's text is used as it stands, without trimming, so the file must hold
                // nothing but the path.
                MainDataFileName.FullName = File.ReadAllText(DataFileLocation);
            }
            catch
            {
                MainDataFileName.FullName =
                    Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) +
                    "\\DCPasswordSaver.dps";

                try
                {
                    SaveDatabaseLocation();
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Switches to DCPasswordSaverEmergencyFile.dps in the program folder, remembers it, and
        /// prepares its folder. Preparing the folder deletes any files already in it, so data from
        /// an earlier emergency set in that folder does not survive. Every failure is swallowed.
        /// </summary>
        public void CreateEmergencyMainDataFile()
        {
            try
            {
                MainDataFileName.FullName =
                    Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) +
                    "\\DCPasswordSaverEmergencyFile.dps";

                SaveDatabaseLocation();

                MainDataFileName.CreateDirectoryForEncryptedFiles();
            }
            catch
            {
            }
        }
        

        /// <summary>
        /// Checks only for the .dps file. When it is absent, the folder beside it is created and
        /// emptied, so stray data files left by an earlier set with the same name are cleared
        /// before any manager reads them. When the .dps file exists, the folder is left alone.
        /// </summary>
        public void EnsureMainDataFileExistence()
        {

            if (File.Exists(MainDataFileName.FullName) == false)
            {
                MainDataFileName.CreateDirectoryForEncryptedFiles();
            }

        }


        //********************************************************************************
        // Methods that deal with getting and storing the data
        //********************************************************************************

        public void GetEncryptedData()
        {

            // Empty out any encrypted data fields to prepare for new encrypted data to be received

            Passwords.Data.Value = "";
            // Clearing every field first means a set whose file is missing or can't be decrypted
            // ends up empty rather than keeping the previous user's or file's text.
            Passwords.Categories.Data.Value = "";
            CreditCards.Data.Value = "";
            Banks.Data.Value = "";
            GeneralNotes.Data.Value = "";
            GeneralNotes.Categories.Data.Value = "";
            Settings.Data.Value = "";

            // DataBeingRead is raised around the reads so that the sync's checks decline to apply
            // disk data meanwhile. The plain-text categories and settings are read before the
            // encrypted sets are decrypted with CurrentUser.Password. The user list and shared
            // settings are not part of this read; they come through their own RetrieveDataFromFile
            // calls.
            DataBeingRead = true;
            RetreiveRegularData();
            DecryptData();
            DataBeingRead = false;

        }


        /// <summary>
        /// Entry point for a save. A call made while a save is running is dropped, not queued, so
        /// its changes wait for the next save. With DoAsynchronously the work runs on a thread-pool
        /// thread; otherwise it runs on the caller's thread up to its first await, which comes
        /// after every file write. Being async void, the method cannot be awaited, so
        /// DataBeingSaved is the only sign that a save is still running.
        /// </summary>
        public async void EncryptAndSaveConfidentialData(bool DoAsynchronously)
        {

            // If currently storing data - quit
            if (DataBeingSaved) return;

            // Start saving data and set flag
            DataBeingSaved = true;

            if (DoAsynchronously)
            {
                await Task.Run(() => ImplementEncryptAndSaveConfidentialData());
            }
            else await ImplementEncryptAndSaveConfidentialData();

        }


        /// <summary>
        /// Writes every flagged set, clears all Save flags, then posts the status-bar update to the
        /// UI thread. A writer that fails raises DataHasBeenChanged again on the window's
        /// collection, which is how DataWaitingToBeSaved later reports the save as pending.
        /// </summary>
        private async Task ImplementEncryptAndSaveConfidentialData()
        {

            List<string> FilesTobeSaved = new List<string>();


            // If none of the data has changed quit - this eliminates writing data unnecessarily
            if (Passwords.Data.Save == false && Passwords.Categories.Data.Save == false &&
                CreditCards.Data.Save == false &&
                Banks.Data.Save == false && GeneralNotes.Data.Save == false &&
                GeneralNotes.Categories.Data.Save == false && Settings.Data.Save == false &&
                IntraUserSettings.Data.Save == false && UserAccounts.Data.Save == false)
            {
                // The caller raised DataBeingSaved before coming here, so this early exit must
                // clear it; left set, it would block every later save and keep the sync from
                // applying data.
                DataBeingSaved = false;
                // The sync timer is restarted after the save, here as on the normal path, and only
                // when sync is switched on in the shared settings.
                if (Parent.IntraUserSettings.DataSyncActivated) DataSyncTimer.Start();
                return;
            }

            // Renames and deletions happen before any file is written, because every writer below
            // builds its path from CurrentUser.UserName. The loop then finds the current user by
            // Id, since the name is the thing that changed.
            if (UserAccounts.Data.Save)
            {
                // On a failed rename this reverts the account's name and re-serializes the list
                // into UserAccounts.Data.Value, so the user list written below matches the file
                // names actually on disk.
                UserAccounts.UpdateNamesOfUsersEncryptedFiles(Parent.UserAccounts.Records);
                UserAccounts.DeleteEncryptedFilesOfFormerUsers(Parent.UserAccounts.Records);

                // The files were renamed to the current user's new name, so this save's files are written under it too
                foreach (UserAccountInfo UserAccount in Parent.UserAccounts.Records)
                {
                    if (UserAccount.Id == CurrentUser.Id) CurrentUser.UserName = UserAccount.UserName;
                }
            }


            // Since a save now occurs synchronously, update Has...Changed collection to collapse the current collection values to when the data was saved
            Parent.UserAccounts.Records.ResetDataHasChangedFlagInRecordsAndCollection();
            // Emptied after the deletions above, so each deleted user's files are deleted only
            // once, and a deletion that failed is not tried again.
            Parent.UserAccounts.Records.DeletedUsers.Clear();


            // Save ".txt" encrypted data
            SaveRegularData();


            // Save ".aes" encrypted data
            EncryptAndSaveConfidentialData();

            // Set the Save Flag back to False
            Passwords.Data.Save = false;
            // All Save flags are cleared, even for sets whose write failed. Those sets rely on the
            // DataHasBeenChanged flag that the failing writer raised on the window's collection:
            // the next Store...Data call sees it, re-serializes the set and raises Save again.
            Passwords.Categories.Data.Save = false;
            CreditCards.Data.Save = false;
            Banks.Data.Save = false;
            GeneralNotes.Data.Save = false;
            GeneralNotes.Categories.Data.Save = false;
            Settings.Data.Save = false;
            IntraUserSettings.Data.Save = false;
            UserAccounts.Data.Save = false;


            // Indicate data is done being saved
            DataBeingSaved = false;


            // Display "Data Has Been Saved" message with background priority
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // Data that could not be written is still waiting to be saved
                Parent.StatusBarManager.DataSavingMode = DataWaitingToBeSaved ? DC_Password_Saver.MainWindow.ManageStatusBar.DataSavingValues.SavePending : DC_Password_Saver.MainWindow.ManageStatusBar.DataSavingValues.NotSaving;

                // Runs inside the posted action, on the UI thread, because it also updates the
                // user name shown in the window.
                UserAccounts.UpdateCurrentUserUserName(Parent.UserAccounts.Records);

                // Restarting the sync only after the writes keeps a sync run from reading files
                // while they are being written.
                if (Parent.IntraUserSettings.DataSyncActivated) DataSyncTimer.Start();
            }));


            await Task.Delay(0);

        }


        /// <summary>
        /// True when any of the nine collections on the window still has DataHasBeenChanged set.
        /// The chain of conditionals stops at the first true value, just as the same nine flags
        /// joined by OR would. Right after a save, true means a writer failed or an edit arrived
        /// during the save.
        /// </summary>
        public bool DataWaitingToBeSaved
        {
            get
            {
                return
                    Parent.Passwords.Records.DataHasBeenChanged ? true :
                    Parent.Passwords.Categories.DataHasBeenChanged ? true :
                    Parent.CreditCards.Records.DataHasBeenChanged ? true :
                    Parent.Banks.Records.DataHasBeenChanged ? true :
                    Parent.GeneralNotes.Records.DataHasBeenChanged ? true :
                    Parent.GeneralNotes.Categories.DataHasBeenChanged ? true :
                    Parent.Settings.DataHasBeenChanged ? true :
                    Parent.IntraUserSettings.DataHasBeenChanged ? true :
                    Parent.UserAccounts.Records.DataHasBeenChanged ? true :
           false;
            }
        }

        /// <summary>
        /// Raised by EncryptAndSaveConfidentialData and cleared by its implementation. While it is
        /// true, the Store...Data methods refuse to re-serialize, the open, save-as and create
        /// dialogs back out, and the sync declines to apply disk data. It is written on the saving
        /// thread, which may be a thread-pool thread, and read on the UI thread.
        /// </summary>
        public bool DataBeingSaved = false;
        /// <summary>
        /// Raised only by GetEncryptedData, around its file reads.
        /// </summary>
        public bool DataBeingRead = false;


        /// <summary>
        /// Writes the plain-text sets whose Save flag is up. A set whose Value is null or empty is
        /// skipped, so its earlier file stays on disk unchanged. Categories and settings go to
        /// per-user files in the data folder, the user list goes into the .dps file itself, and the
        /// shared settings go to one file that all users share.
        /// </summary>
        private void SaveRegularData()
        {

            if (Passwords.Categories.Data.Save == true)
            {
                if (string.IsNullOrEmpty(Passwords.Categories.Data.Value) == false)
                {
                    SavePasswordsCategoriesData();
                }
            }

            if (GeneralNotes.Categories.Data.Save == true)
            {
                if (string.IsNullOrEmpty(GeneralNotes.Categories.Data.Value) == false)
                {
                    SaveGeneralNotesCategoriesData();
                }
            }

            if (UserAccounts.Data.Save == true)
            {
                if (string.IsNullOrEmpty(UserAccounts.Data.Value) == false)
                {
                    SaveUserAccountsData();
                }
            }

            if (Settings.Data.Save == true)
            {
                if (string.IsNullOrEmpty(Settings.Data.Value) == false)
                {
                    SaveSettingsData();
                }
            }

            if (IntraUserSettings.Data.Save == true)
            {
                if (string.IsNullOrEmpty(IntraUserSettings.Data.Value) == false)
                {
                    SaveIntraUserSettingsData();
                }
            }

        }


        private void SavePasswordsCategoriesData()
        {

            string FileName;

            // Example: for main file C:\D\Set.dps and a normalized user name ab, this gives
            // C:\D\Set\PasswordsCategories_UserName_ab.txt. RetrievePasswordsCategoriesData builds
            // the same name, so the two must change together.
            FileName= MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) + "\\" + "PasswordsCategories_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            try
            {
                File.WriteAllText(FileName, Passwords.Categories.Data.Value);
            }
            catch
            {
                // Not saved: the data stays marked as changed, so that the next save writes it
                Parent.Passwords.Categories.DataHasBeenChanged = true;
            }

        }

        private void SaveGeneralNotesCategoriesData()
        {

            string FileName;

            // UpdateNamesOfUsersEncryptedFiles finds the user's part of this name between
            // "UserName_" and the last dot, so those parts of the pattern must stay as they are.
            FileName= MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) + "\\" + "GeneralNotesCategories_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";
            
            try
            {
                File.WriteAllText(FileName, GeneralNotes.Categories.Data.Value);
            }
            catch
            {
                // Not saved: the data stays marked as changed, so that the next save writes it
                Parent.GeneralNotes.Categories.DataHasBeenChanged = true;
            }

        }


        private void SaveSettingsData()
        {

            string FileName;

            // One settings file per user. A rename moves it together with the user's other files,
            // because it carries the same "UserName_" part.
            FileName= MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) + "\\" + "Settings_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";
            
            try
            {
                File.WriteAllText(FileName, Settings.Data.Value);
            }
            catch
            {
                // Not saved: the data stays marked as changed, so that the next save writes it
                Parent.Settings.DataHasBeenChanged = true;
            }

        }



        private void SaveUserAccountsData()
        {

            try
            {
                // The user list is the content of the .dps main data file itself, written as plain
                // text. This is the only writer aimed straight at MainDataFileName.FullName, and
                // it is the text that RetrieveDataFromFile and GetDataFromFile read.
                File.WriteAllText(MainDataFileName.FullName, UserAccounts.Data.Value);
            }
            catch
            {
                // Not saved: the data stays marked as changed, so that the next save writes it
                Parent.UserAccounts.Records.DataHasBeenChanged = true;
            }

        }



        private void SaveIntraUserSettingsData()
        {

            string FileName;

            // This name has no user part, so every user of this data file shares it, and it can be
            // read before anyone logs in.
            FileName= MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) + "\\" + "IntraUserSettings.txt";

            try
            {
                File.WriteAllText(FileName, IntraUserSettings.Data.Value);
            }
            catch
            {
                // Not saved: the data stays marked as changed, so that the next save writes it
                Parent.IntraUserSettings.DataHasBeenChanged = true;
            }

        }



        /// <summary>
        /// Each confidential set goes to its encryptor only when flagged. Unlike SaveRegularData,
        /// there is no empty-value check, so a set emptied to "" is still encrypted and written,
        /// replacing the older file.
        /// </summary>
        private void EncryptAndSaveConfidentialData()
        {

            if (Passwords.Data.Save == true)
            {
                EncryptPasswordsData();
            }

            if (CreditCards.Data.Save == true)
            {
                EncryptCreditCardsData();
            }

            if (Banks.Data.Save == true)
            {
                EncryptBanksData();
            }

            if (GeneralNotes.Data.Save == true)
            {
                EncryptGeneralNotesData();
            }

        }


        /// <summary>
        /// Writes EncryptedData_Passwords_UserName_&lt;name&gt;.txt. DecryptPasswordsData reads the
        /// same name and must use the same CurrentUser.Password. The sync's auto-save calls this
        /// too, outside of a normal save.
        /// </summary>
        private void EncryptPasswordsData()
        {

            string CurrentLocationOfDataFile;
            string EncryptedDataFile;


            // Used only for the cleanup at the end of this method; nothing is written to this path
            // here.
            CurrentLocationOfDataFile = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Data.txt";

            EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) +
                "\\" + "EncryptedData_" + "Passwords_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            try
            {
                // The code below encrypts the info from memory, so that it is never written to disk unencrypted
                MemoryStream EncryptedData = new MemoryStream();
                // The text goes in as UTF-8 bytes, and DecryptPasswordsData decodes with UTF-8, so
                // the two encodings must match. WriteAllBytes replaces the whole file in one call.
                SharpAESCrypt.SharpAESCrypt.Encrypt(CurrentUser.Password, new MemoryStream(Encoding.UTF8.GetBytes(Passwords.Data.Value)), EncryptedData);
                File.WriteAllBytes(EncryptedDataFile, EncryptedData.ToArray());
            }
            catch
            {
                // Not saved: the data stays marked as changed, so that the next save writes it
                Parent.Passwords.Records.DataHasBeenChanged = true;
            }


            // Delete a "Data" file that an earlier save left in the program folder
            try
            {
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

        }


        /// <summary>
        /// Same steps as EncryptPasswordsData, for the credit card set, written to
        /// EncryptedData_CreditCards_UserName_&lt;name&gt;.txt. It is called from the normal save
        /// and from the sync's auto-save after a decryption failure.
        /// </summary>
        private void EncryptCreditCardsData()
        {

            string CurrentLocationOfDataFile;
            string EncryptedDataFile;


            CurrentLocationOfDataFile = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Data.txt";

            EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) +
                "\\" + "EncryptedData_" + "CreditCards_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            try
            {
                // The code below encrypts the info from memory, so that it is never written to disk unencrypted
                MemoryStream EncryptedData = new MemoryStream();
                // The whole set is encrypted in memory and only the cipher bytes reach the disk. A
                // failure on the way re-marks the window's credit card records as changed.
                SharpAESCrypt.SharpAESCrypt.Encrypt(CurrentUser.Password, new MemoryStream(Encoding.UTF8.GetBytes(CreditCards.Data.Value)), EncryptedData);
                File.WriteAllBytes(EncryptedDataFile, EncryptedData.ToArray());
            }
            catch
            {
                // Not saved: the data stays marked as changed, so that the next save writes it
                Parent.CreditCards.Records.DataHasBeenChanged = true;
            }


            // Delete a "Data" file that an earlier save left in the program folder
            try
            {
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

        }



        /// <summary>
        /// Same steps for the bank set, written to EncryptedData_Banks_UserName_&lt;name&gt;.txt
        /// with the current user's password; DecryptBanksData reads it back.
        /// </summary>
        private void EncryptBanksData()
        {

            string CurrentLocationOfDataFile;
            string EncryptedDataFile;


            CurrentLocationOfDataFile = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Data.txt";

            EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) +
                "\\" + "EncryptedData_" + "Banks_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            try
            {
                // The code below encrypts the info from memory, so that it is never written to disk unencrypted
                MemoryStream EncryptedData = new MemoryStream();
                // Encrypts Banks.Data.Value as UTF-8 bytes. An empty value still produces an
                // encrypted file, so an emptied bank list replaces the old one.
                SharpAESCrypt.SharpAESCrypt.Encrypt(CurrentUser.Password, new MemoryStream(Encoding.UTF8.GetBytes(Banks.Data.Value)), EncryptedData);
                File.WriteAllBytes(EncryptedDataFile, EncryptedData.ToArray());
            }
            catch
            {
                // Not saved: the data stays marked as changed, so that the next save writes it
                Parent.Banks.Records.DataHasBeenChanged = true;
            }


            // Delete a "Data" file that an earlier save left in the program folder
            try
            {
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

        }



        /// <summary>
        /// Same steps for the general notes set, written to
        /// EncryptedData_GeneralNotes_UserName_&lt;name&gt;.txt; DecryptGeneralNotesData reads it
        /// back.
        /// </summary>
        private void EncryptGeneralNotesData()
        {

            string CurrentLocationOfDataFile;
            string EncryptedDataFile;


            CurrentLocationOfDataFile = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Data.txt";

            EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) +
                "\\" + "EncryptedData_" + "GeneralNotes_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            try
            {
                // The code below encrypts the info from memory, so that it is never written to disk unencrypted
                MemoryStream EncryptedData = new MemoryStream();
                // The encrypted bytes are held in memory until WriteAllBytes, so a failure before
                // that line leaves the earlier file as it was.
                SharpAESCrypt.SharpAESCrypt.Encrypt(CurrentUser.Password, new MemoryStream(Encoding.UTF8.GetBytes(GeneralNotes.Data.Value)), EncryptedData);
                File.WriteAllBytes(EncryptedDataFile, EncryptedData.ToArray());
            }
            catch
            {
                // Not saved: the data stays marked as changed, so that the next save writes it
                Parent.GeneralNotes.Records.DataHasBeenChanged = true;
            }


            // Delete a "Data" file that an earlier save left in the program folder
            try
            {
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

        }


        /// <summary>
        /// Writes the encrypted authentication file: user name, device ID and current time,
        /// encrypted with the current password. AuthenticateUser counts any non-empty decryption of
        /// this file as proof of the password, and the sync's auto-save reads its device ID and
        /// time. A failure here is swallowed and sets no flag, so the old file stays in place.
        /// </summary>
        public void EncryptInitialData()
        {

            string CurrentLocationOfDataFile;
            string EncryptedDataFile;


            CurrentLocationOfDataFile = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Data.txt";

            EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) +
                "\\" + "EncryptedData_" + "InitialData_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            try
            {
                UserAccounts.InitialUserData.Data =
                    CurrentUser.UserName + "\u000C" +
                    DataSync.CurrentDeviceId + "\u000C" +
                    DateTime.Now.ToString();

                // The code below encrypts the info from memory, so that it is never written to disk unencrypted
                MemoryStream EncryptedData = new MemoryStream();
                SharpAESCrypt.SharpAESCrypt.Encrypt(CurrentUser.Password, new MemoryStream(Encoding.UTF8.GetBytes(UserAccounts.InitialUserData.Data)), EncryptedData);
                File.WriteAllBytes(EncryptedDataFile, EncryptedData.ToArray());
            }
            catch
            {
            }


            // Delete a "Data" file that an earlier save left in the program folder
            try
            {
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

        }


        # region GetDataCodeMethods

        /// <summary>
        /// Loads the per-user plain-text sets. A missing file yields "", which the categories
        /// parsers turn into a single "General Data" category and the settings parser turns into
        /// defaults.
        /// </summary>
        private void RetreiveRegularData()
        {

            // The categories are read into the passwords manager's own DataItem, which the
            // categories Store and Get methods also use.
            Passwords.Categories.Data.Value = RetrievePasswordsCategoriesData();

            GeneralNotes.Categories.Data.Value = RetrieveGeneralNotesCategoriesData();

            Settings.Data.Value = RetrieveSettingsData();

        }


        /// <summary>
        /// Public because the sync also reads the file through this method. It returns "" on any
        /// read failure, so a missing file and an unreadable one look the same to the caller.
        /// </summary>
        public string RetrievePasswordsCategoriesData()
        {

            string Data = "";
            string FileName;
            string CurrentLocatedOfDirectory;

            CurrentLocatedOfDirectory = MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath);

            // Must match the name built in SavePasswordsCategoriesData, or saved categories would
            // not be found again.
            FileName = CurrentLocatedOfDirectory + "\\PasswordsCategories_UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            try
            {
                Data = File.ReadAllText(FileName);
            }
            catch
            {
            }

            return Data;

        }


        /// <summary>
        /// The general notes counterpart of RetrievePasswordsCategoriesData; it is public for the
        /// same sync use and also returns "" on any failure.
        /// </summary>
        public string RetrieveGeneralNotesCategoriesData()
        {

            string Data = "";
            string FileName;
            string CurrentLocatedOfDirectory;

            CurrentLocatedOfDirectory = MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath);

            FileName = CurrentLocatedOfDirectory + "\\GeneralNotesCategories_UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            try
            {
                Data = File.ReadAllText(FileName);
            }
            catch
            {
            }

            return Data;

        }


        /// <summary>
        /// Private, unlike the two categories readers; only RetreiveRegularData uses it, since the
        /// sync does not track settings.
        /// </summary>
        private string RetrieveSettingsData()
        {

            string Data = "";
            string FileName;
            string CurrentLocatedOfDirectory;

            CurrentLocatedOfDirectory = MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath);

            FileName = CurrentLocatedOfDirectory + "\\Settings_UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            try
            {
                Data = File.ReadAllText(FileName);
            }
            catch
            {
            }

            return Data;

        }


        /// <summary>
        /// Each decryptor returns "" on failure. The status variable is reused for every call and
        /// is not inspected here, so a set that fails to decrypt simply loads as empty text.
        /// </summary>
        private void DecryptData()
        {

            FileError DecryptionStatus;

            Passwords.Data.Value = DecryptPasswordsData(out DecryptionStatus);

            CreditCards.Data.Value = DecryptCreditCardsData(out DecryptionStatus);

            Banks.Data.Value = DecryptBanksData(out DecryptionStatus);

            GeneralNotes.Data.Value = DecryptGeneralNotesData(out DecryptionStatus);

        }


        /// <summary>
        /// Decrypts the passwords file in memory with CurrentUser.Password. The result is "" when
        /// the file is missing or decryption fails. DecryptionStatus tells the two cases apart:
        /// FileDoesNotExist for a missing file, ErrorOccurred when the failure came before
        /// decryption finished. Public so that the sync can read the current disk state.
        /// </summary>
        public string DecryptPasswordsData(out FileError DecryptionStatus)
        {

            string PasswordsInfo = "";

            string CurrentLocationOfDataFile =
                Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\DecryptedData.txt";

            string EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) + "\\" + "EncryptedData_" + "Passwords_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            bool FileWasDecrypted = false;

            DecryptionStatus = new FileError();


            try
            {
                // A missing file is not an error. This return skips the DecryptedData.txt cleanup
                // below.
                if (!File.Exists(EncryptedDataFile))
                {
                    DecryptionStatus.FileDoesNotExist = true;
                    return PasswordsInfo;
                }

                // Decrypted in memory, so that the info is never written to disk unencrypted
                MemoryStream DecryptedData = new MemoryStream();
                // The using block closes the file handle before decoding. FileWasDecrypted is set
                // only after Decrypt returns, so any exception from opening or decrypting, such as
                // a wrong password or a file busy with a concurrent save, sets ErrorOccurred.
                using (FileStream EncryptedData = File.OpenRead(EncryptedDataFile)) SharpAESCrypt.SharpAESCrypt.Decrypt(CurrentUser.Password, EncryptedData, DecryptedData);
                FileWasDecrypted = true;

                // A failure after decryption leaves ErrorOccurred false, and the returned text
                // stays "".
                PasswordsInfo = Encoding.UTF8.GetString(DecryptedData.ToArray());
            }
            catch
            {
                // If the file was not encrypted, but some other error occurred we still want to be able to write data to the file
                if (!FileWasDecrypted) DecryptionStatus.ErrorOccurred = true;
            }


            // Delete a decrypted file that an earlier read left in the program folder
            try
            {
                // This deletion runs whether or not decryption succeeded, but not after the early
                // return for a missing file.
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

            return PasswordsInfo;

        }


        /// <summary>
        /// Same steps for the credit card file. The sync calls it with its own status field, which
        /// AutoSaveCreditCardsRecordsDueToCreditCardChange and UpdateData then inspect.
        /// </summary>
        private string DecryptCreditCardsData(out FileError DecryptionStatus)
        {

            string CreditCardsInfo = "";

            string CurrentLocationOfDataFile =
                Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\DecryptedData.txt";

            string EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) + "\\" + "EncryptedData_" + "CreditCards_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            bool FileWasDecrypted = false;

            DecryptionStatus = new FileError();


            try
            {
                if (!File.Exists(EncryptedDataFile))
                {
                    DecryptionStatus.FileDoesNotExist = true;
                    return CreditCardsInfo;
                }

                // Decrypted in memory, so that the info is never written to disk unencrypted
                MemoryStream DecryptedData = new MemoryStream();
                // Decrypts straight from the file stream into memory; FileWasDecrypted marks the
                // point after which errors no longer count as decryption failures.
                using (FileStream EncryptedData = File.OpenRead(EncryptedDataFile)) SharpAESCrypt.SharpAESCrypt.Decrypt(CurrentUser.Password, EncryptedData, DecryptedData);
                FileWasDecrypted = true;

                CreditCardsInfo = Encoding.UTF8.GetString(DecryptedData.ToArray());
            }
            catch
            {
                // If the file was not encrypted, but some other error occurred we still want to be able to write data to the file
                if (!FileWasDecrypted) DecryptionStatus.ErrorOccurred = true;
            }


            // Delete a decrypted file that an earlier read left in the program folder
            try
            {
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

            return CreditCardsInfo;

        }



        /// <summary>
        /// Same steps for the bank file; the status reports a missing file separately from a failed
        /// decryption.
        /// </summary>
        private string DecryptBanksData(out FileError DecryptionStatus)
        {

            string BanksInfo = "";

            string CurrentLocationOfDataFile =
                Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\DecryptedData.txt";

            string EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) + "\\" + "EncryptedData_" + "Banks_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            bool FileWasDecrypted = false;

            DecryptionStatus = new FileError();


            try
            {
                if (!File.Exists(EncryptedDataFile))
                {
                    DecryptionStatus.FileDoesNotExist = true;
                    return BanksInfo;
                }

                // Decrypted in memory, so that the info is never written to disk unencrypted
                MemoryStream DecryptedData = new MemoryStream();
                // The password is CurrentUser.Password at the moment of the call. If it has just
                // changed, a file encrypted under the old one fails here, which is the case the
                // sync's auto-save handles.
                using (FileStream EncryptedData = File.OpenRead(EncryptedDataFile)) SharpAESCrypt.SharpAESCrypt.Decrypt(CurrentUser.Password, EncryptedData, DecryptedData);
                FileWasDecrypted = true;

                BanksInfo = Encoding.UTF8.GetString(DecryptedData.ToArray());
            }
            catch
            {
                // If the file was not encrypted, but some other error occurred we still want to be able to write data to the file
                if (!FileWasDecrypted) DecryptionStatus.ErrorOccurred = true;
            }


            // Delete a decrypted file that an earlier read left in the program folder
            try
            {
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

            return BanksInfo;

        }



        /// <summary>
        /// Same steps for the general notes file. Any failure yields "", which GetGeneralNotesData
        /// turns into an empty collection.
        /// </summary>
        private string DecryptGeneralNotesData(out FileError DecryptionStatus)
        {

            string GeneralNotesInfo = "";

            string CurrentLocationOfDataFile =
                Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\DecryptedData.txt";

            string EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) + "\\" + "EncryptedData_" + "GeneralNotes_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            bool FileWasDecrypted = false;

            DecryptionStatus = new FileError();


            try
            {
                if (!File.Exists(EncryptedDataFile))
                {
                    DecryptionStatus.FileDoesNotExist = true;
                    return GeneralNotesInfo;
                }

                // Decrypted in memory, so that the info is never written to disk unencrypted
                MemoryStream DecryptedData = new MemoryStream();
                // Decryption happens only in memory; the notes never pass through an unencrypted
                // file.
                using (FileStream EncryptedData = File.OpenRead(EncryptedDataFile)) SharpAESCrypt.SharpAESCrypt.Decrypt(CurrentUser.Password, EncryptedData, DecryptedData);
                FileWasDecrypted = true;

                GeneralNotesInfo = Encoding.UTF8.GetString(DecryptedData.ToArray());
            }
            catch
            {
                // If the file was not encrypted, but some other error occurred we still want to be able to write data to the file
                if (!FileWasDecrypted) DecryptionStatus.ErrorOccurred = true;
            }


            // Delete a decrypted file that an earlier read left in the program folder
            try
            {
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

            return GeneralNotesInfo;

        }


        /// <summary>
        /// Decrypts the authentication file written by EncryptInitialData. AuthenticateUser only
        /// tests whether the result is non-empty, and the sync parses it to find which device wrote
        /// it and when.
        /// </summary>
        private string DecryptInitialData(out FileError DecryptionStatus)
        {

            string InitialData = "";

            string CurrentLocationOfDataFile =
                Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\DecryptedData.txt";

            string EncryptedDataFile =
                MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) +
                "\\" + "EncryptedData_" + "InitialData_" + "UserName_" + StringFunctions.NormalizeStringValue(CurrentUser.UserName) + ".txt";

            bool FileWasDecrypted = false;

            DecryptionStatus = new FileError();


            try
            {
                if (!File.Exists(EncryptedDataFile))
                {
                    DecryptionStatus.FileDoesNotExist = true;
                    return InitialData;
                }

                // Decrypted in memory, so that the info is never written to disk unencrypted
                MemoryStream DecryptedData = new MemoryStream();
                // A wrong password makes this throw, so the result stays "" and ErrorOccurred is
                // set. UpdateData treats that as the signal to log the user out.
                using (FileStream EncryptedData = File.OpenRead(EncryptedDataFile)) SharpAESCrypt.SharpAESCrypt.Decrypt(CurrentUser.Password, EncryptedData, DecryptedData);
                FileWasDecrypted = true;

                InitialData = Encoding.UTF8.GetString(DecryptedData.ToArray());
            }
            catch
            {
                // If the file was not encrypted, but some other error occurred we still want to be able to write data to the file
                if (!FileWasDecrypted) DecryptionStatus.ErrorOccurred = true;
            }


            // Delete a decrypted file that an earlier read left in the program folder
            try
            {
                File.Delete(CurrentLocationOfDataFile);
            }
            catch
            {
            }

            return InitialData;

        }


        #endregion GetDataCodeMethods
        #region AutoSaveTimerService

        /// <summary>
        /// Auto-save. Every five minutes, on the dispatcher thread that built the timer, a tick
        /// asks the main window's StoreData for an automatic save in the foreground, unless
        /// DisableAutoSave is set. The constructor only wires Tick and Interval; nothing happens
        /// until the timer is started.
        /// </summary>
        public class AutoSaveTimerService
        {
            public ManageData Parent;

            public System.Windows.Threading.DispatcherTimer AutoSaveTimer = new System.Windows.Threading.DispatcherTimer();
            /// <summary>
            /// Raised by Open, Save As and Create New for as long as their dialogs and file
            /// switching run, and lowered again on every exit path, so a tick can't save while
            /// MainDataFileName is being changed.
            /// </summary>
            public bool DisableAutoSave = false;

            public AutoSaveTimerService(ManageData ParentReference)
            {
                AutoSaveTimer.Tick += new EventHandler(Timer_Tick);
                // Hours, minutes, seconds: 0, 5, 0 makes a five-minute interval.
                AutoSaveTimer.Interval = new System.TimeSpan(0, 5, 0);

                Parent = ParentReference;
            }


            void Timer_Tick(object sender, EventArgs e)
            {
                // Both arguments are named at the call; SaveInBackground false keeps the save on
                // the UI thread that runs the tick.
                if (DisableAutoSave == false) Parent.Parent.StoreData(AutoDataSave: true, SaveInBackground: false);
            }
        }

        #endregion AutoSaveTimerService

        #region DataSyncTimerService

        /// <summary>
        /// Sync timer. Every 30 seconds a tick starts one sync run unless the previous one is still
        /// going. DataCurrentlyBeingProcessed is raised here and cleared by the sync's UI-thread
        /// callback at the end of the run, so runs never overlap.
        /// </summary>
        public class DataSyncTimerService
        {
            public ManageData Parent;

            private System.Windows.Threading.DispatcherTimer Timer = new System.Windows.Threading.DispatcherTimer();
            public bool DataCurrentlyBeingProcessed = false;

            public DataSyncTimerService(ManageData ParentReference)
            {
                Timer.Tick += new EventHandler(Timer_Tick);
                // Hours, minutes, seconds: 0, 0, 30 makes a 30-second interval.
                Timer.Interval = new System.TimeSpan(0, 0, 30);

                Parent = ParentReference;
            }


            void Timer_Tick(object sender, EventArgs e)
            {
                // SynchronizeData returns at its first await, long before the run ends, so this
                // flag, not the call, marks a run in progress.
                if (DataCurrentlyBeingProcessed == false)
                {
                    DataCurrentlyBeingProcessed = true;
                    Parent.DataSync.SynchronizeData();
                }
            }


            /// <summary>
            /// Called by the window when sync is switched off or during work that must not be
            /// interrupted; a stopped timer fires no ticks.
            /// </summary>
            public void Stop()
            {
                Timer.Stop();
            }


            /// <summary>
            /// Called after each save when DataSyncActivated is set, so sync resumes only once the
            /// files are written.
            /// </summary>
            public void Start()
            {
                Timer.Start();
            }
        }

        #endregion DataSyncTimerService


        #region OpenFileService

        /// <summary>
        /// Switches the application to another .dps file. The path is changed first so that the
        /// user list and shared settings are read from the new file; the current user is then
        /// authenticated against it, silently with the current name and password or else through
        /// the password dialog. On any failure, RestoreDatabaseSettings returns to the previous
        /// file and user.
        /// </summary>
        public class OpenFileService
        {
            public ManageData Parent;

            /// <summary>
            /// Copy of the user taken before authentication. AuthenticateUser overwrites
            /// CurrentUser's name and password, and RestoreDatabaseSettings copies this back when
            /// the switch fails.
            /// </summary>
            private User CurrentUserDataStore;


            public OpenFileService(ManageData ParentReference)
            {
                Parent = ParentReference;
            }


            public void Open()
            {

                // Auto-save is held off for the whole open, so a tick can't write the current data
                // into the new file's paths while FullName points there. Every return path below
                // lowers the flag again.
                Parent.AutoSaveTimer.DisableAutoSave = true;

                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".dps";
                dlg.Filter = "Application Data Files (.dps)|*.dps";

                string DataFileNameStore;

                

                // Display OpenFileDialog by calling ShowDialog method 
                Nullable<bool> result = dlg.ShowDialog();

                // ShowDialog returns a nullable bool, and only true (OK) goes on; a cancel or
                // close returns null or false and falls through to re-enabling auto-save.
                if (result == true)
                {
                    // If new data is being saved pop up a message indicating that, and return
                    if (Parent.DataBeingSaved)
                    {
                        // The dialog has already closed at this point, so the user picks the file
                        // again once the save ends.
                        Parent.Parent.IndicateDataBeingSavedInBackground();

                        Parent.AutoSaveTimer.DisableAutoSave = false;
                        return;
                    }


                    // If the user somehow tries to open the same data file, just exit
                    if (String.Equals(dlg.FileName, Parent.MainDataFileName.FullName, StringComparison.OrdinalIgnoreCase))
                    {
                        TryingToOpenSameDataFileCurrentlyInMessagePrompt();

                        Parent.AutoSaveTimer.DisableAutoSave = false;
                        return;
                    }


                    // Store previous file names
                    DataFileNameStore = Parent.MainDataFileName.FullName;

                    // Set the main file name to the new value
                    Parent.MainDataFileName.FullName = dlg.FileName;

                    // Save the current user data in case we need to restore it
                    CurrentUserDataStore = Parent.CurrentUser.CopyObject();


                    // Authenticate current user to new file
                    if (Parent.UserAccounts.RetrieveDataFromFile() == true)
                    {
                        // Tries the current name and password against the new file. That needs an
                        // initial-data file under this user's name in the new file's folder, a
                        // password that decrypts it, and this user name in the new file's user
                        // list.
                        if (Parent.UserAccounts.AuthenticateUser(Parent.CurrentUser.UserName, Parent.CurrentUser.Password) ==
                            ManageUserAccountsData.Authentication.UserAuthenticated)
                        {
                            OpenDatabase(DataFileNameStore);
                        }
                        else
                        {
                            // Call Password Dialog
                            DC_Password_Saver.PasswordDialog PasswordDialog = new DC_Password_Saver.PasswordDialog();
                            // Owned by the main window, so it shows modally above it. The dialog
                            // itself carries out the authentication and reports the result through
                            // UserAuthenticated.
                            PasswordDialog.Owner = Parent.Parent;

                            PasswordDialog.Initialize();
                            PasswordDialog.ShowDialog();

                            // The earlier path is passed on, so either branch can return to the
                            // previous file.
                            if (PasswordDialog.UserAuthenticated == true) OpenDatabase(DataFileNameStore);
                            else RestoreDatabaseSettings(DataFileNameStore);
                        }
                    }
                    else
                    {
                        // RetrieveDataFromFile returns false when the file could not be read or
                        // held no text, so the file can't be a usable data file.
                        InvalidFileMessagePrompt();
                        RestoreDatabaseSettings(DataFileNameStore);
                    }
                }

                Parent.AutoSaveTimer.DisableAutoSave = false;

            }


            /// <summary>
            /// Loads the new file's user list and shared settings into the window, going back to
            /// the old file if either fails to parse, then loads the data sets and resets the view.
            /// SaveDatabaseLocation runs last, so the new path is remembered only after every step
            /// has succeeded; any exception restores the old file.
            /// </summary>
            private void OpenDatabase(string DataFileNameStore)
            {

                try
                {
                    UserAccountInfoRecords UserAccountsInfo;
                    ManageIntraUserSettingsData.IntraUserSettingsInfo IntraUserSettingsInfo;
                    bool ErrorAccessingData;

                    // UserAccounts.Data.Value already holds the new file's text, read by Open and
                    // read again by AuthenticateUser, so this parses without touching the disk.
                    UserAccountsInfo = Parent.UserAccounts.GetUserAccountsData(out ErrorAccessingData);
                    if (ErrorAccessingData == false) Parent.Parent.UserAccounts.Records = UserAccountsInfo;
                    else
                    {
                        DC_Password_Saver.CustomMessageBox.Selection Selection = TryingToAccessIncompatibleVersionOfDataMessagePrompt();
                        if (Selection == DC_Password_Saver.CustomMessageBox.Selection.OnlineHelp) Parent.Parent.CallDataConflictOnlineHelp();
                        RestoreDatabaseSettings(DataFileNameStore);
                        return;
                    }

                    // Reads IntraUserSettings.txt from the new file's folder before parsing it.
                    Parent.IntraUserSettings.RetrieveDataFromFile();
                    IntraUserSettingsInfo = Parent.IntraUserSettings.GetSettingsData(out ErrorAccessingData);
                    if (ErrorAccessingData == false) Parent.Parent.IntraUserSettings = IntraUserSettingsInfo;
                    else
                    {
                        DC_Password_Saver.CustomMessageBox.Selection Selection = TryingToAccessIncompatibleVersionOfDataMessagePrompt();
                        if (Selection == DC_Password_Saver.CustomMessageBox.Selection.OnlineHelp) Parent.Parent.CallDataConflictOnlineHelp();
                        RestoreDatabaseSettings(DataFileNameStore);
                        return;
                    }

                    // Marks the shared settings as changed only when the default user differs,
                    // ignoring case, so the next save writes the current user as DefaultUser of
                    // the new file.
                    Parent.Parent.IntraUserSettings.UpdateDefaultUserValue(Parent.CurrentUser.UserName);
                    // Copies Id, Administrator and Owner from the new file's user list into
                    // CurrentUser, since the same name can carry different values in different
                    // files.
                    Parent.UserAccounts.SetCurrentUserObjectProperties();
                    

                    // Note: Order of the below 2 calls matters because loading data clears the passwords hide note setting back to default
                    Parent.Parent.LoadData();
                    // Runs after LoadData because, as noted above, loading resets the passwords
                    // hide-note setting.
                    Parent.Parent.Passwords.HideNoteSetting.RestoreButtonSetting();

                    
                    // Reset the application
                    Parent.Parent.DataBeingDisplayed = DC_Password_Saver.MainWindow.DisplayableData.Passwords;

                    Parent.Parent.AppNavigatorNodes.PasswordsNode.IsSelected = true;

                    Parent.Parent.UserDataDisplay.UserName = Parent.CurrentUser.UserName;
                    // Looks the user up by name in the freshly loaded list to show that file's
                    // roles.
                    Parent.Parent.UserDataDisplay.Roles = Parent.Parent.UserAccounts.Records.GetRecord(Parent.CurrentUser.UserName).GetRoles(true);

                    Parent.SaveDatabaseLocation();
                }
                catch
                {
                    ErrorEncounteredAccessingDataMessagePrompt();
                    RestoreDatabaseSettings(DataFileNameStore);
                }

            }


            /// <summary>
            /// Puts back the previous path and user, then reads the previous file's user list and
            /// shared settings into the window again and reloads. This is needed because Open's
            /// reads replaced UserAccounts.Data.Value and IntraUserSettings.Data.Value with the new
            /// file's text. Parse errors are ignored here.
            /// </summary>
            private void RestoreDatabaseSettings(string DataFileNameStore)
            {

                // Assigning FullName also puts the old path back into the ribbon textbox.
                Parent.MainDataFileName.FullName = DataFileNameStore;

                // Copies field by field into the same CurrentUser object, so every holder of that
                // reference sees the restored user.
                Parent.CurrentUser.ResetObjectProperties(CurrentUserDataStore);


                // I need to reset user account data also, so when I try to access a file correctly, it picks up the current file's name
                bool ErrorAccessingData;

                Parent.UserAccounts.RetrieveDataFromFile();
                Parent.Parent.UserAccounts.Records = Parent.UserAccounts.GetUserAccountsData(out ErrorAccessingData);


                // I need to reset the settings info also, so when I try to access a file correctly, it picks up the current file's name
                Parent.IntraUserSettings.RetrieveDataFromFile();
                Parent.Parent.IntraUserSettings = Parent.IntraUserSettings.GetSettingsData(out ErrorAccessingData);


                Parent.Parent.IntraUserSettings.UpdateDefaultUserValue(Parent.CurrentUser.UserName);


                Parent.Parent.LoadData();
                

                Parent.Parent.DataBeingDisplayed = DC_Password_Saver.MainWindow.DisplayableData.Passwords;

                Parent.Parent.AppNavigatorNodes.PasswordsNode.IsSelected = true;

                Parent.Parent.UserDataDisplay.UserName = Parent.CurrentUser.UserName;
                Parent.Parent.UserDataDisplay.Roles = Parent.Parent.UserAccounts.Records.GetRecord(Parent.CurrentUser.UserName).GetRoles(true);

                // Writes the restored path again, so a later start opens the file that is actually
                // in use.
                Parent.SaveDatabaseLocation();

            }


            /// <summary>
            /// Modal warning owned by the main window; it returns once the user closes it.
            /// </summary>
            private void InvalidFileMessagePrompt()
            {
                string MessageString = "The file you are trying to open is invalid.";

                DC_Password_Saver.CustomMessageBox MessageWindow = new DC_Password_Saver.CustomMessageBox();
                MessageWindow.Owner = Parent.Parent;
                MessageWindow.Message = MessageString;
                MessageWindow.Caption = "Database File Invalid";
                MessageWindow.Buttons = DC_Password_Saver.CustomMessageBox.MessageBoxButton.OK;
                MessageWindow.Image = DC_Password_Saver.CustomMessageBox.MessageBoxImage.Warning;


                MessageWindow.ShowDialog();
            }


            private void UnableToAuthenticateUserMessagePrompt()
            {
                string MessageString = "Unable to authenticate you to access this database file.";

                DC_Password_Saver.CustomMessageBox MessageWindow = new DC_Password_Saver.CustomMessageBox();
                MessageWindow.Owner = Parent.Parent;
                MessageWindow.Message = MessageString;
                MessageWindow.Caption = "Unable To Authenticate User";
                MessageWindow.Buttons = DC_Password_Saver.CustomMessageBox.MessageBoxButton.OK;
                MessageWindow.Image = DC_Password_Saver.CustomMessageBox.MessageBoxImage.Warning;


                MessageWindow.ShowDialog();
            }


            /// <summary>
            /// Shown when any step of OpenDatabase throws, just before the previous file is
            /// restored.
            /// </summary>
            private void ErrorEncounteredAccessingDataMessagePrompt()
            {
                string MessageString = "An error was encountered while trying to access data in the database file.";

                DC_Password_Saver.CustomMessageBox MessageWindow = new DC_Password_Saver.CustomMessageBox();
                MessageWindow.Owner = Parent.Parent;
                MessageWindow.Message = MessageString;
                MessageWindow.Caption = "Error Encountered Accessing Data";
                MessageWindow.Buttons = DC_Password_Saver.CustomMessageBox.MessageBoxButton.OK;
                MessageWindow.Image = DC_Password_Saver.CustomMessageBox.MessageBoxImage.Warning;


                MessageWindow.ShowDialog();
            }


            /// <summary>
            /// Shown when the chosen file is the one already open; the dialog is modal and returns
            /// after OK.
            /// </summary>
            private void TryingToOpenSameDataFileCurrentlyInMessagePrompt()
            {
                string MessageString = "You are trying to open the same database file you are currently in. Please try opening another file.";

                DC_Password_Saver.CustomMessageBox MessageWindow = new DC_Password_Saver.CustomMessageBox();
                MessageWindow.Owner = Parent.Parent;
                MessageWindow.Message = MessageString;
                MessageWindow.Caption = "Trying To Open File You Are In";
                MessageWindow.Buttons = DC_Password_Saver.CustomMessageBox.MessageBoxButton.OK;
                MessageWindow.Image = DC_Password_Saver.CustomMessageBox.MessageBoxImage.Warning;


                MessageWindow.ShowDialog();
            }


            /// <summary>
            /// Returns the button chosen. OpenDatabase opens the online help only when OnlineHelp
            /// is picked, and restores the previous file either way.
            /// </summary>
            private DC_Password_Saver.CustomMessageBox.Selection TryingToAccessIncompatibleVersionOfDataMessagePrompt()
            {
                string MessageString =
                    "The data you are trying to access cannot be read. Please ensure that you are trying to access version 1 data for the RALNEZO Password And Encrypted Data Manager.\n\nSee Online Help for more information.";

                DC_Password_Saver.CustomMessageBox MessageWindow = new DC_Password_Saver.CustomMessageBox();
                MessageWindow.Owner = Parent.Parent;
                MessageWindow.Message = MessageString;
                MessageWindow.Caption = "Trying To Access Incompatible Data";
                MessageWindow.Buttons = DC_Password_Saver.CustomMessageBox.MessageBoxButton.OnlineHelpOK;
                MessageWindow.Image = DC_Password_Saver.CustomMessageBox.MessageBoxImage.Warning;
                MessageWindow.WideWindow = true;


                MessageWindow.ShowDialog();
                return MessageWindow.SelectionResult;
            }
        }

        #endregion OpenFileService

        #region SaveAsService

        /// <summary>
        /// Copies the current data set to a new .dps path and switches to it. It records the old
        /// path, points MainDataFileName at the chosen file, prepares an empty folder beside it,
        /// writes the user list and shared settings there, copies every .txt data file across from
        /// the old folder, remembers the new location and saves once more. The old file and folder
        /// stay in place.
        /// </summary>
        public class SaveAsService
        {
            public ManageData Parent;

            /// <summary>
            /// A second DataFileNameManager. Setting its FullName also writes the ribbon textbox,
            /// which the following assignment to MainDataFileName.FullName then overwrites with the
            /// new path, so that order must stay.
            /// </summary>
            private DataFileNameManager PreviousDataFileName;


            public SaveAsService(ManageData ParentReference)
            {
                Parent = ParentReference;

                PreviousDataFileName = new DataFileNameManager(Parent);
            }


            public void Save()
            {

                // Auto-save stays off from the dialog until the copy ends, and is lowered again on
                // each return path below.
                Parent.AutoSaveTimer.DisableAutoSave = true;

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                // Default name offered in the dialog; DefaultExt adds .dps when the user types a
                // name without an extension.
                dlg.FileName = "DCPasswordSaver"; // Default file name
                dlg.DefaultExt = ".dps"; // Default file extension
                dlg.Filter = "Application Data Files (.dps)|*.dps"; // Filter files by extension

                bool? result = dlg.ShowDialog();

                if (result == true)
                {
                    // If new data is being saved pop up a message indicating that, and return
                    if (Parent.DataBeingSaved)
                    {
                        Parent.Parent.IndicateDataBeingSavedInBackground();

                        Parent.AutoSaveTimer.DisableAutoSave = false;
                        return;
                    }


                    // If the user somehow tries to save the info in the current file to itself just exit
                    if (String.Equals(dlg.FileName, Parent.MainDataFileName.FullName, StringComparison.OrdinalIgnoreCase))
                    {
                        TryingToSaveDataFileToItselfPrompt();

                        Parent.AutoSaveTimer.DisableAutoSave = false;
                        return;
                    }


                    // Set the main file name to the new value
                    PreviousDataFileName.FullName = Parent.MainDataFileName.FullName;
                    Parent.MainDataFileName.FullName = dlg.FileName;

                    // Creates the new folder and deletes any files already in it, so data left
                    // there by an earlier set with the same name can't mix with the copy.
                    Parent.MainDataFileName.CreateDirectoryForEncryptedFiles();
                    SaveAllData();
                }

                Parent.AutoSaveTimer.DisableAutoSave = false;

            }


            /// <summary>
            /// The first store writes the user list into the new .dps file and the shared settings
            /// into the new folder. The copy then brings the per-user and encrypted .txt files
            /// across, overwriting files of the same name. The location is remembered next, and a
            /// final store saves anything still flagged.
            /// </summary>
            private void SaveAllData()
            {

                InitiateSavingOfUserAndSettingsData();
                CopyDataFilesToNewDirectory();
                Parent.SaveDatabaseLocation();
                Parent.Parent.StoreData(true, SaveInBackground: false);

            }



            private void InitiateSavingOfUserAndSettingsData()
            {

                // Content/data should be in user accounts and settings objects, so calling this method should properly store user and settings info
                Parent.IntraUserSettings.RetrieveDataFromFile();

                Parent.Parent.IntraUserSettings.DataHasBeenChanged = true;
                // The user list lives in the .dps file itself, which the folder copy does not
                // cover, so it has to be written again under the new path.
                Parent.Parent.UserAccounts.Records.DataHasBeenChanged = true;

                Parent.Parent.StoreData(true, SaveInBackground: false);

            }


            /// <summary>
            /// Copies only top-level .txt files. Example: C:\A\Old\Settings_UserName_ab.txt becomes
            /// C:\A\New\Settings_UserName_ab.txt through the path Replace. An existing target is
            /// overwritten, and the first failure ends the copy silently.
            /// </summary>
            private void CopyDataFilesToNewDirectory()
            {

                string NewDirectory = Parent.MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath);
                string OldDirectory = PreviousDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath);


                try
                {
                    string[] FileName = Directory.GetFiles(OldDirectory, "*.txt", System.IO.SearchOption.TopDirectoryOnly);

                    foreach (string FileToBeCopied in FileName)
                    {
                        File.Copy(FileToBeCopied, FileToBeCopied.Replace(OldDirectory, NewDirectory), true);
                    }
                }
                catch
                {
                }

            }


            /// <summary>
            /// Deletes every file in the folder of the current main data file, not only data files;
            /// the first failure ends it silently.
            /// </summary>
            public void DeleteDataFilesInNewDirectoryIfPresent()
            {

                try
                {
                    DirectoryInfo Directory = new DirectoryInfo(Parent.MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath));
                    FileInfo[] FileNames = Directory.GetFiles();


                    foreach (FileInfo File in FileNames)
                    {
                        System.IO.File.Delete(File.FullName);
                    }
                }
                catch
                {
                }

            }


            private DC_Password_Saver.CustomMessageBox.Selection FileAlreadyExistsMessagePrompt()
            {
                string MessageString = "A database file with the name you specified already exists. Would you like to overwrite the file?\n\nNote: if you click Yes, the file will be overwritten; if you click No, the database data will not be saved";

                DC_Password_Saver.CustomMessageBox MessageWindow = new DC_Password_Saver.CustomMessageBox();
                MessageWindow.Owner = Parent.Parent;
                MessageWindow.Message = MessageString;
                MessageWindow.Caption = "Database File Already Exists";
                MessageWindow.Buttons = DC_Password_Saver.CustomMessageBox.MessageBoxButton.YesNo;
                MessageWindow.Image = DC_Password_Saver.CustomMessageBox.MessageBoxImage.Warning;


                MessageWindow.ShowDialog();

                return MessageWindow.SelectionResult;
            }


            /// <summary>
            /// Explains why saving onto the current file is refused; wide window for the longer
            /// text.
            /// </summary>
            private void TryingToSaveDataFileToItselfPrompt()
            {
                string MessageString = "You are trying to save your current database file onto itself. Please specify either a new name for your database file, or save your file to a new location, or do both.";

                DC_Password_Saver.CustomMessageBox MessageWindow = new DC_Password_Saver.CustomMessageBox();
                MessageWindow.Owner = Parent.Parent;
                MessageWindow.Message = MessageString;
                MessageWindow.Caption = "Trying To Save File On To Itself";
                MessageWindow.Buttons = DC_Password_Saver.CustomMessageBox.MessageBoxButton.OK;
                MessageWindow.Image = DC_Password_Saver.CustomMessageBox.MessageBoxImage.Warning;
                MessageWindow.WideWindow = true;


                MessageWindow.ShowDialog();
            }
        }

        #endregion SaveAsService


        #region CreateNewMainDataFileService

        /// <summary>
        /// Starts an empty data file for the same users. It copies every user's encrypted
        /// initial-data file so each can still log in with their own password, writes the current
        /// user list and shared settings to the new .dps file and folder, then replaces the
        /// window's passwords view and settings with fresh objects and reloads.
        /// </summary>
        public class CreateNewMainDataFileService
        {
            public ManageData Parent;

            /// <summary>
            /// Like the one in SaveAsService, it holds the old path so the initial-data files can
            /// be found after MainDataFileName has moved on.
            /// </summary>
            private DataFileNameManager PreviousDataFileName;


            public CreateNewMainDataFileService(ManageData ParentReference)
            {
                Parent = ParentReference;

                PreviousDataFileName = new DataFileNameManager(Parent);
            }


            public void CreateDatabase()
            {

                Parent.AutoSaveTimer.DisableAutoSave = true;


                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                // Default name offered in the dialog, distinct from the Save As default.
                dlg.FileName = "DCPasswordSaver1"; // Default file name
                dlg.DefaultExt = ".dps"; // Default file extension
                dlg.Filter = "Application Data Files (.dps)|*.dps"; // Filter files by extension
                dlg.Title = "Create New Main Data File";


                bool? result = dlg.ShowDialog();

                if (result == true)
                {
                    // If new data is being saved pop up a message indicating that, and return
                    if (Parent.DataBeingSaved)
                    {
                        Parent.Parent.IndicateDataBeingSavedInBackground();

                        Parent.AutoSaveTimer.DisableAutoSave = false;
                        return;
                    }


                    // Set the main file name to the new value
                    PreviousDataFileName.FullName = Parent.MainDataFileName.FullName;
                    Parent.MainDataFileName.FullName = dlg.FileName;

                    // Creates the new folder and empties it before anything is copied in.
                    Parent.MainDataFileName.CreateDirectoryForEncryptedFiles();
                    SaveData();
                    // Runs after SaveData, so the user list and shared settings are already
                    // written under the new path before the views are replaced.
                    ResetDataObjects();
                }

                Parent.AutoSaveTimer.DisableAutoSave = false;

            }


            private void SaveData()
            {

                // The authentication files are copied first, then the location is remembered, then
                // the user list and shared settings are stored.
                CopyEncryptedInitialDataFilesToNewDirectory();
                Parent.SaveDatabaseLocation();
                InitiateSavingOfUserAndSettingsData();

            }



            private void InitiateSavingOfUserAndSettingsData()
            {

                // Content/data should be in user accounts and settings objects, so calling this method should properly store user and settings info
                Parent.IntraUserSettings.RetrieveDataFromFile();

                // Both sets are marked changed so the store writes them into the new file even
                // when nothing was edited.
                Parent.Parent.IntraUserSettings.DataHasBeenChanged = true;
                Parent.Parent.UserAccounts.Records.DataHasBeenChanged = true;

                Parent.Parent.StoreData(true, SaveInBackground: false);

            }


            private void CopyEncryptedInitialDataFilesToNewDirectory()
            {

                string NewDirectory = Parent.MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath);
                string OldDirectory = PreviousDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath);


                try
                {
                    // The pattern matches every user's authentication file, for example
                    // EncryptedData_InitialData_UserName_ab.txt, so each user can log in to the
                    // new file. No other data set is carried over.
                    string[] FileName = Directory.GetFiles(OldDirectory, "EncryptedData_InitialData_UserName_*", System.IO.SearchOption.TopDirectoryOnly);

                    foreach (string FileToBeCopied in FileName)
                    {
                        File.Copy(FileToBeCopied, FileToBeCopied.Replace(OldDirectory, NewDirectory), true);
                    }
                }
                catch
                {
                }

            }



            /// <summary>
            /// Replaces the passwords view and the settings with new objects, then reloads and
            /// selects the passwords node.
            /// </summary>
            private void ResetDataObjects()
            {
                Parent.Parent.Passwords = new DC_Password_Saver.MainWindow.PasswordsCanvas(Parent.Parent);
                Parent.Parent.Settings = new ManageSettingsData.SettingsInfo();

                Parent.Parent.LoadData();

                Parent.Parent.DataBeingDisplayed = DC_Password_Saver.MainWindow.DisplayableData.Passwords;
                Parent.Parent.AppNavigatorNodes.PasswordsNode.IsSelected = true;
            }


            private DC_Password_Saver.CustomMessageBox.Selection FileAlreadyExistsMessagePrompt()
            {
                string MessageString = "A database file with the name you specified already exists. Would you like to overwrite the file?\n\nNote: if you click Yes, the file will be overwritten; if you click No, the database data will not be saved";

                DC_Password_Saver.CustomMessageBox MessageWindow = new DC_Password_Saver.CustomMessageBox();
                MessageWindow.Owner = Parent.Parent;
                MessageWindow.Message = MessageString;
                MessageWindow.Caption = "Database File Already Exists";
                MessageWindow.Buttons = DC_Password_Saver.CustomMessageBox.MessageBoxButton.YesNo;
                MessageWindow.Image = DC_Password_Saver.CustomMessageBox.MessageBoxImage.Warning;


                MessageWindow.ShowDialog();

                return MessageWindow.SelectionResult;
            }
        }

        #endregion CreateNewMainDataFileService


        #region DataFileNameManager

        /// <summary>
        /// Holds the main data file path and derives from it the folder of data files: the .dps
        /// file's name without its last four characters, in the same directory as the file.
        /// </summary>
        public class DataFileNameManager
        {
            public ManageData Parent;

            /// <summary>
            /// GetDirectoryFullPath gives the folder's full path, GetDirectoryNameOnly just its
            /// name.
            /// </summary>
            public enum GetDirectoryOptions
            {
                GetDirectoryFullPath,
                GetDirectoryNameOnly
            };



            /// <summary>
            /// Backing field; GetDirectory and GetDataFileNameOnly read it directly.
            /// </summary>
            private string full_name;

            public DataFileNameManager(ManageData ParentReference)
            {
                Parent = ParentReference;
            }


            public string FullName
            {
                get { return full_name; }
                
            // The setter writes into a WPF textbox on the main window, so assignments must happen
            // on the UI thread and only after Parent.Parent has been set.
            set
                {
                    full_name = value;
                    Parent.Parent.RibbonApplicationMenu_CurrentFileLocation_textbox.Text = full_name = value;
                }
            }
            

            /// <summary>
            /// Path.GetDirectoryName of the full name. It returns "" when that call throws, and
            /// null for a root path such as C:\ or for a null name.
            /// </summary>
            public string GetDirectory()
            {
                string Directory = "";

                try
                {
                    Directory = System.IO.Path.GetDirectoryName(full_name);
                }
                catch
                {
                }

                return Directory;
            }


            /// <summary>
            /// CreateDirectory does nothing when the folder already exists; the call after it then
            /// deletes every file in the folder. Use it only on a folder that is meant to start
            /// empty, since running it on a folder that holds a data set deletes that set.
            /// </summary>
            public void CreateDirectoryForEncryptedFiles()
            {

                // Computed before the try, so an exception from deriving the folder name reaches
                // the caller.
                string Directory = GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath);


                try
                {
                    System.IO.Directory.CreateDirectory(Directory);
                    DeleteDataFilesInNewDirectoryIfPresent();
                }
                catch
                {
                }

            }


            /// <summary>
            /// Same deletion as the public method in SaveAsService, kept private here for
            /// CreateDirectoryForEncryptedFiles. Subfolders are left alone.
            /// </summary>
            private void DeleteDataFilesInNewDirectoryIfPresent()
            {

                try
                {
                    DirectoryInfo Directory = new DirectoryInfo(GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath));
                    FileInfo[] FileNames = Directory.GetFiles();


                    foreach (FileInfo File in FileNames)
                    {
                        System.IO.File.Delete(File.FullName);
                    }
                }
                catch
                {
                }

            }


            /// <summary>
            /// Returns just the file name with its extension, or "" when Path.GetFileName throws.
            /// </summary>
            public string GetDataFileNameOnly()
            {
                string FileName = "";

                try
                {
                    FileName = System.IO.Path.GetFileName(full_name);
                }
                catch
                {
                }

                return FileName;
            }


            /// <summary>
            /// Example: C:\D\DCPasswordSaver.dps gives C:\D\DCPasswordSaver for the full path and
            /// DCPasswordSaver for the name only. Any other option value returns "".
            /// </summary>
            public string GetDirectoryOfEncryptedFiles(GetDirectoryOptions DirectoryOptions)
            {

                string EncryptedFilesDirectory = "";

                string FileName = GetDataFileNameOnly();
                // Cuts the last four characters, which assumes a four-character extension such as
                // .dps; a file name shorter than four characters makes Substring throw.
                string FileNameOnly = FileName.Substring(0, FileName.Length - 4);



                if (DirectoryOptions == GetDirectoryOptions.GetDirectoryFullPath)
                {
                    EncryptedFilesDirectory = System.IO.Path.Combine(GetDirectory(), FileNameOnly);
                }
                else if (DirectoryOptions == GetDirectoryOptions.GetDirectoryNameOnly)
                {
                    EncryptedFilesDirectory = FileNameOnly;
                }

                return EncryptedFilesDirectory;

            }
        }

        #endregion DataFileNameManager



        public struct ConnectionStringManager
        {
            public string CurrentValue, OldValue;
        }


        #region ManagePasswordsData

        public class ManagePasswordsData
        {
            public ManageData Parent;

            public DataItem Data = new DataItem();

            public ManagePasswordsCategoriesData Categories;


            public ManagePasswordsData(ManageData ParentReference)
            {
                Parent = ParentReference;

                Categories = new ManagePasswordsCategoriesData(this);
            }


            /// <summary>
            /// Parses text passed in, as the sync does with what it reads from disk, without
            /// touching Data.Value. The overload below parses Data.Value instead and rewrites it
            /// without carriage returns.
            /// </summary>
            public PasswordInfoRecords GetPasswordsData(string DelimitedData, out bool ErrorAccessingData)
            {

                PasswordInfoRecords PasswordInfo = new PasswordInfoRecords();
                ErrorAccessingData = false;


                // Empty input gives an empty collection with no error; its DateTimeOfUpdate keeps
                // the default of the records class.
                if (string.IsNullOrEmpty(DelimitedData)) return PasswordInfo;

                try
                {
                    // Carriage returns are dropped first, so no field keeps one.
                    DelimitedData = DelimitedData.Replace("\r", "");

                    PasswordInfo PasswordInfoBit;
                    string[] OneDimensionalArray = DelimitedData.Split(new char[] { '\u0007' });
                    // Seven columns in the order Name, URL, UserName, Password, Email, Categories,
                    // Note, matching the order StoreData writes.
                    string[,] PasswordInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 7);


                    int Record = PasswordInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        PasswordInfoBit = new PasswordInfo();

                        PasswordInfoBit.Name = PasswordInfoArray[Counter, 0];
                        PasswordInfoBit.URL = PasswordInfoArray[Counter, 1];
                        PasswordInfoBit.UserName = PasswordInfoArray[Counter, 2];
                        PasswordInfoBit.Password = PasswordInfoArray[Counter, 3];
                        PasswordInfoBit.Email = PasswordInfoArray[Counter, 4];
                        PasswordInfoBit.Categories = PasswordInfoArray[Counter, 5];
                        PasswordInfoBit.Note = PasswordInfoArray[Counter, 6];

                        PasswordInfo.Add(PasswordInfoBit);
                    }

                    if (!string.IsNullOrEmpty(PasswordInfoArray[Record + 1, 0])) PasswordInfo.DateTimeOfUpdate = DateTime.Parse(PasswordInfoArray[Record + 1, 0]);
                    // Cleared so that loading records does not count as an edit waiting to be
                    // saved.
                    PasswordInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return PasswordInfo;

            }

            /// <summary>
            /// Parses Data.Value, the text last loaded from the passwords file, and writes the
            /// carriage-return-free text back into it.
            /// </summary>
            public PasswordInfoRecords GetPasswordsData(out bool ErrorAccessingData)
            {

                PasswordInfoRecords PasswordInfo = new PasswordInfoRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(Data.Value)) return PasswordInfo;

                try
                {
                    Data.Value = Data.Value.Replace("\r", "");

                    PasswordInfo PasswordInfoBit;
                    string[] OneDimensionalArray = Data.Value.Split(new char[] { '\u0007' });
                    string[,] PasswordInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 7);


                    int Record = PasswordInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        PasswordInfoBit = new PasswordInfo();

                        PasswordInfoBit.Name = PasswordInfoArray[Counter, 0];
                        PasswordInfoBit.URL = PasswordInfoArray[Counter, 1];
                        PasswordInfoBit.UserName = PasswordInfoArray[Counter, 2];
                        PasswordInfoBit.Password = PasswordInfoArray[Counter, 3];
                        PasswordInfoBit.Email = PasswordInfoArray[Counter, 4];
                        PasswordInfoBit.Categories = PasswordInfoArray[Counter, 5];
                        PasswordInfoBit.Note = PasswordInfoArray[Counter, 6];

                        PasswordInfo.Add(PasswordInfoBit);
                    }

                    if (!string.IsNullOrEmpty(PasswordInfoArray[Record + 1, 0])) PasswordInfo.DateTimeOfUpdate = DateTime.Parse(PasswordInfoArray[Record + 1, 0]);
                    PasswordInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return PasswordInfo;

            }

            private string[,] Convert1DArrayTo2DArray(string[] OneDimenionalArray, int NumberOfColumnsOfData)
            {

                int NumberOfOneDimensionalArrayRows = OneDimenionalArray.GetUpperBound(0) + 1;
                string EachRowData;
                int Pos;

                string[,] TwoDimensionalArray = new string[NumberOfOneDimensionalArrayRows, NumberOfColumnsOfData];


                for (int Rows = 0; Rows <= NumberOfOneDimensionalArrayRows - 1; Rows++)
                {
                    EachRowData = OneDimenionalArray[Rows];

                    for (int Cols = 0; Cols <= NumberOfColumnsOfData - 1; Cols++)
                    {
                        Pos = EachRowData.IndexOf("\u000C");
                        if (Pos < 0)
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData;
                        }
                        else
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData.Substring(0, Pos);
                            EachRowData = EachRowData.Substring(Pos + 1, EachRowData.Length - (Pos + 1));
                        }
                    }
                }

                return TwoDimensionalArray;

            }


            /// <summary>
            /// Serializes only when the collection reports a change and no save is running. A
            /// skipped call leaves the change flag up, so a later call still picks the change up.
            /// </summary>
            public void StorePasswordsData(PasswordInfoRecords PasswordsData)
            {
                if (PasswordsData.DataHasBeenChanged && Parent.DataBeingSaved == false)
                {
                    StoreData(PasswordsData);
                }
            }


            private void StoreData(PasswordInfoRecords PasswordsData)
            {

                // An empty collection becomes "" with no time, yet Save is raised, so the next
                // save encrypts the empty text and replaces the older file.
                if (PasswordsData.Count == 0)
                {
                    Data.Value = "";
                    PasswordsData.DataHasBeenChanged = false;
                    Data.Save = true;
                    return;
                }

                string Info = "";


                foreach (PasswordInfo PasswordInfo in PasswordsData)
                {
                    Info += PasswordInfo.Name + "\u000C" +
                            PasswordInfo.URL + "\u000C" +
                            PasswordInfo.UserName + "\u000C" +
                            PasswordInfo.Password + "\u000C" +
                            PasswordInfo.Email + "\u000C" +
                            PasswordInfo.Categories + "\u000C" +
                            PasswordInfo.Note + "\u0007";
                }

                // DateTime.ToString uses the current culture, matching the DateTime.Parse in the
                // parsers.
                Data.Value = Info + PasswordsData.DateTimeOfUpdate.ToString();
                PasswordsData.DataHasBeenChanged = false;
                Data.Save = true;

            }
        }

        #endregion ManagePasswordsData

        #region ManageUserAccountsData

        /// <summary>
        /// Fields parsed from the decrypted authentication file: who wrote it, on which device, and
        /// when.
        /// </summary>
        public class InitialUserInfo  // Used in ManageInitialUserData GetData()
        {
            public string UserName, DeviceID;
            public DateTime DateTimeOfUpdate;
        }


        /// <summary>
        /// Handles the user list kept in the .dps file: parsing, serializing, authenticating a user
        /// against their encrypted initial-data file, and renaming or deleting users' files when
        /// the list changes.
        /// </summary>
        public class ManageUserAccountsData
        {
            /// <summary>
            /// MeansNotAvailableToAuthenticateUser is returned when the user has no initial-data
            /// file in this data folder; UserNotAuthenticated when the file fails to decrypt or the
            /// user is missing from the list.
            /// </summary>
            public enum Authentication
            {
                UserAuthenticated,
                UserNotAuthenticated,
                MeansNotAvailableToAuthenticateUser
            };



            public ManageData Parent;

            public DataItem Data = new DataItem();

            /// <summary>
            /// Holds the decrypted authentication text and the password used to write it.
            /// </summary>
            public ManageInitialUserData InitialUserData;


            public ManageUserAccountsData(ManageData ParentReference)
            {
                Parent = ParentReference;

                InitialUserData = new ManageInitialUserData(this);
            }


            /// <summary>
            /// Four columns: UserName, Administrator, Owner and Id. Boolean.Parse accepts "True"
            /// and "False", as written by bool.ToString, and Int32.Parse reads the Id; a value
            /// either one rejects sets ErrorAccessingData and keeps the accounts read before it.
            /// </summary>
            public UserAccountInfoRecords GetUserAccountsData(string DelimitedData, out bool ErrorAccessingData)
            {

                UserAccountInfoRecords UserAccountInfo = new UserAccountInfoRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(DelimitedData)) return UserAccountInfo;

                try
                {
                    DelimitedData = DelimitedData.Replace("\r", "");

                    UserAccountInfo UserAccountInfoBit;
                    string[] OneDimensionalArray = DelimitedData.Split(new char[] { '\u0007' });
                    string[,] UserAccountInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 4);


                    int Record = UserAccountInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        UserAccountInfoBit = new UserAccountInfo(UserAccountInfo);

                        UserAccountInfoBit.UserName = UserAccountInfoArray[Counter, 0];
                        UserAccountInfoBit.Administrator = Boolean.Parse(UserAccountInfoArray[Counter, 1]);
                        UserAccountInfoBit.Owner = Boolean.Parse(UserAccountInfoArray[Counter, 2]);
                        UserAccountInfoBit.Id = Int32.Parse(UserAccountInfoArray[Counter, 3]);

                        UserAccountInfo.Add(UserAccountInfoBit);
                    }

                    if (!string.IsNullOrEmpty(UserAccountInfoArray[Record + 1, 0])) UserAccountInfo.DateTimeOfUpdate = DateTime.Parse(UserAccountInfoArray[Record + 1, 0]);
                    UserAccountInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return UserAccountInfo;

            }


            /// <summary>
            /// Parses UserAccounts.Data.Value, the .dps text most recently read by
            /// RetrieveDataFromFile or GetDataFromFile, and writes it back without carriage
            /// returns.
            /// </summary>
            public UserAccountInfoRecords GetUserAccountsData(out bool ErrorAccessingData)
            {

                UserAccountInfoRecords UserAccountInfo = new UserAccountInfoRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(Data.Value)) return UserAccountInfo;

                try
                {
                    Data.Value = Data.Value.Replace("\r", "");

                    UserAccountInfo UserAccountInfoBit;
                    string[] OneDimensionalArray = Data.Value.Split(new char[] { '\u0007' });
                    string[,] UserAccountInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 4);


                    int Record = UserAccountInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        UserAccountInfoBit = new UserAccountInfo(UserAccountInfo);

                        UserAccountInfoBit.UserName = UserAccountInfoArray[Counter, 0];
                        UserAccountInfoBit.Administrator = Boolean.Parse(UserAccountInfoArray[Counter, 1]);
                        UserAccountInfoBit.Owner = Boolean.Parse(UserAccountInfoArray[Counter, 2]);
                        UserAccountInfoBit.Id = Int32.Parse(UserAccountInfoArray[Counter, 3]);
                        UserAccountInfo.Add(UserAccountInfoBit);
                    }

                    if (!string.IsNullOrEmpty(UserAccountInfoArray[Record + 1, 0])) UserAccountInfo.DateTimeOfUpdate = DateTime.Parse(UserAccountInfoArray[Record + 1, 0]);
                    UserAccountInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return UserAccountInfo;

            }

            /// <summary>
            /// Same splitting as in ManagePasswordsData, here used with four columns; a row with
            /// fewer fields repeats its last field into the remaining columns.
            /// </summary>
            private string[,] Convert1DArrayTo2DArray(string[] OneDimenionalArray, int NumberOfColumnsOfData)
            {

                int NumberOfOneDimensionalArrayRows = OneDimenionalArray.GetUpperBound(0) + 1;
                string EachRowData;
                int Pos;

                string[,] TwoDimensionalArray = new string[NumberOfOneDimensionalArrayRows, NumberOfColumnsOfData];


                for (int Rows = 0; Rows <= NumberOfOneDimensionalArrayRows - 1; Rows++)
                {
                    EachRowData = OneDimenionalArray[Rows];

                    for (int Cols = 0; Cols <= NumberOfColumnsOfData - 1; Cols++)
                    {
                        Pos = EachRowData.IndexOf("\u000C");
                        if (Pos < 0)
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData;
                        }
                        else
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData.Substring(0, Pos);
                            EachRowData = EachRowData.Substring(Pos + 1, EachRowData.Length - (Pos + 1));
                        }
                    }
                }

                return TwoDimensionalArray;

            }


            /// <summary>
            /// Serializes the user list into Data.Value when it has changed and no save is running;
            /// SaveUserAccountsData later writes that text into the .dps file.
            /// </summary>
            public void StoreUserAccountsData(UserAccountInfoRecords UserAccountsData)
            {
                if (UserAccountsData.DataHasBeenChanged && Parent.DataBeingSaved == false)
                {
                    StoreData(UserAccountsData);
                }
            }


            private void StoreData(UserAccountInfoRecords UserAccountsData)
            {

                if (UserAccountsData.Count == 0)
                {
                    Data.Value = "";
                    UserAccountsData.DataHasBeenChanged = false;
                    Data.Save = true;
                    return;
                }

                string Info = "";


                foreach (UserAccountInfo UserAccountInfo in UserAccountsData)
                {
                    Info += UserAccountInfo.UserName + "\u000C" +
                            UserAccountInfo.Administrator.ToString() + "\u000C" +
                            UserAccountInfo.Owner.ToString() + "\u000C" +
                            UserAccountInfo.Id.ToString() + "\u0007";
                }

                Data.Value = Info + UserAccountsData.DateTimeOfUpdate.ToString();
                UserAccountsData.DataHasBeenChanged = false;
                Data.Save = true;

            }


            /// <summary>
            /// Authenticates by trying to decrypt the user's initial-data file with the submitted
            /// password. Any non-empty result counts as success, after which the user must also be
            /// in the .dps file's user list. It changes CurrentUser's name and, once the file is
            /// found, its password, whatever the outcome.
            /// </summary>
            public Authentication AuthenticateUser(string UserName, string SubmittedPassword)
            {
                Authentication Authentication = Authentication.MeansNotAvailableToAuthenticateUser;

                // Set first because the initial-data file name is built from CurrentUser.UserName;
                // it stays set even when the method returns early.
                Parent.CurrentUser.UserName = UserName;

                string EncryptedDataFile;

                string LocatedInFile;
                FileError DecryptionStatus;

                EncryptedDataFile =
                    Parent.MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath) +
                    "\\" + "EncryptedData_" + "InitialData_" + "UserName_" + StringFunctions.NormalizeStringValue(Parent.CurrentUser.UserName) + ".txt";

                // With no initial-data file, the result stays MeansNotAvailableToAuthenticateUser
                // and the password is left untouched.
                if (!File.Exists(EncryptedDataFile)) return Authentication;


                // DecryptInitialData uses CurrentUser.Password, so it must be assigned before that
                // call; OriginalPassword keeps the same value.
                InitialUserData.OriginalPassword = Parent.CurrentUser.Password = SubmittedPassword;
                InitialUserData.Data = LocatedInFile = Parent.DecryptInitialData(out DecryptionStatus);

                if (!string.IsNullOrEmpty(LocatedInFile)) Authentication = Authentication.UserAuthenticated;
                else Authentication = Authentication.UserNotAuthenticated;


                // A user who is not in the list fails even when the password decrypted the file.
                if (SetCurrentUserObjectProperties() == false) Authentication = Authentication.UserNotAuthenticated;
                return Authentication;
            }


            /// <summary>
            /// Rereads the .dps file, finds the current user by name, and copies Id, Administrator
            /// and Owner into CurrentUser. Returns false when the name is not in the list; a parse
            /// error is not reported, so only the accounts parsed before it can be found.
            /// </summary>
            public bool SetCurrentUserObjectProperties()
            {
                RetrieveDataFromFile();
                bool ErrorAccessingData;
                UserAccountInfoRecords UserAccountInfoRecords = GetUserAccountsData(out ErrorAccessingData);

                UserAccountInfo UserAccountInfo;

                UserAccountInfo = UserAccountInfoRecords.GetRecord(Parent.CurrentUser.UserName);
                if (UserAccountInfo == null) return false;

                Parent.CurrentUser.Id = UserAccountInfo.Id;
                Parent.CurrentUser.Administrator = UserAccountInfo.Administrator;
                Parent.CurrentUser.Owner = UserAccountInfo.Owner;

                return true;
            }


            /// <summary>
            /// Data.Value is replaced only when the read succeeds; a failed read leaves the earlier
            /// text. Returns true only for a successful read with non-empty text.
            /// </summary>
            public bool RetrieveDataFromFile()
            {

                string Data = "";
                string FileName;


                FileName = Parent.MainDataFileName.FullName;
            
             
                try
                {
                    this.Data.Value = Data = File.ReadAllText(FileName);
                }
                catch
                {
                }

                if (String.IsNullOrEmpty(Data)) return false;
                else return true;

            }

            /// <summary>
            /// Same read as RetrieveDataFromFile, but returns the text. The sync calls it from a
            /// worker thread, and it also replaces Data.Value as a side effect.
            /// </summary>
            public string GetDataFromFile()
            {

                string Data = "";
                string FileName;


                FileName = Parent.MainDataFileName.FullName;


                try
                {
                    this.Data.Value = Data = File.ReadAllText(FileName);
                }
                catch
                {
                }

                return Data;

            }



            /// <summary>
            /// Finds the current user by Id, since the name is what may have changed, and updates
            /// both CurrentUser and the name shown in the window.
            /// </summary>
            public void UpdateCurrentUserUserName(UserAccountInfoRecords UserAccountRecords)
            {

                foreach (UserAccountInfo UserAccount in UserAccountRecords)
                {
                    if (UserAccount.Id == Parent.CurrentUser.Id)
                    {
                        Parent.CurrentUser.UserName = UserAccount.UserName;
                        Parent.Parent.UserDataDisplay.UserName = UserAccount.UserName;
                        break;
                    }
                }

            }


            /// <summary>
            /// For each changed account whose name differs from PreviousUserName, moves every file
            /// in the data folder that carries the old name to the new name. Clearing
            /// PreviousUserName after success keeps a later save from trying the rename again.
            /// </summary>
            public void UpdateNamesOfUsersEncryptedFiles(UserAccountInfoRecords UserAccountRecords)
            {

                foreach (UserAccountInfo UserAccount in UserAccountRecords)
                {
                    // Accounts with an Id of 0 or less are skipped.
                    if (UserAccount.DataHasBeenChanged && UserAccount.Id > 0)
                    {
                        if (!string.IsNullOrEmpty(UserAccount.PreviousUserName) && UserAccount.PreviousUserName != UserAccount.UserName)
                        {
                            // Pairs of old and new full paths, kept so that the catch below can
                            // move each file back.
                            List<string[]> MovedFiles = new List<string[]>();

                            try
                            {
                                DirectoryInfo Directory = new DirectoryInfo(Parent.MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath));
                                FileInfo[] FileNames = Directory.GetFiles();


                                foreach (FileInfo File in FileNames)
                                {
                                    // The name in the file is compared with PreviousUserName after
                                    // its underscores are turned into spaces.
                                    if (GetUserNameInFileName(File.Name) == UserAccount.PreviousUserName)
                                    {
                                        string NewName;

                                        NewName = UpdateUserNameInFileName(File.Name, UserAccount.PreviousUserName, UserAccount.UserName);

                                        string FileNameToBeMoved = Path.Combine(Directory.FullName, NewName);
                                        // File.Move throws when the target already exists, which
                                        // sends control to the rollback below.
                                        System.IO.File.Move(File.FullName, FileNameToBeMoved);
                                        MovedFiles.Add(new string[] { File.FullName, FileNameToBeMoved });
                                    }
                                }

                                // The files now stand under the user's name
                                UserAccount.PreviousUserName = null;
                            }
                            catch
                            {
                                // A file could not be moved: the files moved so far go back and the user keeps the name under which
                                // the files stand, in the user list that this save writes too, so that the files are still found
                                foreach (string[] MovedFile in MovedFiles) System.IO.File.Move(MovedFile[1], MovedFile[0]);
                                UserAccount.UserName = UserAccount.PreviousUserName;
                                UserAccount.PreviousUserName = null;
                                StoreData(UserAccountRecords);
                            }
                        }
                    }
                }

            }


            /// <summary>
            /// Example: "Settings_UserName_ab_cd.txt" gives "ab cd": IndexOf finds "UserName_" at
            /// 9, plus 8 makes 17, the name starts at 18, and the last dot at 23 leaves 5
            /// characters, "ab_cd", whose underscores become spaces.
            /// </summary>
            private string GetUserNameInFileName(string FileName)
            {

                int Pos1 = FileName.IndexOf("UserName_") + 8;
                int Pos2 = FileName.LastIndexOf(".");

                string UserName = FileName.Substring(Pos1 + 1, Pos2 - Pos1 - 1);
                UserName = UserName.Replace("_", " ");

                return UserName;

            }


            /// <summary>
            /// Example: old "ab" and new "ef" turn "Settings_UserName_ab.txt" into
            /// "Settings_UserName_ef.txt". Only the part between "UserName_" and the last dot goes
            /// through Replace, so the prefix and extension stay as they were.
            /// </summary>
            private string UpdateUserNameInFileName(string FileName, string OldUserName, string NewUserName)
            {

                string OldName = StringFunctions.NormalizeStringValue(OldUserName);
                string NewName = StringFunctions.NormalizeStringValue(NewUserName);

                int Pos = FileName.IndexOf("UserName_") + 9;
                int Pos2 = FileName.LastIndexOf(".");
                FileName = FileName.Substring(0, Pos) + FileName.Substring(Pos, Pos2 - Pos).Replace(OldName, NewName) + FileName.Substring(Pos2);

                return FileName;

            }


            /// <summary>
            /// One folder listing serves every deleted user. A file is deleted when the name in it
            /// matches a deleted user's name; the first failure ends the whole pass silently.
            /// </summary>
            public void DeleteEncryptedFilesOfFormerUsers(UserAccountInfoRecords UserAccountRecords)
            {

                if (UserAccountRecords.DeletedUsers.Count > 0)
                {
                    try
                    {
                        DirectoryInfo Directory = new DirectoryInfo(Parent.MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath));
                        FileInfo[] FileNames = Directory.GetFiles();

                        foreach (UserAccountInfoRecords.DeletedUserInfo DeletedUser in UserAccountRecords.DeletedUsers)
                        {
                            foreach (FileInfo File in FileNames)
                            {
                                if (GetUserNameInFileName(File.Name) == DeletedUser.UserName)
                                {
                                    System.IO.File.Delete(File.FullName);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }

            }


            
            #region ManageInitialUserData

            public class ManageInitialUserData
            {
                public ManageUserAccountsData Parent;

                /// <summary>
                /// Set by AuthenticateUser to the decrypted text and by EncryptInitialData to the
                /// text it encrypts.
                /// </summary>
                public string Data;
                public string OriginalPassword;  // This is used when the user creates a new data file and the encrypted initial user data needs to be saved


                public ManageInitialUserData(ManageUserAccountsData ParentReference)
                {
                    Parent = ParentReference;
                }


                public InitialUserInfo GetData(string Data, out bool ErrorAccessingData)
                {

                    InitialUserInfo Info = new InitialUserInfo();
                    string[] ArrayValues = new string[3];

                    ErrorAccessingData = false;
                    if (string.IsNullOrEmpty(Data)) return Info;

                    try
                    {
                        int Pos;

                        for (int Counter = 0; Counter <= 2; Counter++)
                        {
                            Pos = Data.IndexOf("\u000C");
                            if (Pos < 0)
                            {
                                ArrayValues[Counter] = Data;
                            }
                            else
                            {
                                ArrayValues[Counter] = Data.Substring(0, Pos);
                                Data = Data.Substring(Pos + 1, Data.Length - (Pos + 1));
                            }
                        }
                    
                        Info.UserName = ArrayValues[0];
                        Info.DeviceID = ArrayValues[1];
                        Info.DateTimeOfUpdate = DateTime.Parse(ArrayValues[2]);    
                    }
                    
                    catch
                    {
                        ErrorAccessingData = true;
                    }

                    return Info;

                }
            }
            #endregion ManageInitialUserData
        }

        #endregion ManageUserAccountsData

        #region ManageCreditCardsData

        public class ManageCreditCardsData
        {
            public ManageData Parent;

            public DataItem Data = new DataItem();


            public ManageCreditCardsData(ManageData ParentReference)
            {
                Parent = ParentReference;
            }


            /// <summary>
            /// Parses text passed in, for the sync's disk read, without touching Data.Value. The
            /// eighteen columns run from Name and card number through payment type, expiry, codes,
            /// cardholder, billing address and contact details to Note.
            /// </summary>
            public CreditCardInfoRecords GetCreditCardsData(string DelimitedData, out bool ErrorAccessingData)
            {

                CreditCardInfoRecords CreditCardInfo = new CreditCardInfoRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(DelimitedData)) return CreditCardInfo;

                try
                {
                    DelimitedData = DelimitedData.Replace("\r", "");

                    CreditCardInfo CreditCardInfoBit;
                    string[] OneDimensionalArray = DelimitedData.Split(new char[] { '\u0007' });
                    string[,] CreditCardInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 18);


                    int Record = CreditCardInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        CreditCardInfoBit = new CreditCardInfo(CreditCardInfo);

                        CreditCardInfoBit.Name = CreditCardInfoArray[Counter, 0];
                        CreditCardInfoBit.CreditCardNumber = CreditCardInfoArray[Counter, 1];
                        // Column 2 holds the payment type's name, as written by StoreData, and
                        // GetPaymentType maps it back.
                        CreditCardInfoBit.PaymentType = GetPaymentType(CreditCardInfoArray[Counter, 2]);
                        CreditCardInfoBit.PaymentTypeOther = CreditCardInfoArray[Counter, 3];
                        CreditCardInfoBit.ExpirationDateMonth = CreditCardInfoArray[Counter, 4];
                        CreditCardInfoBit.ExpirationDateYear = CreditCardInfoArray[Counter, 5];
                        CreditCardInfoBit.CSC = CreditCardInfoArray[Counter, 6];
                        CreditCardInfoBit.PIN = CreditCardInfoArray[Counter, 7];
                        CreditCardInfoBit.CardholderName = CreditCardInfoArray[Counter, 8];
                        CreditCardInfoBit.BillingAddressLine1 = CreditCardInfoArray[Counter, 9];
                        CreditCardInfoBit.BillingAddressLine2 = CreditCardInfoArray[Counter, 10];
                        CreditCardInfoBit.BillingAddressLine3 = CreditCardInfoArray[Counter, 11];
                        CreditCardInfoBit.City = CreditCardInfoArray[Counter, 12];
                        CreditCardInfoBit.State = CreditCardInfoArray[Counter, 13];
                        CreditCardInfoBit.ZipCode = CreditCardInfoArray[Counter, 14];
                        CreditCardInfoBit.TelephoneNumber = CreditCardInfoArray[Counter, 15];
                        CreditCardInfoBit.Email = CreditCardInfoArray[Counter, 16];
                        CreditCardInfoBit.Note = CreditCardInfoArray[Counter, 17];

                        CreditCardInfo.Add(CreditCardInfoBit);
                    }

                    if (!string.IsNullOrEmpty(CreditCardInfoArray[Record + 1, 0])) CreditCardInfo.DateTimeOfUpdate = DateTime.Parse(CreditCardInfoArray[Record + 1, 0]);
                    CreditCardInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return CreditCardInfo;

            }


            /// <summary>
            /// Parses Data.Value, the decrypted credit card text, and writes it back without
            /// carriage returns.
            /// </summary>
            public CreditCardInfoRecords GetCreditCardsData(out bool ErrorAccessingData)
            {

                CreditCardInfoRecords CreditCardInfo = new CreditCardInfoRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(Data.Value)) return CreditCardInfo;

                try
                {
                    Data.Value = Data.Value.Replace("\r", "");

                    CreditCardInfo CreditCardInfoBit;
                    string[] OneDimensionalArray = Data.Value.Split(new char[] { '\u0007' });
                    string[,] CreditCardInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 18);


                    int Record = CreditCardInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        CreditCardInfoBit = new CreditCardInfo(CreditCardInfo);

                        CreditCardInfoBit.Name = CreditCardInfoArray[Counter, 0];
                        CreditCardInfoBit.CreditCardNumber = CreditCardInfoArray[Counter, 1];
                        CreditCardInfoBit.PaymentType = GetPaymentType(CreditCardInfoArray[Counter, 2]);
                        CreditCardInfoBit.PaymentTypeOther = CreditCardInfoArray[Counter, 3];
                        CreditCardInfoBit.ExpirationDateMonth = CreditCardInfoArray[Counter, 4];
                        CreditCardInfoBit.ExpirationDateYear = CreditCardInfoArray[Counter, 5];
                        CreditCardInfoBit.CSC = CreditCardInfoArray[Counter, 6];
                        CreditCardInfoBit.PIN = CreditCardInfoArray[Counter, 7];
                        CreditCardInfoBit.CardholderName = CreditCardInfoArray[Counter, 8];
                        CreditCardInfoBit.BillingAddressLine1 = CreditCardInfoArray[Counter, 9];
                        CreditCardInfoBit.BillingAddressLine2 = CreditCardInfoArray[Counter, 10];
                        CreditCardInfoBit.BillingAddressLine3 = CreditCardInfoArray[Counter, 11];
                        CreditCardInfoBit.City = CreditCardInfoArray[Counter, 12];
                        CreditCardInfoBit.State = CreditCardInfoArray[Counter, 13];
                        CreditCardInfoBit.ZipCode = CreditCardInfoArray[Counter, 14];
                        CreditCardInfoBit.TelephoneNumber = CreditCardInfoArray[Counter, 15];
                        CreditCardInfoBit.Email = CreditCardInfoArray[Counter, 16];
                        CreditCardInfoBit.Note = CreditCardInfoArray[Counter, 17];

                        CreditCardInfo.Add(CreditCardInfoBit);
                    }

                    if (!string.IsNullOrEmpty(CreditCardInfoArray[Record + 1, 0])) CreditCardInfo.DateTimeOfUpdate = DateTime.Parse(CreditCardInfoArray[Record + 1, 0]);
                    CreditCardInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return CreditCardInfo;

            }


            /// <summary>
            /// Maps the stored name back to the enum. Any text it does not recognize, including
            /// "Visa" and "", gives Visa.
            /// </summary>
            private CreditCardInfo.PaymentTypeOptions GetPaymentType(string PaymentTypeValue)
            {
                CreditCardInfo.PaymentTypeOptions PaymentType = CreditCardInfo.PaymentTypeOptions.Visa;

                if (PaymentTypeValue == "MasterCard") PaymentType = CreditCardInfo.PaymentTypeOptions.MasterCard;
                else if (PaymentTypeValue == "AmericanExpress") PaymentType = CreditCardInfo.PaymentTypeOptions.AmericanExpress;
                else if (PaymentTypeValue == "Discover") PaymentType = CreditCardInfo.PaymentTypeOptions.Discover;
                else if (PaymentTypeValue == "Other") PaymentType = CreditCardInfo.PaymentTypeOptions.Other;

                return PaymentType;
            }

            /// <summary>
            /// Same splitting as the other managers, used here with eighteen columns.
            /// </summary>
            private string[,] Convert1DArrayTo2DArray(string[] OneDimenionalArray, int NumberOfColumnsOfData)
            {

                int NumberOfOneDimensionalArrayRows = OneDimenionalArray.GetUpperBound(0) + 1;
                string EachRowData;
                int Pos;

                string[,] TwoDimensionalArray = new string[NumberOfOneDimensionalArrayRows, NumberOfColumnsOfData];


                for (int Rows = 0; Rows <= NumberOfOneDimensionalArrayRows - 1; Rows++)
                {
                    EachRowData = OneDimenionalArray[Rows];

                    for (int Cols = 0; Cols <= NumberOfColumnsOfData - 1; Cols++)
                    {
                        Pos = EachRowData.IndexOf("\u000C");
                        if (Pos < 0)
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData;
                        }
                        else
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData.Substring(0, Pos);
                            EachRowData = EachRowData.Substring(Pos + 1, EachRowData.Length - (Pos + 1));
                        }
                    }
                }

                return TwoDimensionalArray;

            }



            /// <summary>
            /// Serializes when the records have changed and no save is running; the sync's
            /// auto-save also calls it after raising the change flag itself.
            /// </summary>
            public void StoreCreditCardsData(CreditCardInfoRecords CreditCardsData)
            {
                if (CreditCardsData.DataHasBeenChanged && Parent.DataBeingSaved == false)
                {
                    StoreData(CreditCardsData);
                }
            }


            private void StoreData(CreditCardInfoRecords CreditCardsData)
            {

                if (CreditCardsData.Count == 0)
                {
                    Data.Value = "";
                    CreditCardsData.DataHasBeenChanged = false;
                    Data.Save = true;
                    return;
                }

                string Info = "";

                foreach (CreditCardInfo CreditCardInfo in CreditCardsData)
                {
                    // Joining the enum PaymentType into the string writes the member's name, which
                    // is the text GetPaymentType compares against.
                    Info += CreditCardInfo.Name + "\u000C" +
                            CreditCardInfo.CreditCardNumber + "\u000C" +
                            CreditCardInfo.PaymentType + "\u000C" +
                            CreditCardInfo.PaymentTypeOther + "\u000C" +
                            CreditCardInfo.ExpirationDateMonth + "\u000C" +
                            CreditCardInfo.ExpirationDateYear + "\u000C" +
                            CreditCardInfo.CSC + "\u000C" +
                            CreditCardInfo.PIN + "\u000C" +
                            CreditCardInfo.CardholderName + "\u000C" +
                            CreditCardInfo.BillingAddressLine1 + "\u000C" +
                            CreditCardInfo.BillingAddressLine2 + "\u000C" +
                            CreditCardInfo.BillingAddressLine3 + "\u000C" +
                            CreditCardInfo.City + "\u000C" +
                            CreditCardInfo.State + "\u000C" +
                            CreditCardInfo.ZipCode + "\u000C" +
                            CreditCardInfo.TelephoneNumber + "\u000C" +
                            CreditCardInfo.Email + "\u000C" +
                            CreditCardInfo.Note + "\u0007";
                }

                // The time after the last record is the value the sync compares with the in-memory
                // set to decide which copy is newer.
                Data.Value = Info + CreditCardsData.DateTimeOfUpdate.ToString();
                CreditCardsData.DataHasBeenChanged = false;
                Data.Save = true;

            }
        }

        #endregion ManageCreditCardsData

        #region ManageBanksData

        public class ManageBanksData
        {
            public ManageData Parent;

            public DataItem Data = new DataItem();


            public ManageBanksData(ManageData ParentReference)
            {
                Parent = ParentReference;
            }


            /// <summary>
            /// Parses text read from disk by the sync; empty text gives an empty collection and no
            /// error.
            /// </summary>
            public BankInfoRecords GetBanksData(string DelimitedData, out bool ErrorAccessingData)
            {

                BankInfoRecords BankInfo = new BankInfoRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(DelimitedData)) return BankInfo;

                try
                {
                    DelimitedData = DelimitedData.Replace("\r", "");

                    BankInfo BankInfoBit;
                    string[] OneDimensionalArray = DelimitedData.Split(new char[] { '\u0007' });
                    string[,] BankInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 5);


                    int Record = BankInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        BankInfoBit = new BankInfo(BankInfo);

                        BankInfoBit.Name = BankInfoArray[Counter, 0];
                        BankInfoBit.RoutingNumber = BankInfoArray[Counter, 1];
                        BankInfoBit.AccountNumber = BankInfoArray[Counter, 2];
                        BankInfoBit.PIN = BankInfoArray[Counter, 3];
                        BankInfoBit.Note = BankInfoArray[Counter, 4];

                        BankInfo.Add(BankInfoBit);
                    }

                    if (!string.IsNullOrEmpty(BankInfoArray[Record + 1, 0])) BankInfo.DateTimeOfUpdate = DateTime.Parse(BankInfoArray[Record + 1, 0]);
                    BankInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return BankInfo;

            }


            /// <summary>
            /// Parses Data.Value, the decrypted bank text, and writes it back without carriage
            /// returns.
            /// </summary>
            public BankInfoRecords GetBanksData(out bool ErrorAccessingData)
            {

                BankInfoRecords BankInfo = new BankInfoRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(Data.Value)) return BankInfo;

                try
                {
                    Data.Value = Data.Value.Replace("\r", "");

                    BankInfo BankInfoBit;
                    string[] OneDimensionalArray = Data.Value.Split(new char[] { '\u0007' });
                    string[,] BankInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 5);


                    int Record = BankInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        BankInfoBit = new BankInfo(BankInfo);

                        BankInfoBit.Name = BankInfoArray[Counter, 0];
                        BankInfoBit.RoutingNumber = BankInfoArray[Counter, 1];
                        BankInfoBit.AccountNumber = BankInfoArray[Counter, 2];
                        BankInfoBit.PIN = BankInfoArray[Counter, 3];
                        BankInfoBit.Note = BankInfoArray[Counter, 4];

                        BankInfo.Add(BankInfoBit);
                    }

                    if (!string.IsNullOrEmpty(BankInfoArray[Record + 1, 0])) BankInfo.DateTimeOfUpdate = DateTime.Parse(BankInfoArray[Record + 1, 0]);
                    BankInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return BankInfo;

            }

            /// <summary>
            /// Same splitting as the other managers, used here with five columns.
            /// </summary>
            private string[,] Convert1DArrayTo2DArray(string[] OneDimenionalArray, int NumberOfColumnsOfData)
            {

                int NumberOfOneDimensionalArrayRows = OneDimenionalArray.GetUpperBound(0) + 1;
                string EachRowData;
                int Pos;

                string[,] TwoDimensionalArray = new string[NumberOfOneDimensionalArrayRows, NumberOfColumnsOfData];


                for (int Rows = 0; Rows <= NumberOfOneDimensionalArrayRows - 1; Rows++)
                {
                    EachRowData = OneDimenionalArray[Rows];

                    for (int Cols = 0; Cols <= NumberOfColumnsOfData - 1; Cols++)
                    {
                        Pos = EachRowData.IndexOf("\u000C");
                        if (Pos < 0)
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData;
                        }
                        else
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData.Substring(0, Pos);
                            EachRowData = EachRowData.Substring(Pos + 1, EachRowData.Length - (Pos + 1));
                        }
                    }
                }

                return TwoDimensionalArray;

            }



            /// <summary>
            /// Serializes the bank records into Data.Value only when they have changed and no save
            /// is running.
            /// </summary>
            public void StoreBanksData(BankInfoRecords BanksData)
            {
                if (BanksData.DataHasBeenChanged && Parent.DataBeingSaved == false)
                {
                    StoreData(BanksData);
                }
            }


            private void StoreData(BankInfoRecords BanksData)
            {

                if (BanksData.Count == 0)
                {
                    Data.Value = "";
                    BanksData.DataHasBeenChanged = false;
                    Data.Save = true;
                    return;
                }

                string Info = "";

                foreach (BankInfo BankInfo in BanksData)
                {
                    Info += BankInfo.Name + "\u000C" +
                            BankInfo.RoutingNumber + "\u000C" +
                            BankInfo.AccountNumber + "\u000C" +
                            BankInfo.PIN + "\u000C" +
                            BankInfo.Note + "\u0007";
                }

                Data.Value = Info + BanksData.DateTimeOfUpdate.ToString();
                BanksData.DataHasBeenChanged = false;
                Data.Save = true;

            }
        }

        #endregion ManageBanksData


        #region ManageGeneralNotesData

        public class ManageGeneralNotesData
        {
            public ManageData Parent;

            public DataItem Data = new DataItem();

            public ManageGeneralNotesCategoriesData Categories;


            public ManageGeneralNotesData(ManageData ParentReference)
            {
                Parent = ParentReference;

                Categories = new ManageGeneralNotesCategoriesData(this);
            }


            public GeneralNotesInfoRecords GetGeneralNotesData(string DelimitedData, out bool ErrorAccessingData)
            {

                GeneralNotesInfoRecords GeneralNotesInfo = new GeneralNotesInfoRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(DelimitedData)) return GeneralNotesInfo;

                try
                {
                    DelimitedData = DelimitedData.Replace("\r", "");

                    GeneralNotesInfo GeneralNotesInfoBit;
                    string[] OneDimensionalArray = DelimitedData.Split(new char[] { '\u0007' });
                    string[,] GeneralNotesInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 3);


                    int Record = GeneralNotesInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        GeneralNotesInfoBit = new GeneralNotesInfo();

                        GeneralNotesInfoBit.Name = GeneralNotesInfoArray[Counter, 0];
                        GeneralNotesInfoBit.Categories = GeneralNotesInfoArray[Counter, 1];
                        GeneralNotesInfoBit.Note = GeneralNotesInfoArray[Counter, 2];

                        GeneralNotesInfo.Add(GeneralNotesInfoBit);
                    }

                    if (!string.IsNullOrEmpty(GeneralNotesInfoArray[Record + 1, 0])) GeneralNotesInfo.DateTimeOfUpdate = DateTime.Parse(GeneralNotesInfoArray[Record + 1, 0]);
                    GeneralNotesInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return GeneralNotesInfo;

            }

            /// <summary>
            /// Parses Data.Value, the decrypted general notes text, and writes it back without
            /// carriage returns.
            /// </summary>
            public GeneralNotesInfoRecords GetGeneralNotesData(out bool ErrorAccessingData)
            {

                GeneralNotesInfoRecords GeneralNotesInfo = new GeneralNotesInfoRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(Data.Value)) return GeneralNotesInfo;

                try
                {
                    Data.Value = Data.Value.Replace("\r", "");

                    GeneralNotesInfo GeneralNotesInfoBit;
                    string[] OneDimensionalArray = Data.Value.Split(new char[] { '\u0007' });
                    string[,] GeneralNotesInfoArray = Convert1DArrayTo2DArray(OneDimensionalArray, 3);


                    int Record = GeneralNotesInfoArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        GeneralNotesInfoBit = new GeneralNotesInfo();

                        GeneralNotesInfoBit.Name = GeneralNotesInfoArray[Counter, 0];
                        GeneralNotesInfoBit.Categories = GeneralNotesInfoArray[Counter, 1];
                        GeneralNotesInfoBit.Note = GeneralNotesInfoArray[Counter, 2];

                        GeneralNotesInfo.Add(GeneralNotesInfoBit);
                    }

                    if (!string.IsNullOrEmpty(GeneralNotesInfoArray[Record + 1, 0])) GeneralNotesInfo.DateTimeOfUpdate = DateTime.Parse(GeneralNotesInfoArray[Record + 1, 0]);
                    GeneralNotesInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return GeneralNotesInfo;

            }

            /// <summary>
            /// Same splitting as the other managers, used here with three columns.
            /// </summary>
            private string[,] Convert1DArrayTo2DArray(string[] OneDimenionalArray, int NumberOfColumnsOfData)
            {

                int NumberOfOneDimensionalArrayRows = OneDimenionalArray.GetUpperBound(0) + 1;
                string EachRowData;
                int Pos;

                string[,] TwoDimensionalArray = new string[NumberOfOneDimensionalArrayRows, NumberOfColumnsOfData];


                for (int Rows = 0; Rows <= NumberOfOneDimensionalArrayRows - 1; Rows++)
                {
                    EachRowData = OneDimenionalArray[Rows];

                    for (int Cols = 0; Cols <= NumberOfColumnsOfData - 1; Cols++)
                    {
                        Pos = EachRowData.IndexOf("\u000C");
                        if (Pos < 0)
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData;
                        }
                        else
                        {
                            TwoDimensionalArray[Rows, Cols] = EachRowData.Substring(0, Pos);
                            EachRowData = EachRowData.Substring(Pos + 1, EachRowData.Length - (Pos + 1));
                        }
                    }
                }

                return TwoDimensionalArray;

            }



            /// <summary>
            /// Serializes when the notes have changed and no save is running; otherwise the change
            /// flag stays up for a later call.
            /// </summary>
            public void StoreGeneralNotesData(GeneralNotesInfoRecords GeneralNotesData)
            {
                if (GeneralNotesData.DataHasBeenChanged && Parent.DataBeingSaved == false)
                {
                    StoreData(GeneralNotesData);
                }
            }


            /// <summary>
            /// An empty list gives "" but still raises Save, so the next save writes an encrypted
            /// empty set over the old file.
            /// </summary>
            private void StoreData(GeneralNotesInfoRecords GeneralNotesData)
            {

                if (GeneralNotesData.Count == 0)
                {
                    Data.Value = "";
                    GeneralNotesData.DataHasBeenChanged = false;
                    Data.Save = true;
                    return;
                }

                string Info = "";


                foreach (GeneralNotesInfo GeneralNotesInfo in GeneralNotesData)
                {
                    Info += GeneralNotesInfo.Name + "\u000C" +
                            GeneralNotesInfo.Categories + "\u000C" +
                            GeneralNotesInfo.Note + "\u0007";
                }

                Data.Value = Info + GeneralNotesData.DateTimeOfUpdate.ToString();
                GeneralNotesData.DataHasBeenChanged = false;
                Data.Save = true;

            }
        }

        #endregion ManageGeneralNotesData



        #region ManageIntraUserSettingsData

        /// <summary>
        /// Handles IntraUserSettings.txt, which all users of the data file share: the default user
        /// name and whether sync is switched on.
        /// </summary>
        public class ManageIntraUserSettingsData
        {
            public ManageData Parent;

            public DataView UsersInfoDataView;

            public DataItem Data = new DataItem();


            public ManageIntraUserSettingsData(ManageData ParentReference)
            {
                Parent = ParentReference;
            }


            // This method does not require the User to be logged in
            public string RetrieveDataFromFile()
            {
                
                string Data = "";
                string FileName;
                string CurrentLocatedOfDirectory;


                // The folder comes from the current main data file, not from any user, which is
                // why this read works before anyone has logged in.
                CurrentLocatedOfDirectory = Parent.MainDataFileName.GetDirectoryOfEncryptedFiles(DataFileNameManager.GetDirectoryOptions.GetDirectoryFullPath);

                FileName = CurrentLocatedOfDirectory + "\\" + "IntraUserSettings.txt";


                try
                {
                    // Data.Value changes only when the read succeeds; a failed read returns "" and
                    // keeps the earlier text.
                    this.Data.Value = Data = File.ReadAllText(FileName);
                }
                catch
                {
                }


                return Data;

            }


            /// <summary>
            /// Two lines: the default user, then "True" or "False" for sync. Example: "ab\nTrue"
            /// gives DefaultUser ab with sync on. Empty text gives defaults; a missing line or
            /// unparsable flag sets ErrorAccessingData.
            /// </summary>
            public IntraUserSettingsInfo GetSettingsData(out bool ErrorAccessingData)
            {

                IntraUserSettingsInfo SettingsInfo = new IntraUserSettingsInfo(this);
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(Data.Value)) return SettingsInfo;

                try
                {
                    Data.Value = Data.Value.Replace("\r", "");

                    string[] SettingsInfoArray = Data.Value.Split(new char[] { '\n' });


                    SettingsInfo.DefaultUser = SettingsInfoArray[0];
                    SettingsInfo.DataSyncActivated = Boolean.Parse(SettingsInfoArray[1]);

                    SettingsInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return SettingsInfo;

            }




            public void StoreSettingsData(IntraUserSettingsInfo SettingsData)
            {
                if (SettingsData.DataHasBeenChanged && Parent.DataBeingSaved == false)
                {
                    StoreData(SettingsData);
                }
            }


            /// <summary>
            /// Writes the two lines without a time, so the sync never compares or reloads this set.
            /// </summary>
            private void StoreData(IntraUserSettingsInfo SettingsData)
            {

                string Info = SettingsData.DefaultUser + "\n" +
                              SettingsData.DataSyncActivated.ToString();

                Data.Value = Info;
                SettingsData.DataHasBeenChanged = false;
                Data.Save = true;

            }



            /// <summary>
            /// In-memory shared settings held by the main window; DataHasBeenChanged makes
            /// StoreSettingsData serialize them.
            /// </summary>
            public class IntraUserSettingsInfo
            {
                public string DefaultUser;
                public ManageIntraUserSettingsData Parent;

                public bool DataHasBeenChanged = false;

                public bool DataSyncActivated = false;

                public bool CheckUncheckCommandInitiatedByCode = false;

                public bool  DoNotShowReferToOnlineHelpMessagePrompt = false;


                public IntraUserSettingsInfo(ManageIntraUserSettingsData ParentReference)
                {
                    Parent = ParentReference;
                }


                /// <summary>
                /// Ignoring case, "AB" and "ab" count as the same user, so no change is recorded
                /// between them.
                /// </summary>
                public void UpdateDefaultUserValue(string User)
                {
                    if (String.Equals(User, DefaultUser, StringComparison.OrdinalIgnoreCase) == false)
                    {
                        DefaultUser = User;
                        DataHasBeenChanged = true;
                    }
                }
            }
        }

        #endregion ManageIntraUserSettingsData


        #region ManageDataSynchronization

        /// <summary>
        /// Data sync. A timer tick runs ImplementSynchronizeData on a thread-pool thread, which
        /// decrypts and parses every set from disk into the private fields below; then a UI-thread
        /// callback compares each set's time with the one in memory and applies the newer disk copy
        /// when that is allowed. Those fields are the state passed from the worker step to the UI
        /// step.
        /// </summary>
        public class ManageDataSynchronization
        {
            public ManageData Parent;

            /// <summary>
            /// Identifies this machine; it is stored in CurrentDeviceId.txt in the program folder
            /// and written into the initial-data file.
            /// </summary>
            public string CurrentDeviceId;

            private PasswordInfoRecords PasswordRecords;
            private CreditCardInfoRecords CreditCardRecords;
            private BankInfoRecords BankRecords;
            private GeneralNotesInfoRecords GeneralNoteRecords;
            private UserAccountInfoRecords UserAccountRecords;
            private CategoryRecords PasswordsCategoryRecords;
            private CategoryRecords GeneralNotesCategoryRecords;
            private InitialUserInfo InitialUserData;


            /// <summary>
            /// Status from the most recent decryption of each set; UpdateData and the auto-save
            /// methods use it to tell a failed decryption from a missing file.
            /// </summary>
            private FileError PasswordRecordsDecryptionStatus;
            private FileError CreditCardRecordsDecryptionStatus;
            private FileError BankRecordsDecryptionStatus;
            private FileError GeneralNoteRecordsDecryptionStatus;
            private FileError InitialUserDataDecryptionStatus;


            /// <summary>
            /// Parse errors from the most recent read of each set; a true value keeps that set from
            /// being applied.
            /// </summary>
            private bool ErrorOccurredAccessingPasswordRecords = false;
            private bool ErrorOccurredAccessingCreditCardRecords = false;
            private bool ErrorOccurredAccessingBankRecords = false;
            private bool ErrorOccurredAccessingGeneralNoteRecords = false;
            private bool ErrorOccurredAccessingUserAccountRecords = false;
            private bool ErrorOccurredAccessingPasswordsCategoryRecords = false;
            private bool ErrorOccurredAccessingGeneralNotesCategoryRecords = false;
            private bool ErrorOccurredAccessingInitialUserData = false;


            #region DataSynchroniztionCore

            public ManageDataSynchronization(ManageData ParentReference)
            {
                Parent = ParentReference;
                // Reads the device ID as soon as the object exists, so EncryptInitialData can use
                // it.
                GetCurrentDeviceId();
            }


            /// <summary>
            /// Reads the stored device ID. When the file can't be read, a new ID comes from
            /// Security.FingerPrint.Value() and is saved for the next start.
            /// </summary>
            private void GetCurrentDeviceId()
            {
                string LocationOfDeviceIdFile;

                LocationOfDeviceIdFile = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\CurrentDeviceId.txt";


                try
                {
                    CurrentDeviceId = File.ReadAllText(LocationOfDeviceIdFile);
                }
                catch
                {
                    CurrentDeviceId = Security.FingerPrint.Value();

                    try
                    {
                        SaveCurrentDeviceId();
                    }
                    catch
                    {
                    }
                }
            }


            /// <summary>
            /// Writes the ID next to the executable; failures are swallowed, and a later start then
            /// computes the ID again.
            /// </summary>
            private void SaveCurrentDeviceId()
            {
                try
                {
                    string LocationOfDeviceIdFile;
                    LocationOfDeviceIdFile = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\CurrentDeviceId.txt";

                    File.WriteAllText(LocationOfDeviceIdFile, CurrentDeviceId);
                }
                catch { }
            }

            


            /// <summary>
            /// Async void, so the timer's tick returns at once; the timer's
            /// DataCurrentlyBeingProcessed flag marks the run until its UI-thread callback clears
            /// it.
            /// </summary>
            public async void SynchronizeData()
            {
                // Sync data as determined by the version of the data

                await Task.Run(() => ImplementSynchronizeData());
            }


            #region DataStatusEvaluationMethods

            // The methods in this region determine if data timer processing should continue at any given time - i.e.
            //     when data is being accessed, but especially when a column is in an edit state.
            //     If the column is in an edit state and new (decrypted) source data is found, then the new data deletes the
            //     existing record data (losing the current data being edited) thus something must be done to prevent processing and
            //     waiting until all edits are completed. Once the user is done editing, then the data on the next processing cycle
            //     will be synchronized with the current data.


            private bool DoNotUpdatePasswordsDataDueToDataAccessOrRecordStateIssues()
            {
                // Returns true when any reason applies: a save or read in progress, a record being
                // added, updated or deleted or categories being altered in the window, or the last
                // parse of the disk text failed.
                bool DoNotUpdateDueToRecordState = false;


                if (Parent.DataBeingRead || Parent.DataBeingSaved) DoNotUpdateDueToRecordState = true;

                if (Parent.Parent.Passwords.RecordsManager.RecordBeingAdded || Parent.Parent.Passwords.RecordsManager.RecordBeingUpdated ||
                    Parent.Parent.Passwords.RecordsManager.RecordBeingDeleted || Parent.Parent.Passwords.Categories.DataBeingAltered) DoNotUpdateDueToRecordState = true;


                if (ErrorOccurredAccessingPasswordRecords) DoNotUpdateDueToRecordState = true;

                return DoNotUpdateDueToRecordState;
            }


            /// <summary>
            /// Same checks for credit cards, without a categories condition since that set has
            /// none.
            /// </summary>
            private bool DoNotUpdateCreditCardsDataDueToDataAccessOrRecordStateIssues()
            {
                bool DoNotUpdateDueToRecordState = false;


                if (Parent.DataBeingRead || Parent.DataBeingSaved) DoNotUpdateDueToRecordState = true;

                if (Parent.Parent.CreditCards.RecordsManager.RecordBeingAdded || Parent.Parent.CreditCards.RecordsManager.RecordBeingUpdated ||
                    Parent.Parent.CreditCards.RecordsManager.RecordBeingDeleted) DoNotUpdateDueToRecordState = true;

                if (ErrorOccurredAccessingCreditCardRecords) DoNotUpdateDueToRecordState = true;

                return DoNotUpdateDueToRecordState;
            }


            /// <summary>
            /// Same checks for banks; the parse error flag comes from the latest RetrieveBanksData.
            /// </summary>
            private bool DoNotUpdateBanksDataDueToDataAccessOrRecordStateIssues()
            {
                bool DoNotUpdateDueToRecordState = false;


                if (Parent.DataBeingRead || Parent.DataBeingSaved) DoNotUpdateDueToRecordState = true;

                if (Parent.Parent.Banks.RecordsManager.RecordBeingAdded || Parent.Parent.Banks.RecordsManager.RecordBeingUpdated ||
                    Parent.Parent.Banks.RecordsManager.RecordBeingDeleted) DoNotUpdateDueToRecordState = true;

                if (ErrorOccurredAccessingBankRecords) DoNotUpdateDueToRecordState = true;

                return DoNotUpdateDueToRecordState;
            }


            /// <summary>
            /// Same checks for general notes, including categories being altered.
            /// </summary>
            private bool DoNotUpdateGeneralNotesDataDueToDataAccessOrRecordStateIssues()
            {
                bool DoNotUpdateDueToRecordState = false;


                if (Parent.DataBeingRead || Parent.DataBeingSaved) DoNotUpdateDueToRecordState = true;

                if (Parent.Parent.GeneralNotes.RecordsManager.RecordBeingAdded || Parent.Parent.GeneralNotes.RecordsManager.RecordBeingUpdated ||
                    Parent.Parent.GeneralNotes.RecordsManager.RecordBeingDeleted || Parent.Parent.GeneralNotes.Categories.DataBeingAltered) DoNotUpdateDueToRecordState = true;

                if (ErrorOccurredAccessingGeneralNoteRecords) DoNotUpdateDueToRecordState = true;

                return DoNotUpdateDueToRecordState;
            }


            /// <summary>
            /// Same checks for the user list; as the note in UpdateData explains, its parse error
            /// flag also stands in for a read that failed mid-save.
            /// </summary>
            private bool DoNotUpdateUserAccountsDataDueToDataAccessOrRecordStateIssues()
            {
                bool DoNotUpdateDueToRecordState = false;


                if (Parent.DataBeingRead || Parent.DataBeingSaved) DoNotUpdateDueToRecordState = true;

                if (Parent.Parent.UserAccounts.RecordsManager.RecordBeingAdded || Parent.Parent.UserAccounts.RecordsManager.RecordBeingUpdated ||
                    Parent.Parent.UserAccounts.RecordsManager.RecordBeingDeleted) DoNotUpdateDueToRecordState = true;

                if (ErrorOccurredAccessingUserAccountRecords) DoNotUpdateDueToRecordState = true;

                return DoNotUpdateDueToRecordState;
            }

            #endregion DataStatusEvaluationMethods


            /// <summary>
            /// Decrypts the passwords file into the status field above, then parses it into
            /// PasswordRecords and the error flag; UpdateData and the auto-save read both later in
            /// the same run.
            /// </summary>
            private PasswordInfoRecords RetrievePasswordsData()
            {
                string Data = "";

                Data = Parent.DecryptPasswordsData(out PasswordRecordsDecryptionStatus);

                PasswordRecords = Parent.Passwords.GetPasswordsData(Data, out ErrorOccurredAccessingPasswordRecords);

                return PasswordRecords;
            }


            /// <summary>
            /// Runs when the passwords file exists but fails to decrypt. If this device wrote the
            /// initial-data file within the last 120 minutes, the in-memory records are
            /// re-encrypted with the current password, so a file encrypted under the old password
            /// is replaced. It runs on the sync's worker thread.
            /// </summary>
            public void AutoSavePasswordsRecordsDueToPasswordChange()
            {
                if (PasswordRecordsDecryptionStatus.ErrorOccurred && PasswordRecordsDecryptionStatus.FileDoesNotExist == false)
                {
                    // When the initial data could not be read, DeviceID is null, and this returns
                    // unless CurrentDeviceId is null as well.
                    if (InitialUserData.DeviceID != CurrentDeviceId) return;

                    // Example: initial data stamped 10:00 and now 11:30 gives 90 minutes, within
                    // the tolerance, so the set is re-saved; at 12:01 it is 121 minutes and
                    // nothing happens.
                    double MinutesBetweenDataUpdates = DateTime.Now.Subtract(InitialUserData.DateTimeOfUpdate).TotalMinutes;

                    const int MinutesTolerance = 120;
                    
                    if (MinutesBetweenDataUpdates > MinutesTolerance) return;

                    // The flag is raised so StorePasswordsData serializes, the new time makes this
                    // copy the newest, and the flag is cleared again once the file is written.
                    Parent.Parent.Passwords.Records.DataHasBeenChanged = true;
                    Parent.Parent.Passwords.Records.DateTimeOfUpdate = DateTime.Now;
                    Parent.Passwords.StorePasswordsData(Parent.Parent.Passwords.Records);
                    Parent.EncryptPasswordsData();
                    Parent.Parent.Passwords.Records.DataHasBeenChanged = false;
                }
            }


            /// <summary>
            /// Same re-encryption for credit cards, under the same device and 120-minute
            /// conditions.
            /// </summary>
            public void AutoSaveCreditCardsRecordsDueToCreditCardChange()
            {
                if (CreditCardRecordsDecryptionStatus.ErrorOccurred && CreditCardRecordsDecryptionStatus.FileDoesNotExist == false)
                {
                    // Only the device that wrote the initial data re-saves, and only within the
                    // tolerance below.
                    if (InitialUserData.DeviceID != CurrentDeviceId) return;

                    double MinutesBetweenDataUpdates = DateTime.Now.Subtract(InitialUserData.DateTimeOfUpdate).TotalMinutes;

                    const int MinutesTolerance = 120;

                    if (MinutesBetweenDataUpdates > MinutesTolerance) return;

                    Parent.Parent.CreditCards.Records.DataHasBeenChanged = true;
                    Parent.Parent.CreditCards.Records.DateTimeOfUpdate = DateTime.Now;
                    Parent.CreditCards.StoreCreditCardsData(Parent.Parent.CreditCards.Records);
                    Parent.EncryptCreditCardsData();
                    Parent.Parent.CreditCards.Records.DataHasBeenChanged = false;
                }
            }


            /// <summary>
            /// Same re-encryption for banks when their file exists but fails to decrypt.
            /// </summary>
            public void AutoSaveBanksRecordsDueToBankChange()
            {
                if (BankRecordsDecryptionStatus.ErrorOccurred && BankRecordsDecryptionStatus.FileDoesNotExist == false)
                {
                    // Another device's initial data stops this re-save.
                    if (InitialUserData.DeviceID != CurrentDeviceId) return;

                    double MinutesBetweenDataUpdates = DateTime.Now.Subtract(InitialUserData.DateTimeOfUpdate).TotalMinutes;

                    const int MinutesTolerance = 120;

                    if (MinutesBetweenDataUpdates > MinutesTolerance) return;

                    Parent.Parent.Banks.Records.DataHasBeenChanged = true;
                    Parent.Parent.Banks.Records.DateTimeOfUpdate = DateTime.Now;
                    Parent.Banks.StoreBanksData(Parent.Parent.Banks.Records);
                    Parent.EncryptBanksData();
                    Parent.Parent.Banks.Records.DataHasBeenChanged = false;
                }
            }


            /// <summary>
            /// Same re-encryption for general notes.
            /// </summary>
            public void AutoSaveGeneralNotesRecordsDueToGeneralNoteChange()
            {
                if (GeneralNoteRecordsDecryptionStatus.ErrorOccurred && GeneralNoteRecordsDecryptionStatus.FileDoesNotExist == false)
                {
                    // Another device's initial data stops this re-save.
                    if (InitialUserData.DeviceID != CurrentDeviceId) return;

                    double MinutesBetweenDataUpdates = DateTime.Now.Subtract(InitialUserData.DateTimeOfUpdate).TotalMinutes;

                    const int MinutesTolerance = 120;

                    if (MinutesBetweenDataUpdates > MinutesTolerance) return;

                    Parent.Parent.GeneralNotes.Records.DataHasBeenChanged = true;
                    Parent.Parent.GeneralNotes.Records.DateTimeOfUpdate = DateTime.Now;
                    Parent.GeneralNotes.StoreGeneralNotesData(Parent.Parent.GeneralNotes.Records);
                    Parent.EncryptGeneralNotesData();
                    Parent.Parent.GeneralNotes.Records.DataHasBeenChanged = false;
                }
            }



            /// <summary>
            /// Decrypts and parses the credit card file into the fields that UpdateData compares.
            /// </summary>
            private CreditCardInfoRecords RetrieveCreditCardsData()
            {
                string Data = "";

                Data = Parent.DecryptCreditCardsData(out CreditCardRecordsDecryptionStatus);

                CreditCardRecords = Parent.CreditCards.GetCreditCardsData(Data, out ErrorOccurredAccessingCreditCardRecords);

                return CreditCardRecords;
            }


            /// <summary>
            /// Decrypts and parses the bank file into the fields that UpdateData compares.
            /// </summary>
            private BankInfoRecords RetrieveBanksData()
            {
                string Data = "";

                Data = Parent.DecryptBanksData(out BankRecordsDecryptionStatus);

                BankRecords = Parent.Banks.GetBanksData(Data, out ErrorOccurredAccessingBankRecords);

                return BankRecords;
            }


            /// <summary>
            /// Decrypts and parses the general notes file into the fields that UpdateData compares.
            /// </summary>
            private GeneralNotesInfoRecords RetrieveGeneralNotesData()
            {
                string Data = "";

                Data = Parent.DecryptGeneralNotesData(out GeneralNoteRecordsDecryptionStatus);

                GeneralNoteRecords = Parent.GeneralNotes.GetGeneralNotesData(Data, out ErrorOccurredAccessingGeneralNoteRecords);

                return GeneralNoteRecords;
            }


            /// <summary>
            /// The user list is read from the .dps file as plain text; there is no decryption
            /// status for it, only the parse error flag.
            /// </summary>
            private UserAccountInfoRecords RetrieveUserAccountsData()
            {
                string Data = "";

                Data = Parent.UserAccounts.GetDataFromFile();

                UserAccountRecords = Parent.UserAccounts.GetUserAccountsData(Data, out ErrorOccurredAccessingUserAccountRecords);

                return UserAccountRecords;
            }


            /// <summary>
            /// Plain-text read. An empty file gives the single "General Data" category from
            /// GetCategoriesData.
            /// </summary>
            private CategoryRecords RetrievePasswordsCategoriesData()
            {
                string Data = "";

                Data = Parent.RetrievePasswordsCategoriesData();

                PasswordsCategoryRecords = Parent.Passwords.Categories.GetCategoriesData(Data, out ErrorOccurredAccessingPasswordsCategoryRecords);

                return PasswordsCategoryRecords;
            }


            /// <summary>
            /// The general notes categories manager hides its base methods, so this call runs the
            /// general notes versions.
            /// </summary>
            private CategoryRecords RetrieveGeneralNotesCategoriesData()
            {
                string Data = "";

                Data = Parent.RetrieveGeneralNotesCategoriesData();

                GeneralNotesCategoryRecords = Parent.GeneralNotes.Categories.GetCategoriesData(Data, out ErrorOccurredAccessingGeneralNotesCategoryRecords);

                return GeneralNotesCategoryRecords;
            }


            /// <summary>
            /// Decrypts the initial-data file with the current password; its status drives the
            /// logout in UpdateData and the device check in the auto-save methods.
            /// </summary>
            private InitialUserInfo RetrieveInitialData()
            {
                string Data = "";

                Data = Parent.DecryptInitialData(out InitialUserDataDecryptionStatus);

                return Parent.UserAccounts.InitialUserData.GetData(Data, out ErrorOccurredAccessingInitialUserData);
            }


            // Return bool True if data is synchronized, False if otherwise
            private bool UpdateData()
            {
                // Becomes true when the user was logged out or any set was found newer on disk,
                // even when that set was then held back.
                bool DataSynchronized = false;

                // If the authentication file exists but can no longer be decrypted with the current password, the user is logged out
                if (InitialUserDataDecryptionStatus.ErrorOccurred && InitialUserDataDecryptionStatus.FileDoesNotExist == false)
                {
                    Parent.Parent.LogUserOutOfApplication();
                    DataSynchronized = true;
                }



                // A newer disk copy is applied only if it decrypted and the window is not busy
                // with that set. DataSynchronized is set either way, so the status bar reports the
                // sync even when the update waits for a later run.
                if (PasswordRecords.DateTimeOfUpdate > Parent.Parent.Passwords.Records.DateTimeOfUpdate)
                {
                    if (PasswordRecordsDecryptionStatus.ErrorOccurred == false && DoNotUpdatePasswordsDataDueToDataAccessOrRecordStateIssues() == false)
                        Parent.Parent.UpdatePasswordsData(PasswordRecords);
                    DataSynchronized = true;
                }

                

                // Same newer-time test for credit cards.
                if (CreditCardRecords.DateTimeOfUpdate > Parent.Parent.CreditCards.Records.DateTimeOfUpdate)
                {
                    if (CreditCardRecordsDecryptionStatus.ErrorOccurred == false && DoNotUpdateCreditCardsDataDueToDataAccessOrRecordStateIssues() == false)
                        Parent.Parent.UpdateCreditCardsData(CreditCardRecords);
                    DataSynchronized = true;
                }



                // Same newer-time test for banks.
                if (BankRecords.DateTimeOfUpdate > Parent.Parent.Banks.Records.DateTimeOfUpdate)
                {
                    if (BankRecordsDecryptionStatus.ErrorOccurred == false && DoNotUpdateBanksDataDueToDataAccessOrRecordStateIssues() == false)
                        Parent.Parent.UpdateBanksData(BankRecords);
                    DataSynchronized = true;
                }



                // Same newer-time test for general notes.
                if (GeneralNoteRecords.DateTimeOfUpdate > Parent.Parent.GeneralNotes.Records.DateTimeOfUpdate)
                {
                    if (GeneralNoteRecordsDecryptionStatus.ErrorOccurred == false && DoNotUpdateGeneralNotesDataDueToDataAccessOrRecordStateIssues() == false)
                        Parent.Parent.UpdateGeneralNotesData(GeneralNoteRecords);
                    DataSynchronized = true;
                }



                // The same error that which generally throws an error with decryption (i.e., the file was in the middle of saving while sync timer is trying to access it)
                // ... also causes an error when accessing the .txt file that records reside in. So this error flag is handled the same way as a decryption error and I do not
                // have to look for another error flag/variable


                if (UserAccountRecords.DateTimeOfUpdate > Parent.Parent.UserAccounts.Records.DateTimeOfUpdate)
                {
                    // There is no decryption status here, since the user list is plain text; the
                    // check method covers the parse error.
                    if (DoNotUpdateUserAccountsDataDueToDataAccessOrRecordStateIssues() == false)
                        Parent.Parent.UpdateUserAccountsData(UserAccountRecords);
                    DataSynchronized = true;
                }



                // Categories are applied whenever their disk copy is newer and parsed cleanly;
                // edits in progress are not checked here.
                if (PasswordsCategoryRecords.DateTimeOfUpdate > Parent.Parent.Passwords.Categories.DateTimeOfUpdate)
                {
                    if (ErrorOccurredAccessingPasswordsCategoryRecords == false)
                        Parent.Parent.UpdatePasswordsCategoriesData(PasswordsCategoryRecords);
                    DataSynchronized = true;
                }



                // Same rule for the general notes categories.
                if (GeneralNotesCategoryRecords.DateTimeOfUpdate > Parent.Parent.GeneralNotes.Categories.DateTimeOfUpdate)
                {
                    if (ErrorOccurredAccessingGeneralNotesCategoryRecords == false)
                        Parent.Parent.UpdateGeneralNotesCategoriesData(GeneralNotesCategoryRecords);
                    DataSynchronized = true;
                }

                return DataSynchronized;
            }

            #endregion DataSynchroniztionCore


            #region InterProcessSynchronization

            /// <summary>
            /// Reads and parses every set on the worker thread, runs the auto-save checks, then
            /// posts UpdateData to the UI thread, since it changes the window's collections.
            /// Clearing DataCurrentlyBeingProcessed inside that callback lets the next tick start a
            /// new run.
            /// </summary>
            private async Task ImplementSynchronizeData()
            {
                bool DataSynchronized = false;


                // Read first, because the auto-save methods below use its device ID and time.
                InitialUserData = RetrieveInitialData();


                PasswordRecords = RetrievePasswordsData();
                CreditCardRecords = RetrieveCreditCardsData();
                BankRecords = RetrieveBanksData();
                GeneralNoteRecords = RetrieveGeneralNotesData();
                UserAccountRecords = RetrieveUserAccountsData();
                PasswordsCategoryRecords = RetrievePasswordsCategoriesData();
                GeneralNotesCategoryRecords = RetrieveGeneralNotesCategoriesData();


                // Run after all reads, so each one can see its set's decryption status.
                AutoSavePasswordsRecordsDueToPasswordChange();
                AutoSaveCreditCardsRecordsDueToCreditCardChange();
                AutoSaveBanksRecordsDueToBankChange();
                AutoSaveGeneralNotesRecordsDueToGeneralNoteChange();



                await System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action
                (() =>
                    {
                        DataSynchronized = UpdateData();
                        if (DataSynchronized) Parent.Parent.StatusBarManager.DataSyncMode = DC_Password_Saver.MainWindow.ManageStatusBar.DataSyncValues.SyncHasEnded;
                        Parent.DataSyncTimer.DataCurrentlyBeingProcessed = false;
                    }));


                await Task.Delay(0);
            }

            #endregion InterProcessSynchronization
        }

        #endregion ManageDataSynchronization

        #region ManageSettingsData

        /// <summary>
        /// Handles the per-user view settings file: thirteen newline-separated values in a fixed
        /// order, with no time.
        /// </summary>
        public class ManageSettingsData
        {

            #region SettingsInfoObjects

            /// <summary>
            /// In-memory settings for each view; the constructor fills every part, so none is null.
            /// </summary>
            public class SettingsInfo
            {
                public PasswordsSettingsInfo PasswordsData;
                public CreditCardsSettingsInfo CreditCardsData;
                public BanksSettingsInfo BanksData;
                public GeneralNotesSettingsInfo GeneralNotesData;
                public UserAccountsSettingsInfo UserAccountsData;
                public DataSyncSettingsInfo DataSyncData;

                public bool DataHasBeenChanged = false;


                public SettingsInfo()
                {
                    PasswordsData = new PasswordsSettingsInfo();
                    CreditCardsData = new CreditCardsSettingsInfo();
                    BanksData = new BanksSettingsInfo();
                    GeneralNotesData = new GeneralNotesSettingsInfo();
                    UserAccountsData = new UserAccountsSettingsInfo();
                    DataSyncData = new DataSyncSettingsInfo();
                }
            }


            /// <summary>
            /// Settings shared by the record views. Only the values that GetSettingsData and
            /// StoreData handle are stored, and SelectionChangeInitiatedByCode is not one of them.
            /// </summary>
            public class CommonSettingsInfo
            {
                public bool DoNotShowUpdateCategoryMessageForManageListAgain = false;
                public bool ShowAllRecords;
                public string CurrentCategory;
                public bool DoNotShowRecordWillDisappearMessageAgain = false;
                public bool HideNote = false;

                public bool SelectionChangeInitiatedByCode = false;
            }


            public class PasswordsSettingsInfo : CommonSettingsInfo
            {
                
            }


            public class GeneralNotesSettingsInfo : CommonSettingsInfo
            {
                
            }


            public class CreditCardsSettingsInfo : CommonSettingsInfo
            {

            }


            public class BanksSettingsInfo : CommonSettingsInfo
            {

            }


            /// <summary>
            /// Holds nothing that is stored.
            /// </summary>
            public class UserAccountsSettingsInfo
            {
                public bool SelectionChangeInitiatedByCode = false;
            }


            /// <summary>
            /// Stored as the thirteenth line of the settings file.
            /// </summary>
            public class DataSyncSettingsInfo
            {
                public bool DoNotShowReferToOnlineHelpMessageAgain = false;
            }

            #endregion SettingsInfoObjects

            public ManageData Parent;

            public DataItem Data = new DataItem();


            public ManageSettingsData(ManageData ParentReference)
            {
                Parent = ParentReference;
            }


            public SettingsInfo GetSettingsData(out bool ErrorAccessingData)
            {

                SettingsInfo SettingsData = new SettingsInfo();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(Data.Value)) return SettingsData;

                try
                {
                    Data.Value = Data.Value.Replace("\r", "");

                    string[] SettingsInfoArray = Data.Value.Split(new char[] { '\n' });


                    SettingsData.PasswordsData.DoNotShowUpdateCategoryMessageForManageListAgain = Boolean.Parse(SettingsInfoArray[0]);
                    SettingsData.PasswordsData.ShowAllRecords = Boolean.Parse(SettingsInfoArray[1]);
                    SettingsData.PasswordsData.CurrentCategory = SettingsInfoArray[2];
                    SettingsData.PasswordsData.DoNotShowRecordWillDisappearMessageAgain = Boolean.Parse(SettingsInfoArray[3]);

                    SettingsData.PasswordsData.HideNote = Boolean.Parse(SettingsInfoArray[4]);
                    SettingsData.CreditCardsData.HideNote = Boolean.Parse(SettingsInfoArray[5]);
                    SettingsData.BanksData.HideNote = Boolean.Parse(SettingsInfoArray[6]);

                    SettingsData.GeneralNotesData.DoNotShowUpdateCategoryMessageForManageListAgain = Boolean.Parse(SettingsInfoArray[7]);
                    SettingsData.GeneralNotesData.ShowAllRecords = Boolean.Parse(SettingsInfoArray[8]);
                    SettingsData.GeneralNotesData.CurrentCategory = SettingsInfoArray[9];
                    SettingsData.GeneralNotesData.DoNotShowRecordWillDisappearMessageAgain = Boolean.Parse(SettingsInfoArray[10]);

                    SettingsData.GeneralNotesData.HideNote = Boolean.Parse(SettingsInfoArray[11]);

                    SettingsData.DataSyncData.DoNotShowReferToOnlineHelpMessageAgain = Boolean.Parse(SettingsInfoArray[12]);

                    SettingsData.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return SettingsData;

            }




            /// <summary>
            /// Serializes only when the settings have changed and no save is running.
            /// </summary>
            public void StoreSettingsData(SettingsInfo SettingsData)
            {
                if (SettingsData.DataHasBeenChanged && Parent.DataBeingSaved == false)
                {
                    StoreData(SettingsData);
                }
            }


            /// <summary>
            /// Must write the same order that GetSettingsData reads. The two category lines are the
            /// only free text; all other lines are bool values written as "True" or "False".
            /// </summary>
            private void StoreData(SettingsInfo SettingsData)
            {

                string Info = SettingsData.PasswordsData.DoNotShowUpdateCategoryMessageForManageListAgain + "\n" +
                              SettingsData.PasswordsData.ShowAllRecords + "\n" +
                              StringFunctions.AutoReturnEmptyStringForNull(SettingsData.PasswordsData.CurrentCategory) + "\n" +
                              SettingsData.PasswordsData.DoNotShowRecordWillDisappearMessageAgain + "\n" +
                              SettingsData.PasswordsData.HideNote + "\n" +
                              SettingsData.CreditCardsData.HideNote + "\n" +
                              SettingsData.BanksData.HideNote + "\n" +
                              SettingsData.GeneralNotesData.DoNotShowUpdateCategoryMessageForManageListAgain + "\n" +
                              SettingsData.GeneralNotesData.ShowAllRecords + "\n" +
                              StringFunctions.AutoReturnEmptyStringForNull(SettingsData.GeneralNotesData.CurrentCategory) + "\n" +
                              SettingsData.GeneralNotesData.DoNotShowRecordWillDisappearMessageAgain + "\n" +
                              SettingsData.GeneralNotesData.HideNote + "\n" +
                              SettingsData.DataSyncData.DoNotShowReferToOnlineHelpMessageAgain;

                Data.Value = Info;
                SettingsData.DataHasBeenChanged = false;
                Data.Save = true;

            }
        }

        #endregion ManageSettingsData



        #region ManagePasswordsCategoriesData

        // Class that contains the Passwords Categories data
        // Manages GeneralNotesCategoriesData, PasswordsCategoriesData

        public class ManagePasswordsCategoriesData
        {
            // Inherited by ManageGeneralNotesCategoriesData

            public ManagePasswordsData Parent;

            /// <summary>
            /// Holds the passwords categories text; the general notes subclass uses its own
            /// instance of this field.
            /// </summary>
            public DataItem Data = new DataItem();


            /// <summary>
            /// The passwords manager is kept as Parent so the store check can reach
            /// ManageData.DataBeingSaved.
            /// </summary>
            public ManagePasswordsCategoriesData(ManagePasswordsData ParentReference)
            {
                Parent = ParentReference;
            }



            // General constructor is needed for general methods like converting the data to a string value
            public ManagePasswordsCategoriesData()
            {
            }


            /// <summary>
            /// Categories are separated by "\n", with the time as the last line. Example:
            /// "Home\nWork\nT" gives Home and Work with time T. Empty text gives a single "General
            /// Data" category marked as changed, so the next store writes it.
            /// </summary>
            public CategoryRecords GetCategoriesData(string DelimitedData, out bool ErrorAccessingData)
            {

                CategoryRecords CategoryInfo = new CategoryRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(DelimitedData))
                {
                    CategoryInfo.Add("General Data");
                    CategoryInfo.DataHasBeenChanged = true;
                    return CategoryInfo;
                }

                try
                {
                    DelimitedData = DelimitedData.Replace("\r", "");

                    string[] OneDimensionalArray = DelimitedData.Split(new char[] { '\n' });


                    int Record = OneDimensionalArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        CategoryInfo.Add(OneDimensionalArray[Counter]);
                    }

                    if (!string.IsNullOrEmpty(OneDimensionalArray[Record + 1])) CategoryInfo.DateTimeOfUpdate = DateTime.Parse(OneDimensionalArray[Record + 1]);
                    CategoryInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return CategoryInfo;

            }


            /// <summary>
            /// Same parse on Data.Value, the categories text read by RetreiveRegularData.
            /// </summary>
            public CategoryRecords GetCategoriesData(out bool ErrorAccessingData)
            {

                CategoryRecords CategoryInfo = new CategoryRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(Data.Value))
                {
                    CategoryInfo.Add("General Data");
                    CategoryInfo.DataHasBeenChanged = true;
                    return CategoryInfo;
                }

                try
                {
                    Data.Value = Data.Value.Replace("\r", "");

                    string[] OneDimensionalArray = Data.Value.Split(new char[] { '\n' });


                    int Record = OneDimensionalArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        CategoryInfo.Add(OneDimensionalArray[Counter]);
                    }

                    if (!string.IsNullOrEmpty(OneDimensionalArray[Record + 1])) CategoryInfo.DateTimeOfUpdate = DateTime.Parse(OneDimensionalArray[Record + 1]);
                    CategoryInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return CategoryInfo;

            }


            /// <summary>
            /// Sorts the collection in place before serializing, so the file always lists the
            /// categories in sorted order.
            /// </summary>
            public void StoreCategoriesData(CategoryRecords CategoriesData)
            {
                if (CategoriesData.DataHasBeenChanged && Parent.Parent.DataBeingSaved == false)
                {
                    CategoriesData.Sort();
                    StoreData(CategoriesData);
                }
            }



            /// <summary>
            /// Protected so the general notes subclass can reuse it. An empty list gives "" with no
            /// time; otherwise each category is followed by "\n" and the time comes last.
            /// </summary>
            protected void StoreData(CategoryRecords CategoriesData)
            {

                if (CategoriesData.Count == 0)
                {
                    Data.Value = "";
                    CategoriesData.DataHasBeenChanged = false;
                    Data.Save = true;
                    return;
                }

                string Info = "";

                foreach (string Category in CategoriesData)
                {
                    Info += Category + "\n";
                }

                Data.Value = Info + CategoriesData.DateTimeOfUpdate.ToString();
                CategoriesData.DataHasBeenChanged = false;
                Data.Save = true;

            }
        }

        #endregion ManagePasswordsCategoriesData

        #region ManageGeneralNotesCategoriesData

        /// <summary>
        /// Reuses the base class's fields and StoreData but hides Parent and the public methods
        /// with new versions. It is built through the base's parameterless constructor, so the
        /// base's Parent stays null, and calls must go through this type for the general notes
        /// versions to run.
        /// </summary>
        public class ManageGeneralNotesCategoriesData : ManagePasswordsCategoriesData
        {
            /// <summary>
            /// Hides the base Parent, so Parent.Parent here reaches ManageData through the general
            /// notes manager.
            /// </summary>
            public new ManageGeneralNotesData Parent;

            public ManageGeneralNotesCategoriesData(ManageGeneralNotesData ParentReference)
            {
                Parent = ParentReference;
            }

            
            /// <summary>
            /// Same parse as the base version, for general notes categories read from disk.
            /// </summary>
            public new CategoryRecords GetCategoriesData(string DelimitedData, out bool ErrorAccessingData)
            {

                CategoryRecords CategoryInfo = new CategoryRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(DelimitedData))
                {
                    CategoryInfo.Add("General Data");
                    CategoryInfo.DataHasBeenChanged = true;
                    return CategoryInfo;
                }

                try
                {
                    DelimitedData = DelimitedData.Replace("\r", "");

                    string[] OneDimensionalArray = DelimitedData.Split(new char[] { '\n' });


                    int Record = OneDimensionalArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        CategoryInfo.Add(OneDimensionalArray[Counter]);
                    }

                    if (!string.IsNullOrEmpty(OneDimensionalArray[Record + 1])) CategoryInfo.DateTimeOfUpdate = DateTime.Parse(OneDimensionalArray[Record + 1]);
                    CategoryInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return CategoryInfo;

            }

            
            /// <summary>
            /// Parses this instance's Data.Value, the general notes categories text.
            /// </summary>
            public new CategoryRecords GetCategoriesData(out bool ErrorAccessingData)
            {

                CategoryRecords CategoryInfo = new CategoryRecords();
                ErrorAccessingData = false;


                if (string.IsNullOrEmpty(Data.Value))
                {
                    CategoryInfo.Add("General Data");
                    CategoryInfo.DataHasBeenChanged = true;
                    return CategoryInfo;
                }

                try
                {
                    Data.Value = Data.Value.Replace("\r", "");

                    string[] OneDimensionalArray = Data.Value.Split(new char[] { '\n' });


                    int Record = OneDimensionalArray.GetUpperBound(0) - 1;
                    for (int Counter = 0; Counter <= Record; Counter++)
                    {
                        CategoryInfo.Add(OneDimensionalArray[Counter]);
                    }

                    if (!string.IsNullOrEmpty(OneDimensionalArray[Record + 1])) CategoryInfo.DateTimeOfUpdate = DateTime.Parse(OneDimensionalArray[Record + 1]);
                    CategoryInfo.DataHasBeenChanged = false;
                }
                catch
                {
                    ErrorAccessingData = true;
                }

                return CategoryInfo;

            }


            
            /// <summary>
            /// Reads DataBeingSaved through this class's Parent, then sorts and stores with the
            /// base StoreData.
            /// </summary>
            public new void StoreCategoriesData(CategoryRecords CategoriesData)
            {
                if (CategoriesData.DataHasBeenChanged && Parent.Parent.DataBeingSaved == false)
                {
                    CategoriesData.Sort();
                    StoreData(CategoriesData);
                }
            }
        }

        #endregion ManageGeneralNotesCategoriesData


        #region DataItem
        
        /// <summary>
        /// Value is a set's serialized text; Save marks it to be written at the next save and is
        /// cleared once that save has run.
        /// </summary>
        public class DataItem
        {
            public string Value;
            public bool Save = false;
        }


        /// <summary>
        /// The logged-in user: name and password for file names and encryption, and Id and roles
        /// from the user list.
        /// </summary>
        public class User
        {
            public string UserName, Password;
            public int Id;
            public bool Administrator, Owner;


            /// <summary>
            /// Independent copy of all five fields, used by OpenFileService before authentication
            /// overwrites the user.
            /// </summary>
            public User CopyObject()
            {
                User NewObject = new User()
                {
                    UserName = this.UserName,
                    Administrator = this.Administrator,
                    Owner = this.Owner,
                    Password = this.Password,
                    Id = this.Id
                };

                return NewObject;
            }



            /// <summary>
            /// Copies all five fields back into this same object, so every reference to it sees the
            /// restored user.
            /// </summary>
            public void ResetObjectProperties(User ObjectWhosePropertiesShouldBeCopied)
            {
                this.UserName = ObjectWhosePropertiesShouldBeCopied.UserName;
                this.Administrator = ObjectWhosePropertiesShouldBeCopied.Administrator;
                this.Owner = ObjectWhosePropertiesShouldBeCopied.Owner;
                this.Password = ObjectWhosePropertiesShouldBeCopied.Password;
                this.Id = ObjectWhosePropertiesShouldBeCopied.Id;
            }
            
            

            /// <summary>
            /// Finds the record with this user's Id and copies its name and roles, leaving the
            /// password as it is. Returns false when no record has that Id.
            /// </summary>
            public bool UpdateProperties(UserAccountInfoRecords UserRecords)
            {
                bool LocatedRecord = false;

                foreach (UserAccountInfo UserAccountRecord in UserRecords)
                {
                    if (this.Id == UserAccountRecord.Id)
                    {
                        this.UserName = UserAccountRecord.UserName;
                        this.Administrator = UserAccountRecord.Administrator;
                        this.Owner = UserAccountRecord.Owner;
                        LocatedRecord = true;
                        break;
                    }
                }

                return LocatedRecord;
            }
        }



        public class RecordUpdateStatus
        {
            // This class stores the Status indicators for when a Datagrid row is currently being updated
            // to prevent updating the underlying data collection objects with changes during the deserialization process
            // Because the data sources of RALNEZO Password Saver are objects, the datagrid can refresh during the deserialization process

            // It also is not enough to merely check for conditions (e.g. in a method), because the data source can change in the middle
            // of a method resulting in new or junk data finding its way in to the collection when a data change method is next called

            public bool PasswordsCategories, GeneralNotesCategories, Settings, UserAccounts;


            /// <summary>
            /// Sets each flag to false explicitly; bool fields already start false, so a new
            /// instance shows no update in progress.
            /// </summary>
            public RecordUpdateStatus()
            {
                this.PasswordsCategories = false;
                this.GeneralNotesCategories = false;
                this.Settings = false;
                this.UserAccounts = false;
            }
        }


        #endregion DataItem
    }
}
