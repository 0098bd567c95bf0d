/*
 * Shares one surrogate per data object and counts the callers that use it. EngageSurrogate builds
 * the surrogate through SurrogateResolver on first use, keyed by the data object, and returns the
 * same instance on later calls. Each engagement must be matched by ReleaseSurrogate, and the last
 * release disposes the surrogate. Release checks at teardown that nothing is still engaged.
 */
using TelteRel.Core.BaseTypes.Exceptions;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX;
using ReleaseContracts;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace TelteRel.Core.CommonInfrastructure
{
    public class SurrogateManager : IReleasable
    {
        private class SurrogateEntry
        {
            public readonly IDisposable Surrogate;
            /// <summary>
            /// Starts at 1 for the engagement that created the entry.
            /// </summary>
            private int usageCount;

            public SurrogateEntry(IDisposable surrogate)
            {
                this.Surrogate = surrogate;
                this.usageCount = 1;
            }

            public void AddReference()
            {
                this.usageCount++;
            }

            public bool ReleaseReference()
            {
                // Example: after two engagements the count is 2. The first release lowers it to 1;
                // the second disposes the surrogate and returns true, so the manager drops the
                // entry.
                if (this.usageCount == 1)
                {
                    this.Surrogate.Dispose();
                    return true;
                }
                this.usageCount--;
                return false;
            }
        }

        /// <summary>
        /// Keyed by the engaged data object with default equality, so a null data argument throws
        /// from the dictionary.
        /// </summary>
        private readonly Dictionary<object, SurrogateEntry> engagedSurrogates = new Dictionary<object, SurrogateEntry>();
        private readonly SurrogateCreationArg surrogateCreationArg;

        internal SurrogateManager(ChartCore chartCore)
        {
            this.surrogateCreationArg = new SurrogateCreationArg(chartCore);
        }

        public TSurrogate EngageSurrogate<TSurrogate>(Object data) where TSurrogate : class
        {
            if (engagedSurrogates.TryGetValue(data, out var wrapped))
            {
                TSurrogate surrogate = wrapped.Surrogate as TSurrogate;
                // The cached surrogate must match the type asked for on every engagement. On a
                // mismatch the count is left unchanged.
                if (surrogate == null)
                {
                    throw new ArgumentException("Before usage type was " + typeof(TSurrogate));
                }
                wrapped.AddReference();
                return surrogate;
            }
            // The builder is chosen by the data's runtime type and receives the shared creation
            // argument.
            if (SurrogateResolver.TryGetSurrogate(data.GetType(), out var createBuilder))
            {
                IDisposable surrogate = createBuilder(data, surrogateCreationArg);
                var convertedSurrogate = surrogate as TSurrogate;
                if (convertedSurrogate == null)
                {
                    throw new ArgumentException("Wrong type was used for Surrogate dependin on type of engaging data: " + typeof(TSurrogate));
                }
                engagedSurrogates.Add(data, new SurrogateEntry(surrogate));
                return convertedSurrogate;
            }
            else
            {
                throw new ArgumentException("Type " + data.GetType() + " don't have registered " + nameof(SurrogateResolver));
            }
        }

        public void ReleaseSurrogate(Object data)
        {
            if (engagedSurrogates.TryGetValue(data, out var wrapped))
            {
                if (wrapped.ReleaseReference())
                {
                    engagedSurrogates.Remove(data);
                }
            }
            else
            {
                // Releasing data that is not engaged, or was already fully released, throws.
                throw new ArgumentException("Wrong object for release! Surrogate do not engaging!");
            }
        }

        public void Release()
        {
            // This only checks: entries still engaged are not disposed here.
            if (engagedSurrogates.Count != 0)
            {
                throw new UnexpectedException("Some surrogates are in usage! Probalby there are memory leaks");
            }
        }
    }

    /// <summary>
    /// Carries the ChartCore handed to every surrogate builder; each manager builds one instance.
    /// </summary>
    public class SurrogateCreationArg
    {
        public readonly ChartCore ChartCore;

        public SurrogateCreationArg(ChartCore chartCore)
        {
            ChartCore = chartCore;
        }
    }
}
