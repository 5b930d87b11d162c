using System.Runtime.InteropServices;
namespace TsDBAccessLib
{
	/// <summary>Coclass interface for DBDriverClass, the object that IDBCore.GetDriver returns</summary>
	/// <remarks>
	/// Carries the Guid of its default interface IDBDriver, since that is what a cast to it asks
	/// the object for.
	/// </remarks>
	[Guid("F5DD7AD3-7747-42AA-9375-7EF3629B45C2")]
	[CoClass(typeof(DBDriverClass))]
	[ComImport()]
	public interface DBDriver : IDBDriver, _IDBDriverEvents_Event
	{
	}
}
