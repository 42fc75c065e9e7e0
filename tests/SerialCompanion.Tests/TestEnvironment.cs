using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Windows Forms and Program's static settings are shared by every test.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace SerialCompanion.Tests
{
    /// <summary>
    /// Runs the tests as Program.Main sets the program up: the two transformers registered and the
    /// user settings loaded, with the application-data and working folders in a new temporary folder.
    /// </summary>
    static class TestEnvironment
    {
        public static void Reset()
        {
            var dir = Path.Combine( Path.GetTempPath(), "SerialCompanion.Tests", Guid.NewGuid().ToString() );
            Directory.CreateDirectory( dir );
            Environment.SetEnvironmentVariable( "XDG_CONFIG_HOME", dir );
            Environment.CurrentDirectory = dir;

            Program.sSelectedTransformer = TransformerRegistry.AddSerialTransformer( new BasicTextTransformer() );
            TransformerRegistry.AddSerialTransformer( new BasicHexTransformer() );
            Program.sUserSettings = new UserSettings();
        }

        /// <summary>
        /// Pumps the message loop until the condition holds or the time runs out.
        /// </summary>
        public static bool PumpUntil( Func<bool> condition, int milliseconds = 5000 )
        {
            var end = DateTime.Now.AddMilliseconds( milliseconds );
            while ( !condition() && DateTime.Now < end )
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep( 5 );
            }
            return condition();
        }

        /// <summary>
        /// Calls act on every form that opens while a modal loop runs on this thread.
        /// </summary>
        public static Timer OnOpenForms( Action<Form> act )
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += ( s, e ) =>
            {
                foreach ( Form form in Application.OpenForms.Cast<Form>().ToArray() ) act( form );
            };
            timer.Start();
            return timer;
        }

        public static T Find<T>( Control parent, string name ) where T : Control
        {
            return ( T )parent.Controls.Find( name, true )[ 0 ];
        }
    }
}
