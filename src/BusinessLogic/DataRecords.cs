/*
 * Defines the in-memory records of each data section and the lists that hold them. Bank, credit
 * card and user account records keep a reference to their collection, and setting a record's
 * changed flag to true sets the collection's flag too. Password and general note collections can
 * build category subsets that share their records. Adding to, removing from or flagging a subset
 * is passed on to the collection it was taken from. Each collection's sorter reorders that same
 * list object in place by name.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;


namespace BusinessLogic
{
    #region FileError

    /// <summary>
    /// Both flags start false; after a decrypt call the caller reads them to tell a missing file
    /// apart from any other error.
    /// </summary>
    public class FileError  // Set by ManageData's Decrypt... methods
    {
        public bool FileDoesNotExist = false;
        public bool ErrorOccurred = false;
    }

    #endregion FileError

    #region Records

    public class PasswordInfo
    {
        /// <summary>
        /// Shared by all PasswordInfo instances and incremented atomically in the constructor, so
        /// Ids start at 1 and no two records get the same one, even across threads.
        /// GeneralNotesInfo has its own counter, so Ids of the two types can coincide.
        /// </summary>
        private static int LastId = 0;

        public string Name, URL, UserName, Password, Email, Categories, Note;
        public int Id;  // Not stored in the data file: identifies the record among the records in memory


        public PasswordInfo()
        {
            Id = Interlocked.Increment(ref LastId);
        }
    }


    public class GeneralNotesInfo
    {
        private static int LastId = 0;

        public string Name, Categories, Note;
        public int Id;  // Not stored in the data file: identifies the record among the records in memory


        public GeneralNotesInfo()
        {
            Id = Interlocked.Increment(ref LastId);
        }
    }


    public class BankInfo
    {
        /// <summary>
        /// Must be set before DataHasBeenChanged is set to true, because the setter dereferences
        /// it.
        /// </summary>
        public BankInfoRecords Parent;

        public string Name, RoutingNumber, AccountNumber, PIN, Note;

        private bool data_has_been_changed = false;


        public BankInfo(BankInfoRecords ParentReference)
        {
            Parent = ParentReference;
        }


        /// <summary>
        /// Setting false clears only this record's flag and leaves the collection's flag as it is;
        /// the collection's Reset method clears both.
        /// </summary>
        public bool DataHasBeenChanged
        {
            get { return data_has_been_changed; }

            set
            {
                data_has_been_changed = value;

                // A changed record means its collection must be saved
                if (value) Parent.DataHasBeenChanged = true;
            }
        }
    }


    public class CreditCardInfo
    {
        public enum PaymentTypeOptions
        {
            Visa,
            MasterCard,
            AmericanExpress,
            Discover,
            Other
        };


        public CreditCardInfoRecords Parent;

        public string Name, CreditCardNumber, PaymentTypeOther, ExpirationDateMonth, ExpirationDateYear, CSC, PIN,
                      CardholderName, BillingAddressLine1, BillingAddressLine2, BillingAddressLine3, City, State,
                      ZipCode, TelephoneNumber, Email, Note;

        public PaymentTypeOptions PaymentType = PaymentTypeOptions.Visa;

        private bool data_has_been_changed = false;


        public CreditCardInfo(CreditCardInfoRecords ParentReference)
        {
            Parent = ParentReference;
        }


        public bool DataHasBeenChanged
        {
            get { return data_has_been_changed; }

            set
            {
                data_has_been_changed = value;

                // A changed record means its collection must be saved
                if (value) Parent.DataHasBeenChanged = true;
            }
        }
    }


    public class UserAccountInfo
    {
        public UserAccountInfoRecords Parent;

        public string UserName;
        public string PreviousUserName;  // Name under which the user's files exist until the next save
        public bool Administrator, Owner;
        public bool User = true;  // Not stored in the data file: every account is a user
        public int Id;

        private bool data_has_been_changed = false;


        public UserAccountInfo(UserAccountInfoRecords ParentReference)
        {
            Parent = ParentReference;

            // A new account gets an Id above those of the accounts in its collection
            Id = 1;
            // Example: with accounts whose Ids are 1, 4 and 2, the loop ends with Id 5; with an
            // empty collection Id stays 1. The new account is not added here, so only accounts
            // already in the collection count.
            foreach (UserAccountInfo UserAccount in Parent)
            {
                if (UserAccount.Id >= Id) Id = UserAccount.Id + 1;
            }
        }


        public bool DataHasBeenChanged
        {
            get { return data_has_been_changed; }

            set
            {
                data_has_been_changed = value;

                // A changed record means its collection must be saved
                if (value) Parent.DataHasBeenChanged = true;
            }
        }


        /// <summary>
        /// Roles come in the fixed order Owner, Administrator, User. Example: Owner set and
        /// Administrator clear gives "Roles: Owner, User" with the caption, or "Owner, User"
        /// without it.
        /// </summary>
        public string GetRoles(bool IncludeCaption)
        {
            List<string> Roles = new List<string>();

            if (Owner) Roles.Add("Owner");
            if (Administrator) Roles.Add("Administrator");
            if (User) Roles.Add("User");

            if (IncludeCaption) return "Roles: " + string.Join(", ", Roles);
            else return string.Join(", ", Roles);
        }
    }

    #endregion Records

    #region Collections

    /// <summary>
    /// Add and RemoveAt hide List&lt;T&gt;'s methods rather than override them. They run only when
    /// called through an InfoRecords&lt;T&gt; reference, so calls through a List&lt;T&gt;
    /// reference, and AddRange, Insert or Remove, do not reach MasterRecords.
    /// </summary>
    public class InfoRecords<T> : List<T> where T : class
    {
        // Inherited by the record collections

        public DateTime DateTimeOfUpdate;
        public int CurrentIndex;
        public RecordsSorter<T> Sorter;

        protected InfoRecords<T> MasterRecords;  // Set for a subset: the collection the subset was taken from

        private bool data_has_been_changed = false;


        /// <summary>
        /// Only true is passed up to MasterRecords; clearing a subset's flag leaves the master's
        /// flag set.
        /// </summary>
        public bool DataHasBeenChanged
        {
            get { return data_has_been_changed; }

            set
            {
                data_has_been_changed = value;

                if (value && MasterRecords != null) MasterRecords.DataHasBeenChanged = true;
            }
        }


        public new void Add(T Record)
        {
            base.Add(Record);

            // A subset adds the record to itself and to its master; for a master, MasterRecords is
            // null and only its own list grows.
            if (MasterRecords != null) MasterRecords.Add(Record);
        }


        public new void RemoveAt(int Index)
        {
            // The master is updated first, while this[Index] still names the record. It is found
            // by reference, because its index in the master may differ.
            if (MasterRecords != null) MasterRecords.Remove(this[Index]);

            base.RemoveAt(Index);
        }


        public T GetRecord(int Index)
        {
            // An out-of-range index, including any index on an empty collection, returns null and
            // leaves CurrentIndex unchanged. Example: with Count 3, index 3 returns null and index
            // 2 returns the last record.
            if (Index < 0 || Index > Count - 1) return null;

            CurrentIndex = Index;
            return this[Index];
        }
    }


    public class RecordsSorter<T>
    {
        private List<T> Records;
        private Func<T, string> GetName;


        public RecordsSorter(List<T> RecordsReference, Func<T, string> GetNameReference)
        {
            Records = RecordsReference;
            GetName = GetNameReference;
        }


        public void SortRecords()
        {
            // Alphabetical, ascending: sorting sorted records again leaves them as they are
            List<T> SortedRecords = Records.OrderBy(GetName, StringComparer.CurrentCulture).ToList();

            // OrderBy sorts a copy with the current culture's comparison and keeps records with
            // equal names in their old order. Copying back element by element reorders the list
            // that Records refers to, which is the collection itself.
            for (int Counter = 0; Counter < SortedRecords.Count; Counter++)
            {
                Records[Counter] = SortedRecords[Counter];
            }
        }
    }


    public class PasswordInfoRecords : InfoRecords<PasswordInfo>
    {
        public PasswordInfoRecords()
        {
            Sorter = new RecordsSorter<PasswordInfo>(this, Record => Record.Name);
        }


        /// <summary>
        /// A record joins the subset when one of its ';'-separated, trimmed categories equals
        /// Category exactly, case included. Example: "Work; Bank" matches "Bank" but not "bank".
        /// </summary>
        public PasswordInfoRecords GetSubset(string Category)
        {
            PasswordInfoRecords Subset = new PasswordInfoRecords();

            foreach (PasswordInfo Record in this)
            {
                if (StringFunctions.GetItems(Record.Categories).Contains(Category)) Subset.Add(Record);
            }

            // Set only after the loop: while it is null, Subset.Add does not add the records again
            // to this collection, which already holds them.
            Subset.MasterRecords = this;
            return Subset;
        }
    }


    public class GeneralNotesInfoRecords : InfoRecords<GeneralNotesInfo>
    {
        public GeneralNotesInfoRecords()
        {
            Sorter = new RecordsSorter<GeneralNotesInfo>(this, Record => Record.Name);
        }


        public GeneralNotesInfoRecords GetSubset(string Category)
        {
            GeneralNotesInfoRecords Subset = new GeneralNotesInfoRecords();

            foreach (GeneralNotesInfo Record in this)
            {
                if (StringFunctions.GetItems(Record.Categories).Contains(Category)) Subset.Add(Record);
            }

            Subset.MasterRecords = this;
            return Subset;
        }
    }


    public class BankInfoRecords : InfoRecords<BankInfo>
    {
        public BankInfoRecords()
        {
            Sorter = new RecordsSorter<BankInfo>(this, Record => Record.Name);
        }


        /// <summary>
        /// Clearing a record's flag never reaches the collection, so the collection's own flag is
        /// cleared as a separate last step.
        /// </summary>
        public void ResetDataHasChangedFlagInRecordsAndCollection()
        {
            foreach (BankInfo Record in this) Record.DataHasBeenChanged = false;

            DataHasBeenChanged = false;
        }
    }


    public class CreditCardInfoRecords : InfoRecords<CreditCardInfo>
    {
        public CreditCardInfoRecords()
        {
            Sorter = new RecordsSorter<CreditCardInfo>(this, Record => Record.Name);
        }


        public void ResetDataHasChangedFlagInRecordsAndCollection()
        {
            foreach (CreditCardInfo Record in this) Record.DataHasBeenChanged = false;

            DataHasBeenChanged = false;
        }
    }


    public class UserAccountInfoRecords : InfoRecords<UserAccountInfo>
    {
        public struct DeletedUserInfo
        {
            public int Id;
            public string UserName;
        }


        public List<DeletedUserInfo> DeletedUsers = new List<DeletedUserInfo>();  // Users whose files are deleted at the next save


        public UserAccountInfoRecords()
        {
            Sorter = new RecordsSorter<UserAccountInfo>(this, Record => Record.UserName);
        }


        /// <summary>
        /// Names are compared ordinally, ignoring case, so "alice" finds "Alice". The first match
        /// is returned, or null when there is none.
        /// </summary>
        public UserAccountInfo GetRecord(string UserName)
        {
            foreach (UserAccountInfo Record in this)
            {
                if (String.Equals(Record.UserName, UserName, StringComparison.OrdinalIgnoreCase)) return Record;
            }

            return null;
        }


        public void ResetDataHasChangedFlagInRecordsAndCollection()
        {
            foreach (UserAccountInfo Record in this) Record.DataHasBeenChanged = false;

            DataHasBeenChanged = false;
        }
    }


    /// <summary>
    /// Unlike the record collections, its changed flags are plain fields that nothing propagates.
    /// </summary>
    public class CategoryRecords : List<string>
    {
        public DateTime DateTimeOfUpdate;
        public bool DataHasBeenChanged = false;
        public bool DataJustChanged = false;  // Set by the Edit Categories dialog, reset when the category combo box is rebuilt
        public bool DataBeingAltered = false;  // True while the Edit Categories dialog is open
        public string UpdatedCategoryToBeDisplayed, OriginallyDisplayedCategory;
    }

    #endregion Collections
}
