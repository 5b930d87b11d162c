using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	/// <summary>Coclass interface for DBCoreClass: <c>new DBCore()</c> creates the server's DBCore object</summary>
	/// <remarks>
	/// Carries the Guid of its default interface IDBCore, since that is what a cast to it asks the
	/// object for.
	/// </remarks>
	[Guid("F0ECFBD0-2227-4A12-9A8E-E1FBC0D488F5")]
	[CoClass(typeof(DBCoreClass))]
	[ComImport()]
	public interface DBCore : IDBCore, _IDBCoreEvents_Event
	{
	}
}
