/* Stand-in for AuUninstall.dll, the antivirus product's native uninstall engine (Windows only).
 * It removes nothing: it walks the ten removal steps that ObtaRix's Backendcommunicator knows,
 * reporting each step with a rising percentage up to 100 through the UI callback.
 * ShutdownRebootSystem does not restart this machine; it only logs the request. */
#include <stdio.h>
#include <unistd.h>

typedef struct { int iMessageId; int iPercentage; } UninstallProcessStatus;
typedef void (*SendUninstallMessageToUI)(UninstallProcessStatus status);

int UninstallProduct(SendUninstallMessageToUI callback)
{
    for (int step = 1; step <= 10; step++) {
        UninstallProcessStatus status = { step, step * 10 };
        usleep(20000);
        if (callback) callback(status);
    }
    return 1;
}

void ShutdownRebootSystem(int status)
{
    fprintf(stderr, "AuUninstall stand-in: restart requested (%d), not carried out here\n", status);
}
