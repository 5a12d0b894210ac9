/*
 * Starts the stand-in viewer with the add-in, after preparing what the add-in reads: its default
 * files in the test host's plugins folder and its settings in the common application data folder.
 * Closes the message boxes and dialogs that a job opens and hands back the messages' texts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ViewerHost;

namespace PesoSpecifico.Tests
{
    static class Viewer
    {
        public static readonly string Example = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.scene");
        public static readonly string SettingsPath = Path.Combine(Application.CommonAppDataPath, "GestPesi.ini");
        private static readonly string DefaultSettings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins", "GestPesi.ini");

        static Viewer()
        {
            string plugins = Path.Combine(Application.StartupPath, "plugins");
            Directory.CreateDirectory(plugins);
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(DefaultSettings)))
                File.Copy(file, Path.Combine(plugins, Path.GetFileName(file)), true);
        }

        /// <summary>
        /// Writes the shipped settings with each "Key=value" given in place of that key's line.
        /// </summary>
        public static void Settings(params string[] lines)
        {
            string text = File.ReadAllText(DefaultSettings);
            foreach (string line in lines)
                text = Regex.Replace(text, "^" + line.Split('=')[0] + "=.*$", line, RegexOptions.Multiline);
            File.WriteAllText(SettingsPath, text);
        }

        public static ViewerForm Open(string scene = null)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            return new ViewerForm(scene ?? Example);
        }

        public static SceneView View(this ViewerForm viewer)
        {
            return ((SceneDocument)viewer.App.ActiveDocument).View;
        }

        /// <summary>
        /// Clicks the tool bar's button: 1 the material, 2 compute.
        /// </summary>
        public static void ClickButton(this ViewerForm viewer, int button)
        {
            viewer.App.Execute(viewer.App.CommandBars[2].Controls[button].ID);
        }

        /// <summary>
        /// Runs the action; each message box it shows is closed and its text returned, and any other
        /// window is handed to the dialog action once, or closed.
        /// </summary>
        public static List<string> Messages(Action action, Action<Form> dialog = null)
        {
            List<string> texts = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    {
                        if (!seen.Add(form))
                            continue;
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null)
                        {
                            texts.Add((string)text.GetValue(form));
                            form.Close();
                        }
                        else
                            (dialog ?? (f => f.Close()))(form);
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }
    }
}
