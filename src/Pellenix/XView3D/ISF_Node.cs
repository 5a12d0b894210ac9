/*
 * COM interop declaration of a model node exposing its name, volume, hidden and assembly flags,
 * bounds and children, each member bound to a fixed dispatch ID.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pellenix.XView3D
{
	[ComImport]
	[Guid("44E6CD9A-C0D1-40E2-B016-59D288D0598F")]
	public interface ISF_Node
	{
		string Name
		{
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(104)]
		double GetVolume([In] double precision);

		[DispId(121)]
		bool IsHidden();

		[DispId(125)]
		bool IsAssembly();

		/// <summary>
		/// Returns nothing; the bounds are passed back through the caller's point objects, relative
		/// to the given reference frame.
		/// </summary>
		[DispId(170)]
		void GetMinMax([In] [MarshalAs(UnmanagedType.Interface)] SF_Point pIminP, [In] [MarshalAs(UnmanagedType.Interface)] SF_Point pImaxP, [In] [MarshalAs(UnmanagedType.Interface)] SF_ReferenceFrame pIrf);

		int ChildrenCount
		{
			[DispId(1610743866)]
			get;
		}

		/// <summary>
		/// Each child arrives as an untyped IDispatch object that callers must cast.
		/// </summary>
		[IndexerName("ChildItem")]
		object this[[In] int index]
		{
			[DispId(1610743867)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
	}
}
