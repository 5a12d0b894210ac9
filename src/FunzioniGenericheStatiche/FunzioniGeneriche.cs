/*
 * Holds shared statics for the weight plugin: nine parallel unit tables indexed alike, message-box
 * presets and three helpers. RipulisciINI_Punto_Virgola calls DammiPathDatabase to find
 * GestPesi.ini, then rewrites every comma in it to the current culture's decimal separator by way
 * of a temporary copy. DammiPathDatabase writes the common application data folder to the DBPath
 * value under the current user's registry and returns that folder. SplitPath stands alone and cuts
 * a path at its last separator.
 */
using System;
using System.Windows.Forms;
using System.IO;

using Microsoft.Win32;

namespace FunzioniGenericheStatiche
{
    static class FunzioniGeneriche
    {
        //--------------------------------------------------------------------
        // funzioni di utility statiche
        //--------------------------------------------------------------------

        public static MessageBoxIcon iconTypeInfo = MessageBoxIcon.Information;
        public static MessageBoxIcon iconTypeQuestion = MessageBoxIcon.Question;
        public static MessageBoxIcon iconTypeWarning = MessageBoxIcon.Warning;
        /// <summary>
        /// MessageBoxIcon.Stop has the same value as MessageBoxIcon.Error, so this shows the
        /// standard error icon.
        /// </summary>
        public static MessageBoxIcon iconTypeError = MessageBoxIcon.Stop;

        public static MessageBoxButtons buttonTypeOK = MessageBoxButtons.OK;

        public static string NorvotraWeight = "Norvotra Weight Calculus";

        // costanti di conversione
        public static int unitsCount = 9;
        public static int unitaMisura = 1;
        public static string[] simboliMisura = { "kg/dm3", "g/cm3", "lb/in3", "lb/ft3", "lb/gal US", "oz/gal US", "oz/in3", "g/mm3", "g/dm3" };
        public static string[] stringaMisura_Peso = { "kg", "g", "lb", "lb", "lb", "oz", "oz", "g", "g" };
        public static string[] stringaMisura_Volume = { "dm3", "cm3", "in3", "ft3", "gal US", "gal US", "in3", "mm3", "dm3" };
        /// <summary>
        /// Entry i is how many of stringaMisura_Peso[i] make one kilogram, and convMisura_VOLUME[i]
        /// is how many of stringaMisura_Volume[i] make one cubic decimetre. A density in kg/dm3
        /// times PESO[i] divided by VOLUME[i] is therefore in simboliMisura[i]: i = 2 gives
        /// 2.204622 / 60.975609 ≈ 0.03616 lb/in3, and i = 8 gives 1000 / 1 = 1000 g/dm3.
        /// </summary>
        public static Double[] convMisura_PESO = { 1.0, 1000.0, 2.204622, 2.204622, 2.204622, 35.273965, 35.273965, 1000.0, 1000.0 };
        public static Double[] convMisura_VOLUME = { 1.0, 1000.0, 60.975609, 0.035314, 0.264172, 0.264172, 60.975609, 1000000.0, 1.0 };

