/*
 * Stand-in for the Windows window manager (user32.dll) under Mono on Linux.
 * It exports the two calls that the program imports, LockWindowUpdate and SendMessage.
 * On Windows these lock a window's painting and get or set a RichTextBox's scroll position;
 * Mono neither locks painting nor scrolls through them, so both do nothing here.
 */

int LockWindowUpdate( void *hWndLock )
{
    (void)hWndLock;
    return 1;
}

int SendMessage( void *hWnd, int msg, int wParam, void *lParam )
{
    (void)hWnd;
    (void)msg;
    (void)wParam;
    (void)lParam;
    return 0;
}
