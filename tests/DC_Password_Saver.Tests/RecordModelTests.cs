/*
 * xUnit tests that store record collections into ManageData's data text, read them back and
 * compare them field by field, together with the update time and the change flag. Each test builds
 * a ManageData without its constructor and attaches only the managers it uses. Other tests cover
 * the default category list and its sort order, category subsets whose changes reach the full
 * collection, GetRecord's index rules, repeated sorting, the error flag on damaged text, deletion
 * of a CR-LF pair in a note, and the decoded licence value.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using BusinessLogic;
using Xunit;

namespace DC_Password_Saver.Tests
{
    // The record model as ManageData's Manage...Data classes store it into and read it back from the data text.
    public class RecordModelTests
    {
        /// <summary>
        /// A fixed time, so the update time read back can be compared exactly.
        /// </summary>
        private static readonly DateTime UpdateTime = new DateTime(2024, 5, 6, 7, 8, 9);

        // ManageData's constructor takes the window: build it without one and set the managers the data paths use.
        private static ManageData NewDataManager()
        {
            // GetUninitializedObject runs no constructor, so every field starts as its default;
            // only the managers set below exist, and a path that reaches any other member finds
            // null.
            ManageData DataManager = (ManageData)RuntimeHelpers.GetUninitializedObject(typeof(ManageData));

            // Every manager is given the same DataManager as its owner, so they all share its data
            // items.
            DataManager.Passwords = new ManageData.ManagePasswordsData(DataManager);
            DataManager.CreditCards = new ManageData.ManageCreditCardsData(DataManager);
            DataManager.Banks = new ManageData.ManageBanksData(DataManager);
            DataManager.GeneralNotes = new ManageData.ManageGeneralNotesData(DataManager);
            DataManager.UserAccounts = new ManageData.ManageUserAccountsData(DataManager);

            return DataManager;
        }

        private static PasswordInfo NewPassword(string Name, string Categories)
        {
            // Every field is built from the name, so two records differ in all fields. The note
            // has a "\n" to show that line breaks survive the text.
            return new PasswordInfo { Name = Name, URL = "https://" + Name, UserName = "u-" + Name, Password = "p-" + Name, Email = Name + "@x.org", Categories = Categories, Note = "line 1\nline 2" };
        }

        [Fact]
        public void PasswordsComeBackEqual()
        {
            ManageData DataManager = NewDataManager();
            // The first record has two categories and the second has none, which covers both cases
            // of the Categories field.
            PasswordInfoRecords Records = new PasswordInfoRecords { NewPassword("Mail", "Work; Home"), NewPassword("Bank", "") };
            Records.DateTimeOfUpdate = UpdateTime;
            Records.DataHasBeenChanged = true;

            DataManager.Passwords.StorePasswordsData(Records);
            PasswordInfoRecords Read = DataManager.Passwords.GetPasswordsData(out bool Error);

            Assert.False(Error);
            // It is the stored collection, not the one read back, whose change flag the store
            // clears.
            Assert.False(Records.DataHasBeenChanged);
            Assert.Equal(UpdateTime, Read.DateTimeOfUpdate);
            // Assert.Equal compares the sequences in order, so the records must come back in the
            // order they were stored: Mail, then Bank.
            Assert.Equal(
                Records.Select(r => new[] { r.Name, r.URL, r.UserName, r.Password, r.Email, r.Categories, r.Note }),
                Read.Select(r => new[] { r.Name, r.URL, r.UserName, r.Password, r.Email, r.Categories, r.Note }));
        }

        [Fact]
        public void CreditCardsComeBackEqual()
        {
            ManageData DataManager = NewDataManager();
            CreditCardInfoRecords Records = new CreditCardInfoRecords();
            // One card is made for each PaymentType value, so every enum member has to survive the
            // text.
            foreach (CreditCardInfo.PaymentTypeOptions PaymentType in Enum.GetValues<CreditCardInfo.PaymentTypeOptions>())
            {
                string N = PaymentType.ToString();
                Records.Add(new CreditCardInfo(Records)
                {
                    Name = N, CreditCardNumber = "4111" + N, PaymentType = PaymentType, PaymentTypeOther = "other " + N,
                    ExpirationDateMonth = "05", ExpirationDateYear = "2031", CSC = "123", PIN = "9876", CardholderName = "J. Doe",
                    BillingAddressLine1 = "1 Main St", BillingAddressLine2 = "Apt " + N, BillingAddressLine3 = "c/o X", City = "Town",
                    State = "ST", ZipCode = "12345", TelephoneNumber = "555-0100", Email = N + "@x.org", Note = "note " + N
                });
            }
            Records.DateTimeOfUpdate = UpdateTime;
            Records.DataHasBeenChanged = true;

            DataManager.CreditCards.StoreCreditCardsData(Records);
            CreditCardInfoRecords Read = DataManager.CreditCards.GetCreditCardsData(out bool Error);

            // The fields go into an object array because PaymentType is an enum and not a string.
            static object[] Fields(CreditCardInfo c) => new object[] { c.Name, c.CreditCardNumber, c.PaymentType, c.PaymentTypeOther,
                c.ExpirationDateMonth, c.ExpirationDateYear, c.CSC, c.PIN, c.CardholderName, c.BillingAddressLine1, c.BillingAddressLine2,
                c.BillingAddressLine3, c.City, c.State, c.ZipCode, c.TelephoneNumber, c.Email, c.Note };
            Assert.False(Error);
            Assert.Equal(UpdateTime, Read.DateTimeOfUpdate);
            Assert.Equal(Records.Select(Fields), Read.Select(Fields));
        }

        [Fact]
        public void BanksComeBackEqualWhenOnlyTheNewRecordIsFlagged()
        {
            // Banks Add sets only the record's DataHasBeenChanged; saving looks at the collection's.
            ManageData DataManager = NewDataManager();
            BankInfoRecords Records = new BankInfoRecords();
            BankInfo Record = new BankInfo(Records) { Name = "Bank", RoutingNumber = "021000021", AccountNumber = "12345678", PIN = "0000", Note = "n" };
            // Only the record is flagged, never the collection, yet the test expects the record to
            // be read back, so storing must also write when only a record has changed.
            Record.DataHasBeenChanged = true;
            Records.Add(Record);
            Records.DateTimeOfUpdate = UpdateTime;

            DataManager.Banks.StoreBanksData(Records);
            BankInfoRecords Read = DataManager.Banks.GetBanksData(out bool Error);

            Assert.False(Error);
            Assert.Equal(UpdateTime, Read.DateTimeOfUpdate);
            // Assert.Single fails on zero records as well as on several.
            BankInfo R = Assert.Single(Read);
            Assert.Equal(new[] { "Bank", "021000021", "12345678", "0000", "n" }, new[] { R.Name, R.RoutingNumber, R.AccountNumber, R.PIN, R.Note });
        }

        [Fact]
        public void GeneralNotesComeBackEqual()
        {
            ManageData DataManager = NewDataManager();
            // The second note has an empty category and an empty note, so empty fields must
            // round-trip as empty.
            GeneralNotesInfoRecords Records = new GeneralNotesInfoRecords
            {
                new GeneralNotesInfo { Name = "Recipe", Categories = "Home", Note = "flour\nsugar" },
                new GeneralNotesInfo { Name = "Plan", Categories = "", Note = "" }
            };
            Records.DateTimeOfUpdate = UpdateTime;
            Records.DataHasBeenChanged = true;

            DataManager.GeneralNotes.StoreGeneralNotesData(Records);
            GeneralNotesInfoRecords Read = DataManager.GeneralNotes.GetGeneralNotesData(out bool Error);

            Assert.False(Error);
            Assert.Equal(UpdateTime, Read.DateTimeOfUpdate);
            Assert.Equal(Records.Select(r => (r.Name, r.Categories, r.Note)), Read.Select(r => (r.Name, r.Categories, r.Note)));
        }

        [Fact]
        public void UserAccountsComeBackEqualThroughTheDpsText()
        {
            // The accounts as the User Accounts canvas adds them: no Id assigned, only the record flagged.
            ManageData DataManager = NewDataManager();
            UserAccountInfoRecords Records = new UserAccountInfoRecords();
            foreach (string Name in new[] { "Owner Person", "Second User" })
            {
                // Count is 0 only before the first Add, so only the first account is an
                // administrator and the owner.
                UserAccountInfo Account = new UserAccountInfo(Records) { UserName = Name, Administrator = Records.Count == 0, Owner = Records.Count == 0 };
                Account.DataHasBeenChanged = true;
                Records.Add(Account);
            }
            Records.DateTimeOfUpdate = UpdateTime;

            DataManager.UserAccounts.StoreUserAccountsData(Records);
            UserAccountInfoRecords Read = DataManager.UserAccounts.GetUserAccountsData(out bool Error);

            Assert.False(Error);
            Assert.Equal(UpdateTime, Read.DateTimeOfUpdate);
            // Storing gives Ids to the source records themselves: both are positive and differ
            // from each other. The next line checks that the same Ids are read back.
            Assert.True(Records.All(r => r.Id > 0) && Records.Select(r => r.Id).Distinct().Count() == 2);
            Assert.Equal(Records.Select(r => (r.UserName, r.Administrator, r.Owner, r.Id)), Read.Select(r => (r.UserName, r.Administrator, r.Owner, r.Id)));
            // GetRecord by name returns the same instance as the indexer, and null for a name that
            // is not in the list.
            Assert.Same(Read[1], Read.GetRecord("Second User"));
            Assert.Null(Read.GetRecord("Nobody"));
        }

        [Fact]
        public void CategoriesComeBackSortedAndEmptyTextGivesGeneralData()
        {
            ManageData DataManager = NewDataManager();
            ManageData.ManagePasswordsCategoriesData Passwords = DataManager.Passwords.Categories;
            ManageData.ManageGeneralNotesCategoriesData GeneralNotes = DataManager.GeneralNotes.Categories;

            // One check serves both category managers: each passes its data item and its get and
            // store methods.
            CheckCategories(Passwords.Data, () => Passwords.GetCategoriesData(out _), Passwords.StoreCategoriesData);
            CheckCategories(GeneralNotes.Data, () => GeneralNotes.GetCategoriesData(out _), GeneralNotes.StoreCategoriesData);
        }

        private static void CheckCategories(ManageData.DataItem Data, Func<CategoryRecords> Get, Action<CategoryRecords> Store)
        {
            // With empty text, the read gives just "General Data" and is flagged as changed, so
            // this default is saved later.
            Data.Value = "";
            CategoryRecords Default = Get();
            Assert.Equal(new[] { "General Data" }, Default);
            Assert.True(Default.DataHasBeenChanged);

            // The unsorted input includes "General Data"; the read returns all three names in
            // ascending order, with the change flag cleared.
            CategoryRecords Records = new CategoryRecords { "Work", "General Data", "Bank" };
            Records.DateTimeOfUpdate = UpdateTime;
            Records.DataHasBeenChanged = true;
            Store(Records);
            CategoryRecords Read = Get();

            Assert.Equal(new[] { "Bank", "General Data", "Work" }, Read);
            Assert.Equal(UpdateTime, Read.DateTimeOfUpdate);
            Assert.False(Read.DataHasBeenChanged);
        }

        [Fact]
        public void RecordsAddedToAndRemovedFromACategorySubsetReachTheFullCollection()
        {
            ManageData DataManager = NewDataManager();
            PasswordInfoRecords Records = new PasswordInfoRecords { NewPassword("A", "Home; Work"), NewPassword("B", "Home"), NewPassword("C", "") };

            // Only A's "Home; Work" contains Work. B has only Home and C has no category, so the
            // subset is [A], and it is the same instance.
            PasswordInfoRecords Subset = Records.GetSubset("Work");
            Assert.Equal(new[] { Records[0] }, Subset);

            // D is added through the subset; flagging the subset flags the full collection, and
            // the store then writes D after A, B and C.
            Subset.Add(NewPassword("D", "Work"));
            Subset.DataHasBeenChanged = true;
            Assert.True(Records.DataHasBeenChanged);
            DataManager.Passwords.StorePasswordsData(Records);
            Assert.Equal(new[] { "A", "B", "C", "D" }, DataManager.Passwords.GetPasswordsData(out _).Select(r => r.Name));

            // Removing index 0 of the subset (A) removes A from the full collection as well.
            Subset.RemoveAt(0);
            Subset.DataHasBeenChanged = true;
            DataManager.Passwords.StorePasswordsData(Records);
            Assert.Equal(new[] { "B", "C", "D" }, DataManager.Passwords.GetPasswordsData(out _).Select(r => r.Name));

            // Notes behave the same way without a store: N1 goes, N3 is appended after N2, and the
            // full collection is flagged.
            GeneralNotesInfoRecords Notes = new GeneralNotesInfoRecords { new GeneralNotesInfo { Name = "N1", Categories = "Work" }, new GeneralNotesInfo { Name = "N2", Categories = "Home" } };
            GeneralNotesInfoRecords NotesSubset = Notes.GetSubset("Work");
            NotesSubset.Add(new GeneralNotesInfo { Name = "N3", Categories = "Work" });
            NotesSubset.RemoveAt(0);
            NotesSubset.DataHasBeenChanged = true;
            Assert.Equal(new[] { "N2", "N3" }, Notes.Select(r => r.Name));
            Assert.True(Notes.DataHasBeenChanged);
        }

        [Fact]
        public void GetRecordMovesCurrentIndexOnlyForAValidIndex()
        {
            // Records built with a null collection argument.
            BankInfoRecords Records = new BankInfoRecords { new BankInfo(null) { Name = "A" }, new BankInfo(null) { Name = "B" } };

            // A valid index returns the record and moves CurrentIndex to it.
            Assert.Equal("B", Records.GetRecord(1).Name);
            Assert.Equal(1, Records.CurrentIndex);
            // -1 and 2 (equal to Count) are out of range: both return null and leave CurrentIndex
            // at 1.
            Assert.Null(Records.GetRecord(-1));
            Assert.Null(Records.GetRecord(2));
            Assert.Equal(1, Records.CurrentIndex);
        }

        [Fact]
        public void SortingTwiceKeepsTheAscendingOrder()
        {
            UserAccountInfoRecords Records = new UserAccountInfoRecords();
            foreach (string Name in new[] { "carol", "Alice", "bob" }) Records.Add(new UserAccountInfo(Records) { UserName = Name });

            // A second sort must keep the order ascending rather than reversing it.
            Records.Sorter.SortRecords();
            Records.Sorter.SortRecords();

            Assert.Equal(new[] { "Alice", "bob", "carol" }, Records.Select(r => r.UserName));
        }

        [Fact]
        public void ADamagedTextSetsTheErrorFlag()
        {
            ManageData DataManager = NewDataManager();

            // Form feed separates the fields and BEL comes before the update time; "not a date"
            // cannot be read as a time, so the flag is set.
            DataManager.Passwords.GetPasswordsData("A\u000Cu\u000Cn\u000Cp\u000Ce\u000Cc\u000Cnote\u0007not a date", out bool PasswordsError);
            // "maybe" sits where a true/false field belongs, so reading the user list sets its own
            // error flag.
            DataManager.UserAccounts.Data.Value = "Bob\u000Cmaybe\u000CFalse\u000C1\u0007" + UpdateTime;
            DataManager.UserAccounts.GetUserAccountsData(out bool UsersError);

            Assert.True(PasswordsError);
            Assert.True(UsersError);
        }

        [Fact]
        public void NoteDeletionTakesACarriageReturnLineFeedPairAsOneUnit()
        {
            // Backspace deletes at caret - 1 and moves the caret by the returned value; Delete deletes at the caret.
            Assert.Equal("ab", StringFunctions.DeleteTextInString("a\r\nb", 2, out int Back));
            // Backspace with the caret at 3 deletes at index 2, the "\n". The whole pair from
            // index 1 goes, and -1 moves the caret one step further back, to 1.
            Assert.Equal(-1, Back);
            // Index 1 is the "\r" at the start of the pair; the pair goes and the caret stays
            // where it is.
            Assert.Equal("ab", StringFunctions.DeleteTextInString("a\r\nb", 1, out int Forward));
            Assert.Equal(0, Forward);
            // Index 3 is the plain "b", so one character goes.
            Assert.Equal("a\r\n", StringFunctions.DeleteTextInString("a\r\nb", 3, out int Plain));
            Assert.Equal(0, Plain);
            // Index 2 of "ab" is past the end, so the text is unchanged.
            Assert.Equal("ab", StringFunctions.DeleteTextInString("ab", 2, out _));
        }

        [Fact]
        public void TheLicenceCheckKeepsRefusing()
        {
            // CheckMD5 compares the decoding with the MD5 of dna.dll ("" when the file is missing).
            string Decoded = StringFunctions.Decoder(MainWindow.ManageLicense.ShuffledMD5);

            // The decoding is neither empty nor 32 hex digits, so it can equal neither "" nor any
            // hex MD5 string, and the comparison cannot succeed.
            Assert.False(string.IsNullOrEmpty(Decoded));
            Assert.DoesNotMatch(new Regex("^[0-9a-fA-F]{32}$"), Decoded);
        }
    }
}
