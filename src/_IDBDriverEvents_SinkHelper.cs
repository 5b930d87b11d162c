using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	/// <summary>Event sink helper for handling event on the source _IDBDriverEvents</summary>
	/// <remarks>
	/// This is a remarkably simple class. There is no need to inherit from IDispatch, because .NET
	/// will do all the work under the hood.
	/// The [ClassInterface(ClassInterfaceType.None)] attribute leaves only the event
	/// callback methods public.
	/// The [TypeLibType] hides this class from Visual Basic's Object Browser, but that's really a non issue too.
	/// </remarks>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IDBDriverEvents_SinkHelper : _IDBDriverEvents
	{
		#region Event handler delegate variables
		//Just declare delegate variables for all source events
		public _IDBDriverEvents_OnTagValueChangeEventHandler m_OnTagValueChangeDelegate; //Event handler for event OnTagValueChange
		#endregion

		#region Connection point member variables
		//The cookie value obtained from advise
		public int m_dwCookie;
		#endregion

		/// <summary>IDBDriverEvents Method OnTagValueChange</summary>
		public void OnTagValueChange(int tagId, object tagValue)
		{
			// The native source calls this whenever a tag value changes; with no handler assigned
			// the notification is dropped silently rather than throwing back into the caller.
			if (m_OnTagValueChangeDelegate != null)
				m_OnTagValueChangeDelegate(tagId, tagValue);
		}

		#region sink helper constructor
		/// <summary>
		/// Only code inside this assembly can create the sink, so a cookie is always paired with a
		/// sink built here.
		/// </summary>
		internal _IDBDriverEvents_SinkHelper()
		{
			// Zero means no advise has been done yet; the cookie is what the connection point
			// needs to unadvise this sink later.
			m_dwCookie = 0;
			#region Initialize event handler delegate variables
			m_OnTagValueChangeDelegate = null; //Initialize event handler delegate variable for OnTagValueChange
			#endregion
		}
		#endregion
	}
}
