/*
 * convnative.c - one native stand-in library (libconvnative.so) for the Windows DLLs that
 * Converter2010 calls through [DllImport] (outside code that cannot be had here):
 *   ctmtools.dll      the maker's tools: about box, splash, support request, program finder,
 *                     order renewal, news window
 *   priledor_vi32.dll the maker's classifier library (VED-Info): VI* functions
 *   comtls32.dll      the maker's registration helper, ordinal #4 (declared, never called)
 *   kernel32.dll      LoadLibrary
 *   mpr.dll           WNetGetConnection
 *   user32.dll        FindWindowEx, SendMessage (006 LogView: paste the log into Notepad)
 * Mono maps those DLL names to this library with the dllmap in dllmap.xml.
 *
 * None of those programs exists here, so every function answers "not available" in the way its
 * caller understands: nothing is shown, no program is found, the classifier library does not
 * register, no drive is a network drive, no window is found.
 *
 * Strings: the C# declarations use CharSet.Ansi (or the default, which is Ansi), so they arrive
 * as char* (UTF-8 under Mono on Linux); WNetGetConnection uses CharSet.Unicode, so its strings
 * are UTF-16 (uint16_t*). C# int/uint/bool(BOOL) are 32-bit; IntPtr is pointer-sized.
 */
#include <stdint.h>
#include <stddef.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t wchar16;

/* ---------------- ctmtools.dll ---------------- */

/* About box: not shown; returns FALSE. */
EXPORT int32_t PriledorAboutBox(const char *programName, const char *programVersion,
                                const char *developYears, const char *supportEMail,
                                const char *developers, uint32_t aboutBoxColor)
{
    return 0;
}

/* Splash screen: nothing shown. */
EXPORT void PriledorSplashShow(const char *programName, uint32_t showMilliseconds,
                               int32_t showStatusPanel)
{
}

EXPORT void PriledorSplashHide(void)
{
}

/* Support request window: nothing shown. */
EXPORT void PriledorSupportRequest(const char *programPath, const char *files, uint32_t color)
{
}

/*
 * Finds an installed program of the maker by product id and writes its folder into programPath.
 * The caller (VedInfo) treats an empty path as "not found"; the return value is not read, and
 * 0 is returned for "not found". programPath is the marshalled StringBuilder buffer (at least
 * one char): it gets an empty string.
 */
EXPORT int32_t PriledorFindProgram(const char *programID, char *programPath, int32_t findOptions)
{
    if (programPath != NULL)
        programPath[0] = '\0';
    return 0;
}

/* Order renewal window: nothing shown. */
EXPORT void PriledorOrderRenew2(const char *programPath, uint32_t color)
{
}

/* News window: nothing shown. */
EXPORT void PriledorNewsShow(const char *fileName, const char *caption, int32_t oemToAnsi,
                             int32_t hideMessage, uint32_t color, int32_t showDocumentProc)
{
}

/* ---------------- priledor_vi32.dll ---------------- */

/* Registration of the classifier library: -1 = not registered (the caller needs >= 0). */
EXPORT int32_t VIREGISTER(void)
{
    return -1;
}

EXPORT void VIUNREGISTER(int32_t *nVi)
{
}

EXPORT int32_t VIGETVER(int32_t *nVi)
{
    return 0;
}

/* Data loading: -1 = failed (no data here). */
EXPORT int32_t VILOADDATAFILES(int32_t *nVi, uint32_t hInst, const char *szImage,
                               int32_t bLoadTaxesRef, int32_t bLoadRefFiles)
{
    return -1;
}

EXPORT int32_t VILOADCOMMNAMES(int32_t *nVi, const char *szPath)
{
    return -1;
}

/* Name of a goods code: not found; the buffer gets an empty string. */
EXPORT int32_t VIGETCOMMNAME(int32_t *nVi, const char *szCode, char *szName, int32_t szNameLen)
{
    if (szName != NULL && szNameLen > 0)
        szName[0] = '\0';
    return -1;
}

/* ---------------- comtls32.dll ---------------- */

/*
 * Imported by ordinal ("#4") as RegInterface(int, int); declared but never called. A C name
 * cannot be "#4": the dllmap also has <dllentry name="#4" target="RegInterface"/> for it.
 * Returns 0 (nothing registered).
 */
EXPORT int32_t RegInterface(int32_t functionId, int32_t params)
{
    return 0;
}
/* The same function also under the symbol name "#4" (the assembler accepts quoted names), so a
 * dlsym("#4") finds it even without the dllentry. */
__asm__(".globl \"#4\"\n\t.set \"#4\", RegInterface");

/* ---------------- kernel32.dll ---------------- */

/* Loading a Windows DLL: not possible here; returns NULL (0). The caller ignores the result. */
EXPORT int32_t LoadLibrary(const char *fileName)
{
    return 0;
}

/* ---------------- mpr.dll ---------------- */

#define ERROR_NOT_CONNECTED 2250

/* No drive is a network drive here: ERROR_NOT_CONNECTED, so the caller keeps the path. */
EXPORT int32_t WNetGetConnection(const wchar16 *localName, wchar16 *remoteName, int32_t *length)
{
    if (remoteName != NULL && length != NULL && *length > 0)
        remoteName[0] = 0;
    return ERROR_NOT_CONNECTED;
}

/* ---------------- user32.dll ---------------- */

/* No windows here: not found (NULL). */
EXPORT void *FindWindowEx(void *hwndParent, void *hwndChildAfter, const char *lpszClass,
                          const char *lpszWindow)
{
    return NULL;
}

/* No window to send to: 0. */
EXPORT int32_t SendMessage(void *hWnd, int32_t uMsg, int32_t wParam, const char *lParam)
{
    return 0;
}
