using System;
using System.Drawing;

namespace TelteRel.Core.Legend.Previews.Trackers
{
	public abstract class BasePreviewTracker : IDisposable
	{
		public event Action PreviewChanged;

		public abstract Bitmap Preview { get; }

		protected void RaisePreviewChanged()
		{
			PreviewChanged?.Invoke();
		}

		public virtual void Dispose()
		{
		}
	}
}
