/*
 * Declares entry points of the native ctmtools.dll for an about box, a splash screen, a support
 * request, program lookup, order renewal and a news window. The managed names map to exported
 * names through EntryPoint, and string parameters are marshalled as ANSI. The library is loaded on
 * the first call, so a missing DLL surfaces as DllNotFoundException there.
 */
using System;
using System.IO;

namespace Priledor
{
    public class PriledorTools
    {
        /// <summary>
        /// The bool result is marshalled from a four-byte Win32 BOOL by default.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ctmtools.dll", EntryPoint = "PriledorAboutBox",
             CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern
        bool AboutBox(
        string ProgramName,
        string ProgramVersion,
        string DevelopYears,
        string SupportEMail,
        string Developers,
        UInt32 AboutBoxColor // = -1 //Цвет в формате RGB(r,g,b), если указать -1,то тогда цвет будет по умолчанию
        );

        /// <summary>
        /// ShowStatusPanel is passed as a plain int flag.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ctmtools.dll", EntryPoint = "PriledorSplashShow",
             CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern
        void SplashShow(string ProgramName, UInt32 ShowMilliseconds, int ShowStatusPanel);

        /// <summary>
        /// No CharSet is needed since nothing is passed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ctmtools.dll", EntryPoint = "PriledorSplashHide")]
        public static extern
        void SplashHide();

        [System.Runtime.InteropServices.DllImport("ctmtools.dll", EntryPoint = "PriledorSupportRequest",
             CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern
        void SupportRequest(
        string ProgramPath,
        string Files, //оторжаемых файлов в формате ask files
        UInt32 Color // = -1 //Цвет в формате RGB(r,g,b), если указать -1,то тогда цвет будет по умолчанию
        );

        /// <summary>
        /// The caller must size the StringBuilder's capacity beforehand; the native function writes
        /// the found path into that buffer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ctmtools.dll", EntryPoint = "PriledorFindProgram",
             CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern
        int FindProgram(
        string ProgramID, //ProductID of program locate
        [System.Runtime.InteropServices.Out] System.Text.StringBuilder ProgramPath, //Path to founded program
        int FindOptions //Flags of seek modes
        );

        [System.Runtime.InteropServices.DllImport("ctmtools.dll", EntryPoint = "PriledorOrderRenew2",
             CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern void PriledorOrderRenew2(string aProgramPath, UInt32 Color);

        /// <summary>
        /// The last two parameters are optional, so callers may omit them and the compiler supplies
        /// the defaults.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ctmtools.dll", EntryPoint = "PriledorNewsShow",
         CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern
        void NewsShow(
        string FileName,
        string Caption,
        int OemToAnsi,
        int HideMessage,
        UInt32 Color = 0xFFD4D4E6, //цвет фона формата #AARRGGBB
        int TShowDocumentProc = 0
        );
    }
}
