using System;
using UnityEngine;

public partial class PlayerStatistics
{
	/// <summary>
	/// Day cells of the calendar: six weeks of seven days
	/// </summary>
	private const int CALENDAR_CELL_CNT = 42;

	/// <summary>
	/// Creates the day cells of the calendar from the day entry (GetCalender places them at the
	/// anchors) and starts at the current month.
	/// </summary>
	private void InitCalender()
	{
		CalendarDays = new Transform[CALENDAR_CELL_CNT];
		for (int i = 0; i < CALENDAR_CELL_CNT; i++)
		{
			CalendarDays[i] = (Transform)Instantiate(m_DayEntry, m_DayEntry.position, m_DayEntry.rotation);
			CalendarDays[i].parent = m_SectionCalender;
		}
		m_CalendarDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
	}
}
