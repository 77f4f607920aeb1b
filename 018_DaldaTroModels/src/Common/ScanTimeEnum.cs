 
 /*
  * Four schedule units numbered 0 to 3 by position; Daily is 0.
  */
 namespace DaldaTro.Models.Common
 {
     public enum ScanTimeEnum
     {
         Daily,
         Weekly,
         Hourly,
         Minutes
     }
 }
