using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TsDBAccessLib.Example
{
	/// <summary>Connects to a tag database, writes and watches the tags given, and reads them back</summary>
	static class Program
	{
		/// <summary>
		/// Creates the event provider that the event interface's ComEventInterface attribute names.
		/// .NET Framework does this on its own when a handler is added to a COM object; Mono does not,
		/// so the handlers are added through the provider made here.
		/// </summary>
		static T Events<T>(object comObject)
		{
			Type provider = ((ComEventInterfaceAttribute)typeof(T).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0]).EventProvider;
			return (T)Activator.CreateInstance(provider, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { comObject }, null);
		}

		/// <summary>An int, else a double, else a bool, else the text itself</summary>
		static object ParseValue(string text)
		{
			int intValue;
			double doubleValue;
			bool boolValue;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
				return intValue;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
				return doubleValue;
			if (bool.TryParse(text, out boolValue))
				return boolValue;
			return text;
		}

		static int Main(string[] args)
		{
			ushort port;
			if (args.Length < 4 || !ushort.TryParse(args[1], out port) || Array.FindIndex(args, 3, arg => arg.IndexOf('=') < 0) >= 0)
			{
				Console.Error.WriteLine("Usage: Example.exe HOST PORT DRIVER TAG=VALUE...");
				return 1;
			}
			try
			{
				DBCore core = new DBCore();
				Events<_IDBCoreEvents_Event>(core).OnShutdown += () => Console.WriteLine("OnShutdown: the session has ended");
				core.Connect(args[0], port);
				DBDriver driver = (DBDriver)core.GetDriver(args[2]);
				Events<_IDBDriverEvents_Event>(driver).OnTagValueChange += (tagId, tagValue) => Console.WriteLine("OnTagValueChange: tag {0} is now {1}", tagId, tagValue);
				int[] tagIds = new int[args.Length - 3];
				for (int i = 0; i < tagIds.Length; i++)
				{
					string[] tag = args[i + 3].Split(new[] { '=' }, 2);
					tagIds[i] = driver.GetTagId(tag[0]);
					driver.ConnectTag(tagIds[i]);
					driver.SetTagValue(tagIds[i], ParseValue(tag[1]));
					Console.WriteLine("{0} (id {1}) = {2}", tag[0], tagIds[i], driver.GetTagValue(tagIds[i]));
				}
				foreach (int tagId in tagIds)
					driver.DisconnectTag(tagId);
				core.Disconnect();
				return 0;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				return 1;
			}
		}
	}
}
