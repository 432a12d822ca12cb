namespace RealVNC.VNCViewerSDK
{
  /// <summary>
  /// Why a viewer stopped, given to the status callback; every status ends the connection.
  /// </summary>
  public enum VNCViewerStatus
  {
    Stopped = 0,
    Exited,
    Disconnected,
    ConnectionClosed,
    ConnectionRefused,
    ConnectionTimedOut,
    HostUnreachable,
    NetworkUnreachable,
    DNSFailure,
    AuthenticationFailure,
    ServerUnsupported,
    ServerSignatureFailure,
  }
}
