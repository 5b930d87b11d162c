using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	/// <summary>Event sink helper for handling event on the source _IDBCoreEvents</summary>
	/// <remarks>
	/// This is a remarkably simple class. There is no need to inherit from IDispatch, because .NET
	/// will do all the work under the hood.
	/// The [ClassInterface(ClassInterfaceType.None)] attribute leaves only the event
	/// callback methods public.
	/// The [TypeLibType] hides this class from Visual Basic's Object Browser, but that's really a non issue too.
	/// </remarks>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IDBCoreEvents_SinkHelper : _IDBCoreEvents
	{
		#region Event handler delegate variables
		//Just declare delegate variables for all source events
		public _IDBCoreEvents_OnShutdownEventHandler m_OnShutdownDelegate; //Event handler for event OnShutdown
		#endregion

		#region Connection point member variables
		//The cookie value obtained from advise
		public int m_dwCookie;
		#endregion

		/// <summary>IDBCoreEvents Method OnShutdown</summary>
		public void OnShutdown()
		{
			// With no handler assigned the shutdown notification is ignored, so a missing
			// subscriber never raises an exception back into the server.
			if (m_OnShutdownDelegate != null)
				m_OnShutdownDelegate();
		}

		#region sink helper constructor
		/// <summary>
		/// Constructed only within this assembly, where it is advised on the core's connection
		/// point.
		/// </summary>
		internal _IDBCoreEvents_SinkHelper()
		{
			// Stays zero until advise returns a cookie; unadvise needs that value to detach this
			// sink.
			m_dwCookie = 0;
			#region Initialize event handler delegate variables
			m_OnShutdownDelegate = null; //Initialize event handler delegate variable for OnShutdown
			#endregion
		}
		#endregion
	}
}
