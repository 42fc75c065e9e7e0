/*
 * Runs Program.Main in-process through reflection and answers each form it opens by a timer, then
 * checks which forms came and what was saved. The cases cover the first-run licence and
 * early-access prompts, a decline that ends without saving, and a setting that is saved at exit. A
 * separate mono process checks --FinishInstall.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SerialCompanion.Forms;
using Xunit;

namespace SerialCompanion.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The path where the tests expect Main to write the user settings.
        /// </summary>
        static string SettingsFile => Path.Combine( Program.AppDataDir, "UserSettings.xml" );

        public StartTests()
        {
            TestEnvironment.Reset();
        }

        /// <summary>
        /// Runs Program.Main; answer is called on each form it opens, and the forms are listed in
        /// the order they came.
        /// </summary>
        static List<string> RunMain( Action<Form> answer )
        {
            var forms = new List<string>();
            using ( TestEnvironment.OnOpenForms( form =>
            {
                // The timer ticks every 100 ms and can see the same form again, so a form is
                // listed once while answer is called on every tick.
                if ( !forms.Contains( form.Name ) ) forms.Add( form.Name );
                answer( form );
            } ) )
            {
                // Main is private and static, so it is found by reflection and called with no
                // arguments. Its modal loops run on this thread, where the timer's ticks reach
                // them, and the using stops the timer after Main returns.
                typeof( Program ).GetMethod( "Main", BindingFlags.NonPublic | BindingFlags.Static ).Invoke( null, null );
            }
            return forms;
        }

        static void Click( Form form, string button )
        {
            TestEnvironment.Find<Button>( form, button ).PerformClick();
        }

        [Fact]
        public void LicenceAndEarlyAccessComeFirstOnceAndDeclineEndsWithoutSaving()
        {
            // On a first run only the licence appears; declining it ends Main with no settings
            // file written.
            Assert.Equal( new[] { "EULADisplay" }, RunMain( form => Click( form, "m_declineButton" ) ) );
            Assert.False( File.Exists( SettingsFile ) );

            var forms = RunMain( form =>
            {
                if ( form is EULADisplay ) Click( form, "m_acceptButton" );
                else if ( form is MB_EarlyAccess ) Click( form, "m_okButton" );
                else form.Close();
            } );
            // Both prompts are accepted first, and then MainWindow opens.
            Assert.Equal( new[] { "EULADisplay", "MB_EarlyAccess", "MainWindow" }, forms );
            var saved = File.ReadAllText( SettingsFile );
            Assert.Contains( "eula=\"True\"", saved );
            Assert.Contains( "earlyAccess=\"True\"", saved );

            // What the window sets is saved at exit.
            Assert.Equal( new[] { "MainWindow" }, RunMain( form =>
            {
                TestEnvironment.Find<ComboBox>( form, "m_baudComboBox" ).SelectedItem = 2400;
                form.Close();
            } ) );
            Assert.Contains( "baud=\"2400\"", File.ReadAllText( SettingsFile ) );
        }

        [Fact]
        public void FinishInstallRecordsTheLicenceAndExits()
        {
            // --FinishInstall needs its own process, so the built assembly is run under mono.
            var start = new ProcessStartInfo( "mono", "\"" + typeof( Program ).Assembly.Location + "\" --FinishInstall" ) { UseShellExecute = false };
            // The child gets the same config folder, so its settings file is the one SettingsFile
            // points to.
            start.EnvironmentVariables[ "XDG_CONFIG_HOME" ] = Environment.GetEnvironmentVariable( "XDG_CONFIG_HOME" );
            var process = Process.Start( start );
            Assert.True( process.WaitForExit( 30000 ) );
            Assert.Equal( 0, process.ExitCode );

            var saved = File.ReadAllText( SettingsFile );
            Assert.Contains( "eula=\"True\"", saved );
            // FinishInstall records only the licence, and the early-access attribute is absent.
            Assert.DoesNotContain( "earlyAccess", saved );
        }
    }
}
