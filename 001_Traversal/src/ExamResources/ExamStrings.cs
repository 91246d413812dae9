/*
 * Holds four constant names of exam kinds and fifty-three static UI text fields that are filled
 * once, when the class is first used, by ResourceStrings.bfv lookups keyed by integer. The static
 * constructor calls Init, so every UiText field is assigned before any code can read it, and
 * nothing reloads them later. UiText49 and UiText50 are public; the rest are internal to the
 * assembly.
 */
using w;
using System.Windows.Forms;

/// <summary>
/// Constants class
/// </summary>
/// <remarks>
/// Назначение: Константы приложения
/// </remarks>
namespace ExamResources
{
    #region [ Класс Constants ]
    /// <summary>
    /// Only static members are declared, so nothing here depends on creating an instance.
    /// </summary>
    internal class ExamStrings
    {
        #region [ Переменные ]
        /// <summary>
        /// These four are compile-time constants, so their text is built into any code that uses
        /// them and does not depend on Init.
        /// </summary>
        internal const string CameraType = "Camera";
        internal const string VideoExamType = "Video Exam";
        internal const string XRayExamType = "X-Ray Exam";
        internal const string XRayTemplatesType = "X-Ray Templates";

        /// <summary>
        /// Each UiText field starts null, but the static constructor fills it before any access to
        /// the class, so readers see whatever bfv returned for that field's key.
        /// </summary>
        internal static string UiText01;
        internal static string UiText02;
        internal static string UiText03;
        internal static string UiText04;
        internal static string UiText05;
        internal static string UiText06;
        internal static string UiText07;
        internal static string UiText08;
        internal static string UiText09;
        internal static string UiText10;
        internal static string UiText11;
        internal static string UiText12;
        internal static string UiText13;
        internal static string UiText14;
        internal static string UiText15;
        internal static string UiText16;
        internal static string UiText17;
        internal static string UiText18;
        internal static string UiText19;
        internal static string UiText20;
        internal static string UiText21;
        internal static string UiText22;
        internal static string UiText23;
        internal static string UiText24;
        internal static string UiText25;
        internal static string UiText26;
        internal static string UiText27;
        internal static string UiText28;
        internal static string UiText29;
        internal static string UiText30;
        internal static string UiText31;
        internal static string UiText32;
        internal static string UiText33;
        internal static string UiText34;
        internal static string UiText35;
        internal static string UiText36;
        internal static string UiText37;
        internal static string UiText38;
        internal static string UiText39;
        internal static string UiText40;
        internal static string UiText41;
        internal static string UiText42;
        internal static string UiText43;
        internal static string UiText44;
        internal static string UiText45;
        internal static string UiText46;
        internal static string UiText47;
        internal static string UiText48;
        /// <summary>
        /// UiText49 and UiText50 are public, so code outside this assembly can read or even
        /// overwrite them.
        /// </summary>
        public static string UiText49;
        public static string UiText50;
        internal static string UiText51;
        internal static string UiText52;
        internal static string UiText53;
        #endregion

        #region [ Constructor ]
        /// <summary>
        /// Статический конструктор.
        /// </summary>
        static ExamStrings()
        {
            // If any lookup in Init throws, the runtime wraps the error in
            // TypeInitializationException, and every later use of ExamStrings fails the same way
            // for the rest of the application domain's life.
            Init();
        }
        #endregion

        #region [ Метод: Init ]
        /// <summary>
        /// Метод: Init
        /// </summary>
        private static void Init()
        {
            // Each assignment stands alone, so their order does not matter; the integer passed to
            // bfv picks the entry, and the keys mostly rise field by field, for example 10426 for
            // UiText01 and then 10474 for UiText02.
            UiText01 = ResourceStrings.bfv(10426);
            UiText02 = ResourceStrings.bfv(10474);
            UiText03 = ResourceStrings.bfv(10540);
            UiText04 = ResourceStrings.bfv(10644);
            UiText05 = ResourceStrings.bfv(10724);
            UiText06 = ResourceStrings.bfv(10922);
            UiText07 = ResourceStrings.bfv(11166);
            UiText08 = ResourceStrings.bfv(11308);
            UiText09 = ResourceStrings.bfv(11408);
            UiText10 = ResourceStrings.bfv(11452);
            UiText11 = ResourceStrings.bfv(11696);
            UiText12 = ResourceStrings.bfv(11750);
            UiText13 = ResourceStrings.bfv(11802);
            UiText14 = ResourceStrings.bfv(11910);
            UiText15 = ResourceStrings.bfv(11994);
            UiText16 = ResourceStrings.bfv(12036);
            UiText17 = ResourceStrings.bfv(12100);
            UiText18 = ResourceStrings.bfv(12178);
            UiText19 = ResourceStrings.bfv(12250);
            UiText20 = ResourceStrings.bfv(12298);
            UiText21 = ResourceStrings.bfv(12346);
            UiText22 = ResourceStrings.bfv(12454);
            UiText23 = ResourceStrings.bfv(12484);
            UiText24 = ResourceStrings.bfv(12630);
            UiText25 = ResourceStrings.bfv(12788);
            UiText26 = ResourceStrings.bfv(12820);
            UiText27 = ResourceStrings.bfv(12854);
            // Key 9224 sits below the ascending run of its neighbours, so a field's key cannot be
            // worked out from the fields beside it.
            UiText28 = ResourceStrings.bfv(9224);
            UiText29 = ResourceStrings.bfv(12942);
            UiText30 = ResourceStrings.bfv(13044);
            UiText31 = ResourceStrings.bfv(13086);
            UiText32 = ResourceStrings.bfv(13130);
            UiText33 = ResourceStrings.bfv(13178);
            UiText34 = ResourceStrings.bfv(13220);
            UiText35 = ResourceStrings.bfv(13260);
            UiText36 = ResourceStrings.bfv(13268);
            UiText37 = ResourceStrings.bfv(13278);
            UiText38 = ResourceStrings.bfv(13326);
            UiText39 = ResourceStrings.bfv(13346);
            UiText40 = ResourceStrings.bfv(13392);
            UiText41 = ResourceStrings.bfv(13496);
            UiText42 = ResourceStrings.bfv(13598);
            UiText43 = ResourceStrings.bfv(13682);
            UiText44 = ResourceStrings.bfv(13704);
            UiText45 = ResourceStrings.bfv(13750);
            UiText46 = ResourceStrings.bfv(13786);
            UiText47 = ResourceStrings.bfv(13822);
            UiText48 = ResourceStrings.bfv(13908);
            // These two assignments feed the public fields, so changing their keys changes text
            // that is seen outside the assembly.
            UiText49 = ResourceStrings.bfv(13962);
            UiText50 = ResourceStrings.bfv(13980);
            UiText51 = ResourceStrings.bfv(13996);
            UiText52 = ResourceStrings.bfv(14072);
            // UiText53 is the last field; a new field needs both a declaration above and its own
            // assignment here, or it stays null.
            UiText53 = ResourceStrings.bfv(14108);
        }
        #endregion
    }
    #endregion
}
