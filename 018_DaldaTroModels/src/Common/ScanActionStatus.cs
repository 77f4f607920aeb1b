 
 /*
  * Outcome codes for a scan action; None = 0 is the default value.
  */
 namespace DaldaTro.Models.Common
 {
    public enum ScanActionStatus
     {
         None = 0,
         Cleaned = 1,
         Repaired = 2
     }
 }
