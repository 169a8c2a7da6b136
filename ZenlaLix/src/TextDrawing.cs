/*
 * Draws text into a rectangle with GDI+, either as one string or, where <sub> and <sup> tags
 * appear, as a row of tokens drawn side by side in smaller fonts that are lowered or raised. Write
 * splits the text into tokens, measures each with MeasureDisplayStringWidth, and places them
 * itself for Center, Right and LeftCentered, then disposes the fonts it created. Justify goes
 * instead to WriteJustified, which wraps words greedily and widens the gaps so that each full line
 * ends at the rectangle's right edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenlaLix
{
    public class TextDrawing
    {
        private enum TokenType { standard, superscript, subscript }
        /// <summary>
        /// One run of text in a single font; Length is its measured width and moves x on to the
        /// next token, and YOffset shifts it from the top of the rectangle.
        /// </summary>
        private struct StringToken
        {
            public string Text;
            public Font Font;
            public float Length;
            public float YOffset;
            public TokenType Type;

            public StringToken(string text, Font font, TokenType type)
            {
                // The text is trimmed, so spaces next to a tag are neither drawn nor measured.
                Text = text.Trim();
                Font = font;
                Length = 0;
                YOffset = 0;
                Type = type;
            }
        }

        /// <summary>
        /// Subscript and superscript characters may be specified in the string.
        /// The characters must be enclosed in tags of the following form:
        /// samplestring = "subscript = H<sub>2</sub>0, superscript = E = mc<sup>2</sup>";
        /// </summary>
        public static void Write(Graphics g, string strText, Color color, Font font, RectangleF rectF, TextDrawAlign align)
        {
            if (align == TextDrawAlign.Justify)
            {
                // Justified text never reaches the tag parsing, so any tags in it are drawn as
                // written.
                WriteJustified(g,strText,color,font,rectF);
            }
            else
            {
                StringFormat sfPrinter = new StringFormat();
                sfPrinter.Alignment = StringAlignment.Near;
                sfPrinter.LineAlignment = StringAlignment.Near;
                sfPrinter.Trimming = StringTrimming.None;

                switch( align )
                {
                    case TextDrawAlign.Left:
                    {
                        sfPrinter.Alignment = StringAlignment.Near;
                        sfPrinter.LineAlignment = StringAlignment.Near;
                        break;
                    }
                    case TextDrawAlign.LeftCentered:
                    {
                        sfPrinter.Alignment = StringAlignment.Near;
                        sfPrinter.LineAlignment = StringAlignment.Center;
                        break;
                    }
                    case TextDrawAlign.Center:
                    {
                        sfPrinter.Alignment = StringAlignment.Center;
                        break;
                    }
                    default:
                    {
                        // Right, and any other value that reaches here, aligns to the far edge.
                        sfPrinter.Alignment = StringAlignment.Far;
                        break;
                    }
                }

                // split string into standard, sub- and superscript parts
                List<StringToken> tokens = new List<StringToken>();

                string strLine = strText;
                TokenType currentTokenType = TokenType.standard;

                // Each pass cuts the text at the next tag that fits the current state, and the
                // loop ends when no such tag remains. For example, "H<sub>2" yields the token "H";
                // then the subscript state finds no closing tag, so "2" is left as a plain
                // remainder in the full font.
                while (true)
                {
                    int nSubscriptIndex = strLine.IndexOf("<sub>");
                    int nEndSubscriptIndex = strLine.IndexOf("</sub>");

                    int nSuperscriptIndex = strLine.IndexOf("<sup>");
                    int nEndSuperscriptIndex = strLine.IndexOf("</sup>");

                    // start new subscript segment
                    if (nSubscriptIndex >= 0 && currentTokenType == TokenType.standard
                        && (nSuperscriptIndex < 0 || nSubscriptIndex < nSuperscriptIndex))
                    {
                        // Whichever opening tag comes first wins, and the text before it, which
                        // may be empty, becomes a standard token.
                        StringToken token = new StringToken(strLine.Substring(0, nSubscriptIndex), font, TokenType.standard);
                        token.Length = MeasureDisplayStringWidth(g, token.Text, token.Font);
                        tokens.Add(token);

                        currentTokenType = TokenType.subscript;
                        // 5 is the length of "<sub>" and "<sup>"; the closing tags are 6 long.
                        strLine = strLine.Substring(nSubscriptIndex + 5);
                    }
                    else if (nSuperscriptIndex >= 0 && currentTokenType == TokenType.standard
                            && (nSubscriptIndex < 0 || nSuperscriptIndex < nSubscriptIndex))
                    {
                        StringToken token = new StringToken(strLine.Substring(0, nSuperscriptIndex), font, TokenType.standard);
                        token.Length = MeasureDisplayStringWidth(g, token.Text, token.Font);
                        tokens.Add(token);

                        currentTokenType = TokenType.superscript;
                        strLine = strLine.Substring(nSuperscriptIndex + 5);
                    }
                    // end subscript segment
                    else if (nEndSubscriptIndex >= 0 && currentTokenType == TokenType.subscript)
                    {
                        // Sub- and superscript fonts are 60% of the base size; each is a new Font
                        // that is disposed at the end of Write.
                        Font fontSubscript = new Font(font.FontFamily, 0.6f * font.Size);
                        StringToken token = new StringToken(strLine.Substring(0, nEndSubscriptIndex), fontSubscript, TokenType.subscript);
                        token.Length = MeasureDisplayStringWidth(g, token.Text, token.Font);
                        // Lowers the subscript by the difference between the two fonts' line
                        // heights, for example 15 - 9 = 6 units.
                        token.YOffset = g.MeasureString("A", font).Height - g.MeasureString("A", fontSubscript).Height;
                        tokens.Add(token);

                        currentTokenType = TokenType.standard;
                        strLine = strLine.Substring(nEndSubscriptIndex + 6);
                    }
                    // end superscript segment
                    else if (nEndSuperscriptIndex >= 0 && currentTokenType == TokenType.superscript)
                    {
                        Font fontSuperscript = new Font(font.FontFamily, 0.6f * font.Size);
                        StringToken token = new StringToken(strLine.Substring(0, nEndSuperscriptIndex), fontSuperscript, TokenType.subscript);
                        token.Length = MeasureDisplayStringWidth(g, token.Text, token.Font);
                        // Half the height difference, which is negative, so the superscript is
                        // raised; for example (9 - 15) / 2 = -3.
                        token.YOffset = (g.MeasureString("A", fontSuperscript).Height - g.MeasureString("A", font).Height) / 2;
                        tokens.Add(token);

                        currentTokenType = TokenType.standard;
                        strLine = strLine.Substring(nEndSuperscriptIndex + 6);
                    }
                    else
                    {
                        break;
                    }
                }

                // push remainder
                if (strLine.Length > 0)
                {
                    StringToken token = new StringToken(strLine, font, TokenType.standard);
                    token.Length = MeasureDisplayStringWidth(g, token.Text, token.Font);
                    tokens.Add(token);
                }

                // diplay results
                if (tokens.Count == 1)
                {
                    // With no tags there is one token, and the original untrimmed text is drawn
                    // inside rectF with the StringFormat alignment. An empty string gives no token
                    // and goes to the other branch, which draws nothing.
                    using (var brush = new SolidBrush(color))
                    {
                        g.DrawString(strText, font, brush, rectF, sfPrinter);
                    }
                }
                else
                {
                    // determine overall width
                    float width = 0;
                    // The sum of the token widths, needed to shift the whole row for Center and
                    // Right, since the tokens are placed by hand.
                    for (int i = 0; i < tokens.Count; i++)
                    {
                        width += tokens[i].Length;
                    }

                    // start at drawing rect
                    float x = rectF.Left;
                    float y = rectF.Top;
                    
                    // center if enabled
                    if (align == TextDrawAlign.Center)
                    {
                        x += (rectF.Width - width) / 2;
                        // Alignment returns to Near because x already holds the offset; Center or
                        // Far would shift each token again relative to its own x.
                        sfPrinter.Alignment = StringAlignment.Near;
                    }                    
                    else if (align == TextDrawAlign.Right)
                    {
                        x += rectF.Width - width;
                        sfPrinter.Alignment = StringAlignment.Near;
                    }
                    else if (align == TextDrawAlign.LeftCentered)
                    {
                        // Puts one line of base-font height in the middle of rectF; for example, a
                        // height of 40 and a line of 15 give y = top + 12.5.
                        y += (rectF.Height - g.MeasureString("A", font).Height) / 2;
                        sfPrinter.LineAlignment = StringAlignment.Near;
                    }

                    // write tokens
                    using (var brush = new SolidBrush(color))
                    {
                        for (int i = 0; i < tokens.Count; i++)
                        {
                            // Tokens are drawn at points, so they are not wrapped to rectF.
                            g.DrawString(tokens[i].Text, tokens[i].Font, brush, x, y + tokens[i].YOffset, sfPrinter);
                            // allow adjacent tokens to overlap by a few pixels
                            sfPrinter.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;

                            x += tokens[i].Length;
                        }
                    }
                }

                // release the sub- and superscript fonts made for this call
                foreach (StringToken token in tokens)
                {
                    if (token.Font != font)
                    {
                        token.Font.Dispose();
                    }
                }
                sfPrinter.Dispose();
            }
        }


        /// <summary>
        /// Splits on single spaces, fills each line greedily, and draws one line every fHeight down
        /// from the top of rectF; lines past the bottom are cut off by the clip.
        /// </summary>
        private static void WriteJustified(Graphics g, string strText, Color color, Font font, RectangleF rectF)
        {
            float fLineWidth = rectF.Width;
            float fPosY = rectF.Y;

            string[] words = strText.Split(' ');
            int nWords = words.Length;
            if (nWords == 0)
            {
                return;
            }

            // the words are kept within rectF and the caller's clip, which is given back at the end
            Region clipCaller = g.Clip;
            g.SetClip(rectF, System.Drawing.Drawing2D.CombineMode.Intersect);
            StringFormat sfPrinter = new StringFormat(StringFormat.GenericTypographic);
            sfPrinter.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
            sfPrinter.Alignment = StringAlignment.Near;
            sfPrinter.LineAlignment = StringAlignment.Near;
            sfPrinter.Trimming = StringTrimming.None;

            float fHeight = 0;
            float[] wordWidths = new float[nWords + 1];
            for (int i = 0; i < nWords; i++)
            {
                SizeF sizeF = g.MeasureString( words[i], font, 10000, sfPrinter);
                wordWidths[i] = sizeF.Width;
                if (sizeF.Height > fHeight)
                {
                    fHeight = sizeF.Height;
                }
            }

            // The width of one blank in this format is the width of "XX XX" minus that of "XXXX".
            SizeF charSpaceF = g.MeasureString("XX XX", font, 10000000, sfPrinter);
            SizeF bareStrSizeF = g.MeasureString("XXXX", font, 10000000, sfPrinter);
            float blankWidth = charSpaceF.Width - bareStrSizeF.Width;

            int firstOnLine = 0;
            float totalWidth = 0;
            int lastOnLine = 0;
            using (var drawPrinterInkBrush = new SolidBrush(color) )
            {
                while (firstOnLine < nWords)
                {
                    lastOnLine = firstOnLine;
                    totalWidth = 0;

                    // Adds words, each followed by a blank, until the width passes the line;
                    // lastOnLine then steps back to the last word that fit, or to nWords - 1 when
                    // every remaining word fits.
                    for (; lastOnLine < nWords; lastOnLine++)
                    {
                        totalWidth += wordWidths[lastOnLine];
                        if (totalWidth > fLineWidth)
                        {
                            break;
                        }
                        totalWidth += blankWidth;
                    }
                    lastOnLine--;

                    if (lastOnLine < firstOnLine)			// Word(s) longer than 1 line
                    {
                        // Such a word gets a line of its own and runs past the right edge, where
                        // the clip cuts it.
                        lastOnLine = firstOnLine;
                    }

                    // The exact line width: the words plus one blank between each pair.
                    totalWidth = -blankWidth;
                    for (int i = firstOnLine; i <= lastOnLine; i++)
                    {
                        totalWidth += wordWidths[i] + blankWidth;
                    }

                    float fGap = 0;
                    // Spare width is shared among the gaps, except on the text's last line and on
                    // one-word lines, which stay left aligned. For example, with width 100, blank
                    // 5 and words 40, 40, 40, the third word passes 100, so the line holds two
                    // words; totalWidth is 85, fGap is 15, and the second word starts at 60 and
                    // ends at 100.
                    if (lastOnLine > firstOnLine && lastOnLine != (nWords - 1))
                    {
                        fGap = (fLineWidth - totalWidth) / (lastOnLine - firstOnLine);
                    }

                    float x = rectF.X;
                    for (int i = firstOnLine; i <= lastOnLine; i++)
                    {
                        g.DrawString(words[i], font, drawPrinterInkBrush, x, fPosY, sfPrinter);
                        x += (wordWidths[i] + fGap + blankWidth);
                    }

                    firstOnLine = lastOnLine + 1;

                    // The tallest measured word sets the spacing of every line.
                    fPosY += fHeight;
                }
            }
            g.Clip = clipCaller;
            clipCaller.Dispose();
            sfPrinter.Dispose();
        }

        /// <summary>
        /// The width is the right edge of the bounds of the text's character range, laid out from x
        /// 0 in a 10000 by 5000 area and truncated to int; empty text gives 0 without being
        /// measured.
        /// </summary>
        public static int MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            if (text.Length == 0)
            {
                return 0;
            }
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, 10000, 5000);
            System.Drawing.CharacterRange[] ranges = { new System.Drawing.CharacterRange(0, text.Length) };

            format.SetMeasurableCharacterRanges(ranges);

            System.Drawing.Region[] regions = graphics.MeasureCharacterRanges(text, font, rect, format);
            rect = regions[0].GetBounds(graphics);
            regions[0].Dispose();
            format.Dispose();

            return (int)rect.Right;
        }
    }
}
