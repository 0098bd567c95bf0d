using System.Collections.Generic;
using System.IO;

namespace TelteRel.Core.BaseTypes.BaseUtilTypes.Debug
{
	public class Logger
	{
		private readonly Queue<string> lines = new Queue<string>();

		private readonly int capacity;

		public Logger(int capacity)
		{
			this.capacity = capacity;
		}

		public void Log(string line, bool save)
		{
			lock (lines)
			{
				if (lines.Count == capacity)
				{
					lines.Dequeue();
				}
				lines.Enqueue(line);
			}
			if (save)
			{
				TrySaveContent();
			}
		}

		public bool TrySaveContent()
		{
			string[] content;
			lock (lines)
			{
				content = lines.ToArray();
			}
			try
			{
				File.WriteAllLines(Path.Combine(Path.GetTempPath(), "TelteRel.log"), content);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}
	}
}
