/*
 * Declares the viewer's 3D view and the types its scene calls take: the point the plugin creates
 * itself, the reference frames and the view with its picking, scene and markup calls. The Guid
 * values stand in for the viewer's type library, which is not at hand.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Pellenix.XView3D
{
	/// <summary>
	/// A point that the plugin creates and the viewer fills.
	/// </summary>
	public class SF_Point : ISF_Point
	{
		public double x { get; set; }

		public double y { get; set; }

		public double z { get; set; }
	}

	[ComImport]
	[Guid("6ACFCB88-8FA2-49FD-8B62-1AD04F8FD457")]
	public interface SF_ReferenceFrame
	{
	}

	[ComImport]
	[Guid("A32E16D0-0F12-4D5E-8AD5-8ACB465C6F07")]
	public interface SF_ReferenceFrames
	{
		[IndexerName("item")]
		SF_ReferenceFrame this[[In] int index]
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[Guid("F74AEF88-39D6-4D24-9F77-AB3EE00CAC09")]
	public interface XView
	{
		/// <summary>
		/// "POINTS" makes the next click on a part pick a point, "NONE" ends picking.
		/// </summary>
		void PickingType([In] [MarshalAs(UnmanagedType.BStr)] string type);

		/// <summary>
		/// The point last picked, an ISF_Point.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object PickGetPoint();

		void Refresh();

		[return: MarshalAs(UnmanagedType.Interface)]
		ISF_Node SceneGetRootNode();

		[return: MarshalAs(UnmanagedType.Interface)]
		ISF_Node SceneGetNodeFromID([In] int id);

		/// <summary>
		/// A new markup of the given kind, such as "Note", not yet in the scene.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object SceneCreateMarkup([In] [MarshalAs(UnmanagedType.BStr)] string type);

		void SceneInsertMarkup([In] [MarshalAs(UnmanagedType.IDispatch)] object markup);

		SF_ReferenceFrames ReferenceFrames
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
