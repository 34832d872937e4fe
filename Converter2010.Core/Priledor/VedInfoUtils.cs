/*
 * Declares P/Invoke entry points of the native priledor_vi32.dll, with strings marshaled as ANSI.
 * VIRegister returns an int; VedInfo keeps it and, when it is not negative, passes its address to
 * the other calls, which therefore need an unsafe context.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Priledor
{
    /// <summary>
    /// VIGetCommName writes the name into a caller-allocated StringBuilder, and szNameLen passes
    /// its capacity; VedInfo allocates 200 characters and passes 200.
    /// </summary>
    public class VedInfoUtils
    {
        /* Регистрация библиотеки классификаторов */
        [DllImport("priledor_vi32.dll", EntryPoint = "VIREGISTER", CharSet = CharSet.Ansi)]
        public static extern int VIRegister();

        /* Снятие регистрации библиотеки классификаторов */
        [DllImport("priledor_vi32.dll", EntryPoint = "VIUNREGISTER", CharSet = CharSet.Ansi)]
        public unsafe static extern void VIUnRegister(int* nVi);

        /* Получение информации о версии библиотеки классификаторов */
        [DllImport("priledor_vi32.dll", EntryPoint = "VIGETVER", CharSet = CharSet.Ansi)]
        public unsafe static extern int VIGetVer(int* nVi);

        /* Загрузка данных */
        [DllImport("priledor_vi32.dll", EntryPoint = "VILOADDATAFILES", CharSet = CharSet.Ansi)]
        public unsafe static extern int VILoadDataFiles(int* nVi, UInt32 hInst, string szImage, int bLoadTaxesRef, int bLoadRefFiles);

        /* Загрузка наименований */
        [DllImport("priledor_vi32.dll", EntryPoint = "VILOADCOMMNAMES", CharSet = CharSet.Ansi)]
        public unsafe static extern int VILoadCommNames(int* nVi, string szPath);

        /* Получение наименования */
        [DllImport("priledor_vi32.dll", EntryPoint = "VIGETCOMMNAME", CharSet = CharSet.Ansi)]
        public unsafe static extern int VIGetCommName(int* nVi, string szCode, StringBuilder szName, int szNameLen);
    }
}
