/*
 * Tracks whether the app runs as a trial and sets up the phone frame that hosts every page.
 * Launching and Activated both call CheckLicense, which copies the Marketplace license state into
 * a static flag; pages read that flag through IsTrial to show ads or to limit tiles. Start-up is
 * split in two: InitializePhoneApplication creates the frame, and the first completed navigation
 * makes it the root visual and unhooks itself. Navigation failures and unhandled exceptions only
 * break into the debugger when one is attached.
 */
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Marketplace;

namespace WP8StartScreen
{
    public partial class App : Application
    {
        /// <summary>
        /// Shared by every App instance and queried only by CheckLicense.
        /// </summary>
        private static Microsoft.Phone.Marketplace.LicenseInformation _licenseInfo = new Microsoft.Phone.Marketplace.LicenseInformation(); 
        /// <summary>
        /// Starts true, so the app acts as a trial until the first license check runs.
        /// </summary>
        private static bool _isTrial = true;
        /// <summary>
        /// An instance property over static state; pages reach it by casting Application.Current to
        /// App.
        /// </summary>
        public bool IsTrial { get { return _isTrial; } }

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // Disable the application idle detection by setting the UserIdleDetectionMode property of the
                // application's PhoneApplicationService object to Disabled.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        /// <summary>
        /// A fresh launch reads the license before any page checks IsTrial.
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e){
            CheckLicense();
        }

        /// <summary>
        /// Checking again on return means a purchase made from the Marketplace page that MainPage
        /// opens takes effect without a restart.
        /// </summary>
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Ensure that application state is restored appropriately
            CheckLicense();
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        /// <summary>
        /// e.Handled is never set here, so outside the debugger the exception keeps its default
        /// outcome.
        /// </summary>
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        /// <summary>
        /// Overwrites the flag each time it runs, so it always reflects the latest check.
        /// </summary>
        private void CheckLicense() {
            _isTrial = _licenseInfo.IsTrial();
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // A second call would create a second frame and attach the handlers twice.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // The splash screen stays up until this handler fires after the first page has loaded.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Set last, after both handlers are attached.
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
