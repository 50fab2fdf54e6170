/*
 * Stores a position as three mutable floats in a class, and converts to and from a UnityEngine
 * Vector3 by copying the components in either direction.
 */
using UnityEngine;

namespace Haunted
{
	public class Vector3Class
	{
		private float			x_;
		private float			y_;
		private float			z_;

		public float x
		{
			get { return x_; }
			set { x_ = value; }
		}
		public float y
		{
			get { return y_; }
			set { y_ = value; }
		}
		public float z
		{
			get { return z_; }
			set { z_ = value; }
		}

		public Vector3 value
		{
			get { return new Vector3( x_ , y_ , z_ ); }
			set
			{
				x_	= value.x;
				y_	= value.y;
				z_	= value.z;
			}
		}
	}
}
