public enum TimeRecordStatus
{
    Normal,
    Penalty,  // +2 seconds
    DNF,      // Did not finish
    None      // No record
}
