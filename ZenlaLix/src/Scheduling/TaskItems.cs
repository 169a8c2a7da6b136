/*
 * Task entries for a TScheduling object. TTaskItem carries the times, employee, system ID and
 * description. TTaskItems is an untyped list of them that registers itself as the scheduling's
 * TaskItems when created.
 */
using System;
using System.Collections;

namespace ZenlaLix.Scheduling
{
	public class TTaskItem
	{
		DateTime m_dateStart;
		DateTime m_dateEnd;
		String m_strEmployee;
		String m_strSystemID;
		String m_strDescription;

		public TTaskItem()
		{
			m_dateStart = DateTime.Now;
			m_dateEnd = DateTime.Now;
			m_strEmployee = String.Empty;
			m_strSystemID = String.Empty;
			m_strDescription = String.Empty;
		}

		public DateTime DateStart { get { return m_dateStart; } set { m_dateStart = value; } }
		public DateTime DateEnd { get { return m_dateEnd; } set { m_dateEnd = value; } }
		public String Employee { get { return m_strEmployee; } set { m_strEmployee = value; } }
		public String SystemID { get { return m_strSystemID; } set { m_strSystemID = value; } }
		public String Description { get { return m_strDescription; } set { m_strDescription = value; } }
	}
	
	public class TTaskItems : ArrayList
	{
		private TScheduling m_scheduling;

		public TTaskItems(TScheduling scheduling)
		{
			m_scheduling = scheduling;
			m_scheduling.TaskItems = this;
		}


		public TTaskItem Add(String strSystemID, DateTime dateStart, DateTime dateEnd, String strEmployee)
		{
			TTaskItem taskItem = new TTaskItem();
			taskItem.SystemID = strSystemID;
			// The description starts as a copy of the system ID.
			taskItem.Description = strSystemID;
			taskItem.DateStart = dateStart;
			taskItem.DateEnd = dateEnd;
			taskItem.Employee = strEmployee;
			Add(taskItem);
			// Invalidate is called after each typed Add. Items added through the base Add(object)
			// do not trigger it.
			m_scheduling.Invalidate();
			return taskItem;
		}
		/// <summary>
		/// Read-only typed view. The cast throws if something other than a TTaskItem was stored
		/// through the base list.
		/// </summary>
		public new TTaskItem this[int nIndex]
		{
			get { return (TTaskItem)(base[nIndex]); }
		}
	}
}
