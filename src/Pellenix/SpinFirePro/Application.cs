/*
 * Declares the rest of the viewer's application object model that the plugin calls: the
 * application with its command bars, active document and events, and the command bar types. The
 * viewer hands in objects that implement them; its collections count from 1. The Guid values stand
 * in for the viewer's type library, which is not at hand.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace Pellenix.SpinFirePro
{
    // declaration Pellenix.SpinFirePro._ISFApplicationEvents_RClickActionEventHandler
    public delegate void _ISFApplicationEvents_RClickActionEventHandler([In] [MarshalAs(UnmanagedType.BStr)] string action, [In] [MarshalAs(UnmanagedType.BStr)] string itemID);

    // declaration Pellenix.SpinFirePro.SFCommandBarControls
    [ComImport]
    [Guid("E2B75062-B111-4CD7-AEC0-F7C6BCD2272E")]
    public interface SFCommandBarControls : ISFCommandBarControls
    {
    }

    // declaration Pellenix.SpinFirePro.SFCommandBar
    [ComImport]
    [Guid("6BD096A9-DB23-4D7C-9860-F1E87FB80D3D")]
    public interface SFCommandBar
    {
        SFCommandBarControls Controls
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    // declaration Pellenix.SpinFirePro.SFCommandBars
    [ComImport]
    [Guid("1AABD661-858F-48D3-A1E4-995F0F5F0F8F")]
    public interface SFCommandBars
    {
        [IndexerName("item")]
        SFCommandBar this[[In] int Index]
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    // declaration Pellenix.SpinFirePro.Application
    [ComImport]
    [Guid("C1C0E61C-16F3-4404-B461-7FAC7840CF05")]
    public interface Application
    {
        /// <summary>
        /// The viewer's interface language as a Windows language ID, 1033 for English.
        /// </summary>
        int Language
        {
            get;
        }

        SFCommandBars CommandBars
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        int GetUniqueCommandBarID();

        /// <summary>
        /// The document shown, an ISFReaderDocument for a 3D scene.
        /// </summary>
        object ActiveDocument
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        event _ISFApplicationEvents_CommandBarExecuteEventHandler CommandBarExecute;

        event _ISFApplicationEvents_ItemPickEventHandler ItemPick;

        event _ISFApplicationEvents_ItemSelectEventHandler ItemSelect;

        event _ISFApplicationEvents_RClickActionEventHandler RClickAction;
    }
} // end namespace
