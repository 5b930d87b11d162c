using System;
using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	#region EventProvider Interface _IDBDriverEvents

	/// <summary>Wrapper for EventProvider interface _IDBDriverEvents</summary>
	//Definition of the _IDBDriverEvents connectionpoint interface
	//.NET implements event handling and connection points for us, transparently. 
	//This declaration lets us use the _IDBDriverEvents interface all over the place.
	[ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
	Guid("1DA3B940-C200-4FF5-8872-0183462DE112"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _IDBDriverEvents
	{

		/// <summary>
		/// The value arrives as a VARIANT and is converted to a managed object before the sink sees
		/// it; the DispId must match the server's numbering.
		/// </summary>
		[DispId(1)]
		void OnTagValueChange(
			[In] int tagId,
			[In, MarshalAs(UnmanagedType.Struct)] object tagValue);
	}

	/// <summary>AssemblyDelegates for COM server eventsource interface _IDBDriverEvents</summary>
	/// <remarks>
	/// The connection point container calls implementors of _IDBDriverEvents through these delegates.
	/// Handle an event by assigning an event handler to an appropriate delegate. This will cause
	/// the connection point container to call your handler when the event is fired.
	/// </remarks>

	[ComVisible(false)]
	public delegate void _IDBDriverEvents_OnTagValueChangeEventHandler(int tagId, [In, MarshalAs(UnmanagedType.Struct)] Object tagValue);
	#endregion
}
