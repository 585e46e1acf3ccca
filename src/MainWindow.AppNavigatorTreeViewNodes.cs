/*
 * Declares the kinds of data the main window can show and a holder for the navigator tree's nodes,
 * one field per node.
 */
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;

namespace DC_Password_Saver
{
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// DataBeingDisplayed holds one of these values, and the window's handlers branch on it.
        /// </summary>
        public enum DisplayableData { Passwords, CreditCards, Banks, GeneralNotes, UserAccounts };

        public class AppNavigatorTreeViewNodes
        {
            public TreeViewItem IntroNode;
            public TreeViewItem DataNode;
            public TreeViewItem PasswordsNode;
            public TreeViewItem CreditCardsNode;
            public TreeViewItem BanksNode;
            public TreeViewItem GeneralNotesNode;
            public TreeViewItem GeneralNode;
            public TreeViewItem UserAccountsNode;
        }
    }
}
