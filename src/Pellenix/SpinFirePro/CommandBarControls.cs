/*
 * Declares the viewer's COM command-bar, event and reader-document types so the plugin can call
 * into the viewer. They are declared here rather than embedded from the viewer's interop assembly,
 * so that a managed host, such as the stand-in viewer, can implement them. The Guid attributes give
 * the interface IDs the viewer must recognise. A collection of controls hands out items typed as
 * the base control interface, and the button and popup interfaces derive from it. DispId values and
 * marshaling attributes must match the viewer's type library for calls to reach the right members.
 */
using System;
using System.Collections;
using System.Reflection;


using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace Pellenix.SpinFirePro
{
    // declaration Pellenix.SpinFirePro.SFControlType
    public enum SFControlType
    {
        /// <summary>
        /// These values cross COM as plain integers, so they must stay equal to the viewer's own
        /// numbering.
        /// </summary>
        sfControlTypeButton = 1,
        sfControlTypePopup = 2,
    } // end enum SFControlType

    // declaration Pellenix.SpinFirePro.SFButtonStyle
    public enum SFButtonStyle
    {
        sfStyleButtonDefault = 0,
        sfStyleButtonCaption = 1,
        sfStyleButtonIcon = 2,
        /// <summary>
        /// 3 is the sum of the caption value 1 and the icon value 2.
        /// </summary>
        sfStyleButtonCaptionAndIcon = 3,
    }

    // declaration Pellenix.SpinFirePro.ISFCommandBarButton
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("DD6EBEE8-14D0-11DA-B3A4-0013D4071C31")]
    public interface ISFCommandBarButton : ISFCommandBarControl
    {
        /// <summary>
        /// Redeclares the base Caption with the same DispId 3 and BSTR marshaling, so it can be
        /// reached through a button reference.
        /// </summary>
        string Caption
        {
            [System.Runtime.InteropServices.DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispId(3)]
            set;
        }

        SFButtonStyle Style
        {
            [System.Runtime.InteropServices.DispId(201)]
            get;
            [param: In]
            [System.Runtime.InteropServices.DispId(201)]
            set;
        }

        object Picture
        {
            // Write-only: the picture is passed as a VARIANT and cannot be read back through this
            // interface.
            [System.Runtime.InteropServices.DispId(202)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    } // end interface ISFCommandBarButton

    // declaration Pellenix.SpinFirePro.ISFCommandBarControls
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("DD6EBEE6-14D0-11DA-B3A4-0013D4071C31")]
    public interface ISFCommandBarControls : IEnumerable
    {
        /// <summary>
        /// IndexerName gives the C# indexer the COM name item, and DispId 0 makes it the
        /// collection's default member.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("item")]
        ISFCommandBarControl this[[In] int Index]
        {
            [System.Runtime.InteropServices.DispId(0)]
            [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.Interface)]
            get;
        }

        int Count
        {
            [System.Runtime.InteropServices.DispId(1)]
            get;
        }

        /// <summary>
        /// All four arguments are optional VARIANTs, so callers may leave out any of them; the
        /// result comes back typed as the base control interface and needs a cast to reach button
        /// or popup members.
        /// </summary>
        [DispId(100)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISFCommandBarControl Add([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Type, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object ID, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Caption, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object before);
    } // end interface ISFCommandBarControls

    // declaration Pellenix.SpinFirePro.ISFCommandBarControl
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("DD6EBEE7-14D0-11DA-B3A4-0013D4071C31")]
    public interface ISFCommandBarControl
    {
        bool BeginGroup
        {
            [DispId(1)]
            get;
            [param: In]
            [DispId(1)]
            set;
        }

        string Caption
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(3)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(3)]
            set;
        }

        /// <summary>
        /// ID has only a getter, so the plugin can read a control's identifier but not change it.
        /// </summary>
        int ID
        {
            [DispId(8)]
            get;
        }
    } // end interface ISFCommandBarControl

    // declaration Pellenix.SpinFirePro.ISFCommandBarPopup
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("DD6EBEE9-14D0-11DA-B3A4-0013D4071C31")]
    public interface ISFCommandBarPopup : ISFCommandBarControl
    {
        SFCommandBar CommandBar
        {
            // Returns the popup's own command bar as a COM interface pointer.
            [DispId(200)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    // declaration Pellenix.SpinFirePro._ISFApplicationEvents_CommandBarExecuteEventHandler
    public delegate void _ISFApplicationEvents_CommandBarExecuteEventHandler([System.Runtime.InteropServices.InAttribute()] int ctrlID);

    // declaration Pellenix.SpinFirePro.SFProItemType
    public enum SFProItemType
    {
        /// <summary>
        /// Zero stands for an item whose type is not recognised; the item-pick and item-select
        /// handlers receive one of these values together with the item's ID as a BSTR.
        /// </summary>
        sfproUnknownItemType = 0,
        sfproXViewPartType = 1,
        sfproXViewMarkupType = 2,
        sfproXViewReferenceFrameType = 3,
        sfproDXViewDrawingType = 4,
        sfproDXViewMarkupType = 5,
        sfproDXViewLayerType = 6,
        sfproXViewFrameType = 7,
        sfproXViewViewportType = 8,
        sfproDXViewPointType = 9,
    } // end enum SFProItemType

    // declaration Pellenix.SpinFirePro._ISFApplicationEvents_ItemPickEventHandler
    public delegate void _ISFApplicationEvents_ItemPickEventHandler([In] SFProItemType ItemType, [In] [MarshalAs(UnmanagedType.BStr)] string itemID);

    // declaration Pellenix.SpinFirePro._ISFApplicationEvents_ItemSelectEventHandler
    public delegate void _ISFApplicationEvents_ItemSelectEventHandler([In] SFProItemType ItemType, [In] [MarshalAs(UnmanagedType.BStr)] string itemID);


    // declaration Pellenix.SpinFirePro.ISFReaderDocument
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("B5805FAB-FDB6-425C-9076-260430E189F9")]
    [DefaultMember("Name")]
    public interface ISFReaderDocument
    {
        /// <summary>
        /// The viewer object comes back as a bare IDispatch, so its members can only be reached
        /// late-bound, for example through dynamic or reflection.
        /// </summary>
        [DispId(100)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetViewerObject();
    }	
} // end namespace
