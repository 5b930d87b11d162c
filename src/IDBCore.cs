using System;
using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	/// <summary>Wrapper for IDBCore interface</summary>
	/// <remarks>
	/// Use the coclass (DBCoreClass) to create instances of this class from your code.
	/// </remarks>
	[Guid("F0ECFBD0-2227-4A12-9A8E-E1FBC0D488F5")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[ComImport()]
	public interface IDBCore
	{
		
		/// <summary>
		/// DispIds must match the server's dispatch table, so reordering or renumbering members
		/// breaks late-bound calls.
		/// </summary>
		[DispId(1)]
		void Connect(
			[In, MarshalAs(UnmanagedType.BStr)] string bsHost,
			[In] ushort nPort);

		
		[DispId(2)]
		void Disconnect();

		
		/// <summary>
		/// Returns an IDispatch object that must be cast to IDBDriver before tag calls can be made
		/// on it.
		/// </summary>
		[DispId(3)]
		//The return type will be an Object. It can be QI'd to one of the following coclass interfaces:
		//     IDBDriver
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetDriver(
			[In, MarshalAs(UnmanagedType.BStr)] string drvName);
	}
}
