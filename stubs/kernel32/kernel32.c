/*
 * Stand-in for kernel32.dll's console mode calls (GetStdHandle, GetConsoleMode, SetConsoleMode) that
 * EvvaTia's ConsoleTools makes to hide a typed password. On Linux the echo flag of the console mode is
 * the terminal's ECHO flag (termios); the other flags stay as they are. Without a terminal (piped input)
 * the mode calls fail, as they do on Windows. Mono loads it in kernel32's place through the dllmap in
 * EvvaTia.exe.config; 007_EvvaTia's build compiles it.
 */
#include <stdint.h>
#include <termios.h>
#include <unistd.h>

#define STD_INPUT_HANDLE ((uint32_t)-10)
#define ENABLE_ECHO_INPUT 0x0004

intptr_t GetStdHandle(uint32_t handle)
{
    return handle == STD_INPUT_HANDLE ? STDIN_FILENO : -1;
}

int GetConsoleMode(intptr_t handle, uint32_t *mode)
{
    struct termios t;
    *mode = 0;
    if (tcgetattr((int)handle, &t) != 0)
        return 0;
    *mode = (t.c_lflag & ECHO) ? ENABLE_ECHO_INPUT : 0;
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
