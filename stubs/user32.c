/*
 * Stand-in for Windows' user32 under Mono: exports the two calls that the window's drag code
 * makes, so that they run without an error. Moving the window is left to the desktop here.
 */
int ReleaseCapture(void)
{
    return 1;
}

long SendMessage(void *hWnd, int msg, long wParam, long lParam)
{
    return 0;
}
