// Example: one form with the ZenlaLix controls and buttons that open its dialogs.
using System;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Modul.UI.Controls;
using ZenlaLix;
using ZenlaLix.Controls;
using ZenlaLix.Favorites;
using ZenlaLix.Forms;
using ZenlaLix.Graph;
using ZenlaLix.Scheduling;

namespace ZenlaLixExample
{
	/// <summary>
	/// Builds one form that shows a graph, a data list, favourites, a scheduling view and three
	/// dialog buttons, each placed by fixed pixel bounds inside a 1000×640 client area.
	/// </summary>
	public class ExampleForm : Form
	{
		public ExampleForm()
		{
			Text = "ZenlaLix example";
			ClientSize = new Size(1000, 640);
			// Read from the assembly that holds TGraph. Each AddColumn call below is given this
			// manager.
			ResourceManager rm = new ResourceManager("ZenlaLix.ZenlaLix", typeof(TGraph).Assembly);

			TGraph graph = new TGraph();
			graph.SetBounds(10, 10, 600, 330);
			graph.ShowAbsoluteTime = false;
			graph.SetScaleX(DateTime.Now, 60);
			TGraphItem temperature = graph.Items.Add(1, "Temperature", "°C", Color.Red);
			TGraphItem pressure = graph.Items.Add(2, "Pressure", "bar", Color.Blue);
			pressure.MarkerType = MarkerType.HollowCircle;
			// Each step adds two values to an item's Graph: the step i, then the reading. This
			// runs for 13 steps, i = 0, 5, …, 60. At i = 30, temperature gets 30 and 20 + 10·sin 3
			// ≈ 21.4, and pressure gets 30 and 1.5.
			for (int i = 0; i <= 60; i += 5)
			{
				temperature.Graph.Add((double)i);
				temperature.Graph.Add(20 + 10 * Math.Sin(i / 10.0));
				pressure.Graph.Add((double)i);
				pressure.Graph.Add(1 + i / 60.0);
			}
			Controls.Add(graph);

			DataTable table = new DataTable("Measurements");
			table.Columns.Add("Id");
			table.Columns.Add("Name");
			table.Columns.Add("Date", typeof(DateTime));
			// The rows are added with Ids 3, 1, 2, out of order. Id is declared as a numeric
			// column below.
			table.Rows.Add("3", "Charlie", new DateTime(2026, 3, 1, 9, 30, 0));
			table.Rows.Add("1", "Alpha", new DateTime(2026, 1, 5, 8, 0, 0));
			table.Rows.Add("2", "Bravo", new DateTime(2026, 2, 7, 17, 45, 0));
			DataSet dataSet = new DataSet();
			dataSet.Tables.Add(table);
			TDataList dataList = new TDataList();
			dataList.SetBounds(10, 350, 600, 150);
			dataList.AddColumn(rm, "Id", -20, "Id", TColumnOrder.numeric);
			dataList.AddColumn(rm, "Name", -40, "Name", TColumnOrder.alphanumeric);
			dataList.AddColumn(rm, "Date", -38, "Date", TColumnOrder.date, TDateFormat.dateHourMinute);
			dataList.OrderColumn = "Id";
			dataList.HasRanges = true;
			Controls.Add(dataList);
			// The data set is assigned last, after the columns, the order column, the ranges flag
			// and Controls.Add.
			dataList.DataSet = dataSet;

			TFavorites favorites = new TFavorites();
			favorites.SetBounds(630, 10, 350, 190);
			favorites.Items.Add(SystemIcons.Information.ToBitmap(), "Measurements", 1);
			favorites.Items.Add(SystemIcons.Question.ToBitmap(), "Reports", 2);
			favorites.Items.Add(SystemIcons.Warning.ToBitmap(), "Settings", 3);
			favorites.ItemClicked += delegate(object sender, TFavoritesClickedEventArgs e) { Text = "ZenlaLix example: favourite " + e.Index; };
			Controls.Add(favorites);

			TScheduling scheduling = new TScheduling();
			scheduling.SetBounds(630, 210, 350, 120);
			Controls.Add(scheduling);
			// The task list is built on the scheduling control after that control is on the form.
			TTaskItems tasks = new TTaskItems(scheduling);
			DateTime today = DateTime.Today;
			// Times are offsets from midnight today, and the tasks overlap: 8–11 and 10–15 share
			// 10–11, and 10–15 and 14–17 share 14–15.
			tasks.Add("Calibration", today.AddHours(8), today.AddHours(11), "Miller");
			tasks.Add("Measurement", today.AddHours(10), today.AddHours(15), "Smith");
			tasks.Add("Report", today.AddHours(14), today.AddHours(17), "Jones");

			// Buttons sit 40 px apart and are 30 px high, leaving 10 px gaps. The last one ends at
			// 630, inside the 640 px client height.
			AddButton("Enter text...", 520, delegate
			{
				TextEnterDialog dialog = new TextEnterDialog("Name", "Enter the name of the measurement.", "Measurement 1");
				// The title changes only on OK; cancelling leaves it as it was.
				if (dialog.ShowDialog(this) == DialogResult.OK)
					Text = "ZenlaLix example: " + dialog.TextEntered;
			});
			AddButton("Start time...", 560, delegate
			{
				StartTimeDialog dialog = new StartTimeDialog(TimeSpan.FromHours(1));
				if (dialog.ShowDialog(this) == DialogResult.OK)
					Text = "ZenlaLix example: " + dialog.StartTime + " - " + dialog.StopTime;
			});
			AddButton("Message...", 600, delegate
			{
				// Whatever button closes the box, including Cancel, is written into the title.
				DialogResult result = TMessageBox.Show("Save the measurement?", "Question", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				Text = "ZenlaLix example: " + result;
			});
		}

		/// <summary>
		/// Every button gets the same left edge and size; only its top and text differ. The handler
		/// is attached before the button joins the form.
		/// </summary>
		private void AddButton(string strText, int iTop, EventHandler onClick)
		{
			Button button = new Button();
			button.Text = strText;
			button.SetBounds(10, iTop, 150, 30);
			button.Click += onClick;
			Controls.Add(button);
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its dialogs and COM-based parts.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			// Must run before any control is created for visual styles to apply to the form.
			Application.EnableVisualStyles();
			Application.Run(new ExampleForm());
		}
	}
}
