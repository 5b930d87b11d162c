/*
 * Exercises the library with xunit facts: each fact creates a DBCore, connects it to localhost
 * port 4711 and gets a driver through GetDriver. Handlers are attached through providers built by
 * Events, which joins them to the COM object's events. The facts check that tags read back what
 * was written, that OnTagValueChange fires only between ConnectTag and DisconnectTag, that
 * Disconnect raises OnShutdown once, and how adding, removing and disposing change the handler
 * count.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

namespace TsDBAccessLib.Tests
{
	/// <summary>The library's jobs, run against the stand-in server in stubs/ole32.c</summary>
	public class DBAccessTests
	{
		/// <summary>
		/// Creates the event provider that the event interface's ComEventInterface attribute names, for a
		/// COM object, as .NET Framework does on its own and Mono does not.
		/// </summary>
		static T Events<T>(object comObject)
		{
			Type provider = ((ComEventInterfaceAttribute)typeof(T).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0]).EventProvider;
			// The binding flags let Activator reach the provider's constructor whether or not it
			// is public; that constructor takes the COM object whose events the handlers will
			// join.
			return (T)Activator.CreateInstance(provider, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { comObject }, null);
		}

		static DBDriver OpenDriver(DBCore core)
		{
			core.Connect("localhost", 4711);
			return (DBDriver)core.GetDriver("drv");
		}

		[Fact]
		public void TagsReadBackWhatWasWritten()
		{
			DBCore core = new DBCore();
			core.Connect("localhost", 4711);
			IDBDriver driver = (IDBDriver)core.GetDriver("drv");
			int level = driver.GetTagId("level");
			int label = driver.GetTagId("label");
			driver.SetTagValue(level, 12.5);
			driver.SetTagValue(label, "tank 1");
			Assert.Equal(12.5, driver.GetTagValue(level));
			Assert.Equal("tank 1", driver.GetTagValue(label));
			Assert.Equal(level, driver.GetTagId("level"));
			Assert.NotEqual(level, label);
			core.Disconnect();
		}

		[Fact]
		public void TagValueChangeArrivesOnlyWhileTheTagIsConnected()
		{
			DBCore core = new DBCore();
			DBDriver driver = OpenDriver(core);
			var changes = new List<string>();
			// The handler is added before the tag is connected, so the write of 1 below comes
			// before ConnectTag and must not be recorded.
			Events<_IDBDriverEvents_Event>(driver).OnTagValueChange += (tagId, tagValue) => changes.Add(tagId + "=" + tagValue);
			int tag = driver.GetTagId("pump");
			driver.SetTagValue(tag, 1);
			driver.ConnectTag(tag);
			driver.SetTagValue(tag, "on");
			driver.DisconnectTag(tag);
			driver.SetTagValue(tag, "off");
			Assert.Equal(new[] { tag + "=on" }, changes);
		}

		[Fact]
		public void DisconnectRaisesOnShutdown()
		{
			DBCore core = new DBCore();
			core.Connect("localhost", 4711);
			int shutdowns = 0;
			Events<_IDBCoreEvents_Event>(core).OnShutdown += () => shutdowns++;
			Assert.Equal(0, shutdowns);
			core.Disconnect();
			Assert.Equal(1, shutdowns);
		}

		[Fact]
		public void ProvidersAddRemoveAndDispose()
		{
			DBCore core = new DBCore();
			DBDriver driver = OpenDriver(core);
			int tag = driver.GetTagId("flow");
			driver.ConnectTag(tag);
			var events = Events<_IDBDriverEvents_Event>(driver);
			int calls = 0;
			_IDBDriverEvents_OnTagValueChangeEventHandler handler = (tagId, tagValue) => calls++;
			// raise clears calls, writes the connected tag once and returns how many handler runs
			// that one write caused.
			Func<int> raise = () => { calls = 0; driver.SetTagValue(tag, true); return calls; };

			events.OnTagValueChange += handler;
			events.OnTagValueChange += handler;
			Assert.Equal(2, raise());
			events.OnTagValueChange -= handler;
			Assert.Equal(1, raise());
			// A new lambda is a different delegate from handler, so removing it changes nothing
			// and the count stays 1.
			events.OnTagValueChange -= (tagId, tagValue) => calls += 10;
			Assert.Equal(1, raise());
			events.OnTagValueChange -= handler;
			Assert.Equal(0, raise());
			events.OnTagValueChange += handler;
			Assert.Equal(1, raise());
			((IDisposable)events).Dispose();
			// After Dispose, a write reaches no handler, even though handler was still added.
			Assert.Equal(0, raise());
		}
	}
}
