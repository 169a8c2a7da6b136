using System;
using System.Collections.Generic;

namespace Obbera.Base
{
	/// <summary>
	/// Ordered list of name and value pairs
	/// </summary>
	public class FieldList
	{
		private List<string> m_listNames;
		private List<string> m_listValues;

		public FieldList()
		{
			m_listNames = new List<string>();
			m_listValues = new List<string>();
		}

		public int Count
		{
			get { return m_listNames.Count; }
		}

		public void AddField(string strName, string strValue)
		{
			m_listNames.Add(strName);
			m_listValues.Add(strValue);
		}

		/// <summary>
		/// Value of the first field with that name, or string.Empty where there is none
		/// </summary>
		public string GetField(string strName)
		{
			int iIndex = m_listNames.IndexOf(strName);
			if (iIndex < 0)
			{
				return string.Empty;
			}
			return m_listValues[iIndex];
		}

		public string GetField(int iIndex)
		{
			return m_listValues[iIndex];
		}

		public string GetFieldName(int iIndex)
		{
			return m_listNames[iIndex];
		}

		public void Clear()
		{
			m_listNames.Clear();
			m_listValues.Clear();
		}
	}
}
