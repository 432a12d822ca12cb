/*
 * Twelve events cover connection status, credential and server-signature requests, server init,
 * pixel-format and color-map changes, image, copy and fill rectangle updates, desktop resize,
 * server clipboard text and rotation; IVNCViewer inherits them, and each handler's first parameter
 * is an IVNCViewerEvents sender.
 */
namespace RealVNC.VNCViewerSDK
{
  public interface IVNCViewerEvents
  {
    event VNCViewerStatusCallbackHandler OnStatusCallback;
    event VNCViewerCredentialsCallbackHandler OnCredentialsCallback;
    event VNCViewerServerSignatureCallbackHandler OnServerSignatureCallback;
    event VNCViewerServerInitCallbackHandler OnServerInitCallback;
    event VNCViewerPixelFormatChangedCallbackHandler OnPixelFormatChangedCallback;
    event VNCViewerColorMapChangedCallbackHandler OnColorMapChangedCallback;
    event VNCViewerImageRectangleCallbackHandler OnImageRectangleCallback;
    event VNCViewerCopyRectangleCallbackHandler OnCopyRectangleCallback;
    event VNCViewerFillRectangleCallbackHandler OnFillRectangleCallback;
    event VNCViewerDesktopResizeCallbackHandler OnDesktopResizeCallback;
    event VNCViewerServerCutTextCallbackHandler OnServerCutTextCallback;
    event VNCViewerRotationCallbackHandler OnRotationCallback;
  }
}
