/*
 * Each frame, places this object locally by the offset-table rule that CarView uses in manual
 * mode, using the Block of the CarView on its parent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Qualatra
{
    public class PlaneView : MonoBehaviour
	{
        public List<OffsetView> offsetsView;

        /// <summary>
        /// Stays null until Update finds a CarView on the parent and copies its block.
        /// </summary>
        private Block block;

        private float _f;
        private int _i;


        private void SetOffsetView()
        {
            // The main block uses the first entry. Horizontal blocks use their board row, and
            // vertical blocks use the entry whose key is nearest their y.
            if(block.isMain)
            {
                transform.localPosition = offsetsView[0].offsetVec3;
            }
            else if(block.direction == Block.DIRECTION.Horizontal)
            {
                // The index is ij[0] divided by cols (the board row) and must stay below offsetsView.Count.
                transform.localPosition = offsetsView[block.ij[0] / Grid.instance.cols].offsetVec3;
            }
            else if(block.direction == Block.DIRECTION.Vertical)
            {
                _f = float.MaxValue;
                _i = -1;
                for(int i = 0; i < offsetsView.Count; i++)
                {
                    if(Mathf.Abs(block.transform.position.y - offsetsView[i].key) < _f)
                    {
                        _i = i;
                        _f = Mathf.Abs(block.transform.position.y - offsetsView[i].key);
                    }
                }

                transform.localPosition = offsetsView[_i].offsetVec3;
            }
        }

        private void Update()
        {
            // While the block is unknown, the frame only tries to fetch it. The offset is first
            // applied on a later frame, and the fetch is tried again each frame until a CarView is
            // found.
            if(null == block)
            {
                CarView cv = transform.parent.GetComponent(typeof(CarView)) as CarView;

                if(null != cv)
                {
                    block = cv.block;
                }
                return;
            }

            SetOffsetView();
        }
    }
}
