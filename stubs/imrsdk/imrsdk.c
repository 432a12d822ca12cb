/* Stand-in for Intel's native imrsdk.dll (AMT IDE redirection library), built as libimrsdk.so for Mono.
 * Exports the IMR_* calls RemoteSessionForm makes, with the structures of IMRLibSDK.cs (Pack = 1).
 * It keeps the library, client and IDE-R session state that the calls set and read, checks that the
 * image files can be opened, and traces each call on stderr. No redirection traffic reaches a device. */
#include <stdio.h>
#include <string.h>

enum { IMR_RES_OK, IMR_RES_ERROR, IMR_RES_INVALID_PARAMETER, IMR_RES_NOT_INITIALIZED, IMR_RES_ALREADY_INITIALIZED,
       IMR_RES_CLIENT_NOT_FOUND = 7, IMR_RES_DUPLICATE_CLIENT, IMR_RES_CLIENT_NOT_ACTIVE,
       IMR_RES_SESSION_ALREADY_OPEN = 11, IMR_RES_UNKNOWN = 24 };
enum { IDER_ENABLE, IDER_DISABLE, IDER_NOP };
enum { IDER_REJECTED, IDER_DONE };
enum { IDER_DISABLED, IDER_ENABLED };

#pragma pack(push, 1)
typedef struct { unsigned short major, minor; } IMRVersion;
typedef struct { unsigned short rx_timeout, tx_timeout, hb_timeout; } IDERTout;
typedef struct {
    int version; char user_name[128]; char user_pswd[128]; int proxy_type; char proxy_server[128];
    int proxy_port; char proxy_user[128]; char proxy_pswd[128];
} TCPSessionParamsEx;
typedef struct { int pri_default, pri_current, sec_default, sec_current; } IDERDeviceState;
typedef struct { int pri_op, pri_timing, sec_op, sec_timing; } IDERDeviceCmd;
typedef struct { int pri_res, sec_res; } IDERDeviceResult;
typedef struct {
    int error_state, data_transfer; unsigned short num_reopen;
    unsigned int num_error, num_reset, last_cmd_length, data_sent, data_received, packets_sent, packets_received;
} IDERStatistics;
#pragma pack(pop)

#define MAX_CLIENTS 8
static struct client {
    int used, type, open; char ip[128]; IDERDeviceState state;
} clients[MAX_CLIENTS];
static int initialized;

static struct client *find(unsigned int id)
{
    return (id >= 1 && id <= MAX_CLIENTS && clients[id - 1].used) ? &clients[id - 1] : NULL;
}

int IMR_Init(IMRVersion *version, const char *ini_file)
{
    fprintf(stderr, "imrsdk: IMR_Init(%s)\n", ini_file ? ini_file : "");
    if (initialized) return IMR_RES_ALREADY_INITIALIZED;
    if (version) { version->major = 2; version->minor = 1; }
    initialized = 1;
    return IMR_RES_OK;
}

int IMR_Close(void)
{
    fprintf(stderr, "imrsdk: IMR_Close\n");
    if (!initialized) return IMR_RES_NOT_INITIALIZED;
    memset(clients, 0, sizeof clients);
    initialized = 0;
    return IMR_RES_OK;
}

int IMR_AddClient(int type, const char *ip, const unsigned char *guid, unsigned int *new_client_id)
{
    int i;
    fprintf(stderr, "imrsdk: IMR_AddClient(%d, %s)\n", type, ip ? ip : "");
    if (!initialized) return IMR_RES_NOT_INITIALIZED;
    if (!ip || !*ip || !new_client_id) return IMR_RES_INVALID_PARAMETER;
    for (i = 0; i < MAX_CLIENTS; i++)
        if (clients[i].used && clients[i].type == type && !strcmp(clients[i].ip, ip)) {
            *new_client_id = i + 1;
            return IMR_RES_DUPLICATE_CLIENT;
        }
    for (i = 0; i < MAX_CLIENTS && clients[i].used; i++) ;
    if (i == MAX_CLIENTS) return IMR_RES_UNKNOWN;
    memset(&clients[i], 0, sizeof clients[i]);
    clients[i].used = 1;
    clients[i].type = type;
    snprintf(clients[i].ip, sizeof clients[i].ip, "%s", ip);
    *new_client_id = i + 1;
    return IMR_RES_OK;
}

