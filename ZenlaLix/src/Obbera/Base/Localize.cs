using System;
using System.Globalization;
using System.Resources;

namespace Obbera.Base
{
	/// <summary>
	/// Localized texts from resources in the chosen culture
	/// </summary>
	public class Localize
	{
		private static CultureInfo m_location = CultureInfo.CurrentUICulture;

		/// <summary>
		/// Culture of the texts; its LCID names the update files of the forms
		/// </summary>
		public static CultureInfo Location
		{
			get { return m_location; }
			set { m_location = value; }
		}

		/// <summary>
		/// Text of the key, or the key itself where the resources lack it
		/// </summary>
		public static string GetText(ResourceManager rm, string strKey)
		{
			string strText = rm.GetString(strKey, m_location);
			if (strText == null)
			{
				return strKey;
			}
			return strText;
		}
	}
}
