/*
 * Requires a WorldCreator on the same object and has DataManager initialise game data at Start.
 */
using UnityEngine;

#region Main Structure
[RequireComponent (typeof(WorldCreator))]
[DisallowMultipleComponent()]
public class Worlds : MonoBehaviour
{

		// Use this for initialization
		void Start ()
		{
				DataManager.instance.InitGameData ();
		}
}

#endregion
