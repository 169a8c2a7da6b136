/*
 * Tests TextDrawing.Write by drawing black text on a white 300 x 100 bitmap and measuring the box
 * around its dark pixels. The tests compare those boxes across alignments and sub- or superscript
 * markup. Further tests cover MeasureDisplayStringWidth and how ObberaWaitCursor restores the
 * cursor.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace ZenlaLix.Tests
{
	public class TextDrawingTests
	{
		/// <summary>
		/// One shared 12-point font keeps every ink box comparable, and the tolerances below are
		/// sized for it.
		/// </summary>
		private static readonly Font m_font = new Font(FontFamily.GenericSansSerif, 12);

		/// <summary>Left, top, right and bottom of the ink that Write leaves in a 300 x 100 rectangle.</summary>
		private static Rectangle Ink(string strText, TextDrawAlign align)
		{
			using (Bitmap bitmap = new Bitmap(300, 100))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				TextDrawing.Write(g, strText, Color.Black, m_font, new RectangleF(0, 0, 300, 100), align);
				// Bounds start inverted so the first dark pixel sets them. A blank bitmap yields
				// FromLTRB(300, 100, -1, -1), a box with negative size.
				int iLeft = 300, iTop = 100, iRight = -1, iBottom = -1;
				for (int x = 0; x < 300; x++)
					for (int y = 0; y < 100; y++)
						if (bitmap.GetPixel(x, y).R < 128)
						{
							iLeft = System.Math.Min(iLeft, x);
							iRight = System.Math.Max(iRight, x);
							iTop = System.Math.Min(iTop, y);
							iBottom = System.Math.Max(iBottom, y);
						}
				return Rectangle.FromLTRB(iLeft, iTop, iRight, iBottom);
			}
		}

		[Theory]
		[InlineData("H2O")]
		[InlineData("H<sub>2</sub>O")]
		public void Write_PlacesTheTextByItsAlignment(string strText)
		{
			Rectangle left = Ink(strText, TextDrawAlign.Left);
			Rectangle center = Ink(strText, TextDrawAlign.Center);
			Rectangle right = Ink(strText, TextDrawAlign.Right);
			Rectangle leftCentered = Ink(strText, TextDrawAlign.LeftCentered);

			Assert.InRange(left.Left, 0, 5);
			Assert.InRange(left.Top, 0, 10);
			// Left plus right near 300 puts the midpoint near 150, within 6 pixels either way.
			Assert.InRange(center.Left + center.Right, 300 - 12, 300 + 12);
			Assert.InRange(right.Right, 285, 299);
			Assert.InRange(leftCentered.Left, 0, 5);
			// Top plus bottom near 100 means the text is vertically centred near 50.
			Assert.InRange(leftCentered.Top + leftCentered.Bottom, 100 - 12, 100 + 12);
		}

		[Fact]
		public void Write_LowersSubscriptsAndRaisesSuperscripts()
		{
			Rectangle plain = Ink("E", TextDrawAlign.Left);
			Rectangle subscript = Ink("E<sub>2</sub>", TextDrawAlign.Left);
			Rectangle superscript = Ink("E<sup>2</sup>", TextDrawAlign.Left);

			Assert.True(subscript.Bottom > plain.Bottom);
			Assert.True(superscript.Top < plain.Top);
			// Subscript and superscript both also add width after the E.
			Assert.True(subscript.Right > plain.Right && superscript.Right > plain.Right);
		}

		[Fact]
		public void Write_LeftCenteredPlacesSubscriptsAndSuperscriptsAsLeftDoes()
		{
			// iLower is how far LeftCentered moves a plain E down. Marked-up text must move by the
			// same amount, within 1 pixel.
			int iLower = Ink("E", TextDrawAlign.LeftCentered).Top - Ink("E", TextDrawAlign.Left).Top;
			foreach (string strText in new[] { "E<sub>2</sub>", "E<sup>2</sup>" })
			{
				Rectangle left = Ink(strText, TextDrawAlign.Left);
				Rectangle leftCentered = Ink(strText, TextDrawAlign.LeftCentered);
				Assert.InRange(leftCentered.Top - left.Top, iLower - 1, iLower + 1);
				Assert.InRange(leftCentered.Bottom - left.Bottom, iLower - 1, iLower + 1);
			}
		}

		[Fact]
		public void Write_JustifiesAllLinesButTheLast()
		{
			Rectangle ink = Ink("one two three four five six seven eight nine ten eleven twelve thirteen fourteen fifteen sixteen", TextDrawAlign.Justify);
			Rectangle last = Ink("sixteen", TextDrawAlign.Left);

			// The text cannot fit on one 300-pixel line, so a right edge near 299 shows the
			// wrapped lines were stretched to the full width.
			Assert.InRange(ink.Right, 290, 299);
			Assert.True(ink.Bottom > 2 * last.Bottom);
		}

		[Fact]
		public void MeasureDisplayStringWidth_GrowsWithTheText()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				int iShort = TextDrawing.MeasureDisplayStringWidth(g, "ab", m_font);
				int iLong = TextDrawing.MeasureDisplayStringWidth(g, "abab", m_font);

				Assert.Equal(0, TextDrawing.MeasureDisplayStringWidth(g, string.Empty, m_font));
				Assert.True(iShort > 5);
				// If width were a·n + c, doubling "ab" would differ from "abab" by c. This keeps
				// any fixed padding within 3 pixels.
				Assert.InRange(iLong, 2 * iShort - 3, 2 * iShort + 3);
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void WaitCursor_ShowsTheWaitCursorAndRestoresTheCursor(bool bUseCurrent)
		{
			Cursor.Current = Cursors.Hand;
			using (new ObberaWaitCursor(bUseCurrent))
			{
				Assert.Equal(Cursors.WaitCursor, Cursor.Current);
			}
			// With bUseCurrent the cursor current before, Hand, comes back; without it the cursor
			// resets to Default.
			Assert.Equal(bUseCurrent ? Cursors.Hand : Cursors.Default, Cursor.Current);
		}
	}
}
