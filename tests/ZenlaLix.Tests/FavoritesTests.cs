/*
 * Checks TFavorites, which paints a column of image-and-text items, highlights the item under the
 * mouse and reports a left click with the value given to Add. Also checks TTaskItems, which draws
 * tasks as bars on a TScheduling control. Renders are judged by counting pixels of one colour
 * inside a rectangle. ColorScheme.Instance is shared, so a test that changes it sets it back in
 * finally.
 */
using System.Drawing;
using System.Windows.Forms;
using ZenlaLix.Favorites;
using ZenlaLix.Scheduling;
using Xunit;

namespace ZenlaLix.Tests
{
	public class FavoritesTests
	{
		/// <summary>
		/// A 20 by 20 square of one colour gives exactly 400 countable pixels.
		/// </summary>
		private static Bitmap Square(Color color)
		{
			Bitmap bitmap = new Bitmap(20, 20);
			using (Graphics g = Graphics.FromImage(bitmap))
				g.Clear(color);
			return bitmap;
		}

		[Fact]
		public void Favorites_PaintHighlightAndReportTheClickedItem()
		{
			TFavorites favorites = new TFavorites();
			favorites.Items.Add(Square(Color.Red), "First", 7);
			favorites.Items.Add(Square(Color.Blue), "Second", 9);
			int iClicked = -1;
			favorites.ItemClicked += delegate(object sender, TFavoritesClickedEventArgs e) { iClicked = e.Index; };
			using (new Host(favorites, 200, 180))
			{
				using (Bitmap plain = Host.Render(favorites))
				{
					// Items are 60 pixels apart, so the whole red image lies in the first 60 by 60
					// cell and the blue one in the second. Text sits to the right, and nothing is
					// highlighted yet.
					Assert.Equal(400, Host.Count(plain, Color.Red, new Rectangle(0, 0, 60, 60)));
					Assert.Equal(400, Host.Count(plain, Color.Blue, new Rectangle(0, 60, 60, 60)));
					Assert.True(Host.Count(plain, SystemColors.ControlText, new Rectangle(60, 60, 140, 60)) > 0);
					Assert.Equal(0, Host.Count(plain, SystemColors.Highlight));
				}

				// y 90 falls in the second item (60 to 120), which alone gets the highlight.
				Input.Mouse(favorites, "move", MouseButtons.None, 30, 90);
				using (Bitmap hot = Host.Render(favorites))
				{
					Assert.True(Host.Count(hot, SystemColors.Highlight, new Rectangle(0, 60, 200, 60)) > 100);
					Assert.Equal(0, Host.Count(hot, SystemColors.Highlight, new Rectangle(0, 0, 200, 59)));
					// the hot bitmap is lifted over its grey shadow
					Assert.Equal(Color.FromArgb(154, 156, 146).ToArgb(), hot.GetPixel(20 + 19, 60 + 20 + 19).ToArgb());
				}

				// A right-button release on the item and a left release below both items report
				// nothing. A left release on the second item reports its value 9.
				Input.Mouse(favorites, "up", MouseButtons.Right, 30, 90);
				Input.Mouse(favorites, "up", MouseButtons.Left, 30, 150);
				Assert.Equal(-1, iClicked);
				Input.Mouse(favorites, "up", MouseButtons.Left, 30, 90);
				Assert.Equal(9, iClicked);
			}
		}

		[Fact]
		public void Favorites_RepaintWhenAnItemIsAdded()
		{
			TFavorites favorites = new TFavorites();
			using (new Host(favorites, 200, 60))
			{
				bool fInvalidated = false;
				favorites.Invalidated += delegate { fInvalidated = true; };
				favorites.Items.Add(Square(Color.Red), "First", 7);
				Assert.True(fInvalidated);
			}
		}

		[Fact]
		public void Favorites_PaintTheHotItemInAColouredScheme()
		{
			TFavorites favorites = new TFavorites();
			// An item without an image is enough to draw the hot frame in the scheme's border
			// colour.
			favorites.Items.Add(null, "First", 1);
			ColorScheme.Instance.ColorSchemeType = ColorSchemeType.Blue;
			try
			{
				using (new Host(favorites, 200, 60))
				{
					Input.Mouse(favorites, "move", MouseButtons.None, 30, 30);
					using (Bitmap hot = Host.Render(favorites))
						Assert.True(Host.Count(hot, ColorScheme.Instance.BorderColor) > 300);
				}
			}
			finally
			{
				ColorScheme.Instance.ColorSchemeType = ColorSchemeType.SystemColor;
			}
		}

		[Fact]
		public void TaskItems_AddShowsTheTaskOnItsSchedule()
		{
			TScheduling scheduling = new TScheduling();
			TTaskItems tasks = new TTaskItems(scheduling);
			using (new Host(scheduling, 400, 100))
			{
				System.DateTime start = new System.DateTime(2026, 1, 1, 8, 0, 0);
				// The tasks run 8 to 10 and 9 to 12: four hours over 400 pixels, or 100 pixels per
				// hour. Each task has its own 24-pixel row, so the first bar covers x 0 to 200 and
				// the second x 100 to 400.
				tasks.Add("Calibration", start, start.AddHours(2), "Miller");
				tasks.Add("Report", start.AddHours(1), start.AddHours(4), "Jones");
				Application.DoEvents();

				Assert.Same(tasks, scheduling.TaskItems);
				using (Bitmap bitmap = Host.Render(scheduling))
				{
					Color bar = ColorScheme.Instance.ButtonMouseOverMiddleEnd;
					// the first task fills the first half of its row, the second the last three quarters of its own
					Assert.True(Host.Count(bitmap, bar, new Rectangle(0, 0, 199, 24)) > 2000);
					Assert.True(Host.Count(bitmap, bar, new Rectangle(201, 0, 199, 24)) < 5);
					Assert.True(Host.Count(bitmap, bar, new Rectangle(101, 24, 299, 24)) > 4000);
					Assert.True(Host.Count(bitmap, ColorScheme.Instance.TextColor, new Rectangle(0, 0, 199, 24)) > 20);
				}
			}
		}
	}
}
