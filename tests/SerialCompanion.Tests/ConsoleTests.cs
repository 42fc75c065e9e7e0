/*
 * Writes text into a RichTextBox through ConsoleHelper and checks the formatting that results. The
 * cases cover ANSI colour and style escapes, escapes split across writes, escapes that carry no
 * colour, wrapping at the box width, sticking to the bottom while scrolling and trimming old
 * lines. ColorAt and StyleAt select one character and read its formatting back from the selection.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SerialCompanion.Tests
{
    public class ConsoleTests
    {
        /// <summary>
        /// The fixed 600-pixel width sets how many characters fit on a wrapped line.
        /// </summary>
        RichTextBox   m_textBox = new RichTextBox { Size = new Size( 600, 400 ) };
        ConsoleHelper m_console;

        public ConsoleTests()
        {
            TestEnvironment.Reset();
            m_console = new ConsoleHelper( m_textBox );
        }

        /// <summary>
        /// Transformers take a BinaryReader, so the test text is wrapped as ASCII bytes.
        /// </summary>
        static BinaryReader Bytes( string text )
        {
            return new BinaryReader( new MemoryStream( Encoding.ASCII.GetBytes( text ) ) );
        }

        Color ColorAt( int index )
        {
            // Selecting a single character makes SelectionColor report that character's colour.
            m_textBox.Select( index, 1 );
            return m_textBox.SelectionColor;
        }

        FontStyle StyleAt( int index )
        {
            m_textBox.Select( index, 1 );
            return m_textBox.SelectionFont.Style;
        }

        [Fact]
        public void TransformersWriteTheirTextIntoTheConsole()
        {
            new BasicTextTransformer().Transform( Bytes( "plain \x1b[31mred\x1b[1;32m bold\x1b[3m it\x1b[0m end" ), m_console );
            Assert.Equal( "plain red bold it end", m_textBox.Text );
            // "plain " fills indices 0 to 5, so index 6 is the r of red (31 gives DarkRed). Index
            // 10 is the b of bold (1;32 gives green and bold), and index 15 is the i of it (3 adds
            // italic and keeps bold).
            Assert.Equal( Color.DarkRed, ColorAt( 6 ) );
            Assert.Equal( Color.Green, ColorAt( 10 ) );
            Assert.Equal( FontStyle.Bold, StyleAt( 10 ) );
            Assert.Equal( FontStyle.Bold | FontStyle.Italic, StyleAt( 15 ) );
            // Index 19 is the n of end, after 0 has reset the style to regular and the colour to
            // LightGray.
            Assert.Equal( FontStyle.Regular, StyleAt( 19 ) );
            Assert.Equal( Color.LightGray, ColorAt( 19 ) );

            new BasicHexTransformer().Transform( Bytes( "\nA" ), m_console );
            // Each byte is written as its two-digit hex value in braces: \n becomes {0A} and A
            // becomes {41}, and no line break is added.
            Assert.EndsWith( "end{0A}{41}", m_textBox.Text );
        }

        [Fact]
        public void EscapeSequencesSplitBetweenChunksStillApply()
        {
            // The unfinished "\x1b[3" is held back and not printed, then joined with "1m" from the
            // next write to form "31m".
            m_console.WriteConsole( "a\x1b[3" );
            m_console.WriteConsole( "1mred" );
            Assert.Equal( "ared", m_textBox.Text );
            Assert.Equal( Color.DarkRed, ColorAt( 1 ) );

            // An ESC that ends a chunk starts the sequence that the next chunk carries.
            m_console.WriteConsole( "x\x1b" );
            m_console.WriteConsole( "[32mg\x1b[0m.." );
            Assert.Equal( "aredxg..", m_textBox.Text );
            // In "aredxg..", index 5 is g (green) and index 6 is the first dot, back to LightGray
            // after 0m.
            Assert.Equal( Color.Green, ColorAt( 5 ) );
            Assert.Equal( Color.LightGray, ColorAt( 6 ) );
        }

        [Fact]
        public void EscapesThatGiveNoColourLeaveTheTextAroundThem()
        {
            // An erase ends at its final letter; a field that is no number, and a code after bold
            // or 2 that gives no colour, are skipped.
            m_console.WriteConsole( "a\x1b[2Jb\x1b[Kc mum\x1b[38:5:1md\x1b[2;4me\x1b[1;4mBo" );
            // Letters outside an escape, such as the m in mum, are printed as text. B at index 9
            // is bold only: the 4 that follows 1 adds no underline.
            Assert.Equal( "abc mumdeBo", m_textBox.Text );
            Assert.Equal( FontStyle.Bold, StyleAt( 9 ) );
        }

        [Fact]
        public void LongLinesWrapAtTheConsoleWidth()
        {
            m_console.WriteConsole( new string( 'x', 1000 ) );
            var lines = m_textBox.Lines;
            Assert.True( lines.Length > 1 );
            // Every line but the last has the same length, and the lengths add up to 1000, so
            // wrapping only breaks lines and neither adds nor drops characters.
            Assert.All( lines.Take( lines.Length - 1 ), line => Assert.Equal( lines[ 0 ].Length, line.Length ) );
            Assert.Equal( 1000, lines.Sum( line => line.Length ) );

            // A console narrower than four glyphs, as when minimized, still cuts lines of four.
            var narrow = new RichTextBox { Size = new Size( 10, 100 ) };
            new ConsoleHelper( narrow ).WriteConsole( "abcdefgh" );
            Assert.Equal( new[] { "abcd", "efgh" }, narrow.Lines );
        }

        [Fact]
        public void StickingToTheBottomWorksBeforeASecondLineArrives()
        {
            m_console.CanStick = true;
            var scrollBar = new VScrollBar { Maximum = 0 };
            // The bar's Maximum is 0 and no text has been written yet; the test passes if neither
            // scroll call throws.
            m_console.OnScroll( scrollBar, new ScrollEventArgs( ScrollEventType.SmallIncrement, 0 ) );

            m_console.WriteConsole( "one line" );
            m_console.OnScroll( scrollBar, new ScrollEventArgs( ScrollEventType.SmallIncrement, 0 ) );
        }

        [Fact]
        public void OldLinesAreTrimmedUpToTheLastBreak()
        {
            m_console.WriteConsole( string.Join( "\n", Enumerable.Range( 0, 100 ).Select( i => "old" + i ) ) );
            m_console.WriteConsole( string.Join( "\n", Enumerable.Range( 0, 250 ).Select( i => "new" + i ) ) );

            // The first write ends with "old99" and no break, so new0 continues that line.
            // Trimming cuts at a line break and keeps the whole line "old99new0".
            Assert.StartsWith( "old99new0\nnew1\n", m_textBox.Text );
        }
    }
}
