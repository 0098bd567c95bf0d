/*
 * Splits a snap search over size items into ranges and creates one proxy of the shared context per
 * range. It runs the processor on each range with that range's proxy. After Process returns, each
 * proxy that holds a Result submits it to the original context, in range order.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Utilities;

namespace TelteRel.Interface.Processing.Snapping
{
	public static class SnapParallelHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Process(int size, int parallelLevel, ISnapContext context, SnapParallelProcessor processor)
		{
            // Each of these checks throws a plain ArgumentException whose message is the parameter
            // name.
            if (size <= 0) throw new ArgumentException(nameof(size));
            if (parallelLevel <= 0) throw new ArgumentException(nameof(parallelLevel));
            if (context == null) throw new ArgumentException(nameof(context));
            if (processor == null) throw new ArgumentException(nameof(processor));

            var ranges = TaskProcessingExt.MakeRanges(size, parallelLevel);
            // Proxies are indexed by range index, so each range's processor call always gets the
            // same proxy.
            var proxies = new ISnapContext[ranges.Length];

			for (var i = 0; i < proxies.Length; i++)
			{
				proxies[i] = context.CreateProxy();
			}

			TaskProcessingExt.Process(ranges, (rangeIndex, start, end) => processor(rangeIndex, start, end, proxies[rangeIndex]));

			foreach (var proxy in proxies)
			{
				// A proxy with no Result submits nothing.
				if (proxy.Result.HasValue)
				{
					context.SubmitPoint(proxy.Result.Value);
				}
			}
		}
	}
}
