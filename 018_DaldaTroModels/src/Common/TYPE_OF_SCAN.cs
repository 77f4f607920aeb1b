 
 /*
  * Scan kinds with explicit values 0 to 2; ENUM_SCAN_QUICK is the default.
  */
 namespace DaldaTro.Models.Common
 {
     public enum TYPE_OF_SCAN
     {
         ENUM_SCAN_QUICK = 0,
         ENUM_SCAN_CUSTOM = 1,
         ENUM_SCAN_FULL = 2
     };
 }
