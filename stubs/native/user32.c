/* Stand-in for Windows user32.dll: the few window and cursor functions that the game imports with
 * [DllImport("user32.dll")] (src/Scripts/Core/System/App.cs, src/temp/working_cs/Global/BonusGameplayScreen.cs).
 * There is no window system here: the answers are those Windows gives for the game's one window, which
 * does nothing. Strings come marshalled as UTF-8 (CharSet.Ansi/Auto on Linux); a C# bool is a 4-byte BOOL. */

#include <stdint.h>
#include <stdio.h>

typedef void *HANDLE;
typedef int BOOL;
#define TRUE 1
#define FALSE 0

#define SW_HIDE 0

/* The game's window, and the arrow cursor Windows hands out by default. */
#define FAKE_HWND ((HANDLE)(uintptr_t)0x000A0B0C)
#define ARROW_CURSOR ((HANDLE)(uintptr_t)0x00010003)

static uintptr_t s_next_cursor = 0x00020000;
static HANDLE s_cursor = ARROW_CURSOR;
static BOOL s_window_visible = TRUE;

/* HCURSOR LoadCursorFromFile(LPCTSTR lpFileName): a new handle for a file that can be read, NULL otherwise. */
HANDLE LoadCursorFromFile(const char *filename)
{
	FILE *f;
	if (filename == NULL)
		return NULL;
	f = fopen(filename, "rb");
	if (f == NULL)
		return NULL;
	fclose(f);
	s_next_cursor += 4;
	return (HANDLE)s_next_cursor;
}

/* BOOL SetWindowText(HWND hWnd, LPCTSTR lpString): succeeds for the game's window. */
BOOL SetWindowText(HANDLE hwnd, const char *text)
{
	(void)text;
	return hwnd == FAKE_HWND ? TRUE : FALSE;
}

/* HWND FindWindow(LPCTSTR lpClassName, LPCTSTR lpWindowName): the only window there is, the game's. */
HANDLE FindWindow(const char *class_name, const char *window_name)
{
	(void)class_name;
	(void)window_name;
	return FAKE_HWND;
}

/* HWND GetForegroundWindow(void): the game's window has the focus. */
HANDLE GetForegroundWindow(void)
{
	return FAKE_HWND;
}

/* BOOL ShowWindow(HWND hWnd, int nCmdShow): nonzero if the window was visible before the call. */
BOOL ShowWindow(HANDLE hwnd, int cmd)
{
	BOOL was_visible;
	if (hwnd != FAKE_HWND)
		return FALSE;
	was_visible = s_window_visible;
	s_window_visible = cmd != SW_HIDE;
	return was_visible;
}

/* HCURSOR SetCursor(HCURSOR hCursor): returns the previous cursor. */
HANDLE SetCursor(HANDLE cursor)
{
	HANDLE previous = s_cursor;
	s_cursor = cursor;
	return previous;
}

/* HCURSOR GetCursor(void) */
HANDLE GetCursor(void)
{
	return s_cursor;
}

/* BOOL SystemParametersInfo(UINT uiAction, UINT uiParam, PVOID pvParam, UINT fWinIni): accepted, nothing changes. */
BOOL SystemParametersInfo(unsigned int action, unsigned int param, const char *pv_param, unsigned int win_ini)
{
	(void)action;
	(void)param;
	(void)pv_param;
	(void)win_ini;
	return TRUE;
}
