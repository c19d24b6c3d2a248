using System;

namespace Welririx.CDR.Use
{
  /// <summary>
  /// This is the serializable class used to store Use Prepare Periodic Job
  /// configuration. The InspectionType and ApplicationType codes are stored
  /// to specify which periodic inspection schedule we will work with.
  /// </summary>
  [Serializable]
  public class PreparePeriodicUseBatchConfig
  {
    /// <summary>
    /// Both codes default to empty strings, not null.
    /// </summary>
    public string ApplicationType = string.Empty;
    public string InspectionType = string.Empty;
    /// <summary>
    /// No range check is made here, and both counts default to zero.
    /// </summary>
    public int nNumOfDays = 0;
    public int nNumOfRecsToCommit = 0;

    public PreparePeriodicUseBatchConfig()
    { }
  }
}
