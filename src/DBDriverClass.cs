using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TsDBAccessLib
{
	/// <summary>Wrapper class for the ProgId TsDBAccessLib.DBDriver</summary>
	[ComSourceInterfaces("TsDBAccessLib._IDBDriverEvents\0\0"),
	Guid("E819F85F-71A7-4FC9-BAB1-E4CFE81C78FD"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class DBDriverClass : IDBDriver, DBDriver, _IDBDriverEvents_Event
	{
		/// <summary>Interface: IDBDriver, Member: GetTagId</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		public virtual extern int GetTagId(
			[In, MarshalAs(UnmanagedType.BStr)] string tagName);

		/// <summary>Interface: IDBDriver, Member: ConnectTag</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void ConnectTag(
			[In] int tagId);

		/// <summary>Interface: IDBDriver, Member: DisconnectTag</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		public virtual extern void DisconnectTag(
			[In] int tagId);

		/// <summary>Interface: IDBDriver, Member: GetTagValue</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern Object GetTagValue(
			[In] int tagId);

		/// <summary>Interface: IDBDriver, Member: SetTagValue</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		public virtual extern void SetTagValue(
			[In] int tagId,
			[In, MarshalAs(UnmanagedType.Struct)] Object tagValue);

		/// <summary>Interface: _IDBDriverEvents_Event, Member: OnTagValueChange</summary>
		public virtual extern event _IDBDriverEvents_OnTagValueChangeEventHandler OnTagValueChange;
	}
}
