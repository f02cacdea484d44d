/*
 * A serializable four-corner quad with positions and texture coordinates, ordered bottom-left,
 * bottom-right, top-right, top-left. FullScreen gives the unit square 0 to 1 at depth 0.1, with
 * UVs equal to its xy. Mul and MulTRS return transformed copies whose texcoords are unchanged.
 */
using System;
using UnityEngine;

namespace RENNOTIA.GFX
{
	[Serializable] public struct Quad
	{
		public static Quad FullScreen 
		{ 
			get 
			{
				return new Quad()
				{
					blPosition = new Vector3(0f, 0f, 0.1f),
					brPosition = new Vector3(1f, 0f, 0.1f),
					trPosition = new Vector3(1f, 1f, 0.1f),
					tlPosition = new Vector3(0f, 1f, 0.1f),

					blTexcoord = new Vector2(0f, 0f),
					brTexcoord = new Vector2(1f, 0f),
					trTexcoord = new Vector2(1f, 1f),
					tlTexcoord = new Vector2(0f, 1f)

				};
			}
		}
		public Vector3 blPosition;
		public Vector3 brPosition;
		public Vector3 trPosition;
		public Vector3 tlPosition;


		public Vector2 blTexcoord;
		public Vector2 brTexcoord;
		public Vector2 trTexcoord;
		public Vector2 tlTexcoord;
		

		/// <summary>
		/// MultiplyPoint applies the full 4x4 matrix including the perspective divide, so it suits
		/// projection matrices.
		/// </summary>
		public static Quad Mul(Matrix4x4 matrix, Quad quad)
		{
			return new Quad
			{
				blTexcoord = quad.blTexcoord,
				brTexcoord = quad.brTexcoord,
				trTexcoord = quad.trTexcoord,
				tlTexcoord = quad.tlTexcoord,

				blPosition = matrix.MultiplyPoint(quad.blPosition),
				brPosition = matrix.MultiplyPoint(quad.brPosition),
				trPosition = matrix.MultiplyPoint(quad.trPosition),
				tlPosition = matrix.MultiplyPoint(quad.tlPosition),
			};
		}

		/// <summary>
		/// MultiplyPoint3x4 ignores the bottom row, so it is cheaper but correct only for affine
		/// translate-rotate-scale matrices.
		/// </summary>
		public static Quad MulTRS(Matrix4x4 matrix, Quad quad)
		{
			return new Quad
			{
				blTexcoord = quad.blTexcoord,
				brTexcoord = quad.brTexcoord,
				trTexcoord = quad.trTexcoord,
				tlTexcoord = quad.tlTexcoord,

				blPosition = matrix.MultiplyPoint3x4(quad.blPosition),
				brPosition = matrix.MultiplyPoint3x4(quad.brPosition),
				trPosition = matrix.MultiplyPoint3x4(quad.trPosition),
				tlPosition = matrix.MultiplyPoint3x4(quad.tlPosition),
			};
		}

	}
}
