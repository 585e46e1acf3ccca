/*
 * xUnit tests of ManageUserAccountsData. They read a user list from given text, rename users'
 * files when their names change, refuse a rename that would overwrite another file, and log in
 * with the password that encrypted the initial data. Each test builds a ManageData without its
 * constructor and sets the main data file's name through a private field. The file tests use a
 * fresh temporary folder whose users' files sit in a subfolder named after the main file without
 * its extension ("Main" for "Main.dps"). Each test deletes the folder at its end.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BusinessLogic;
using Xunit;

namespace DC_Password_Saver.Tests
{
    // ManageUserAccountsData's work on other devices' user lists and on the users' files.
    public class UserAccountsDataTests
    {
        private static ManageData NewDataManager(string MainDataFile)
        {
            ManageData DataManager = (ManageData)RuntimeHelpers.GetUninitializedObject(typeof(ManageData));
            DataManager.UserAccounts = new ManageData.ManageUserAccountsData(DataManager);
            DataManager.MainDataFileName = new ManageData.DataFileNameManager(DataManager);
            // FullName's setter also shows the name in the window: set the name the way the getter reads it
            typeof(ManageData.DataFileNameManager).GetField("full_name", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(DataManager.MainDataFileName, MainDataFile);
            return DataManager;
        }

        [Fact]
        public void AnotherDevicesUserListIsReadFromTheTextGiven()
        {
            ManageData DataManager = NewDataManager("Main.dps");
            UserAccountInfoRecords OtherDevicesUsers = new UserAccountInfoRecords();
            OtherDevicesUsers.Add(new UserAccountInfo(OtherDevicesUsers) { UserName = "Owner", Administrator = true, Owner = true });
            OtherDevicesUsers.Add(new UserAccountInfo(OtherDevicesUsers) { UserName = "Guest" });
            // The collection is flagged so that the store writes it into Data.Value.
            OtherDevicesUsers.DataHasBeenChanged = true;
            DataManager.UserAccounts.StoreUserAccountsData(OtherDevicesUsers);
            string OtherDevicesText = DataManager.UserAccounts.Data.Value;

            // Clearing this device's text shows that the overload reads only the text passed in.
            DataManager.UserAccounts.Data.Value = "";  // this device's own list is not loaded
            UserAccountInfoRecords Read = DataManager.UserAccounts.GetUserAccountsData(OtherDevicesText, out bool Error);

            Assert.False(Error);
            // The store gave the Ids 1 and 2 in the order the users were added.
            Assert.Equal(new[] { "Owner 1", "Guest 2" }, Read.Select(u => u.UserName + " " + u.Id));
        }

        [Fact]
        public void RenamingAUserRenamesOnlyTheUserNamePartOfItsFiles()
        {
            string Folder = Directory.CreateTempSubdirectory().FullName;
            string FilesFolder = Directory.CreateDirectory(Path.Combine(Folder, "Main")).FullName;
            // The prefix "EncryptedData_Banks_" also contains the old name Banks. One file belongs
            // to another user, and in the last file the old name "t" also appears in ".txt".
            foreach (string FileName in new[] { "EncryptedData_Banks_UserName_Banks.txt", "Settings_UserName_Banks.txt", "EncryptedData_Banks_UserName_Other.txt", "EncryptedData_Banks_UserName_t.txt" })
                File.WriteAllText(Path.Combine(FilesFolder, FileName), "");
            ManageData DataManager = NewDataManager(Path.Combine(Folder, "Main.dps"));
            UserAccountInfoRecords Users = new UserAccountInfoRecords();
            Users.Add(new UserAccountInfo(Users) { UserName = "Savings", PreviousUserName = "Banks", DataHasBeenChanged = true });
            Users.Add(new UserAccountInfo(Users) { UserName = "Bob", PreviousUserName = "t", DataHasBeenChanged = true });  // the old name also stands in the extension

            DataManager.UserAccounts.UpdateNamesOfUsersEncryptedFiles(Users);

            // Only the user-name part before the extension changes. The Banks prefix is kept,
            // "_t.txt" becomes "_Bob.txt", and Other's file is left alone.
            Assert.Equal(new[] { "EncryptedData_Banks_UserName_Bob.txt", "EncryptedData_Banks_UserName_Other.txt", "EncryptedData_Banks_UserName_Savings.txt", "Settings_UserName_Savings.txt" },
                Directory.GetFiles(FilesFolder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.All(Users, User => Assert.Null(User.PreviousUserName));  // a later rename starts from the new name
            // The cleanup is not in a finally block, so a failed assert leaves the folder behind.
            Directory.Delete(Folder, true);
        }

        [Fact]
        public void ARenameThatCannotMoveAFileLeavesTheUserAndItsFilesUnderTheOldName()
        {
            string Folder = Directory.CreateTempSubdirectory().FullName;
            string FilesFolder = Directory.CreateDirectory(Path.Combine(Folder, "Main")).FullName;
            // Renaming Ann's settings file would land on Bea's existing one.
            foreach (string FileName in new[] { "EncryptedData_Banks_UserName_Ann.txt", "Settings_UserName_Ann.txt", "Settings_UserName_Bea.txt" })  // Bea's file is left from a former user
                File.WriteAllText(Path.Combine(FilesFolder, FileName), "");
            ManageData DataManager = NewDataManager(Path.Combine(Folder, "Main.dps"));
            UserAccountInfoRecords Users = new UserAccountInfoRecords();
            Users.Add(new UserAccountInfo(Users) { UserName = "Bea", PreviousUserName = "Ann", DataHasBeenChanged = true });

            DataManager.UserAccounts.UpdateNamesOfUsersEncryptedFiles(Users);

            // Nothing is renamed, not even the EncryptedData file, which had no clash. The user
            // goes back to Ann, and the list text written next starts with Ann.
            Assert.Equal(new[] { "EncryptedData_Banks_UserName_Ann.txt", "Settings_UserName_Ann.txt", "Settings_UserName_Bea.txt" },
                Directory.GetFiles(FilesFolder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal("Ann", Users[0].UserName);
            Assert.StartsWith("Ann\u000C", DataManager.UserAccounts.Data.Value);  // the user list that the save writes
            Directory.Delete(Folder, true);
        }

        [Fact]
        public void AUserLogsInWithThePasswordThatEncryptedItsInitialData()
        {
            string Folder = Directory.CreateTempSubdirectory().FullName;
            ManageData DataManager = NewDataManager(Path.Combine(Folder, "Main.dps"));
            DataManager.DataSync = (ManageData.ManageDataSynchronization)RuntimeHelpers.GetUninitializedObject(typeof(ManageData.ManageDataSynchronization));
            UserAccountInfoRecords Users = new UserAccountInfoRecords();
            Users.Add(new UserAccountInfo(Users) { UserName = "Ann", Owner = true });
            Users.DataHasBeenChanged = true;
            DataManager.UserAccounts.StoreUserAccountsData(Users);
            // The main data file holds the user list text that was just stored.
            File.WriteAllText(Path.Combine(Folder, "Main.dps"), DataManager.UserAccounts.Data.Value);
            // The password has 17 characters, above the dialog's 12-character minimum.
            DataManager.CurrentUser = new ManageData.User { UserName = "Ann", Password = "twelve characters" };
            DataManager.EncryptInitialData();

            // A wrong password is refused. The right one is accepted and sets CurrentUser.Owner
            // from the stored account, since the User built above never set it.
            Assert.Equal(ManageData.ManageUserAccountsData.Authentication.UserNotAuthenticated, DataManager.UserAccounts.AuthenticateUser("Ann", "another password"));
            Assert.Equal(ManageData.ManageUserAccountsData.Authentication.UserAuthenticated, DataManager.UserAccounts.AuthenticateUser("Ann", "twelve characters"));
            Assert.True(DataManager.CurrentUser.Owner);
            Directory.Delete(Folder, true);
        }
    }
}
