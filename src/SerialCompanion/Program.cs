using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using SerialCompanion.Forms;

namespace SerialCompanion
{
    static class Program
    {
        public static ISerialTransformer sSelectedTransformer = null;
        public static UserSettings sUserSettings;

        private static bool  m_isInstalled = true;
        public  static bool  IsInstalled => m_isInstalled;

        public static SerialSettings sSerialSettings => sUserSettings.SerialSettings;

        public static bool   InEarlyAccess => Assembly.GetExecutingAssembly().GetName().Version.Major == 0;

        public static List<Preset> presets = new List<Preset>();

        public static string AppDataDir => Path.Combine(
                           Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ),
                           "zendebex",
                           "ecoterm"
                       );

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
#if !DEBUG
            m_isInstalled = !Directory.Exists( "../.git" );
#else
            m_isInstalled = true;
#endif

            sSelectedTransformer = TransformerRegistry.AddSerialTransformer( new BasicTextTransformer() );
            TransformerRegistry.AddSerialTransformer( new BasicHexTransformer() );

            if ( !Directory.Exists( AppDataDir ) ) Directory.CreateDirectory( AppDataDir );

            sUserSettings = new UserSettings();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );

            bool saveSettings = false; // When true, the program will write user settings before running

            // Test for command-line arguments
            var args = Environment.GetCommandLineArgs();
            foreach ( var arg in args )
            {
                if ( arg == "--FinishInstall" )
                {
                    sUserSettings.Notifications.m_eulaNotice = true;
                    sUserSettings.Save();
                    return;
                }
            }

            // EULA notice message
            if ( !sUserSettings.Notifications.m_eulaNotice )
            {
                var eulaDisplay = new EULADisplay()
                {
                    RequiresAccept = true
                };

                eulaDisplay.ShowDialog();

                if ( eulaDisplay.Result == DialogResult.OK )
                {
                    sUserSettings.Notifications.m_eulaNotice = true;
                    saveSettings                             = true;
                }
                else
                {
                    return;
                }
            }

            // Early access
            if ( !sUserSettings.Notifications.m_earlyAccessNotice && InEarlyAccess )
            {
                var earlyAccess = new MB_EarlyAccess();
                earlyAccess.ShowDialog();

                sUserSettings.Notifications.m_earlyAccessNotice = true;
                saveSettings                                    = true;
            }

            if ( saveSettings ) sUserSettings.Save();

            Application.Run( new MainWindow() );

            sUserSettings.Save();
        }

        public static void LoadPresets()
        {
            presets.Clear();

            // Create and load the default preset
            presets.Add( new Preset() );

            var scannedPresets = Preset.Scan();
            foreach ( var preset in scannedPresets ) presets.Add( preset );
        }
    }
}
