using System;
using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	#region EventProvider Interface _IDBCoreEvents

	/// <summary>Wrapper for EventProvider interface _IDBCoreEvents</summary>
	//Definition of the _IDBCoreEvents connectionpoint interface
	//.NET implements event handling and connection points for us, transparently. 
	//This declaration lets us use the _IDBCoreEvents interface all over the place.
	[ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
	Guid("9821DA84-C3C0-4BD1-A63C-C5AB15C0DB85"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _IDBCoreEvents
	{

		/// <summary>
		/// The source calls this by DispId through IDispatch, so the number must match the server's
		/// event interface and not the member order.
		/// </summary>
		[DispId(1)]
		void OnShutdown();
	}

	/// <summary>AssemblyDelegates for COM server eventsource interface _IDBCoreEvents</summary>
	/// <remarks>
	/// The connection point container calls implementors of _IDBCoreEvents through these delegates.
	/// Handle an event by assigning an event handler to an appropriate delegate. This will cause
	/// the connection point container to call your handler when the event is fired.
	/// </remarks>

	[ComVisible(false)]
	public delegate void _IDBCoreEvents_OnShutdownEventHandler();
	#endregion
}
