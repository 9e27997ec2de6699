/*
 * Spins the object around its local Z axis while FlagRotate is set. It turns counter-clockwise
 * when FlagLeft is set and clockwise otherwise.
 */
using UnityEngine;

public class RotateControl : MonoBehaviour 
{
	public bool FlagRotate = false;
	public bool FlagLeft = false;
	
    /// <summary>
    /// The value is in degrees per frame, not per second, so the spin speed depends on the frame
    /// rate.
    /// </summary>
    public float m_pfRotate_Speed = 5f;
	
	// Update is called once per frame
	void Update () 
	{
		if(FlagRotate)
		{
			if(FlagLeft)
			{
				transform.Rotate(Vector3.forward, m_pfRotate_Speed);
			}
			else
			{
				transform.Rotate(Vector3.forward, -m_pfRotate_Speed);
			}
		}
	}

    public void SetRotate(bool flag)
    {
        FlagRotate = flag;
    }
}
