/*
 * Each frame pins the object at a fixed world-space offset from its parent, by default 0.05 units
 * below it, overriding its own movement.
 */
#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 0414

using UnityEngine;

namespace DartWheelGame
{
	public class DWGForcePosition : MonoBehaviour 
	{
		internal Transform thisTransform;
		
		private void Start()
		{
			thisTransform = transform;
		}
		
		public Vector3 relativePosition = new Vector3(0f, -.05f, 0f);
		private void Update()
		{
			thisTransform.position = thisTransform.parent.position + relativePosition;
		}
	}
}
