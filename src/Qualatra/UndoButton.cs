/*
 * Reverses the last move in Grid.moves on a tap, a click or the left arrow, using the same hit
 * test as SolverButton. The button is dimmed when there is nothing to undo or the grid is
 * Finished. After each undo it resets SolverButton's needToSolve and index, so the next hint is
 * solved from the restored board.
 */
using UnityEngine;

using LibTools;

namespace Qualatra {
    public class UndoButton : MonoBehaviour
    {

        public static UndoButton instance;

        Rect rect;

        public Camera cam;

        Vector3 touchPoint;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            CheckActive();
            CheckSelection();
        }

        void CheckActive()
        {
            Color currColor = GetComponent<Renderer>().material.color;
            // Dimmed when there is no grid, no move history or a Finished grid.
            if (null == Grid.instance || 0 == Grid.instance.moves.Count || Grid.instance.state == Grid.STATE.Finished)
            {
                currColor.a = 0.5f;
            }
            else
            {
                currColor.a = 1f;
            }

            GetComponent<Renderer>().material.SetColor("_Color", currColor);
        }

        void CheckSelection()
        {
            // Input is ignored when there is nothing to undo, the state is past Running, or the
            // tutorial hand plays.
            if (
                null == Grid.instance ||
                0 == Grid.instance.moves.Count ||
                Grid.STATE.Running < Grid.instance.state ||
                Hand.IsHandEnabled()
                )
            {
                return;
            }

            // GetKeyDown fires once per key press.
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                Action();
                return;
            }

            if (0 < Input.touchCount)
            {
                if (Input.GetTouch(0).phase.Equals(TouchPhase.Began))
                {
                    touchPoint = cam.ScreenToWorldPoint(Input.GetTouch(0).position);
                }
                else
                {
                    return;
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                touchPoint = cam.ScreenToWorldPoint(Input.mousePosition);
            }
            else
            {
                return;
            }

            // Hit box centred on the button and sized by its local scale; z is ignored.
            rect = new Rect(
                transform.position.x - transform.localScale.x * 0.5f,
                transform.position.y - transform.localScale.y * 0.5f,
                transform.localScale.x,
                transform.localScale.y
            );

            if (rect.Contains(new Vector3(touchPoint.x, touchPoint.y, 0)))
            {
                Action();
            }
        }

        void Action()
        {
            if (Grid.instance.moves.Count <= 0)
            {
                return;
            }
            // Sent only when there is a move to undo.
            SendMessage("ButtonActionStart", SendMessageOptions.DontRequireReceiver);

            // Undo subtracts the stored offset: a horizontal move of +2 that left a block at x 3
            // puts it back at x 1.
            Move m = Grid.instance.moves[Grid.instance.moves.Count - 1];

            if (m.block.direction == Block.DIRECTION.Horizontal)
            {
                m.block.transform.position = new Vector3(m.block.transform.position.x - m.vector, m.block.transform.position.y, m.block.transform.position.z);
            }
            else
            {
                m.block.transform.position = new Vector3(m.block.transform.position.x, m.block.transform.position.y - m.vector, m.block.transform.position.z);
            }
            m.block.SetIJ();
            Grid.instance.moves.RemoveAt(Grid.instance.moves.Count - 1);

            // The solution no longer matches the board, so the next SolverButton press solves
            // again and overwrites this index.
            SolverButton.instance.needToSolve = true;
            SolverButton.instance.index = 0;

            Vector3 endTouchPosition = m.block.transform.position;
            m.block.SetCurrTouchPos(endTouchPosition);
            if (m.block.direction == Block.DIRECTION.Horizontal)
            {
                // The drag starts where the block stood before the undo (its current spot plus
                // vector) and ends at its restored spot.
                m.block.SetStartedTouchPos(new Vector3(endTouchPosition.x + m.vector, endTouchPosition.y, endTouchPosition.z));
            }
            else
            {
                m.block.SetStartedTouchPos(new Vector3(endTouchPosition.x, endTouchPosition.y + m.vector, endTouchPosition.z));
            }

            m.block.MoveBlock(false);
            Block.lastTouchedBlock = m.block;
        }
    }
}
