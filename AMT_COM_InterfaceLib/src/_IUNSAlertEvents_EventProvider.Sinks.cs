/*
 * Bridges the COM connection-point event _IUNSAlertEvents to .NET delegates. add_Alert finds the
 * connection point lazily through the weakly held container, creates one sink helper per handler,
 * advises the helper and stores its cookie. The helper forwards each Alert call to its delegate.
 * remove_Alert unadvises the first helper whose delegate equals the handler. If that was the last
 * entry, it releases the connection point and nulls the state so the next add runs Init again.
 * Both accessors are synchronized on the provider instance.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace AMT_COM_InterfaceLib;

[TypeLibType(TypeLibTypeFlags.FHidden)]
[ClassInterface(ClassInterfaceType.None)]
public sealed class _IUNSAlertEvents_SinkHelper : _IUNSAlertEvents
{
	public _IUNSAlertEvents_AlertEventHandler m_AlertDelegate;

	/// <summary>
	/// Cookie returned by Advise; Unadvise needs it to detach this helper.
	/// </summary>
	public int m_dwCookie;

	public void Alert(ushort category, uint id, string message, string messageArg, string messageID, string dateTime)
	{
		if (m_AlertDelegate != null)
		{
			m_AlertDelegate(category, id, message, messageArg, messageID, dateTime);
		}
	}

	internal _IUNSAlertEvents_SinkHelper()
	{
		m_dwCookie = 0;
		m_AlertDelegate = null;
	}
}
internal sealed partial class _IUNSAlertEvents_EventProvider : _IUNSAlertEvents_Event, IDisposable
{
	/// <summary>
	/// Weak reference so the provider does not keep the container alive. Init dereferences Target,
	/// so the container must still exist when the first handler is added.
	/// </summary>
	private WeakReference m_wkConnectionPointContainer;

	private ArrayList m_aEventSinkHelpers;

	private IConnectionPoint m_ConnectionPoint;

	private void Init()
	{
		IConnectionPoint ppCP = null;
		Guid riid = typeof(_IUNSAlertEvents).GUID;
		((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref riid, out ppCP);
		m_ConnectionPoint = ppCP;
		m_aEventSinkHelpers = new ArrayList();
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void add_Alert(_IUNSAlertEvents_AlertEventHandler handler)
	{
		if (m_ConnectionPoint == null)
		{
			Init();
		}
		_IUNSAlertEvents_SinkHelper item = new _IUNSAlertEvents_SinkHelper();
		int pdwCookie = 0;
		// The helper is advised before its delegate is set, so an event arriving in between
		// reaches the null check in Alert and is dropped.
		m_ConnectionPoint.Advise(item, out pdwCookie);
		item.m_dwCookie = pdwCookie;
		item.m_AlertDelegate = handler;
		m_aEventSinkHelpers.Add(item);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void remove_Alert(_IUNSAlertEvents_AlertEventHandler handler)
	{
		if (m_aEventSinkHelpers == null)
		{
			return;
		}
		int count = m_aEventSinkHelpers.Count;
		int index = 0;
		if (0 < count)
		{
			do
			{
				_IUNSAlertEvents_SinkHelper sinkHelper = (_IUNSAlertEvents_SinkHelper)m_aEventSinkHelpers[index];
				// Matches by delegate equality. A handler added twice gets two sinks, and each
				// removal detaches only the first match.
				if (sinkHelper.m_AlertDelegate != null && sinkHelper.m_AlertDelegate.Equals(handler))
				{
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					// count is the size before removal, so a count of 1 means the list is now
					// empty.
					if (count <= 1)
					{
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
					}
					break;
				}
				index++;
			}
			while (index < count);
		}
	}

	public _IUNSAlertEvents_EventProvider(object container)
	{
		m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)container, trackResurrection: false);
	}

	public void Dispose()
	{
		Finalize();
		GC.SuppressFinalize(this);
	}
}
