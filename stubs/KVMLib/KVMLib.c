/* Stand-in for Intel's native KVMLib.dll (AMT KVM redirection library), built as libKVMLib.so for Mono.
 * Exports the entry points KVMLibSDK.cs imports (Cdecl). KVM_Start asks the callback for the connection
 * data, connects to the device and opens a local port whose first client is relayed to the device's
 * RFB endpoint (port 5900 of the host, or $KVMLIB_RFB_PORT), where the real library relays the
 * redirection stream of port 16994/16995. Certificates are not used: no TLS here. */
#include <netdb.h>
#include <netinet/in.h>
#include <poll.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#pragma pack(push, 1)
typedef struct {
    char host[256]; unsigned short host_port; char user[256]; char pwd[256];
    char proxy[256]; unsigned short proxy_port; char proxy_user[256]; char proxy_pwd[256];
} ConnectionInfo;
#pragma pack(pop)

typedef void (*getConnectionInfo)(ConnectionInfo *info);

static getConnectionInfo callback;
static int listener = -1, device = -1, client = -1;
static pthread_t relay_thread;
static int running;

int KVM_Init(const char *root_cert, const char *personal_cert, const char *personal_pwd, getConnectionInfo cb)
{
    callback = cb;
    return cb ? 0 : -1;
}

int KVM_SetCertificates(const char *root_cert, const char *personal_cert, const char *personal_pwd)
{
    return 0;
}

static void *relay(void *arg)
{
    (void)arg;
    client = accept(listener, NULL, NULL);
    if (client >= 0) {
        struct pollfd p[2] = {{client, POLLIN, 0}, {device, POLLIN, 0}};
        char buf[65536];
        while (running && poll(p, 2, 500) >= 0) {
            int i, done = 0;
            for (i = 0; i < 2 && !done; i++) {
                if (!p[i].revents) continue;
                ssize_t n = read(p[i].fd, buf, sizeof buf), w = 0;
                if (n <= 0) { done = 1; break; }
                while (w < n) { ssize_t k = write(p[1 - i].fd, buf + w, n - w); if (k <= 0) { done = 1; break; } w += k; }
            }
            if (done) break;
        }
        shutdown(client, SHUT_RDWR);
    }
    shutdown(device, SHUT_RDWR);
    return NULL;
}

int KVM_Stop(void)
{
    if (!running) return 0;
    running = 0;
    shutdown(listener, SHUT_RDWR);
    shutdown(device, SHUT_RDWR);
    if (client >= 0) shutdown(client, SHUT_RDWR);
    pthread_join(relay_thread, NULL);
    close(listener); close(device);
    if (client >= 0) close(client);
    listener = device = client = -1;
    return 0;
}

int KVM_Start(unsigned short *port)
{
    ConnectionInfo info;
    struct addrinfo hints = {0}, *res, *a;
    struct sockaddr_in local = {0};
    socklen_t len = sizeof local;
    const char *rfb = getenv("KVMLIB_RFB_PORT");
    int one = 1;

    if (!callback || !port) return -1;
    KVM_Stop();
    memset(&info, 0, sizeof info);
    callback(&info);
    if (!info.host[0]) return -1;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(info.host, rfb && *rfb ? rfb : "5900", &hints, &res) != 0) return -1;
    for (a = res; a; a = a->ai_next) {
        device = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (device >= 0 && connect(device, a->ai_addr, a->ai_addrlen) == 0) break;
        if (device >= 0) close(device);
        device = -1;
    }
    freeaddrinfo(res);
    if (device < 0) return -1;

    listener = socket(AF_INET, SOCK_STREAM, 0);
    setsockopt(listener, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    local.sin_family = AF_INET;
    local.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    local.sin_port = htons(*port);
    if (bind(listener, (struct sockaddr *)&local, sizeof local) != 0 || listen(listener, 1) != 0
        || getsockname(listener, (struct sockaddr *)&local, &len) != 0) {
        close(listener); close(device);
        listener = device = -1;
        return -1;
    }
    *port = ntohs(local.sin_port);
    running = 1;
    pthread_create(&relay_thread, NULL, relay, NULL);
    return 0;
}
