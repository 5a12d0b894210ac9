/*
 * COM interop declaration of a mutable 3D point; each coordinate's getter and setter share one
 * dispatch ID (x 1, y 2, z 3).
 */
using System;
using System.Runtime.InteropServices;

namespace Pellenix.XView3D
{
	[ComImport]
	[Guid("D17F85F5-5AAE-4002-8770-D90DA916936F")]
	public interface ISF_Point
	{
		double x
		{
			[DispId(1)]
			get;
			[DispId(1)]
			[param: In]
			set;
		}

		double y
		{
			[DispId(2)]
			get;
			[DispId(2)]
			[param: In]
			set;
		}

		double z
		{
			[DispId(3)]
			get;
			[DispId(3)]
			[param: In]
			set;
		}
	}
}
