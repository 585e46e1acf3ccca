using System;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.ComponentModel;



using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace DC_Password_Saver
  {
  /// <summary>  Interaction logic for MainWindow.xaml  </summary>
  public partial class MainWindow : RibbonWindow
    {
    [DllImport("user32.dll")]
    private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

    [DllImport("user32.dll")]
    private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem,uint uEnable);

    [DllImport("user32.dll")]
    private static extern IntPtr DestroyMenu(IntPtr hWnd);

    /// <summary>
    /// MF_BYCOMMAND and MF_ENABLED are both zero. Passing MF_GRAYED alone still treats SC_CLOSE as
    /// a command identifier, and passing MF_ENABLED clears the grayed state.
    /// </summary>
    const uint MF_BYCOMMAND = 0x00000000;
    const uint MF_GRAYED = 0x00000001;
    const UInt32 SC_CLOSE = 0xF060;
    const uint MF_ENABLED = 0x00000000;

    public BusinessLogic.ManageData DataManager;
    public ManageStatusBar StatusBarManager;
    public PasswordsCanvas Passwords;
    public CreditCardsCanvas CreditCards;
    public BanksCanvas Banks;
    public GeneralNotesCanvas GeneralNotes;
    public UserAccountsCanvas UserAccounts;
    public BusinessLogic.ManageData.ManageSettingsData.SettingsInfo Settings;
    public BusinessLogic.ManageData.ManageIntraUserSettingsData.IntraUserSettingsInfo IntraUserSettings;
    public ConcealedTextTextBox PasswordTextBox;
    public ConcealedTextTextBox CreditCardsPINTextBox;
    public ConcealedTextTextBox BanksPINTextBox;
    public ConcealedTextTextBox PasswordsNoteTextBox;
    public ConcealedTextTextBox CreditCardsNoteTextBox;
    public ConcealedTextTextBox BanksNoteTextBox;
    public ConcealedTextTextBox GeneralNotesNoteTextBox;
    public AppNavigatorTreeViewNodes AppNavigatorNodes;
    public AppNavigatorAuxillaryService AppNavigationManager;
    public ManageUserDataDisplay UserDataDisplay;
    public HideDataService HideData;
    public ClockService Clock;
    public Size PreviousWindowSize;
    public CanvasControlsService ResizeTextBoxControlsManager;
    public DemonstrationService DemonstrationUnitManager;
    public ManageLicense DNALicenseManager;

    private IntPtr _windowHandle;
    private IntPtr menuHandle;
    private DisplayableData copy_field_values_to_be_displayed;
    private DisplayableData data_being_displayed;

    // Regarding the following:
    // * These are used to tell if the X has been clicked from one of the login screens, which exit the application. If it has, the closing method allows the program to continue 
    //   unless there are unsaved changes.
    // * The problem with trying to say a method, instead of the relevant variables, has extra sense, is that the closing event is only triggered when a Windows control
    //   button is clicked and you don't want a control button to be seen outside of the primary user account.
    public Boolean ApplicationClosing = false;
    private Boolean display_administrator_application_menu_items = true;
    private Boolean display_data_synchronization_ribbon_group = true;
    private Boolean display_activation_ribbon_group = true;
    private Boolean display_current_file_location_in_application_menu = true;

    /// <summary>
    /// Grays the Close item of the window menu, which also disables the title bar X. _windowHandle
    /// is only set once SourceInitialized has run; before that it is IntPtr.Zero.
    /// </summary>
    public void DisableCloseButton()
      {
      menuHandle = GetSystemMenu(_windowHandle, false);

      if(IntPtr.Zero != menuHandle) EnableMenuItem(menuHandle,SC_CLOSE,MF_GRAYED); // this should never be false
      }

    /// <summary>
    /// This only has an effect after DisableCloseButton has fetched menuHandle. Until then the
    /// handle is IntPtr.Zero and nothing changes.
    /// </summary>
    public void EnableCloseButton()
      {
      if(IntPtr.Zero != menuHandle) EnableMenuItem(menuHandle,SC_CLOSE,MF_ENABLED); // this should never be false
      }

    protected override void OnClosing(CancelEventArgs e)
      {
      // base.OnClosing raises the Closing event, so MainWindow_Closing runs before the menu handle
      // is released below.
      base.OnClosing(e);
      if(menuHandle != IntPtr.Zero) DestroyMenu(menuHandle); // Do we need to do this? It's borrowed from an example.
      }

    private void MainWindow_SourceInitialized(object sender,EventArgs e)
      {
      // The native handle exists only once the window has been created, which is why it is read
      // here and not in the constructor.
      _windowHandle = new WindowInteropHelper(this).Handle;  // Adapted from the example. Handle is an IntPtr
                                                              // Handle:  The handle to a Windows object, such as a window or module, which is passed as a parameter to Windows functions to specify or access an object.
      }


    public MainWindow()
      {
      this.InitializeComponent();   // must remain first

      // The following is borrowed from an example to disable the Windows control buttons (which should be closed through a Login specific exit option such as the File > Exit option)
      // Had problems initializing this._windowHandle outside of another method, who said you had to use an override? 
      this.Loaded += new System.Windows.RoutedEventHandler(MainWindow_Loaded);
      this.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);
      this.SourceInitialized += new EventHandler(MainWindow_SourceInitialized);

      // Initialize variables to have default values before they are used.
      AppNavigatorNodes = new AppNavigatorTreeViewNodes();

      InitializeControls();

      DataManager = new BusinessLogic.ManageData(this);

      // The canvas constructors reach controls created by InitializeComponent, so they must come
      // after it.
      Passwords = new PasswordsCanvas(this);
      CreditCards = new CreditCardsCanvas(this);
      Banks = new BanksCanvas(this);
      GeneralNotes = new GeneralNotesCanvas(this);

      StatusBarManager = new ManageStatusBar(this);

      Settings = new BusinessLogic.ManageData.ManageSettingsData.SettingsInfo();

      UserAccounts = new UserAccountsCanvas(this);

      UserDataDisplay = new ManageUserDataDisplay(this);

      Clock = new ClockService(this);

      HideData = new HideDataService(this);

      AppNavigationManager = new AppNavigatorAuxillaryService(this);

      DNALicenseManager = new ManageLicense(this);

      // Quick check to ensure at least one license is still valid at this point. Normally performed during the InitialLoginScreen > LogIn menu item method as well.
      if(!VerifyLicense()) { this.Closing -= MainWindow_Closing; Application.Current.Shutdown(); return; }

      ConfigureResizeTextBoxControlsManager();

      // Even if not enforcing the minimum interaction for the start up mode, it should be set as the initial state. In addition, the result of RestrictionScheme function just
      // sets up this.StatusBarManager.InteractionMode as required.
      StatusBarManager.InteractionMode = ManageStatusBar.InteractionValues.Browse;

      Boolean returned_status;
      Boolean retrieval_failure = false;
      DataManager.UserAccounts.RetrieveDataFromFile();
      UserAccounts.Records = DataManager.UserAccounts.GetUserAccountsData(out returned_status);
      // returned_status is true when the retrieval failed.
      if(returned_status) 
        {
        DataManager.CreateEmergencyMainDataFile(); // we won't be able to access the data in the user account data file in older versions
        retrieval_failure = true;  // don't do some things if table could not be retrieved (i.e. User Name beneath user prompt when logging in)
        // Emptying the records makes the login choice at the end fall to the initial primary user
        // screen.
        UserAccounts.Records.Clear();
        }

      DataManager.IntraUserSettings.RetrieveDataFromFile(); 
      // If Intra User Settings cannot be read then BusinessLogic.GetTable returns default values. Therefore, no need to check variable for errors from DataManager.IntraUserSettings.GetSettingsData
      IntraUserSettings = DataManager.IntraUserSettings.GetSettingsData(out returned_status); // Attempts to create the directory and file if not already available.
      // Either failure leads to the single prompt below.
      if(returned_status) retrieval_failure = true;

      if(retrieval_failure) 
        {
        // Passing false centers the prompt on the screen and gives it a taskbar button, since the
        // main window isn't shown yet.
        CustomMessageBox.Selection answer = TryingToAccessIncompatibleVersionOfDataMessagePrompt(false);
        if(answer == CustomMessageBox.Selection.OnlineHelp) CallDataConflictOnlineHelp();
        }

      if(UserAccounts.Records.Count > 0) UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.RegularLoginScreen;
      else UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.InitialLoginScreenForPrimaryUser;
      }

    /// <summary>
    /// UseShellExecute is needed for a URL to open in the default browser. Any failure to launch is
    /// swallowed, so the caller never sees it.
    /// </summary>
    public void CallActivatingTheApplicationOnlineHelp()
      {
      try
        {
        Process.Start(new ProcessStartInfo("http://help.example/password-manager-doc---activating-the-application.html") { UseShellExecute = true }); // default browser defined in Windows settings (no tick box for DCPSDM)
        }
      catch   // Browser will ask and remember "don't ask". Appears to remember the choice thereafter.
        {
        }
      }

    /// <summary>
    /// Shows a modal box. When CenterWithRespectToApplication is true, the box is owned by this
    /// window and centered on it. Otherwise it centers on the screen and gets its own taskbar
    /// button. Returns the button the user picked.
    /// </summary>
    public CustomMessageBox.Selection TryingToAccessIncompatibleVersionOfDataMessagePrompt(Boolean CenterWithRespectToApplication)
      {
      CustomMessageBox decision_message_box = new CustomMessageBox()
        {
        Message = "The data you are trying to access cannot be read. Please ensure that you are trying to access version 1 data for the RALNEZO Password And Encrypted Data Manager." +
                  "\n\n" +
                  "See Online Help for more information.",
        Caption = "Trying To Access Incompatible Data",
        Buttons = CustomMessageBox.MessageBoxButton.OnlineHelpOK,
        Image = CustomMessageBox.MessageBoxImage.Warning,
        WideWindow = true,
        };
      if(CenterWithRespectToApplication)
        {
        decision_message_box.Owner = this; decision_message_box.ShowInTaskbar = false; decision_message_box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
      else
        {
        decision_message_box.ShowInTaskbar = true; decision_message_box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
      decision_message_box.ShowDialog();
      return decision_message_box.SelectionResult;
      }

    /// <summary>
    /// Same launch rules as CallActivatingTheApplicationOnlineHelp.
    /// </summary>
    public void CallDataConflictOnlineHelp()
      {
      try
        {
        Process.Start(new ProcessStartInfo("http://help.example/password-manager-doc---data-version-conflicts.html") { UseShellExecute = true }); // default browser defined in Windows settings (no tick box for DCPSDM)
        }
      catch   // Browser will ask and remember "don't ask". Appears to remember the choice thereafter.
        {
        }
      }

    /// <summary>
    /// Same launch rules as CallActivatingTheApplicationOnlineHelp.
    /// </summary>
    public void CallChangingPasswordWhileUsingACloudServiceOnlineHelp()
      {
      try
        {
        Process.Start(new ProcessStartInfo("http://help.example/password-manager-doc---changing-password-while-using-a-cloud-service.html") { UseShellExecute = true }); // default browser defined in Windows settings (no tick box for DCPSDM)
        }
      catch   // Browser will ask and remember "don't ask". Appears to remember the choice thereafter.
        {
        }
      }


    }
  }
