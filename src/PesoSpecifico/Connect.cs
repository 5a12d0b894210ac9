/*
 * Weighs parts of the 3D model open in a SpinFire add-in. It sums the mesh volume of parts, either
 * the whole visible scene or the parts added by right-click, multiplies that by the current
 * specific weight, and shows the result in a message box, a markup note, or both. The host first
 * calls OnConnection to hand over the application object, then OnStartupComplete, which prepares
 * GestPesi.ini, loads language strings through SettaLingua, builds buttons in CreaBottoni and
 * hooks host events. Button clicks reach spinfireProApp_CommandBarExecute, which either runs the
 * weighing or opens the material dialog and saves its choice. Fields carry state between events:
 * command IDs, the current material, the right-click list and the reference-point flags that route
 * a point pick back into a new weighing run.
 */
using System;
using Extensibility;
using System.Runtime.InteropServices;
using Pellenix.SpinFirePro;
using Pellenix.XView3D;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using ImpostazioniLingua;
using FunzioniGenericheStatiche;
using cs_IniHandlerDevelop;
using Application = System.Windows.Forms.Application;

namespace PesoSpecifico
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("066DD082-97B3-11E0-BBE6-005056C00008"), ProgId("spinfire10p0.plugin.WeightCalculator.Connect")]
	public partial class Connect : IDTExtensibility2
	{
		/// <summary>Implements the constructor for the Add-in object. Place your initialization code within this method.</summary>
		public Connect()
		{
			if (MESSAGGI_DEBUG)
				MessageBox.Show("1 - Connect");
		}

		/// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
		/// <param term='application'>Root object of the host application.</param>
		/// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
		/// <param term='addInInst'>Object representing this Add-in.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			if (MESSAGGI_DEBUG)
				MessageBox.Show("2a - OnConnection");

			// The "as" cast gives null when the host is not a SpinFire application. Every later
			// method dereferences spinfireProApp without a check, so the add-in depends on this
			// cast succeeding.
			spinfireProApp = application as Pellenix.SpinFirePro.Application;

			if ( MESSAGGI_DEBUG )
				MessageBox.Show("2b - OnConnection");
		}
		
		/// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
		/// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
			if ( MESSAGGI_DEBUG )
				MessageBox.Show("3a - OnDisconnection");

			// Dropping the reference here means any event that still arrives after unloading would
			// fail on spinfireProApp.
			spinfireProApp = null;

			if (MESSAGGI_DEBUG)
				MessageBox.Show("3b - OnDisconnection");
		}
		
		/// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification that the collection of Add-ins has changed.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref System.Array custom)
		{
		}
		
		/// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref System.Array custom)
		{
            // E' tutto caricato e stabili .... cominciamo les choses serieusex

			if ( MESSAGGI_DEBUG )
				MessageBox.Show("4a - OnStartupConnect");


            // Salviamo il percorso dell'esegubile
			string plugPath = this.GetType().Module.FullyQualifiedName;
			// Remembered so CreaBottoni and the material dialog handler can find icon1.ico and
			// icon2.ico next to the add-in module.
			Folder_Eseguibile = Path.GetDirectoryName(plugPath);


			if ( MESSAGGI_DEBUG )
                MessageBox.Show("4b - OnStartupConnect");

            // Quale linguaggio corrente?
			try
			{
				// Errors while loading languages are swallowed so startup still goes on to the ini
				// check and the buttons. In that case the unit label arrays keep whatever they
				// held before.
				this.SettaLingua();
			}
			catch ( Exception )
			{
			}



			if ( MESSAGGI_DEBUG )
				MessageBox.Show("4c - OnStartupConnect");


			// SettaLingua, which runs first, reads and may create GestPesi.ini in this same common
			// application data folder.
			string fullpath = Application.CommonAppDataPath;
			string pathIniMVC = Path.Combine ( fullpath, "GestPesi.ini" );

            // Reached only when no GestPesi.ini exists in the common folder. The user is warned,
            // and the database path returned by FunzioniGeneriche becomes the ini location for the
            // rest of this method.
            if (File.Exists(pathIniMVC) == false)
            {
                // Prelievo del linguaggio corrente
                ImpostazioniLingua.Linguaggio att = new ImpostazioniLingua.Linguaggio();
                
                MessageBox.Show(att.DammiStringa(91),
                    FunzioniGeneriche.NorvotraWeight,
                    FunzioniGeneriche.buttonTypeOK,
                    FunzioniGeneriche.iconTypeError
                );
                

                // CreateSubKey opens the key when it exists and creates it otherwise, so repeated
                // startups reuse the same key.
                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Norvotra\\WeightCalculus");

                fullpath = FunzioniGeneriche.DammiPathDatabase();
                key.SetValue("DBPath", fullpath);
                key.Close();

                // From here on the unit and markup settings are read from and written to the
                // database folder, not the common folder.
                pathIniMVC = Path.Combine(fullpath, "GestPesi.ini");
            }

			IniStructure iniW = IniStructure.ReadIni ( pathIniMVC );
			// CurrUnits selects the measurement unit, and later code uses it as a 1-based index
			// into the conversion and label arrays.
			int unita_setted = Convert.ToInt32 ( iniW.GetValue ( "SETTINGS", "CurrUnits" ) );
            if (unita_setted == 0)
            {
                // 0 is not a usable 1-based unit, so it becomes 1 both in memory and in the ini.
                // This keeps FunzioniGeneriche.unitaMisura - 1 from pointing at -1.
                unita_setted = 1;
                iniW.AddValue ( "SETTINGS", "CurrUnits", "1" );
            }            

            // Creo la chiave per il mark up nel caso in cui manchi
            string[] keys = iniW.GetKeys("SETTINGS");
            // This is a linear, case-sensitive search of the SETTINGS keys. A key spelled with
            // different casing does not count as found, and the default is then added.
            bool trovata = false;

            for ( int i = 0; i < keys.Length; i++ )
                if ( keys[i].Equals ( "MarkUp_Unit" ) )
                {
                    trovata = true;
                    break;
                }

            if ( !trovata )
                iniW.AddValue ( "SETTINGS", "MarkUp_Unit", "0" );

            // A single write saves both the CurrUnits default and the MarkUp_Unit default.
            IniStructure.WriteIni ( iniW, pathIniMVC );

            // Other calculations read this static field. CommandBarExecute only converts weight
            // and volume when the value lies between 1 and FunzioniGeneriche.unitsCount.
            FunzioniGeneriche.unitaMisura = unita_setted;
            // Runs after the ini has been written, so it operates on a file that already holds the
            // defaults added above.
            FunzioniGeneriche.RipulisciINI_Punto_Virgola();

			if ( MESSAGGI_DEBUG )
                MessageBox.Show("4d - OnStartupConnect");


            // Per le ricerche
            usprovider = new System.Globalization.NumberFormatInfo();
            // The "." decimal separator makes parsing and formatting independent of the user's
            // culture. Built before CreaBottoni, which already needs it to parse the stored
            // specific weight.
            usprovider.NumberDecimalSeparator = ".";
            usprovider.NumberGroupSeparator = ","; 

            
            // Valori iniziali di default
            selRefPoint = false;
            // Reset before the events are hooked, so the first click does not find a stale pick or
            // reference point.
            isPicking = false;
            nNodiEvidenziati = 0;
            // Slot 0 is never filled, because Gestore_RClickAction increments the counter before
            // storing. Slots 1 through nNodiEvidenziati hold the selected node IDs.
            nodiEvidenziati = new String[MAX_NODI_EVIDENZIATI];


			if ( MESSAGGI_DEBUG )
                MessageBox.Show("4e - OnStartupConnect");

			// Bottoni di menu e toolbar
			try
			{
				// CreaBottoni and HookEventi share one try. If building the buttons throws, the
				// events are never hooked and the add-in stays inert.
				this.CreaBottoni();
	
				// Setto eventi
				this.HookEventi();
            }
            catch ( Exception )
            {
            }
		}
		
		/// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref System.Array custom)
		{
		}
		
		//======================= Metodi interni ===================================================================

		private void SettaLingua()
		{

            if (MESSAGGI_DEBUG)
                MessageBox.Show("100 - Setta Lingua"); 

            // The strings loaded by LeggiLinguaCorrente at the end of this method fill the unit
            // label arrays shared through FunzioniGeneriche.
            ImpostazioniLingua.Linguaggio att = new ImpostazioniLingua.Linguaggio();

			// Quale è la lingua corrente?
			// Unknown 0
			//English 1033
			//French 1036
			//Dutch 1043
			//Spanish 3082
			//Italian 1040
			//Portuguese 2070
			//German 1031
			//Russian 1049
			//Greek 1032
			//Polish 1045
			//Japanese 1041
			//Norwegian 1044
			//Turkish 1055
			//Swedish 1053
			//Korean 1042
			//Czech 1029
			//Hungarian 1038
			//ChinaSim 2052
			//ChinaTra 1028
			//Finnish 1035

			if (MESSAGGI_DEBUG)
				MessageBox.Show("101 - Setta Lingua");
			int linguaggioSpinFire = spinfireProApp.Language;
			linguaggioSpinFire = 1033; // English
            // commonPath holds the working GestPesi.ini. StartupPath\plugins provides the shipped
            // default ini and the LanguageXX.ini files.
            String commonPath = Application.CommonAppDataPath;
			string fullpath = Application.StartupPath;
			string fullpath_plugin = Path.Combine ( fullpath, "plugins" );


			if (MESSAGGI_DEBUG)
                MessageBox.Show("102 - Setta Lingua - " + commonPath);

			string pathIniMVC = Path.Combine ( commonPath, "GestPesi.ini" );
			IniStructure iniMVC = IniStructure.ReadIni ( pathIniMVC );

			if (MESSAGGI_DEBUG)
				MessageBox.Show("103 - Setta Lingua - " + pathIniMVC);

			// An unreadable ini is rebuilt in two stages: first by copying the shipped default
			// from the plugins folder, then by writing a generated default if the copy still
			// cannot be read.
			if ( iniMVC == null )
			{
				// Scrivo default sulla galleria : COL VECCHIO PATH
                // Comunque non posso averne uno corrente
				if ( !Directory.Exists ( commonPath ) )
					Directory.CreateDirectory ( commonPath ); 
				

				// Copy iniW from data catalog
				string defaultIni = Path.Combine ( fullpath_plugin, "GestPesi.ini" );
				// Passing true overwrites an existing but unreadable file in the common folder.
				File.Copy ( defaultIni, pathIniMVC, true );

				// Verifico se la copia è in ordine
				iniMVC = IniStructure.ReadIni ( pathIniMVC );
				if ( iniMVC == null ) // COPIA IN BIANCO !
				{
					// Second fallback, used when the copied file still does not parse.
					IniStructure.WriteDefaultIni ( pathIniMVC );
					iniMVC = IniStructure.ReadIni ( pathIniMVC );
				}

			}

			if (iniMVC != null)
			{
                // CurrLang written here is what CreaBottoni and the material dialog handler read
                // to build the CURRENTMATERIAL_<lang> section name. For example, 1033 gives
                // CURRENTMATERIAL_1033.
                iniMVC.ModifyValue("SETTINGS", "CurrLang", linguaggioSpinFire.ToString());
                IniStructure.WriteIni(iniMVC, pathIniMVC);
            } 

			if (MESSAGGI_DEBUG)
                MessageBox.Show("104 - Setta Lingua");

			string strPath;
			// Only 1031 (DE) and 1040 (IT) pick their own files. 1032 shares the default branch,
			// so it and every unlisted code load LanguageEN.ini, just as 1033 does.
			switch ( linguaggioSpinFire )
			{
				case 1032 :
				default:
					strPath = Path.Combine ( fullpath_plugin, "LanguageEN.ini" );
					break;

				case 1031 :
					strPath = Path.Combine ( fullpath_plugin, "LanguageDE.ini" );
					break;

				case 1040 :
					strPath = Path.Combine ( fullpath_plugin, "LanguageIT.ini" );
					break;

				case 1033 :
					strPath = Path.Combine ( fullpath_plugin, "LanguageEN.ini" );
					break;

			}

			if (MESSAGGI_DEBUG)
                MessageBox.Show("105 - Setta Lingua" + strPath);

			att.LeggiLinguaCorrente ( strPath );

			// Preparazione vettori
			FunzioniGeneriche.stringaMisura_Peso[0] = att.DammiStringa(66);
			FunzioniGeneriche.stringaMisura_Peso[1] = att.DammiStringa(67);
			FunzioniGeneriche.stringaMisura_Peso[2] = att.DammiStringa(68);
			FunzioniGeneriche.stringaMisura_Peso[3] = att.DammiStringa(68); 
			FunzioniGeneriche.stringaMisura_Peso[4] = att.DammiStringa(68); 
			FunzioniGeneriche.stringaMisura_Peso[5] = att.DammiStringa(69);
			FunzioniGeneriche.stringaMisura_Peso[6] = att.DammiStringa(69);
			FunzioniGeneriche.stringaMisura_Peso[7] = att.DammiStringa(67);
			FunzioniGeneriche.stringaMisura_Peso[8] = att.DammiStringa(67);

			FunzioniGeneriche.stringaMisura_Volume[0] = att.DammiStringa(70);
			FunzioniGeneriche.stringaMisura_Volume[1] = att.DammiStringa(71);
			FunzioniGeneriche.stringaMisura_Volume[2] = att.DammiStringa(72);
			FunzioniGeneriche.stringaMisura_Volume[3] = att.DammiStringa(73);
			FunzioniGeneriche.stringaMisura_Volume[4] = att.DammiStringa(74);
			FunzioniGeneriche.stringaMisura_Volume[5] = att.DammiStringa(74);
			FunzioniGeneriche.stringaMisura_Volume[6] = att.DammiStringa(72);
			FunzioniGeneriche.stringaMisura_Volume[7] = att.DammiStringa(75);
			FunzioniGeneriche.stringaMisura_Volume[8] = att.DammiStringa(70);

			if (MESSAGGI_DEBUG)
				MessageBox.Show("106 - Setta Lingua - Exit");
		}

		/// <summary>
		/// Loads the current material for the stored language, then adds four commands: a popup
		/// with two buttons on CommandBars[1], and two captioned icon buttons on CommandBars[2].
		/// The four IDs are kept in fields so spinfireProApp_CommandBarExecute can tell which
		/// command was clicked.
		/// </summary>
		private void CreaBottoni()
		{
			// Leggo il materiale corrente, .....
			string pathIniMVC = Path.Combine ( Application.CommonAppDataPath, "GestPesi.ini" );

			// Se il linguaggio è cambiato riabilito
			IniStructure iniMVC = IniStructure.ReadIni ( pathIniMVC );
			// Depends on SettaLingua having written CurrLang earlier in OnStartupComplete.
			int linguaggioSpinFire = Convert.ToInt32 ( iniMVC.GetValue ( "SETTINGS", "CurrLang" ) );
        
			string sezione = "CURRENTMATERIAL_" + linguaggioSpinFire.ToString();
            PesoSpecificoAttuale_Nome = iniMVC.GetValue ( sezione, "CurrMat" );

			System.Text.StringBuilder pesVal = new System.Text.StringBuilder();
			pesVal.Append ( iniMVC.GetValue(sezione, "CurrPesoSpec") );
			// Commas are turned into points before parsing with usprovider. This way a value saved
			// as "7,85" under a comma culture reads as 7.85, just like "7.85".
			pesVal.Replace(',', '.');
			// A missing or zero value leaves the weight at or below 0. CommandBarExecute then
			// refuses to calculate and asks for a specific weight instead.
			PesoSpecificoAttuale_Valore = Convert.ToDouble(pesVal.ToString(),usprovider );

            ImpostazioniLingua.Linguaggio att = new ImpostazioniLingua.Linguaggio();

            int idNuova;


            // idBottone - aggiungo su menu principale
            idNuova = spinfireProApp.GetUniqueCommandBarID();
            // The popup's own ID is not stored. Only the two buttons inside it are matched on
            // click.
            ISFCommandBarPopup gestioneMenu = (ISFCommandBarPopup) spinfireProApp.CommandBars[1].Controls.Add ( 
                SFControlType.sfControlTypePopup,
                idNuova,
                att.DammiStringa(4), // Peso specifico
                -1 );

            // Each command gets a fresh ID from the host, so menu and toolbar versions of the same
            // action have different IDs, and both must be tested in the click handler.
            idMenu_FormPeso = spinfireProApp.GetUniqueCommandBarID();
            gestioneMenu.CommandBar.Controls.Add(
                SFControlType.sfControlTypeButton,
                idMenu_FormPeso,
                att.DammiStringa(5) + " : " + PesoSpecificoAttuale_Nome,
                -1); 

            idMenu_Calcola = spinfireProApp.GetUniqueCommandBarID();
            gestioneMenu.CommandBar.Controls.Add (
                SFControlType.sfControlTypeButton,
                idMenu_Calcola,
                att.DammiStringa(6) + " !!",
                -1);



            // Bottone di calcolo - "Calcola - Gestore componenti"
            // Aggiungo bottone - Menu costruzioni
            SFCommandBar CommandBarCostruzioni = spinfireProApp.CommandBars[2];
            SFCommandBarControls controlli = CommandBarCostruzioni.Controls;

            idNuova = spinfireProApp.GetUniqueCommandBarID();
            ISFCommandBarControl nuovoControllo1 = controlli.Add(
                SFControlType.sfControlTypeButton,
                idNuova,
                att.DammiStringa(7),
                -1);

            // Starts a new group on the toolbar so the two weight buttons sit apart from the
            // host's own controls.
            nuovoControllo1.BeginGroup = true;

            ISFCommandBarButton bottone1 = (ISFCommandBarButton)nuovoControllo1;

            bottone1.Picture = Path.Combine ( Folder_Eseguibile, "icon2.ico" ) ;
            bottone1.Style = SFButtonStyle.sfStyleButtonCaptionAndIcon;
            // The caption set here replaces the text given to Add. The material dialog handler
            // rebuilds it in the same form whenever the material changes.
            bottone1.Caption = att.DammiStringa(5) + " : " + PesoSpecificoAttuale_Nome;
            idBottone_FormPeso = idNuova;


            idNuova = spinfireProApp.GetUniqueCommandBarID();
            ISFCommandBarControl nuovoControllo = controlli.Add(
                SFControlType.sfControlTypeButton,
                idNuova,
                att.DammiStringa(8),
                -1);

            ISFCommandBarButton bottone = (ISFCommandBarButton)nuovoControllo;

            bottone.Picture = Path.Combine ( Folder_Eseguibile, "icon1.ico" );
            bottone.Style = SFButtonStyle.sfStyleButtonCaptionAndIcon;
            bottone.Caption = att.DammiStringa(6) + " !";

            idBottone_Calcola = idNuova;
        }

        // Eventi del programma ospite
        private void HookEventi()
        {
            // Hooked only after CreaBottoni so the stored IDs exist before any click can arrive.
            spinfireProApp.CommandBarExecute += spinfireProApp_CommandBarExecute;
            spinfireProApp.ItemPick += spinfireProApp_ItemPick;
            spinfireProApp.ItemSelect += Gestore_ItemSelect;
            spinfireProApp.RClickAction += Gestore_RClickAction;
        }

		// Evento del bottone
        private void spinfireProApp_CommandBarExecute(int id)
        {
            ImpostazioniLingua.Linguaggio att = new ImpostazioniLingua.Linguaggio();

            // Calcola pesa in base al peso specifico ...
            if ( id == idBottone_Calcola || id == idMenu_Calcola ) 
            {
                // Calcola ....
				ISFReaderDocument doc = spinfireProApp.ActiveDocument as ISFReaderDocument;
				// Without an open model document there is nothing to weigh, so the click is
				// ignored silently.
				if ( doc == null ) // Nessun documento aperto: niente da pesare
					return;
				xview = doc.GetViewerObject() as XView;
				xview.PickingType ( "NONE" ); // Non permettiamo al calcolo di essere preceduto dalla selezione del punto di referenza

				// Pulizia e controllo peso specifico
				if ( PesoSpecificoAttuale_Valore > 0 )
				{
					// Leggo ogni volta per avere punto di riferimento e precisione corretta
					#region leggi ini globale
					string pathIniMVC = Path.Combine ( Application.CommonAppDataPath, "GestPesi.ini" );
					IniStructure iniMVC = IniStructure.ReadIni ( pathIniMVC );

					// When a reference point is required and none has been picked yet, the run
					// stops here after switching the viewer to point picking.
					// spinfireProApp_ItemPick then stores the point and calls this handler again
					// with selRefPoint true, so the second pass goes straight to the calculation.
					int richiesta = Convert.ToInt32 ( iniMVC.GetValue ( "SETTINGS", "RefPoint" ) );
					if ( richiesta != 0 && selRefPoint == false )
					{
						ISFReaderDocument doc2 = spinfireProApp.ActiveDocument as ISFReaderDocument;
						xviewPick = doc2.GetViewerObject() as XView;
						xviewPick.PickingType ( "POINTS" );

						isPicking = true;
						
						MessageBox.Show ( att.DammiStringa(53), // Selezionare il punto ....
							FunzioniGeneriche.NorvotraWeight,
							FunzioniGeneriche.buttonTypeOK,
							FunzioniGeneriche.iconTypeQuestion );

						return;
					}

                    // Inizio calcolo
                    Cursor.Current = Cursors.WaitCursor; 

					double precisione = Convert.ToDouble ( iniMVC.GetValue ( "SETTINGS", "Precisione" ), usprovider );
					// The ini value is divided by 10 before being passed to GetVolume. For
					// example, a stored 5 becomes 0.5.
					precisione = precisione / 10;
					#endregion

					// Inizializzo
					ISFReaderDocument doc3 = spinfireProApp.ActiveDocument as ISFReaderDocument;
					xview = doc3.GetViewerObject() as XView;

					double dVolume = 0.00;
					double xmin, xmax, ymin, ymax, zmin, zmax;
					// Min values start very high and max values very low, so the first visible
					// part's box replaces them on every axis. If no part contributes, they keep
					// these values, but nomeNodo also stays "No Name" and nothing is displayed.
					xmin = 1e10;
					xmax = -1e10;
					ymin = 1e10;
					ymax = -1e10;
					zmin = 1e10;
					zmax = -1e10;

					string nomeNodo = "No Name";
					string nomeAssembly = "";
					bool trovatoAssembly = false;
					int nS = Convert.ToInt32 ( iniMVC.GetValue ( "SETTINGS", "WeightCalc" ) );

					bool trovatoNodo = false;
					int versCalcolo = Convert.ToInt32 ( iniMVC.GetValue ( "SETTINGS", "VersCalcolo" ) );
					// Any VersCalcolo outside 1 to 2, including a missing value, falls back to
					// version 2, which lists the name of every visible part.
					if ( versCalcolo < 1 || versCalcolo > 2 )
						versCalcolo = 2;

                    //nS 0 NS=none, 1 = selezionato
                    if (nS == 0)
                    {
                        #region Calcolo totale
                        try
                        {
                            // The whole scene is walked from the root node. An exception during
                            // the walk is swallowed and leaves whatever volume, box and name were
                            // gathered, with dVolume still 0 because the assignment did not
                            // complete.
                            dVolume = ComputeVolume(xview.SceneGetRootNode(),
                                                    ref xmin, ref xmax,
                                                    ref ymin, ref ymax,
                                                    ref zmin, ref zmax,
                                                    precisione, 0, ref nomeNodo, ref trovatoNodo, ref nomeAssembly, ref trovatoAssembly,
                                                    versCalcolo);
                        } catch ( Exception )
                        {
                        }
                        #endregion

                    }
                    else
                    {
                        #region CALCOLO ELEMENTI SELEZIONATI
                        if (nNodiEvidenziati > 0)
                        {
                            dVolume = ComputeVolumeSel ( precisione, ref xmin, ref xmax, ref ymin, ref ymax,
                                ref zmin, ref zmax, ref nomeNodo );

                            // The right-click list is cleared after each calculation, so the next
                            // selection-based run starts from an empty list.
                            nNodiEvidenziati = 0; // reset per nuova selezione

                        }
                        else // se non ci sono componenti selzioanti ... messaggio e niente calcolo
                        {                            
                            
                            // Three strings are joined on separate lines to explain that no parts
                            // were selected. No volume is computed on this path.
                            string error = att.DammiStringa(55);
                            error +="\n";
							error +=att.DammiStringa(56);
                            error+="\n";
							error+=att.DammiStringa(57);
                            
                            MessageBox.Show ( error,
                                FunzioniGeneriche.NorvotraWeight,
                                FunzioniGeneriche.buttonTypeOK,
                                FunzioniGeneriche.iconTypeError
                            );

                        }
                        #endregion
                    }
        

                    // Con volume --- calcolo la tipologia di pesa e cosa scrivo in AXXS
                    if (nomeNodo != "No Name")
                    {
                        // nomeNodo changes from "No Name" only when ComputeVolume found a visible
                        // part, so this branch means at least one part contributed. Example:
                        // weight 7.85 and volume 2,000,000 give 7.85 * 2e6 / 1e6 = 15.7 before
                        // unit conversion.
                        double peso = PesoSpecificoAttuale_Valore * dVolume / 1e006; // in grammi
                        
                        // Come convertire
                        if (FunzioniGeneriche.unitaMisura > 0 && FunzioniGeneriche.unitaMisura <= FunzioniGeneriche.unitsCount)
                        {
                            // Conversion applies only for a unit between 1 and unitsCount. The
                            // volume is divided by 1e6 first, then scaled by the same unit's
                            // volume factor.
                            peso *= FunzioniGeneriche.convMisura_PESO[FunzioniGeneriche.unitaMisura-1];
                            dVolume /= 1e006; // Volume di partenza è in mm^3
                            dVolume *= FunzioniGeneriche.convMisura_VOLUME[FunzioniGeneriche.unitaMisura - 1];
                        }

                        string volumeInformazione = att.DammiStringa(65)+ " : " + dVolume.ToString() + " " +
                            FunzioniGeneriche.stringaMisura_Volume[FunzioniGeneriche.unitaMisura - 1];
                        
                        int mark_mat = Convert.ToInt32 ( iniMVC.GetValue ( "SETTINGS", "MarkUp_Mat" ) );
                        int mark_pText = Convert.ToInt32 ( iniMVC.GetValue ( "SETTINGS", "MarkUp_PartName" ) );

                        string stringaTesto = "";
                        string stringaX = "";

                        // stringaX holds the part name block for the note's secondary text.
                        // stringaTesto collects the material line and then the weight line.
                        if (mark_pText == 1)
                        {
                            stringaX += att.DammiStringa(48);
                            stringaX += " : \n\n";
                            stringaX += nomeNodo;
                        }
                        
                        
                        if (mark_mat == 1)
                        {
							stringaTesto += att.DammiStringa(24);
                            stringaTesto += " : ";
                            stringaTesto += PesoSpecificoAttuale_Nome;                            
                            stringaTesto += " \n ";
                        }

                        // Precision grows as the weight shrinks, always with a "." separator. For
                        // example, 15.7 gives "15.70", 0.005 gives "0.005000" and 0.0000005 gives
                        // "0.00000050".
                        string pesoStr = peso.ToString("F2",usprovider);
                        if (Math.Abs(peso) < 0.000001)
                            pesoStr = peso.ToString("F8",usprovider);
                        else if (Math.Abs(peso) < 0.01)
                            pesoStr = peso.ToString("F6",usprovider);
                        else
                        {
                            try {
                                Approssima(ref peso, 1000);
                            } catch ( Exception )
                            {
                            }
                        }

                        stringaTesto += (att.DammiStringa(45) + " : " + pesoStr + " " +
                            FunzioniGeneriche.stringaMisura_Peso[FunzioniGeneriche.unitaMisura - 1]);

                        #region visualizzazione peso
                        // TipoVisu 0 shows only a message box, 1 only a markup note, and 2 both.
                        // Any other value computes the weight but displays nothing.
                        int tipoVisu = Convert.ToInt32 ( iniMVC.GetValue ( "SETTINGS", "TipoVisu" ) );
                        
                        // Mark a punto medio
                        double centX = (xmax + xmin) / 2;
                        double centY = (ymax + ymin) / 2;
                        double centZ = (zmax + zmin) / 2;
                        // A picked reference point replaces the centre, and the label moves 20
                        // units along each axis from that point. The flag is cleared so the next
                        // run asks for a point again.
                        if (selRefPoint == true)
                        {
                            centX = x_RefPoint;
                            centY = y_RefPoint;
                            centZ = z_RefPoint;
                            xmin = x_RefPoint + 20;
                            ymin = y_RefPoint + 20;
                            zmin = z_RefPoint + 20;
                            selRefPoint = false;
                        }

                        switch (tipoVisu)
                        {
                            case 0:

                                MessageBox.Show(volumeInformazione + " \n- " + stringaTesto + " \n\n- " + stringaX,
                                            FunzioniGeneriche.NorvotraWeight,
                                            FunzioniGeneriche.buttonTypeOK,
                                            FunzioniGeneriche.iconTypeInfo
                                            ); // Peso calcolato
                                break;

                            case 1: // Markup
                                // The note stays in front of the geometry and holds the material
                                // and weight text plus the optional part names.
                                Pellenix.mg.SF_MarkupNote nota = (Pellenix.mg.SF_MarkupNote) xview.SceneCreateMarkup ( "Note" ); 
                                nota.SetText ( stringaTesto ); 
                                nota.SetXText ( stringaX );
                                nota.SetPoint ( centX, centY, centZ );
                                nota.SetPosition(xmin, ymin, zmin);
                                nota.StayFront = true;								
								xview.SceneInsertMarkup(nota);
                                break;

                            case 2:
                                Pellenix.mg.SF_MarkupNote nota2 = (Pellenix.mg.SF_MarkupNote) xview.SceneCreateMarkup ( "Note" ); 
                                nota2.SetText ( stringaTesto );
                                nota2.SetXText ( stringaX );
                                nota2.SetPoint ( centX, centY, centZ );
                                nota2.SetPosition(xmin, ymin, zmin);
                                nota2.StayFront = true;
                                // Aggiungo il markup
                                xview.SceneInsertMarkup(nota2);

                                MessageBox.Show(volumeInformazione  + " \n- " + stringaTesto,
                                            FunzioniGeneriche.NorvotraWeight,
                                            FunzioniGeneriche.buttonTypeOK,
                                            FunzioniGeneriche.iconTypeInfo
                                            ); // Peso calcolato
                                break;
                            default:
                                break;
                        }
                        #endregion

                    }
                    else
                    {
                        // Shown when no visible part contributed. The condition keeps it from
                        // appearing right after the no-selection error when nS is 1 and nothing
                        // was selected.
                        if ((nS != 1) || (nS == 1 && nNodiEvidenziati > 0))
                        {
							MessageBox.Show(att.DammiStringa(54), // messaggio vuoto
                                FunzioniGeneriche.NorvotraWeight,
                                FunzioniGeneriche.buttonTypeOK,
                                FunzioniGeneriche.iconTypeError
                                );
                        }
                    }

                    Cursor.Current = Cursors.Default; // Fine calcolo

                } else
                {



                    // A specific weight of 0 or less, including the field's initial -1, blocks the
                    // calculation until a material is chosen.
                    MessageBox.Show(att.DammiStringa(11), // Immetti il peso specifico di calcolo
                        FunzioniGeneriche.NorvotraWeight,
                        FunzioniGeneriche.buttonTypeOK,
                        FunzioniGeneriche.iconTypeWarning
                        ); 
                }
            }
            else // Form dei parametri di configurazione ...
            {
                if ( id == idBottone_FormPeso || id == idMenu_FormPeso ) 
                {
                    // Form aperto
					ISFReaderDocument doc = spinfireProApp.ActiveDocument as ISFReaderDocument;
					// With no document open, the dialog still opens, so the material can be
					// changed without a model.
					if ( doc != null ) // Il materiale si cambia anche senza documento aperto
					{
						xview = doc.GetViewerObject() as XView;
						xview.PickingType ( "NONE" ); // Non permettiamo al calcolo di essere preceduto dalla selezione del punto di referenza
					}

					frmParametriPesoSpecifico frm = new frmParametriPesoSpecifico();
                    frm.m_PesoSpecSel_Valore = PesoSpecificoAttuale_Valore;
                    frm.m_PesoSpecSel_Quale = PesoSpecificoAttuale_Nome;

                    frm.ShowDialog();

                    // Only a confirmed change updates the fields, both button captions and the
                    // ini. Closing the dialog without a change leaves everything as it was.
                    if (frm.m_VariatoMaterialeCorrente == true)
                    {
                        PesoSpecificoAttuale_Valore = frm.m_PesoSpecSel_Valore;
                        PesoSpecificoAttuale_Nome = frm.m_PesoSpecSel_Quale;

                        // id bottone di FormPeso
                        SFCommandBar CommandBarCostruzioni = spinfireProApp.CommandBars[2];
                        SFCommandBarControls controlli = CommandBarCostruzioni.Controls;
                        // Host control collections are 1-based, so the loops run from 1 to Count
                        // inclusive.
                        for (int i = 1; i <= controlli.Count; i++)
                        {
                            ISFCommandBarControl tButt = controlli[i];
                            if (tButt.ID == idBottone_FormPeso)
                            {
                                ISFCommandBarButton bottone = (ISFCommandBarButton)tButt;
                                bottone.Picture = Path.Combine ( Folder_Eseguibile, "icon2.ico" );
                                bottone.Style = SFButtonStyle.sfStyleButtonCaptionAndIcon;
                                bottone.Caption = att.DammiStringa(5) + " : " + PesoSpecificoAttuale_Nome;
                                break;
                            }
                        }

                        // PesoSpecifico dal menu principale 
                        for (int i = 1; i <= spinfireProApp.CommandBars[1].Controls.Count; i++)
                        {
                            // Every control on CommandBars[1] is cast to a popup while the loop
                            // searches for the menu entry that holds idMenu_FormPeso.
                            ISFCommandBarPopup tmpPopup = (ISFCommandBarPopup)spinfireProApp.CommandBars[1].Controls[i];
                            for (int k = 1; k <= tmpPopup.CommandBar.Controls.Count; k++)
                            {
                                if (tmpPopup.CommandBar.Controls[k].ID == idMenu_FormPeso)
                                {
                                    tmpPopup.CommandBar.Controls[k].Caption = att.DammiStringa(5) + " : " + PesoSpecificoAttuale_Nome;
                                    break;
                                }
                            }
                            
                        }

                        // Aggiorno anche ini
                        String commonPath = FunzioniGeneriche.DammiPathDatabase();
                        // The ini is written in the database folder from FunzioniGeneriche.
                        // CreaBottoni reads the material from the common application data folder
                        // instead.
                        string pathIniMVC = Path.Combine(commonPath, "GestPesi.ini");
                        IniStructure iniMVC = IniStructure.ReadIni(pathIniMVC);

                        int linguaggioSpinFire = Convert.ToInt32(iniMVC.GetValue("SETTINGS", "CurrLang"));

                        string sezione = "CURRENTMATERIAL_" + linguaggioSpinFire.ToString();
                        iniMVC.ModifyValue(sezione, "CurrMat", PesoSpecificoAttuale_Nome);

                        // ToString uses the current culture and may write a comma. CreaBottoni
                        // turns commas into points before parsing, so either form reads back.
                        iniMVC.ModifyValue(sezione, "CurrPesoSpec", PesoSpecificoAttuale_Valore.ToString());
                        IniStructure.WriteIni(iniMVC, pathIniMVC);
                    }
                }

            }

            return;
        }


		// Seleziona il punto di refenza
		private void spinfireProApp_ItemPick (SFProItemType item, string itemID)
		{
			// Reacts only while a reference-point pick requested by the calculate command is
			// pending. Other picks pass through unchanged.
			if ( isPicking == true )
			{
				ISFReaderDocument doc2 = spinfireProApp.ActiveDocument as ISFReaderDocument;
				xviewPick = doc2.GetViewerObject() as XView;

				// Stores the picked coordinates and sets selRefPoint before calling the calculate
				// handler again, which now skips the pick request and anchors the note at this
				// point.
				ISF_Point p = xviewPick.PickGetPoint() as ISF_Point;

				x_RefPoint = p.x;
				y_RefPoint = p.y;
				z_RefPoint = p.z;
				isPicking = false;

				selRefPoint = true;

				spinfireProApp_CommandBarExecute(idBottone_Calcola);

				// Switches picking off on the main viewer and redraws it, so a newly inserted
				// markup note becomes visible.
				xview.PickingType("NONE");
				xview.Refresh(); // refresh della vista                
			}
		}

        private void Gestore_ItemSelect(SFProItemType tipoItem, string itemID)
        {
        }

        private void Gestore_RClickAction(string action, string itemID)
        {
            // Multiselezione filtrata mediante interfaccia
            // Passare componente selezionato come Assembly
            if (action == "RIGHT_MOUSE_ON_PART")
            {
                // The counter is incremented before storing, so IDs occupy slots 1 to
                // nNodiEvidenziati. ComputeVolumeSel loops over exactly that range.
                nNodiEvidenziati++;
                // The array grows in steps of 100 before it overflows. For example, at the 200th
                // right-click the counter reaches 200, equals the limit, the array grows to 300,
                // and the ID goes into slot 200.
                if (nNodiEvidenziati >= MAX_NODI_EVIDENZIATI)
                {
                    MAX_NODI_EVIDENZIATI += 100;
                    Array.Resize<string>(ref nodiEvidenziati, MAX_NODI_EVIDENZIATI);
                }

                nodiEvidenziati[nNodiEvidenziati] = itemID;

                // L'azione di selezione e verifica è propria del gestore componenti
                // Qui avviene il calcolo in base al peso visibile o solo a quello selezionato
            }


            
        }

        private bool IsNodeSelected ( ISF_Node node )
        {
            return false;
        }

        /// <summary>
        /// Adds the volume of each right-clicked node, parsing each stored ID string as a scene
        /// node ID. It reuses ComputeVolume in mode 0, so hidden parts inside a selection are
        /// skipped, and in version 2, so the names of all counted parts build up in NomeNodo. All
        /// nodes share one bounding box through the ref parameters.
        /// </summary>
        private double ComputeVolumeSel(double precisione, ref double xmin, ref double xmax, ref double ymin, ref double ymax,
            ref double zmin, ref double zmax, ref string NomeNodo)
        {
            int i;
            double totale = 0.00;
            int posNode;
            bool trovatoNodo = false;
            string nomeAssembly = "";
			bool trovatoAssembly = false;
			int versCalcolo = 2;

            // Inizializzo
            ISFReaderDocument doc = spinfireProApp.ActiveDocument as ISFReaderDocument;
			xview = doc.GetViewerObject() as XView;

            for (i = 1; i <= nNodiEvidenziati; i++)
            {
                posNode = Convert.ToInt32(nodiEvidenziati[i]);
                ISF_Node nodeSel = xview.SceneGetNodeFromID(posNode);
                totale +=ComputeVolume(nodeSel, ref xmin, ref xmax, ref ymin, ref ymax, ref zmin, ref zmax,
                    precisione, 0, ref NomeNodo, ref trovatoNodo, ref nomeAssembly, ref trovatoAssembly, versCalcolo);
            }
            return totale;
        }


        /// <summary>
        /// Recursive walk: assemblies add up their children, and parts add their own volume when
        /// accepted by tipoNodoSelezionato and widen the shared bounding box. trovatoNodo is
        /// cleared on entry and set only by an accepted part, so after a call on a sub-assembly it
        /// reflects that sub-assembly's last child. NomeNodo becomes something other than "No Name"
        /// only when at least one part was accepted.
        /// </summary>
        private double ComputeVolume ( ISF_Node node, ref double xmin, ref double xmax, ref double ymin, ref double ymax, ref double zmin, ref double zmax, 
                    double precisione, int tipoNodoSelezionato, ref string NomeNodo, ref bool trovatoNodo, ref string NomeAssembly , ref bool trovatoAssembly,
            int VersioneCalcolo)
        {
            double volume = 0.00;
            trovatoNodo = false;
            if (node.IsAssembly())
            {
                long nbChildren = node.ChildrenCount;                
                ISF_Node tempNode;
                bool tutteFiglieTrovate = true;
                // Children are indexed from 1 up to ChildrenCount inclusive.
                for ( int i = 1; i <= nbChildren; i++ ) 
                {
                    tempNode = node[i] as ISF_Node;
	                volume += ComputeVolume ( tempNode, ref xmin, ref xmax, ref ymin, ref ymax, ref zmin, ref zmax, 
                        precisione, tipoNodoSelezionato, ref NomeNodo, ref trovatoNodo, ref NomeAssembly, ref trovatoAssembly,
                        VersioneCalcolo );
                    
                    if (!trovatoNodo) 
                    {
                        // c'è un componente non visibile ... perciò non diamo il nome :)
                        tutteFiglieTrovate = false;
                    }
                }

                // Only in version 1, and only when every direct child reported a counted part, the
                // assembly's own name replaces the part name. Since parents finish after their
                // children, an outer assembly that qualifies overrides an inner one.
                if (tutteFiglieTrovate == true && VersioneCalcolo == 1) // non è un nodo figlio di un assembly, solo il caso con vecchio calcolo
                {
                    string nomeNodo = node.Name;
                    int posBarra = nomeNodo.IndexOf("/");
                    int lunghezza = nomeNodo.Length;

                    // The name must contain no "/" and be longer than 2 characters. For example,
                    // "Frame" qualifies, but "A/B" and "AB" do not.
                    if ( posBarra < 0 && lunghezza > 2 )
                    {
                        NomeNodo = node.Name;
                        trovatoAssembly = true;
                    }
                }

            }
            else
            {
                // Nodo non assembly elaboro .... e calcolo min e max
                bool visibileOSelezionata = false;

                // Mode 0 counts every part that is not hidden. Mode 1 also requires
                // IsNodeSelected. Any other mode counts nothing.
                switch ( tipoNodoSelezionato )
                {
                    case 0:

                        if (node.IsHidden() )
                            visibileOSelezionata = false;
                        else
                            visibileOSelezionata = true;
                        break;

                    case 1: // showSelected

                        if ( !node.IsHidden() )
                            if ( IsNodeSelected ( node ) )
                                visibileOSelezionata = true;
                            else
                                visibileOSelezionata = false;

                        break;

                    default:
                        break;
                }

                if ( visibileOSelezionata )
                {
                    // Direttamente mesh .. non c'è il parent
                    volume += node.GetVolume(precisione);

                    SF_Point pMin;
                    SF_Point pMax;
                    pMin = new SF_Point();
                    pMax = new SF_Point();
                    // Minimum and maximum are measured in the viewer's first reference frame, so
                    // the note position and the box centre are in that frame.
                    SF_ReferenceFrame r = xview.ReferenceFrames[1];

                    pMin.x = 0;
                    pMin.y = 0;
                    pMin.z = 0;
                    pMax.x = 0;
                    pMax.y = 0;
                    pMax.z = 0;

                    // minmax
                    node.GetMinMax ( pMin, pMax, r ); // Rel al piano
							//inizializzati col primo nodo
                    if ( xmin > pMin.x ) xmin = pMin.x ;
                    if ( ymin > pMin.y ) ymin = pMin.y;
                    if ( zmin > pMin.z ) zmin = pMin.z ;

                    if ( xmax < pMax.x ) xmax = pMax.x ;
                    if ( ymax < pMax.y ) ymax = pMax.y;
                    if ( zmax < pMax.z ) zmax = pMax.z ;

                    // Version 1 keeps only the last counted part's name. Version 2 replaces "No
                    // Name" with the first name and then appends each further one, each ending in
                    // a newline. For example, parts A and B give "A\nB\n".
                    if (VersioneCalcolo == 1)
                        NomeNodo = node.Name;
                    else if (VersioneCalcolo == 2)
                    {
                        if (NomeNodo != "No Name")
                            NomeNodo += node.Name;
                        else
                            NomeNodo = node.Name;


                        NomeNodo += "\n";
                    
                    }

                    trovatoNodo = true;
                }
            }

            return volume;
        }

		/// <summary>
		/// Rounds to the nearest 1/Quanto using Convert.ToInt64, which rounds halves to even. For
		/// example, 12.34567 with 1000 becomes 12345.67, then 12346, then 12.346. Very large values
		/// throw OverflowException, which the caller catches.
		/// </summary>
		private static void Approssima ( ref double inNum, int Quanto )
		{
			long calc = Convert.ToInt64 ( inNum * Quanto );
			inNum = Convert.ToDouble ( calc ) / Quanto;
		}

        /// <summary>
        /// Split a path and file name.
        /// </summary>
        /// <param name="path">The path and file name as input.</param>
        /// <param name="dir">The folder containing the file.</param>
        /// <param name="name">The file name.</param>
        static private void SplitPath(string path, out string dir, out string name)
        {
            // Scans backwards for the last "\", "/" or ":". dir keeps that separator and name is
            // the rest. For example, "C:\a\b.txt" splits into "C:\a\" and "b.txt". With no
            // separator, i reaches 0, dir is empty and name is the whole path.
            int i = path.Length;
            for (; i > 0; --i)
            {
                char c = path[i - 1];
                if (c == '\\' || c == '/' || c == ':')
                    break;
            }
            dir = path.Substring ( 0, i );
            name = path.Substring ( i );
        }

		private object applicationObject;
		private object addInInstance;
		private XView xviewPick;
		private XView xview;
		private Pellenix.SpinFirePro.Application spinfireProApp;

		/// <summary>
		/// Set by the calculate command while it waits for a reference-point pick, and cleared by
		/// spinfireProApp_ItemPick once the point arrives.
		/// </summary>
		private bool isPicking;
		/// <summary>
		/// These four IDs come from GetUniqueCommandBarID in CreaBottoni. They are the only values
		/// spinfireProApp_CommandBarExecute acts on.
		/// </summary>
		private int idBottone_Calcola;
		private int idBottone_FormPeso;
		private int idMenu_Calcola;
		private int idMenu_FormPeso;

		private string Folder_Eseguibile;
		/// <summary>
		/// When true, the next calculation anchors its note at the coordinates below instead of the
		/// bounding-box centre. It is cleared after use.
		/// </summary>
		private bool selRefPoint;
		private double x_RefPoint;
		private double y_RefPoint;
		private double z_RefPoint;
		/// <summary>
		/// Uses "." for decimals and "," for groups. It parses ini numbers and formats the weight
		/// text.
		/// </summary>
		public NumberFormatInfo usprovider;

        /// <summary>
        /// Holds the right-clicked node IDs as strings, starting at index 1. nNodiEvidenziati is
        /// both the count and the last used index.
        /// </summary>
        private String[] nodiEvidenziati;
        private int nNodiEvidenziati;
        /// <summary>
        /// Current array capacity. Gestore_RClickAction raises it by 100 each time the count
        /// reaches it.
        /// </summary>
        private int MAX_NODI_EVIDENZIATI = 200;

        /// <summary>
        /// Stays at -1 until CreaBottoni loads it from the ini. Any value of 0 or less makes the
        /// calculate command ask for a specific weight.
        /// </summary>
        double PesoSpecificoAttuale_Valore = -1;
        string PesoSpecificoAttuale_Nome = "";
        
        /// <summary>
        /// When true, numbered message boxes trace the steps of connection, startup and language
        /// loading.
        /// </summary>
        private bool MESSAGGI_DEBUG = false;

	}
}
