using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TsDBAccessLib
{
	/// <summary>Wrapper class for the ProgId TsDBAccessLib.DBCore</summary>
	[ComSourceInterfaces("TsDBAccessLib._IDBCoreEvents\0\0"),
	Guid("B6240555-1CF3-44A3-8D1E-19C86E0851D1"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class DBCoreClass : IDBCore, DBCore, _IDBCoreEvents_Event
	{
		/// <summary>Interface: IDBCore, Member: Connect</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		public virtual extern void Connect(
			[In, MarshalAs(UnmanagedType.BStr)] string bsHost,
			[In] ushort nPort);

		/// <summary>Interface: IDBCore, Member: Disconnect</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void Disconnect();

		/// <summary>Interface: IDBCore, Member: GetDriver</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		//The return type will be an Object. It can be QI'd to one of the following coclass interfaces:
		//     IDBDriver
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern Object GetDriver(
			[In, MarshalAs(UnmanagedType.BStr)] string drvName);

		/// <summary>Interface: _IDBCoreEvents_Event, Member: OnShutdown</summary>
		public virtual extern event _IDBCoreEvents_OnShutdownEventHandler OnShutdown;
	}
}
