/*
 * Stand-in for the viewer's window: it reads the scene file named on the command line, loads the
 * add-in PesoSpecifico.Connect as the viewer does and unloads it when the window closes. The window
 * lists the parts and the markup notes; a right click on a part is the viewer's right-click action
 * on it, a left click selects it or, while picking points, picks the centre of its box. The menu's
 * Close closes the document.
 */
using System;
using System.Windows.Forms;
using Extensibility;

namespace ViewerHost
{
    public class ViewerForm : Form
    {
        public readonly HostApplication App;
        public readonly IDTExtensibility2 AddIn = new PesoSpecifico.Connect();

        public ViewerForm(string scenePath)
        {
            SceneView view = new SceneView(scenePath);
            MenuStrip menu = new MenuStrip();
            ToolStrip toolbar = new ToolStrip();
            App = new HostApplication(new SceneDocument(view), menu, toolbar);

            Text = "Viewer stand-in - " + view.Root.Name;
            Width = 700;
            Height = 450;
            ListBox parts = new ListBox { Dock = DockStyle.Fill };
            parts.Items.AddRange(view.Root.Children.ToArray());
            parts.MouseUp += (sender, e) =>
            {
                int index = parts.IndexFromPoint(e.Location);
                if (index < 0)
                    return;
                if (e.Button == MouseButtons.Right)
                    App.RightClick((index + 1).ToString());
                else
                    App.LeftClick((index + 1).ToString());
            };
            ListBox notes = new ListBox { Dock = DockStyle.Bottom, Height = 120 };
            view.Refreshed += () =>
            {
                notes.Items.Clear();
                notes.Items.AddRange(view.Notes.ToArray());
            };
            Controls.AddRange(new Control[] { parts, notes, toolbar, menu });
            MainMenuStrip = menu;
            menu.Items.Add("Close", null, (sender, e) =>
            {
                App.CloseDocument();
                parts.Items.Clear();
            });

            Array custom = new object[0];
            AddIn.OnConnection(App, ext_ConnectMode.ext_cm_Startup, AddIn, ref custom);
            AddIn.OnStartupComplete(ref custom);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Array custom = new object[0];
            AddIn.OnBeginShutdown(ref custom);
            AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            base.OnFormClosed(e);
        }

        [STAThread]
        static void Main(string[] args)
        {
            System.Windows.Forms.Application.Run(new ViewerForm(args[0]));
        }
    }
}
