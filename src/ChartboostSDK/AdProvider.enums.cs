namespace ChartboostSDK
{
  /// <summary>
  /// Names are in the ChartboostSDK namespace, so SDK code using these values depends on their
  /// member order.
  /// </summary>
  public enum CBClickError {
    UriInvalid,         // Click URI was invalid
    UriUnrecognized,    // UI was not explicitly handled
    AgeGateFailure,
    Internal
  };
}
