/*
 * Checks the message helpers of Error and two small dialogs. Each modal window is answered by a
 * handler registered with Modal before the call that shows it. Answer records the message box's
 * caption and text into an array that is filled only while the box is open, so the caller reads it
 * after the showing call returns. In the test resources, number 100 has a text that takes a file
 * name, and number 7 has none.
 */
using System;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Obbera.Modul.UI.Controls;
using ZenlaLix.Controls;
using ZenlaLix.Errors;
using ZenlaLix.Forms;
using Xunit;

namespace ZenlaLix.Tests
{
	public class ErrorTests
	{
		private static readonly ResourceManager m_rm = new ResourceManager("ZenlaLix.Tests.TestTexts", typeof(ErrorTests).Assembly);

		/// <summary>Answers the next message box with the button, and tells its caption and text.</summary>
		private static string[] Answer(string strButton)
		{
			string[] shown = new string[2];
			Modal.WhenMessageBox(form =>
			{
				shown[0] = form.Text;
				shown[1] = Modal.Find<Label>(form, null).Text;
				Modal.Find<Button>(form, strButton).PerformClick();
			});
			return shown;
		}

		[Fact]
		public void ShowErrorText_ShowsTheCallersTextWithTheNumberInTheCaption()
		{
			string[] shown = Answer("OK");
			// The caption is the kind of message plus its number. The text is the resource text
			// with the argument inserted.
			Error.showErrorText(m_rm, 100, "a.txt");

			Assert.Equal(new[] { "Error 100", "File a.txt is locked" }, shown);
		}

		[Fact]
		public void ShowInfo_ShowsTextNotFoundForAMissingNumber()
		{
			string[] shown = Answer("OK");
			// Number 7 has no resource text, so the fallback sentence is shown.
			Error.showInfo(m_rm, 7);

			Assert.Equal(new[] { "Information 7", "No text was found for this message." }, shown);
		}

		[Theory]
		[InlineData("Yes", true)]
		[InlineData("No", false)]
		public void ShowQuestion_ReturnsTrueOnlyForYes(string strButton, bool bExpected)
		{
			string[] shown = Answer(strButton);
			Assert.Equal(bExpected, Error.showQuestionText(m_rm, 100, "b.txt"));
			Assert.Equal(new[] { "Question 100", "File b.txt is locked" }, shown);
		}

		[Fact]
		public void ShowYesNoCancel_ReturnsTheAnswer()
		{
			Answer("Cancel");
			// The pressed button is returned as the DialogResult.
			Assert.Equal(DialogResult.Cancel, Error.showYesNoCancel(m_rm, 100));
		}

		[Fact]
		public void ShowBalloonText_ShowsTheTextInATipAtTheControl()
		{
			Panel panel = new Panel();
			using (new Host(panel, 300, 200))
			{
				// Info-coloured pixels are counted before and after, with messages pumped for
				// about 300 ms. Over 500 more pixels means the balloon was drawn.
				int iBefore;
				using (System.Drawing.Bitmap screen = Host.Screen(panel))
					iBefore = Host.Count(screen, System.Drawing.SystemColors.Info);

				Error.showBalloonText(panel, m_rm, 100, "c.txt");
				for (int i = 0; i < 10; i++)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(30);
				}

				using (System.Drawing.Bitmap screen = Host.Screen(panel))
					Assert.True(Host.Count(screen, System.Drawing.SystemColors.Info) > iBefore + 500);
			}
		}

		[Fact]
		public void TextEnterDialog_ReturnsTheEnteredText()
		{
			TextEnterDialog dialog = new TextEnterDialog("Name", "Enter a name", "first");
			string strDefault = null;
			Modal.When<TextEnterDialog>(form =>
			{
				TextBox box = Modal.Find<TextBox>(form, null);
				strDefault = box.Text;
				box.Text = "second";
				Modal.Find<Button>(form, "OK").PerformClick();
			});

			Assert.Equal(DialogResult.OK, dialog.ShowDialog());
			Assert.Equal("first", strDefault);
			Assert.Equal("second", dialog.TextEntered);
		}

		[Fact]
		public void StartTimeDialog_RefusesTimesInThePastOrInTheWrongOrder()
		{
			// Each refused OK leaves the dialog open, so every next step is registered inside the
			// previous handler. A start five minutes ago gives error 27013, and a stop equal to
			// the start gives 27014. A stop 30 minutes after the start is accepted.
			StartTimeDialog dialog = new StartTimeDialog(TimeSpan.FromHours(1));
			DateTime start = DateTime.Now.AddHours(2);
			string[] first = null;
			string[] second = null;
			Modal.When<StartTimeDialog>(form =>
			{
				DateTimePicker[] pickers = Modal.All(form).OfType<DateTimePicker>().ToArray();
				pickers[0].Value = DateTime.Now.AddMinutes(-5);
				first = Answer("OK");
				Modal.Find<Button>(form, "OK").PerformClick();
				Modal.When<StartTimeDialog>(again =>
				{
					pickers[0].Value = start;
					pickers[1].Value = start;
					second = Answer("OK");
					Modal.Find<Button>(form, "OK").PerformClick();
					Modal.When<StartTimeDialog>(last =>
					{
						pickers[1].Value = start.AddMinutes(30);
						Modal.Find<Button>(form, "OK").PerformClick();
					});
				});
			});

			Assert.Equal(DialogResult.OK, dialog.ShowDialog());
			Assert.Equal("Error 27013", first[0]);
			Assert.Equal("Error 27014", second[0]);
			Assert.Equal(start, dialog.StartTime);
			Assert.Equal(start.AddMinutes(30), dialog.StopTime);
		}

		[Fact]
		public void StartTimeDialog_WithoutDurationDisablesTheStopTime()
		{
			// A zero duration disables the stop picker and keeps the stop time equal to the start.
			using (StartTimeDialog dialog = new StartTimeDialog(TimeSpan.Zero))
			{
				DateTimePicker[] pickers = Modal.All(dialog).OfType<DateTimePicker>().ToArray();
				Assert.False(pickers[1].Enabled);
				Assert.Equal(dialog.StartTime, dialog.StopTime);
			}
		}
	}
}
