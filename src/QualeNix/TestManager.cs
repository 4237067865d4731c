/*
 * Holds no state or behaviour; its only member is an empty constructor.
 */
using UnityEngine;

namespace QualeNix
{

	public class TestManager : MonoBehaviour
	{
	
	public TestManager ()
	{
	}
}

}
