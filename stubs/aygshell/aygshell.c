/* Stand-in for AYGShell.dll, the Windows CE shell library, built as libAYGShell.so for Mono.
 * There is no shell here to hide the taskbar, input button or start icon from. */
int SHFullScreen(void *hwnd, unsigned int state)
{
    return 1;
}
