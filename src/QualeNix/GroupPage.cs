/*
 * Eases the group page toward targetPos each frame. targetPos starts at the initial position, and
 * PrevNextButton shifts it one page width at a time.
 */
using UnityEngine;

namespace QualeNix
{
	public class GroupPage : MonoBehaviour
	{
		public Vector3 targetPos;
		
		// Use this for initialization
		void Start ()
		{
			Init ();
		}
		
		// = = = = = = = = = = = = = = = = = = =
		
		void Init()
		{
			targetPos = transform.position;
		}
		
		// = = = = = = = = = = = = = = = = = = =
		
		void Update ()
		{
			transform.position = Vector3.Lerp (transform.position, targetPos, Time.deltaTime * LevelManager.instance.groupPagesSpeed);
		}
	}
}
