/*
 * Declares the viewer's markup note: a text with an extra text, pointing at a point of the scene
 * from where it stands. The Guid value stands in for the viewer's type library, which is not at hand.
 */
using System;
using System.Runtime.InteropServices;

namespace Pellenix.mg
{
	[ComImport]
	[Guid("08F6C843-207F-4858-AE64-A7AF655CC914")]
	public interface SF_MarkupNote
	{
		void SetText([In] [MarshalAs(UnmanagedType.BStr)] string text);

		void SetXText([In] [MarshalAs(UnmanagedType.BStr)] string text);

		void SetPoint([In] double x, [In] double y, [In] double z);

		void SetPosition([In] double x, [In] double y, [In] double z);

		bool StayFront
		{
			set;
		}
	}
}
