/* Stand-in for Windows' setupapi.dll, built as libsetupapi.so for Mono: only SetupIterateCabinet, which
 * TCabinetFile calls. The cabinet is read and unpacked by Debian's libmspack. For each file the callback
 * gets SPFILENOTIFY_FILEINCABINET and answers skip, abort or extract to the FullTargetName it filled in;
 * after an extraction it gets SPFILENOTIFY_FILEEXTRACTED. Paths may use '\': they are turned into '/'; the
 * target's folder must exist. Exported under the plain name, which Mono looks up for CharSet.Auto. */
#include <errno.h>
#include <mspack.h>
#include <stdint.h>

#define SPFILENOTIFY_FILEINCABINET 0x11
#define SPFILENOTIFY_FILEEXTRACTED 0x13
#define FILEOP_ABORT 0
#define FILEOP_DOIT 1

typedef unsigned int (*PSP_FILE_CALLBACK)(void *context, unsigned int notification, uintptr_t param1, uintptr_t param2);

typedef struct {
    const char *NameInCabinet;
    unsigned int FileSize, Win32Error;
    unsigned short DosDate, DosTime, DosAttribs;
    char FullTargetName[260];
} FILE_IN_CABINET_INFO;

typedef struct {
    const char *Target, *Source;
    unsigned int Win32Error, Flags;
} FILEPATHS;

static void to_unix_path(char *path)
{
    for (char *p = path; *p; p++)
        if (*p == '\\') *p = '/';
}

int SetupIterateCabinet(const char *cabinetFile, unsigned int reserved, PSP_FILE_CALLBACK handler, void *context)
{
    struct mscab_decompressor *cabd = mspack_create_cab_decompressor(NULL);
    struct mscabd_cabinet *cab = cabd ? cabd->open(cabd, (char *)cabinetFile) : NULL;
    int ok = cab != NULL, err = ok ? 0 : ENOENT;
    for (struct mscabd_file *f = ok ? cab->files : NULL; f; f = f->next) {
        FILE_IN_CABINET_INFO info = { f->filename, f->length, 0,
            (unsigned short)(((f->date_y - 1980) << 9) | (f->date_m << 5) | f->date_d),
            (unsigned short)((f->time_h << 11) | (f->time_m << 5) | (f->time_s / 2)),
            (unsigned short)(f->attribs & 0x3f), "" };
        unsigned int op = handler(context, SPFILENOTIFY_FILEINCABINET, (uintptr_t)&info, (uintptr_t)cabinetFile);
        if (op == FILEOP_ABORT) { ok = 0; err = ECANCELED; break; }
        if (op != FILEOP_DOIT) continue;
        to_unix_path(info.FullTargetName);
        FILEPATHS paths = { info.FullTargetName, f->filename, 0, 0 };
        paths.Win32Error = cabd->extract(cabd, f, info.FullTargetName) == MSPACK_ERR_OK ? 0 : EIO;
        if (handler(context, SPFILENOTIFY_FILEEXTRACTED, (uintptr_t)&paths, 0) != 0) { ok = 0; err = EIO; break; }
    }
    if (cab) cabd->close(cabd, cab);
    if (cabd) mspack_destroy_cab_decompressor(cabd);
    errno = err;
    return ok;
}
