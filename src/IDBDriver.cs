using System;
using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	/// <summary>Wrapper for IDBDriver interface</summary>
	/// <remarks>
	/// Use the coclass (DBDriverClass) to create instances of this class from your code.
	/// </remarks>
	[Guid("F5DD7AD3-7747-42AA-9375-7EF3629B45C2")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[ComImport()]
	public interface IDBDriver
	{
		
		[DispId(1)]
		int GetTagId(
			[In, MarshalAs(UnmanagedType.BStr)] string tagName);

		/// <summary>
		/// A tag id from GetTagId is passed here; change events for that tag then arrive through
		/// _IDBDriverEvents.
		/// </summary>
		[DispId(2)]
		void ConnectTag(
			[In] int tagId);

		[DispId(3)]
		void DisconnectTag(
			[In] int tagId);

		[DispId(4)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetTagValue(
			[In] int tagId);

		/// <summary>
		/// The value travels as a VARIANT, so it must be a type COM can convert into one.
		/// </summary>
		[DispId(5)]
		void SetTagValue(
			[In] int tagId,
			[In, MarshalAs(UnmanagedType.Struct)] object tagValue);
	}
}
