 
 /*
  * Update progress and result codes. Only None1 has an explicit value, so the others count up by
  * position: FILECNT is 1, FINISH_UPDATE is 21 and Reserv is 22. Inserting a member shifts every
  * later value.
  */
 namespace DaldaTro.Models.Common
 {
     public enum UpdateMessages
     {
         None1 = 0,
         FILECNT,
         FILECNT_UPDATE,
         UPTODATE,
         DWONLOAD_ERR,
         DISKSIZE_ERR,
         DB_DOWNLOADING,
         VP_DOWNLOADING,
         UPDT_VER_DOWNLOADING,
         PRODUCT_DOWNLOADING,
         DB_PART_DOWNLOADED,
         UPDT_VER_PART_DOWNLOADED,
         DB_DOWNLOADED,
         UPDT_VER_DOWNLOADED,
         FAILED_TO_UPDATE,
         DOWNLOAD_SUCCESS,
         DB_DOWNLOADED_ERROR,
         PRODUCT_DOWNLOADED_ERROR,
         VIRUS_DOWNLOADED_ERROR,
         PRODUCT_DOWNLOADED,
         VIRUS_DOWNLOADED,
         FINISH_UPDATE,
         Reserv
     };
 }
