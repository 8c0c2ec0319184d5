using System;
using System.IO;
using Xunit;

// The engine stand-in is static: tests that drive it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// The tests that touch the game share one collection, and with it one data folder for the run.
	[CollectionDefinition("Engine")]
	public class EngineCollection : ICollectionFixture<DataFolder> { }

	// A fresh data folder of the run's own (SCRAMBLE_DATA), set before the first test touches the game, as
	// ResourceFileInfo keeps the folder it first sees; removed at the end.
	public class DataFolder : IDisposable
	{
		public readonly string path = Directory.CreateTempSubdirectory("scramble-tests-").FullName;

		public DataFolder() { Environment.SetEnvironmentVariable("SCRAMBLE_DATA", path); }

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("SCRAMBLE_DATA", null);
			if (Directory.Exists(path)) Directory.Delete(path, true);
		}
	}
}
