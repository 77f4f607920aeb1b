/* Stand-in for elite.dll, the account and licence service that DaldaTro.Elite's EliteBackend calls.
 * The service itself is not rebuilt: every login, token login, sign-up, e-mail confirmation,
 * activation and identity call is refused. A refused call returns non-zero and leaves a UTF-8
 * error text in the caller's buffer, the shape EliteBackend reads into LastErrorDescription, so
 * the user stays logged out. Only the device hash is answered (from this machine's host name). */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define REFUSED 1

static const char *refusal = "The account service is not available on this machine.";

static int refuse(char *buff, int buffSz)
{
    if (buff && buffSz > 0)
        snprintf(buff, (size_t)buffSz, "%s", refusal);
    return REFUSED;
}

int EliteInit(void) { return 0; }
int EliteClean(void) { return 0; }

int EliteLogin(const char *user, const char *pass, char *buff, int buffSz) { return refuse(buff, buffSz); }
int EliteTokenLogin(const char *token, char *buff, int buffSz) { return refuse(buff, buffSz); }
int EliteStatus(char *buff, int buffSz) { return refuse(buff, buffSz); }
int EliteSignup(const char *email, const char *pass, char *buff, int buffSz) { return refuse(buff, buffSz); }
int EliteActivateByLicense(const char *license, char *buff, int buffSz) { return refuse(buff, buffSz); }
int EliteActivateByEmail(const char *email) { return REFUSED; }
int EliteActivateBySharedLicense(const char *email, const char *pass) { return REFUSED; }
int EliteConfirmEmail(const char *code, char *buff, int buffSz) { return refuse(buff, buffSz); }
int EliteActivate(void) { return REFUSED; }
int EliteSetJwtRefresh(const char *jwtRefresh) { return REFUSED; }
int EliteIdentityStatus(char *buff, int buffSz) { return refuse(buff, buffSz); }
int EliteIdentityEnroll(const char *firstName, const char *lastName, const char *email, char *buff, int buffSz) { return refuse(buff, buffSz); }

/* Nobody is logged in, so logging out always succeeds. */
int EliteLogout(void) { return 0; }

/* FNV-1a over the host name, written as 16 hex digits. */
int EliteHash(char *buff, int buffSz)
{
    char host[256] = { 0 };
    unsigned long long h = 1469598103934665603ULL;
    if (gethostname(host, sizeof host - 1) != 0 || buffSz < 17)
        return REFUSED;
    for (const char *p = host; *p; p++) {
        h ^= (unsigned char)*p;
        h *= 1099511628211ULL;
    }
    snprintf(buff, (size_t)buffSz, "%016llx", h);
    return 0;
}
