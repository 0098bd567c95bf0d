/*
 * Exposes a settable IsOitEnabled flag and a TryReinit that reports whether reinitialising for a
 * render target description succeeded.
 */
using TelteRel.Core.DirectX.RenderTargetManagement;

namespace TelteRel.Core.DataManagement;

public interface IRenderingOptions
{
	bool IsOitEnabled { get; set; }
	bool TryReinit(RenderTargetDescription renderTargetDescription);
}
