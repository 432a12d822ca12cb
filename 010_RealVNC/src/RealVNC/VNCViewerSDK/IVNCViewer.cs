/*
 * Viewer contract that joins the event interface with IDisposable: Start and Stop bracket a
 * session for a named server, while the other members send pointer, key, USB key and clipboard
 * input, read parameters and properties, and set pixel format or rotation.
 */
using System;
using System.Drawing;

namespace RealVNC.VNCViewerSDK
{
  public interface IVNCViewer : IVNCViewerEvents, IDisposable
  {
    void Start(string serverName);
    void Stop();

    string GetParameter(string name);
    void SetParameter(string name, string value);

    int GetProperty(VNCViewerProperty id);

    void SetPixelFormat(VNCPixelFormat pixelFormat);

    void SendPointerEvent(VNCPointerDeviceButton buttonMask,
                          Point location);

    void SendKeyEvent(VNCKeyEventType eventType, uint keySymbol);
    byte SendUSBKeyEvent(VNCKeyEventType eventType, uint usbScancode);

    void SendClientCutText(string text);

    void RotateDesktop(VNCRotation rotation);

    bool DisplayUpdatesEnabled { get; set; }
  }
}
