using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	/// <summary>Managed events of the source interface _IDBDriverEvents</summary>
	/// <remarks>
	/// ComEventInterface joins the COM object to _IDBDriverEvents_EventProvider, which advises a
	/// sink on the driver's connection point for each handler.
	/// </remarks>
	[ComEventInterface(typeof(_IDBDriverEvents), typeof(_IDBDriverEvents_EventProvider))]
	[ComVisible(false)]
	public interface _IDBDriverEvents_Event
	{
		event _IDBDriverEvents_OnTagValueChangeEventHandler OnTagValueChange;
	}
}