int IMR_SetCertificateInfo(const char *root_cert, const char *private_cert, const char *cert_pass)
{
    fprintf(stderr, "imrsdk: IMR_SetCertificateInfo(%s)\n", root_cert ? root_cert : "");
    return initialized ? IMR_RES_OK : IMR_RES_NOT_INITIALIZED;
}

int IMR_IDEROpenTCPSessionEx(unsigned int client_id, TCPSessionParamsEx *params, IDERTout *touts,
                             const char *drive0, const char *drive1)
{
    struct client *c = find(client_id);
    const char *drives[2] = {drive0, drive1};
    int i;
    fprintf(stderr, "imrsdk: IMR_IDEROpenTCPSessionEx(%u, %s, %s, %s)\n", client_id,
            params ? params->user_name : "", drive0 ? drive0 : "", drive1 ? drive1 : "");
    if (!initialized) return IMR_RES_NOT_INITIALIZED;
    if (!c) return IMR_RES_CLIENT_NOT_FOUND;
    if (c->open) return IMR_RES_SESSION_ALREADY_OPEN;
    if (!params || !touts) return IMR_RES_INVALID_PARAMETER;
    for (i = 0; i < 2; i++) {
        FILE *f = drives[i] ? fopen(drives[i], "rb") : NULL;
        if (!f) return IMR_RES_ERROR;
        fclose(f);
    }
    memset(&c->state, 0, sizeof c->state);
    c->open = 1;
    return IMR_RES_OK;
}

int IMR_IDERGetDeviceState(unsigned int client_id, IDERDeviceState *state)
{
    struct client *c = find(client_id);
    fprintf(stderr, "imrsdk: IMR_IDERGetDeviceState(%u)\n", client_id);
    if (!c) return IMR_RES_CLIENT_NOT_FOUND;
    if (!c->open) return IMR_RES_CLIENT_NOT_ACTIVE;
    *state = c->state;
    return IMR_RES_OK;
}

static int apply(int op, int *current)
{
    if (op == IDER_ENABLE) *current = IDER_ENABLED;
    else if (op == IDER_DISABLE) *current = IDER_DISABLED;
    return IDER_DONE;
}

int IMR_IDERSetDeviceState(unsigned int client_id, IDERDeviceCmd *cmd, IDERDeviceResult *result)
{
    struct client *c = find(client_id);
    fprintf(stderr, "imrsdk: IMR_IDERSetDeviceState(%u, pri %d, sec %d)\n", client_id, cmd ? cmd->pri_op : -1,
            cmd ? cmd->sec_op : -1);
    if (!c) return IMR_RES_CLIENT_NOT_FOUND;
    if (!c->open) return IMR_RES_CLIENT_NOT_ACTIVE;
    result->pri_res = apply(cmd->pri_op, &c->state.pri_current);
    result->sec_res = apply(cmd->sec_op, &c->state.sec_current);
    return IMR_RES_OK;
}

int IMR_IDERGetSessionStatistics(unsigned int client_id, IDERStatistics *stat)
{
    struct client *c = find(client_id);
    fprintf(stderr, "imrsdk: IMR_IDERGetSessionStatistics(%u)\n", client_id);
    if (!c) return IMR_RES_CLIENT_NOT_FOUND;
    if (!c->open) return IMR_RES_CLIENT_NOT_ACTIVE;
    memset(stat, 0, sizeof *stat);
    stat->data_transfer = c->state.pri_current == IDER_ENABLED || c->state.sec_current == IDER_ENABLED;
    return IMR_RES_OK;
}

int IMR_IDERCloseSession(unsigned int client_id)
{
    struct client *c = find(client_id);
    fprintf(stderr, "imrsdk: IMR_IDERCloseSession(%u)\n", client_id);
    if (!c) return IMR_RES_CLIENT_NOT_FOUND;
    if (!c->open) return IMR_RES_CLIENT_NOT_ACTIVE;
    c->open = 0;
    memset(&c->state, 0, sizeof c->state);
    return IMR_RES_OK;
}