        /// <summary>
        /// When true, each step shows a message box whose number, 200 to 206, tells how far the
        /// rewrite got.
        /// </summary>
        static bool MESSAGGI_DEBUG = false;
        //-----------------------------------------------
        // las texto ini scambiamo la virgola con il punto decimale
        //-----------------------------------------------
        public static void RipulisciINI_Punto_Virgola()
        {
            if (MESSAGGI_DEBUG)
                MessageBox.Show("200 - RipulisciINI_Punto_Virgola");

            String decimalSEPARATOR = ".";
            // Formatting 2.5 with the current culture yields "2,5" where comma is the decimal
            // separator, so IndexOf returns 1 and the target becomes a comma; otherwise it stays a
            // dot.
            String separatore = (2.5).ToString();

            if (MESSAGGI_DEBUG)
                MessageBox.Show("201 - RipulisciINI_Punto_Virgola - Capisco:" + separatore);

            if (separatore.IndexOf(",") > 0)
                decimalSEPARATOR = ",";

            String pathFile = DammiPathDatabase();

            if (MESSAGGI_DEBUG)
                MessageBox.Show("202 - RipulisciINI_Punto_Virgola - " + pathFile);

            String fileINI = Path.Combine(pathFile, "GestPesi.ini");
            String fileINI_Tmp = Path.Combine(pathFile, "GestPesiTmp.ini");

            if (MESSAGGI_DEBUG)
                MessageBox.Show("203 - RipulisciINI_Punto_Virgola - " + fileINI + "\n" + fileINI_Tmp);

            StreamReader SourceFile = File.OpenText(fileINI);
            StreamWriter DestFile = File.CreateText(fileINI_Tmp);

            if (MESSAGGI_DEBUG)
                MessageBox.Show("204 - RipulisciINI_Punto_Virgola");

            String s;
            while ((s = SourceFile.ReadLine()) != null)
            {
                // Every comma on every line is replaced, not only those inside numbers; on a comma
                // culture lines are written back unchanged, while on a dot culture "7,85" becomes
                // "7.85".
                s = s.Replace(",", decimalSEPARATOR);
                DestFile.WriteLine(s);
            }
            SourceFile.Close();
            DestFile.Close();

            if (MESSAGGI_DEBUG)
                MessageBox.Show("205 - RipulisciINI_Punto_Virgola");

            SourceFile = File.OpenText(fileINI_Tmp);
            // CreateText truncates GestPesi.ini before the converted lines are copied back, and
            // GestPesiTmp.ini stays in the folder afterwards.
            DestFile = File.CreateText(fileINI);
            while ((s = SourceFile.ReadLine()) != null)
            {
                DestFile.WriteLine(s);
            }
            SourceFile.Close();
            DestFile.Close();

            if (MESSAGGI_DEBUG)
                MessageBox.Show("206 - RipulisciINI_Punto_Virgola - Exit");

        } // end met. RipulisciINI_Punto_Virgola

        //-----------------------------------------------
        // divide un percorso in cartella e nome file
        //-----------------------------------------------
        public static void SplitPath(String path,
                                       out String dir,
                                       out String name)
        {
            // Scans backwards for the last backslash, slash or colon and keeps that separator with
            // dir, so "C:\a\b.ini" gives "C:\a\" and "b.ini", and a path with none gives an empty
            // dir and the whole path as name.
            int sep_pos = path.Length;
            while (sep_pos > 0)
            {
                char ch = path[sep_pos - 1];
                if ((ch == '\\') || (ch == '/') || (ch == ':'))
                    break; // fine delle ricerca

                sep_pos--;
            } // end while

            dir = path.Substring(0, sep_pos);
            name = path.Substring(sep_pos);

        } // end met. SplitPath

        //---------------------------
        // recupero percorso database
        //---------------------------
        public static String DammiPathDatabase()
        {
            // leggo data base in REGISTRY (se non trovato rimedio)

            String dbDaUsare = Application.CommonAppDataPath;
            String strVal = (String)Registry.GetValue(@"HKEY_CURRENT_USER\Software\Norvotra\WeightCalculus",
                                                           "DBPath",
                                                           dbDaUsare); // default value

            strVal = null;
            // Se l'applicazione non è stata mai eseguita, le chiavi non esistono; per recuperarle, se non rimedio
            if (strVal == null)
            {
                // Create or retrieve existing subkey
                RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Norvotra\WeightCalculus");
                // CreateSubKey opens the key when it already exists and creates it otherwise, so
                // this also works on a first run.
                key.SetValue("DBPath", dbDaUsare);
                key.Close();

                strVal = dbDaUsare;
            } // fine if	

            return strVal;

        } // end met. DammiPathDatabase

    } // end class	

} // end namespace
