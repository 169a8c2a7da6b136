/*
 * Checks that TMessageBox.Show returns the result of whichever button is pressed and shows the
 * given text. A timer presses the button while the box is open.
 */
using System.Windows.Forms;
using Xunit;

namespace ZenlaLix.Tests
{
	public class MessageBoxTests
	{
		[Theory]
		[InlineData(MessageBoxButtons.OK, "OK", DialogResult.OK)]
		[InlineData(MessageBoxButtons.YesNo, "No", DialogResult.No)]
		[InlineData(MessageBoxButtons.YesNoCancel, "Cancel", DialogResult.Cancel)]
		public void Show_ReturnsThePressedButton(MessageBoxButtons buttons, string strButton, DialogResult expected)
		{
			string strShownText = null;
			// The handler must be armed before the call, because the test cannot continue until
			// Show returns.
			Modal.WhenMessageBox(form =>
			{
				strShownText = Modal.Find<Label>(form, null).Text;
				Modal.Find<Button>(form, strButton).PerformClick();
			});

			DialogResult result = TMessageBox.Show("Save it?", "Question", buttons, MessageBoxIcon.Question);

			Assert.Equal(expected, result);
			Assert.Equal("Save it?", strShownText);
		}
	}
}
