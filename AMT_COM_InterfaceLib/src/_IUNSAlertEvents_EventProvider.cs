using System;
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

internal sealed partial class _IUNSAlertEvents_EventProvider
{
	event _IUNSAlertEvents_AlertEventHandler _IUNSAlertEvents_Event.Alert
	{
		add
		{
			add_Alert(value);
		}
		remove
		{
			remove_Alert(value);
		}
	}

	/// <summary>
	/// Unadvises every sink still advised and releases the connection point; no exception gets out.
	/// </summary>
	public void Finalize()
	{
		try
		{
			if (m_ConnectionPoint == null)
			{
				return;
			}
			foreach (_IUNSAlertEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
			{
				m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
			}
			Marshal.ReleaseComObject(m_ConnectionPoint);
		}
		catch (Exception)
		{
		}
	}
}
