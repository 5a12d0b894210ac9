/*
 * Loads interface strings from the LANGUAGE section of an INI file into a static array that all
 * Linguaggio instances share, in the order the INI reader returns the keys, and hands them out by
 * position. LeggiLinguaCorrente must run before DammiStringa, which otherwise reports that no
 * translation file was loaded.
 */
using System;

using System.Windows.Forms;
using System.IO;

namespace ImpostazioniLingua
{
    class Linguaggio
    {
        bool MESSAGGI_DEBUG = false;

        // leggi lingua
        public static string[] Trad;
        public static int nTrad = 0;

        //-----------
        // costruttore
        //-----------
        public Linguaggio()
        {
            
        }   // end costruttore


        //-----------
        // DammiStringa
        //-----------
        public string DammiStringa(int quale)
        {
            // An index from nTrad up to nTrad + 99 returns null from the spare slots, and anything
            // larger throws IndexOutOfRangeException.
            if (nTrad > 0)
                return Linguaggio.Trad[quale];
            return "NO Translation File";
        }   // end met. DammiStringa

        //-----------------
        // Leggi lingua corrente
        //-----------------
        public void LeggiLinguaCorrente(String fileINI)
        {
            if (MESSAGGI_DEBUG)
                MessageBox.Show("400 - LeggiLinguaCorrente" + fileINI);

            cs_IniHandlerDevelop.IniStructure tr = cs_IniHandlerDevelop.IniStructure.ReadIni(fileINI);

            if (MESSAGGI_DEBUG)
                MessageBox.Show("401 - LeggiLinguaCorrente");

            String[] salvaKeys = tr.GetKeys("LANGUAGE");

            int depKeys = salvaKeys.GetLength(0);

            if (MESSAGGI_DEBUG)
                MessageBox.Show("402 - LeggiLinguaCorrente - " + depKeys.ToString());

            // A LANGUAGE section with no keys leaves nTrad at zero, so DammiStringa keeps
            // returning its no-translation text.
            Linguaggio.nTrad = depKeys;
            Linguaggio.Trad = new String[Linguaggio.nTrad + 100];

            for (int i = 0; i < depKeys; i++)
            {
                String val = tr.GetValue("LANGUAGE", salvaKeys[i]);
                if (MESSAGGI_DEBUG)
                    MessageBox.Show("403_" + i.ToString() + " - " + val);

                Linguaggio.Trad[i] = val;
            } // end for i

            if (MESSAGGI_DEBUG)
                MessageBox.Show("404 - LeggiLinguaCorrente - EXIT ");
        } // fine Leggi Lingua

    } // end class
} // end namespace
