/*
 * Serializable value pair of two Unity Vector2 fields, whose ToString prints both with labels.
 */
using UnityEngine;
using System;

namespace CustomDataTypes
{
	[Serializable]
	public struct Vector2_2
	{
		public Vector2_2( Vector2 v1, Vector2 v2 )
		{
			this.v1 = v1;
			this.v2 = v2;
		}
		public override string ToString()
		{
			return "v1: " + v1 + " v2: " + v2;
		}

		public Vector2 v1;
		public Vector2 v2;
	}
}
