/*
 * Evaluates a point on a linear, quadratic or cubic Bezier curve, with the degree set by the
 * constructor used. GetVector dispatches on that degree; t is not clamped, t = 0 gives the first
 * control point and t = 1 the last.
 */
using System;
using UnityEngine;

public class Bezier
{
	private enum Type
	{
		None = 0, Linear, Quadratic, Cubic,
	}

	private Vector3 p0;
	private Vector3 p1;
	private Vector3 p2;
	private Vector3 p3;
	private Type curveType;

	/// <summary>
	/// Leaves the type at None, for which GetVector returns Vector3.zero.
	/// </summary>
	protected Bezier() { }


	public Bezier(Vector3 v0, Vector3 v1)
	{
		curveType = Type.Linear;
		p0 = v0;
		p1 = v1;
	}
	
	public Bezier (Vector3 v0, Vector3 v1, Vector3 v2)
	{
		curveType = Type.Quadratic;
		p0 = v0;
		p1 = v1;
		p2 = v2;
	}
	
	public Bezier (Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
	{
		curveType = Type.Cubic;
		p0 = v0;
		p1 = v1;
		p2 = v2;
		p3 = v3;
	}

	#region Production methods

	public Vector3 GetVector (float t)
	{
		switch (curveType)
		{
			case Type.Linear: 
				return GetVectorLinear (t);
			
			case Type.Quadratic: 
				return GetVectorQuadratic (t);
			
			case Type.Cubic: 
				return GetVectorCubic (t);
		}

		return Vector3.zero;
	}


	private Vector3 GetVectorLinear (float t)
	{
		return ((1f - t) * p0) + (t * p1);
	}

	private Vector3 GetVectorQuadratic (float t)
	{
		// Bernstein weights; at t = 0.5 this gives 0.25*p0 + 0.5*p1 + 0.25*p2.
		Vector3 vec = (p0 * (1f - t) * (1f - t)) + (p1 * 2f * t * (1f - t)) + (p2 * t * t);
		return vec;
	}

	private Vector3 GetVectorCubic (float t)
	{
		Vector3 vec = (p0*(1f-t)*(1f-t)*(1f-t)) + (p1*t*(1f-t)*(1f-t)*3f) + (p2*t*t*(1f-t)*3f) + (p3*t*t*t);
		return vec;
	}


	#endregion
	




}
