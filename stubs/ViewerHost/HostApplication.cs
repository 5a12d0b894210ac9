/*
 * Stand-in for the 3D CAD viewer that hosts the add-in: not the viewer, only the part of its
 * application object that the add-in calls. Command bar 1 is the main menu bar, command bar 2 a
 * tool bar; a click on one of their buttons raises CommandBarExecute with the button's id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Pellenix.SpinFirePro;

namespace ViewerHost
{
    public class HostApplication : Pellenix.SpinFirePro.Application, SFCommandBars
    {
        private SceneDocument document;
        private readonly List<CommandBar> bars = new List<CommandBar>();
        private int lastID = 1000;

        public HostApplication(SceneDocument document, MenuStrip menu, ToolStrip toolbar)
        {
            this.document = document;
            bars.Add(new CommandBar(this, menu));
            bars.Add(new CommandBar(this, toolbar));
        }

        public int Language => 1033; // English

        public SFCommandBars CommandBars => this;

        public SFCommandBar this[int Index] => bars[Index - 1];

        public int GetUniqueCommandBarID()
        {
            return ++lastID;
        }

        public object ActiveDocument => document;

        /// <summary>
        /// Closes the document; the viewer then has no active document.
        /// </summary>
        public void CloseDocument()
        {
            document = null;
        }

        public event _ISFApplicationEvents_CommandBarExecuteEventHandler CommandBarExecute;
        public event _ISFApplicationEvents_ItemPickEventHandler ItemPick;
        public event _ISFApplicationEvents_ItemSelectEventHandler ItemSelect;
        public event _ISFApplicationEvents_RClickActionEventHandler RClickAction;

        public void Execute(int id)
        {
            CommandBarExecute?.Invoke(id);
        }

        public void RightClick(string partID)
        {
            RClickAction?.Invoke("RIGHT_MOUSE_ON_PART", partID);
        }

        /// <summary>
        /// Selects the part and, while the view picks points, picks the centre of its box.
        /// </summary>
        public void LeftClick(string partID)
        {
            ItemSelect?.Invoke(SFProItemType.sfproXViewPartType, partID);
            if (document.View.Pick(int.Parse(partID)))
                ItemPick?.Invoke(SFProItemType.sfproXViewPartType, partID);
        }
    }

    /// <summary>
    /// A menu bar, tool bar or popup's drop-down, with its controls.
    /// </summary>
    public class CommandBar : SFCommandBar, SFCommandBarControls
    {
        private readonly HostApplication app;
        private readonly ToolStrip strip;
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        public CommandBar(HostApplication app, ToolStrip strip)
        {
            this.app = app;
            this.strip = strip;
        }

        public SFCommandBarControls Controls => this;

        public int Count => controls.Count;

        public ISFCommandBarControl this[int Index] => controls[Index - 1];

        public IEnumerator GetEnumerator()
        {
            return controls.GetEnumerator();
        }

        /// <summary>
        /// Appends a button or a popup; the add-in only ever asks for the end, before = -1.
        /// </summary>
        public ISFCommandBarControl Add(object Type, object ID, object Caption, object before)
        {
            CommandBarControl control = new CommandBarControl(app, strip, (SFControlType)Type, (int)ID, (string)Caption);
            controls.Add(control);
            return control;
        }
    }

    public class CommandBarControl : ISFCommandBarButton, ISFCommandBarPopup
    {
        private readonly ToolStrip strip;
        private readonly ToolStripItem item;
        private bool beginGroup;

        public CommandBarControl(HostApplication app, ToolStrip strip, SFControlType type, int id, string caption)
        {
            this.strip = strip;
            ID = id;
            if (type == SFControlType.sfControlTypePopup || strip is MenuStrip || strip is ToolStripDropDown)
                item = new ToolStripMenuItem(caption);
            else
                item = new ToolStripButton(caption);

            if (type == SFControlType.sfControlTypePopup)
                CommandBar = new CommandBar(app, ((ToolStripMenuItem)item).DropDown);
            else
                item.Click += (sender, e) => app.Execute(id);
            strip.Items.Add(item);
        }

        public int ID { get; }

        public string Caption
        {
            get { return item.Text; }
            set
            {
                item.Text = value;
                strip.PerformLayout();
            }
        }

        public bool BeginGroup
        {
            get { return beginGroup; }
            set
            {
                if (value && !beginGroup)
                    strip.Items.Insert(strip.Items.IndexOf(item), new ToolStripSeparator());
                beginGroup = value;
            }
        }

        // The two enums number caption 1, icon 2 and both 3 alike.
        public SFButtonStyle Style
        {
            get { return (SFButtonStyle)item.DisplayStyle; }
            set { item.DisplayStyle = (ToolStripItemDisplayStyle)value; }
        }

        /// <summary>
        /// The path of an icon file.
        /// </summary>
        public object Picture
        {
            set { item.Image = new Icon((string)value).ToBitmap(); }
        }

        public SFCommandBar CommandBar { get; }
    }
}
