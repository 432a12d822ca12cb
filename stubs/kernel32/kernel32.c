/*
 * Stand-in for kernel32.dll's console mode calls (GetStdHandle, GetConsoleMode, SetConsoleMode) that
 * EvvaTia's ConsoleTools makes to hide a typed password. On Linux the echo flag of the console mode is
 * the terminal's ECHO flag (termios); line input stays as it is. Without a terminal (piped input)
 * the mode calls fail, as they do on Windows. Mono loads it in kernel32's place through the dllmap in
 * EvvaTia.exe.config; 007_EvvaTia's build compiles it.
 */
#include <stdint.h>
#include <termios.h>
#include <unistd.h>

#define STD_INPUT_HANDLE ((uint32_t)-10)
#define STD_OUTPUT_HANDLE ((uint32_t)-11)
#define ENABLE_LINE_INPUT 0x0002
#define ENABLE_ECHO_INPUT 0x0004

intptr_t GetStdHandle(uint32_t handle)
{
    return handle == STD_INPUT_HANDLE ? STDIN_FILENO : handle == STD_OUTPUT_HANDLE ? STDOUT_FILENO : STDERR_FILENO;
}

int GetConsoleMode(intptr_t handle, uint32_t *mode)
{
    struct termios t;
    *mode = 0;
    if (tcgetattr((int)handle, &t) != 0)
        return 0;
    *mode = ((t.c_lflag & ICANON) ? ENABLE_LINE_INPUT : 0) | ((t.c_lflag & ECHO) ? ENABLE_ECHO_INPUT : 0);
    return 1;
}

int SetConsoleMode(intptr_t handle, uint32_t mode)
{
    struct termios t;
    if (tcgetattr((int)handle, &t) != 0)
        return 0;
    t.c_lflag = (mode & ENABLE_ECHO_INPUT) ? (t.c_lflag | ECHO) : (t.c_lflag & ~ECHO);
    return tcsetattr((int)handle, TCSANOW, &t) == 0;
}
