using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	/// <summary>Managed events of the source interface _IDBCoreEvents</summary>
	/// <remarks>
	/// ComEventInterface joins the COM object to _IDBCoreEvents_EventProvider, which advises a sink
	/// on the core's connection point for each handler.
	/// </remarks>
	[ComEventInterface(typeof(_IDBCoreEvents), typeof(_IDBCoreEvents_EventProvider))]
	[ComVisible(false)]
	public interface _IDBCoreEvents_Event
	{
		event _IDBCoreEvents_OnShutdownEventHandler OnShutdown;
	}
}
