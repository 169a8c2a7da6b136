/*
 * Tests TemplateUpdate.Run against .xml forms, .upd updates and backup files written into a fresh
 * temporary directory, which is also made the current directory. The tests judge the result only
 * by file contents and the log afterwards. Where Run should ask, a message box handler is armed
 * first and presses the chosen button.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Obbera.Base;
using ZenlaLix.Controls;
using Xunit;

namespace ZenlaLix.Tests
{
	public class TemplateUpdateTests : IDisposable
	{
		/// <summary>
		/// Per-test working directory, deleted in Dispose together with everything written to it.
		/// </summary>
		private readonly string m_strDirectory;
		private readonly string m_strOldDirectory;

		public TemplateUpdateTests()
		{
			// The Guid gives every test instance its own directory, so no leftover files from
			// another test can sway Run.
			m_strDirectory = Path.Combine(Path.GetTempPath(), "templates-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(m_strDirectory);
			m_strOldDirectory = Environment.CurrentDirectory;
			Environment.CurrentDirectory = m_strDirectory;
			// The culture is fixed so that the question text matches the English prefix asserted
			// in Run_AsksWhereBackupsShowLocalChanges.
			Localize.Location = new CultureInfo("en-US");
		}

		public void Dispose()
		{
			// The previous directory is restored first, since Windows will not delete a directory
			// that is still current.
			Environment.CurrentDirectory = m_strOldDirectory;
			Directory.Delete(m_strDirectory, true);
		}

		/// <summary>
		/// A null strContent writes nothing and only builds the path, for files that are expected
		/// to appear or be left alone.
		/// </summary>
		private string File(string strName, string strContent)
		{
			string strPath = Path.Combine(m_strDirectory, strName);
			if (strContent != null)
				System.IO.File.WriteAllText(strPath, strContent);
			return strPath;
		}

		private static string Read(string strPath)
		{
			// A missing file reads as null, so an assertion of null checks that Run removed the
			// file.
			return System.IO.File.Exists(strPath) ? System.IO.File.ReadAllText(strPath) : null;
		}

		/// <summary>
		/// Field "12" is the measure type the form files belong to. The question text is expected
		/// to name it as Pressure test.
		/// </summary>
		private static FieldList MeasureTypes()
		{
			FieldList types = new FieldList();
			types.AddField("12", "Pressure test");
			return types;
		}

		[Fact]
		public void Run_ReplacesFormsWithoutLocalChangesAndKeepsBackups()
		{
			string strForm = File("R00103300000012.xml", "old");
			File("R00103300000012.old", "older");
			File("R00103300000012.upd", "new");
			string strGlobalForm = File("R00000000000013.xml", null);
			File("R00000000000013.upd", "global");
			File("R00103100000012.upd", "other language");

			new TemplateUpdate(m_strDirectory).Run(MeasureTypes());

			Assert.Equal("new", Read(strForm));
			Assert.Equal("older", Read(File("R00103300000012.old", null)));
			// The existing .old backup is kept, and the replaced content goes to .old.000 instead.
			Assert.Equal("old", Read(File("R00103300000012.old.000", null)));
			// This form did not exist before, so it is created from its update.
			Assert.Equal("global", Read(strGlobalForm));
			Assert.Equal("other language", Read(File("R00103100000012.upd", null)));
			Assert.Contains("replacing " + strForm, Read(File("ObberaReports.log", null)));
		}

		[Fact]
		public void Run_ReplacesAChangedFormWhoseDatabaseFieldsAloneDiffer()
		{
			string strForm = File("R00103300000012.xml", "<Form><DatabaseFields>a</DatabaseFields></Form>");
			// No message box handler is armed here, so the test relies on Run replacing this form
			// without asking.
			File("R00103300000012(1).xml", "backup");
			File("R00103300000012.upd", "<Form><DatabaseFields>a b</DatabaseFields></Form>");

			new TemplateUpdate(m_strDirectory).Run(MeasureTypes());

			Assert.Equal("<Form><DatabaseFields>a b</DatabaseFields></Form>", Read(strForm));
		}

		[Theory]
		[InlineData("Yes", "new", null)]
		[InlineData("No", "changed", null)]
		[InlineData("Cancel", "changed", "new")]
		public void Run_AsksWhereBackupsShowLocalChanges(string strButton, string strForm, string strUpdate)
		{
			string strFormPath = File("R00103300000012.xml", "changed");
			File("R00103300000012(1).xml", "backup");
			string strUpdatePath = File("R00103300000012.upd", "new");
			string strQuestion = null;
			// Per the data rows, Yes replaces the form and consumes the update. No keeps the form
			// and still consumes the update. Cancel leaves both files as they were.
			Modal.WhenMessageBox(form =>
			{
				strQuestion = Modal.Find<Label>(form, null).Text;
				Modal.Find<Button>(form, strButton).PerformClick();
			});

			new TemplateUpdate(m_strDirectory).Run(MeasureTypes());

			Assert.StartsWith("The form Pressure test has local changes", strQuestion);
			Assert.Equal(strForm, Read(strFormPath));
			Assert.Equal(strUpdate, Read(strUpdatePath));
		}

		[Fact]
		public void Run_AsksBeforeAGlobalUpdateReplacesALocalizedCopy()
		{
			string strLocalized = File("R00103300000012.xml", "localized");
			File("R00000000000012.upd", "global");
			// Confirming lets the global update overwrite the localized copy, whose content is
			// expected to survive in .old.
			Modal.WhenMessageBox(form => Modal.Find<Button>(form, "Yes").PerformClick());

			new TemplateUpdate(m_strDirectory).Run(MeasureTypes());

			Assert.Equal("global", Read(strLocalized));
			Assert.Equal("localized", Read(File("R00103300000012.old", null)));
		}
	}
}
