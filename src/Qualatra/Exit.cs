/*
 * Positions the exit marker in the last column of a clamped board row at half a cell's size,
 * reading geometry Grid.instance sets in Awake, which is why Init waits for Start.
 */
using UnityEngine;

namespace Qualatra
{
	public class Exit : MonoBehaviour 
	{
		public static Exit instance;
		public int rowIndex;

		// Use this for initialization
		void Awake () 
		{
			instance = this;
		}

		// Use this for initialization
		void Start () 
		{
			Init ();
		}

		void Init()
		{
			rowIndex = Mathf.Clamp (rowIndex, 0, Grid.instance.rows - 1);
			// With rowIndex 2, y lands 2.5 cells below the top edge.
			this.transform.position = new Vector3(Grid.instance.lowerRightPoint.position.x - (Grid.instance.cellWidth * 0.5f),
			                                      Grid.instance.upperLeftPoint.position.y - (Grid.instance.cellHeight * (rowIndex + 0.5f)),
			                                      this.transform.position.z);
			this.transform.localScale = new Vector3(Grid.instance.cellWidth * 0.5f, Grid.instance.cellHeight * 0.5f, 0.1f);
		}
	}
}
