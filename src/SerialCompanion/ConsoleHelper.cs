using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SerialCompanion
{
    /// <summary>
    /// Writes serial text into a RichTextBox, turning ESC sequences into font and colour changes on
    /// the selection, wrapping lines at a width measured from the font, and trimming old lines once
    /// the buffer limit is passed.
    /// </summary>
    public class ConsoleHelper
    {
        public ConsoleHelper(RichTextBox textBox)
        {
            this.m_textBox = textBox;
            // Kept as a clone so every bold/italic change rebuilds from the same family and size
            // and only the style bits vary.
            this.templateFont = (Font) textBox.Font.Clone();
            this.consoleForeColor = textBox.ForeColor;
            this.consoleBackColor = textBox.BackColor;
            SetupConsole();
        }

        private RichTextBox m_textBox;

        /// <summary>
        /// Collects the characters after ESC until a handler accepts them. It is emptied once a
        /// sequence is handled, ends at a final character that no handler takes, or reaches 20
        /// characters.
        /// </summary>
        private string consoleSequence = "";
        private bool consoleEscape = false;
        private int consoleDEC = 0;
        private int consoleSCO = 0;

        public bool CanStick = false;

        /// <summary>
        /// Once the text plus new lines would pass this count, this many lines are cut from the
        /// front before appending.
        /// </summary>
        private int linesBufferSize = 300;

        private SizeF letterSize;
        private Point scrollPos;
        private Font templateFont;
        private Font consoleFont;
        private Color consoleForeColor;
        private Color consoleBackColor;

        // The style of the text that the last write added; see InternalWriteConsole.
        private Color lastForeColor;
        private Color lastBackColor;
        private Font lastFont;

        private ConsoleColorProfile consoleColorProfile = new ConsoleColorProfile();

        const int WM_USER = 0x400;
        const int EM_GETSCROLLPOS = WM_USER + 0xDD;
        const int EM_SETSCROLLPOS = WM_USER + 0xDE;

        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int msg, int wParam, ref Point lParam);

        /// <summary>
        /// Clears escape state and resets the style to regular. Also called from the constructor.
        /// </summary>
        public void SetupConsole()
        {
            this.consoleEscape = false;
            this.consoleSequence = "";
            this.consoleDEC = 0;
            this.consoleSCO = 0;

            this.consoleFont = new Font(templateFont, FontStyle.Regular);
            Graphics g = m_textBox.CreateGraphics();
            // Width of one glyph, which GetCharsPerLine scales to find the wrap width.
            this.letterSize = g.MeasureString("{", consoleFont);
            g.Dispose();

            // Wrapping is done by InternalWriteConsole, so the control must not wrap again.
            this.m_textBox.WordWrap = false;
            this.m_textBox.HideSelection = false;
        }

        private bool ProcessEscapeSeq_CursorControls()
        {
            return false; //No valid cursor control code found.
        }

        private void SetBold(bool bBold)
        {
            if (bBold)
            {
                consoleFont = new Font(templateFont, consoleFont.Style | FontStyle.Bold);
            }
            else
            {
                consoleFont = new Font(templateFont, consoleFont.Style & ~FontStyle.Bold);
            }
        }

        private void SetItalic(bool bItalic)
        {
            if (bItalic)
            {
                consoleFont = new Font(templateFont, consoleFont.Style | FontStyle.Italic);
            }
            else
            {
                consoleFont = new Font(templateFont, consoleFont.Style & ~FontStyle.Italic);
            }
        }

        private void SetColor(int code)
        {
            bool bFGColor =
                (code >= 30 && code <= 37) ||
                (code >= 90 && code <= 97);

            bool bBGColor =
                (code >= 40 && code <= 47) ||
                (code >= 100 && code <= 107);

            if (bFGColor == bBGColor)
            {
                throw new ArgumentOutOfRangeException(nameof(code), "Color code out of range.");
            }
            else if (bFGColor)
            {
                consoleForeColor = consoleColorProfile.FromCode(code);
            }
            else if (bBGColor)
            {
                consoleBackColor = consoleColorProfile.FromCode(code);
            }
        }

        private bool ProcessEscapeSeq_Graphics()
        {
            // Only CSI sequences ending in 'm' count. Anything else is left unhandled here.
            if (!consoleSequence.StartsWith("[")) { return false; }
            if (!consoleSequence.EndsWith("m")) { return false; }

            // Empty fields count as 0, so "[m" and "[;31m" start with code 0. A non-numeric field,
            // such as "38:5:1", counts as -1, which no case takes.
            int[] codes = Array.ConvertAll(
                consoleSequence.Substring(1, consoleSequence.Length - 2).Split(';'),
                s => s.Length == 0 ? 0 : (int.TryParse(s, out int n) ? n : -1));

            int code = codes[0];

            bool bFGColor =
                (code >= 30 && code <= 37) ||
                (code >= 90 && code <= 97);

            bool bBGColor =
                (code >= 40 && code <= 47) ||
                (code >= 100 && code <= 107);

            // When the first code is a colour, only that code is applied and any later parameters
            // are ignored.
            if (bFGColor | bBGColor)
            {
                SetColor(code);
                return true;
            }

            switch (codes[0])
            {
                case 0:
                    SetBold(false);
                    SetItalic(false);
                    SetColor(37); //Light Gray
                    SetColor(40); //Black
                    return true;

                // With bold, the codes after it are applied as colours. Anything else, such as 4 or
                // 0, is skipped.
                case 1:
                    SetBold(true);

                    for (int i = 1; i < codes.Length; ++i)
                    {
                        try
                        {
                            SetColor(codes[i]);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                        }
                    }

                    return true;

                case 22:
                    SetBold(false);
                    return true;

                // Code 2 moves each following code below 90 into the bright range, e.g. "[2;31m"
                // applies 91, bright red. Bold is not changed, and a code that gives no colour is
                // skipped.
                case 2:
                    for (int i = 1; i < codes.Length; ++i)
                    {
                        try
                        {
                            SetColor(codes[i] < 90 ? codes[i] + 60 : codes[i]);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                        }
                    }

                    return true;

                case 3:
                    SetItalic(true);
                    return true;

                case 23:
                    SetItalic(false);
                    return true;

                default: 
                    return false;
            }
        }

        private bool TryProcessEscapeSequence()
        {
            // A sequence of 20 or more characters is dropped as handled, so a sequence that never
            // matches cannot grow without limit.
            if (this.consoleSequence.Length >= 20)
            {
                return true;
            }

            if (ProcessEscapeSeq_CursorControls()) { return true; }
            if (ProcessEscapeSeq_Graphics()) { return true; }

            // A sequence that no handler takes ends at its final character, which is dropped with
            // it: after "[" the first of '@' to '~', as in "[2J", otherwise the first of '0' to '~'.
            char last = this.consoleSequence[this.consoleSequence.Length - 1];
            if (this.consoleSequence.StartsWith("["))
            {
                return this.consoleSequence.Length > 1 && last >= '@' && last <= '~';
            }
            return last >= '0' && last <= '~';
        }

        private void ProcessEscapeSequence()
        {
            if (TryProcessEscapeSequence())
            {
                this.consoleSequence = "";
                this.consoleEscape = false;
            }
        }

        /// <summary>
        /// Counts characters from index 0 that share the first character's pixel Y. It makes one
        /// control call per character, so it costs time in proportion to the line length.
        /// </summary>
        public int GetFirstLineSize()
        {
            int size = 0;
            int line = m_textBox.GetPositionFromCharIndex(0).Y;
            while (size < this.m_textBox.Text.Length)
            {
                if (m_textBox.GetPositionFromCharIndex(size).Y != line)
                {
                    break;
                }

                ++size;
            }

            return size;
        }

        /// <summary>
        /// Finds the line height as the Y gap to the first character of the next line, then divides
        /// the span to the last character by it and adds the first line. For example, a 13 px gap
        /// and a 390 px span give 31.
        /// </summary>
        public int GetLineCount()
        {
            int positions0 = m_textBox.GetPositionFromCharIndex(0).Y;
            int firstpos = GetFirstLineSize();
            if (firstpos == 0)
            {
                return 0;
            }
            int positionsOverhead = m_textBox.GetPositionFromCharIndex(firstpos).Y - positions0;
            if (positionsOverhead == 0)
                return 1;
            return (m_textBox.GetPositionFromCharIndex(m_textBox.Text.Length - 1).Y - positions0) / 
                (positionsOverhead) + 1;
        }

        public Point GetScrollPosition()
        {
            Point scrollPos = new Point();
            SendMessage(m_textBox.Handle, EM_GETSCROLLPOS, 0, ref scrollPos);
            return scrollPos;
        }

        /// <summary>
        /// Scroll offset that puts the last line at the bottom of the view: text height minus
        /// client height plus one line height, the Y of line 1 less the Y of line 0 (both are
        /// measured from the top of the view, so they are negative once it scrolls).
        /// </summary>
        private int DetermineVMax()
        {
            int firstLine = m_textBox.GetPositionFromCharIndex(0).Y;
            int lastLine = m_textBox.GetPositionFromCharIndex(m_textBox.TextLength).Y;
            int secondLineIndex = m_textBox.GetFirstCharIndexFromLine(1);
            // Without a second line the index is -1, for which Windows gives Point.Empty and Mono
            // throws.
            int secondLine = secondLineIndex < 0 ? 0 : m_textBox.GetPositionFromCharIndex(secondLineIndex).Y;
            int overall = Math.Abs(firstLine - lastLine);
            int windowsize = m_textBox.ClientSize.Height;
            
            return overall - windowsize + secondLine - firstLine;
        }

        public void OnScroll(object sender, ScrollEventArgs e)
        {
            // If sticking is on, any position within 1% of the scrollbar maximum snaps to the true
            // bottom, so the view keeps following new output.
            if (CanStick && (e.NewValue >= ((VScrollBar)sender).Maximum * 0.99))
            {
                this.scrollPos.Y = DetermineVMax();
            }
            else
            {
               this.scrollPos.Y = e.NewValue;
            }

            SetScrollPosition(this.scrollPos);
        }

        public void SetScrollPosition(Point pt)
        {
             SendMessage(m_textBox.Handle, EM_SETSCROLLPOS, 0, ref pt);
        }

        /// <summary>
        /// Assigning Text resets the scroll position, so it is saved before and restored after.
        /// Setting Text this way also drops all formatting.
        /// </summary>
        public void RemoveFirstLine()
        {
            Point scrollPos = new Point();
            SendMessage(m_textBox.Handle, EM_GETSCROLLPOS, 0, ref scrollPos);
            m_textBox.Text = m_textBox.Text.Substring(GetFirstLineSize());
            SendMessage(m_textBox.Handle, EM_SETSCROLLPOS, 0, ref scrollPos);
        }

        private int GetCharsPerLine()
        {
            // Assumes an average glyph is about 0.6 of the width of "{". The result is rounded
            // down to a multiple of 4, and is at least 4 so that a console narrower than that,
            // e.g. minimized, still cuts its lines; e.g. width 500 / 5 = 100, which stays 100.
            return Math.Max(4, (m_textBox.ClientSize.Width / ((int)Math.Ceiling(letterSize.Width * 0.6))) & ~3);
        }

        private int GetSizeLeftInLastLine()
        {
            if (m_textBox.Lines.Length == 0)
            {
                return 0;
            }

            return GetCharsPerLine() - m_textBox.Lines[m_textBox.Lines.Length - 1].Length;
        }

        private void SetStyle(int start, int length, Color foreColor, Color backColor, Font font)
        {
            m_textBox.Select(start, length);
            m_textBox.SelectionColor = foreColor;
            m_textBox.SelectionBackColor = backColor;
            m_textBox.SelectionFont = font;
        }

        private void InternalWriteConsole(string message)
        {
            if (message.Length == 0)
            {
                return;
            }

            // CR-LF is made a single break so that a split on '\n' does not leave stray '\r' in
            // the lines.
            message = message.Replace("\r\n", "\n");

            List<string> traversed = new List<string>();

            foreach (string line in message.Split('\n'))
            {
                string line_rw = line;

                if (line_rw.Length == 0)
                {
                    traversed.Add("");
                    continue;
                }

                // Cuts a long line into pieces of exactly the wrap width. The width is read again
                // on every loop, so it follows the current client size.
                while (line_rw.Length > GetCharsPerLine())
                {
                    traversed.Add(line_rw.Substring(0, GetCharsPerLine()));
                    line_rw = line_rw.Substring(GetCharsPerLine());
                }

                if (line_rw.Length > 0)
                {
                    traversed.Add(line_rw);
                }
            }

            int existingLines = m_textBox.Lines.Length;
            this.m_textBox.Suspend();
            this.m_textBox.SuspendLayout();

            // The break search starts at -1 so that after linesBufferSize steps removeUpTo sits on
            // that many breaks. If there are fewer breaks, the search stops at the last one.
            if (existingLines + traversed.Count > this.linesBufferSize)
            {
                int removeUpTo = -1;
                string txt = m_textBox.Text;

                for (int i = 0; i < this.linesBufferSize; ++i)
                {
                    int nextBreak = txt.IndexOf('\n', removeUpTo + 1);
                    if (nextBreak == -1)
                    {
                        break;
                    }
                    removeUpTo = nextBreak;
                }
                ++removeUpTo;

                m_textBox.Select(0, removeUpTo);
                m_textBox.SelectedText = "";
            }

            int start = m_textBox.Text.Length;
            m_textBox.Select(start, 0);

            // Text goes in through the selection at the end. There is no newline before it, so it
            // joins the current last line.
            m_textBox.SelectedText = string.Join("\n", traversed.ToArray());

            // The style is set on the text once it is in: Mono does not give text the style of the
            // empty selection it goes into, and after a one-character run it may also move that
            // character into the run before, so the last character gets its style back too.
            if (start > 0)
            {
                SetStyle(start - 1, 1, lastForeColor, lastBackColor, lastFont);
            }
            SetStyle(start, m_textBox.Text.Length - start, consoleForeColor, consoleBackColor, consoleFont);
            m_textBox.Select(m_textBox.Text.Length, 0);

            lastForeColor = consoleForeColor;
            lastBackColor = consoleBackColor;
            lastFont = consoleFont;

            this.m_textBox.Resume();
            this.m_textBox.ResumeLayout();
        }

        /// <summary>
        /// Writes text up to each ESC, then feeds the characters after that ESC one at a time until
        /// a sequence is handled. An unfinished sequence at the end of a chunk is kept in
        /// consoleSequence, and consoleEscape stays set, so the next chunk first finishes it.
        /// </summary>
        public void WriteConsole(string message)
        {
            int prevPos = 0; 
            int curPos = 0;

            while (this.consoleEscape && curPos < message.Length)
            {
                this.consoleSequence += message[curPos];
                ProcessEscapeSequence();

                ++curPos;
            }
            prevPos = curPos;

            while (curPos <= message.Length)
            {
                var didx = message.IndexOf((char)0x1b, prevPos);
                if (didx == -1)
                {
                    curPos = message.Length;
                }
                else
                {
                    curPos = didx;
                }

                if (curPos - prevPos != 0)
                {
                    InternalWriteConsole(message.Substring(prevPos, curPos - prevPos));
                }

                // Steps past the ESC. If the ESC was the last character, the loop stops with the
                // sequence left open for the next chunk.
                ++curPos;

                if (didx != -1)
                {
                    this.consoleEscape = true;
                }

                if (curPos >= message.Length)
                {
                    break;
                }

                prevPos = curPos;

                do
                {
                    this.consoleSequence += message[curPos];
                    ProcessEscapeSequence();

                    ++curPos;
                } while (curPos < message.Length && this.consoleSequence.Length != 0);

                prevPos = curPos;
            }
        }

        public void OnKey(KeyEventArgs e)
        {
        }
    }
}
