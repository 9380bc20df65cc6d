/* Stand-in for U3DWindowEventsControl.dll, the game's Windows plugin that hooks the Unity player window
 * (fullscreen toggle, log relay, cursor), imported with [DllImport] in src/Scripts/Core/System/App.cs.
 * There is no window to hook here: callbacks are kept and never called, and the cursor is the arrow
 * cursor Windows gives by default until the game sets another one. A C# bool is a 4-byte BOOL. */

#include <stdint.h>

typedef void *HANDLE;
typedef int BOOL;
#define TRUE 1

typedef void (*fullscreen_callback)(void);
typedef void (*log_callback)(const char *message);

/* The same value as the user32 stand-in's arrow cursor. */
#define ARROW_CURSOR ((HANDLE)(uintptr_t)0x00010003)

static fullscreen_callback s_fullscreen_callback = 0;
static log_callback s_log_callback = 0;
static BOOL s_intercepting = 0;
static HANDLE s_cursor = ARROW_CURSOR;

void win32_proc_set_fullscreen_callback(fullscreen_callback callback)
{
	s_fullscreen_callback = callback;
}

void win32_proc_set_log_callback(log_callback callback)
{
	s_log_callback = callback;
}

/* Starts intercepting the window's messages: succeeds. */
BOOL win32_proc_intercept_init(void)
{
	s_intercepting = TRUE;
	return TRUE;
}

void win32_proc_intercept_release(void)
{
	s_intercepting = 0;
}

HANDLE win32_proc_get_default_cursor(void)
{
	return ARROW_CURSOR;
}

void win32_proc_set_cursor(HANDLE cursor)
{
	s_cursor = cursor;
}

HANDLE win32_proc_get_cursor(void)
{
	return s_cursor;
}
