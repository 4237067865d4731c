/*
 * Init gets a view index from ModelView. Depending on the Constructor's cameraOrientationIndex and
 * whether the block has 2 or 3 cells, it may turn the index by 2. Positions and rotations can turn
 * apart, so they are chosen from separate indices. It then applies the fixed scale and puts one
 * randomly chosen texture on all renderers. After Init, Update applies the chosen local position
 * again on every frame.
 */
using System;
using UnityEngine;

namespace Qualatra
{
    public class RandomView : MonoBehaviour
	{
        public Renderer[] renderers;
        public Texture[] textures;

        [Header("There are 4 orientation of view with index [0, 1, 2, 3].")]
        public Vector3[] localPositions;
        public Vector3[] localRotations;

        public Vector3 localScale;

        /// <summary>
        /// Flips which indices are turned for 2-cell blocks under camera orientations 1 and 3.
        /// </summary>
        public bool isReadableAfterNextCameraRotation;

        private int _textureIndex;

        private int _positionIndex;
        /// <summary>
        /// Holds the index used for position and is then reused for the rotation index.
        /// </summary>
        private int _index2;

        private bool wasInit;

        private ModelView _modelView;


        private void Awake()
        {
            wasInit = false;
        }

        private void InitModelView()
        {
            _modelView = GetComponentInParent<ModelView>();
        }

        /// <summary>
        /// Returns 2 or 3 only for blocks of that length. A missing model view, car or block, or
        /// any other length, gives 0, which Init treats as neither length.
        /// </summary>
        private int BlockCountCells()
        {
            if(null == _modelView)
            {
                return 0;
            }

            if(null == _modelView.ParentCarView)
            {
                return 0;
            }

            if(null == _modelView.ParentCarView.block)
            {
                return 0;
            }

            if(_modelView.ParentCarView.block.countCells < 2 || 3 < _modelView.ParentCarView.block.countCells)
            {
                return 0;
            }

            if(_modelView.ParentCarView.block.countCells == 2)
            {
                return 2;
            }
            if(_modelView.ParentCarView.block.countCells == 3)
            {
                return 3;
            }

            return 0;
        }

        public void Init(int index)
        {
            wasInit = true;

            InitModelView();

            // In C# the remainder of a negative number stays negative, so -1 gives -1. The clamps
            // below then map it to 0.
            _index2 = index = index % 4;

            // Position and rotation can split. For example, orientation 0 with a 3-cell block and
            // index 1 turns the rotation to 3 and leaves the position at 1. Orientation 1 with a
            // 2-cell block, index 0 and the flag off turns both to 2.
            switch(Constructor.instance.cameraOrientationIndex)
            {
                case 0:
                    if(BlockCountCells() == 3 && index % 2 == 1)
                    {
                        index = (index + 2) % 4;
                    }
                    break;
                case 1:
                    if(BlockCountCells() == 2)
                    {
                        if((index % 2 == 0 && !isReadableAfterNextCameraRotation) || ((index == 1 || index == 3) && isReadableAfterNextCameraRotation))
                        {
                            _index2 = (index + 2) % 4;
                            index = (index + 2) % 4;
                        }
                    }
                    else
                    {
                        index = (index + 2) % 4;
                    }
                    break;
                case 2:
                    if(BlockCountCells() == 2 || ((BlockCountCells() == 3) && (index == 0 || index == 2)))
                    {
                        if(BlockCountCells() == 2)
                        {
                            _index2 = (index + 2) % 4;
                        }

                        index = (index + 2) % 4;
                    }
                    break;
                case 3:
                    if(BlockCountCells() == 2)
                    {
                        if((index % 2 != 0 && !isReadableAfterNextCameraRotation) || ((index == 0 || index == 2) && isReadableAfterNextCameraRotation))
                        {
                            _index2 = (index + 2) % 4;
                            index = (index + 2) % 4;
                        }
                    }
                    break;
            }


            // Both indices are clamped to their arrays, so shorter arrays reuse their last entry.
            _positionIndex = Mathf.Clamp(_index2, 0, localPositions.Length - 1);
            transform.localPosition = localPositions[_positionIndex];


            _index2 = Mathf.Clamp(index, 0, localRotations.Length - 1);
            transform.localRotation = Quaternion.Euler(localRotations[_index2]);


            transform.localScale = localScale;

            // With no renderers assigned, all child renderers are used, including inactive ones.
            if(null == renderers || renderers.Length == 0)
            {
                renderers = GetComponentsInChildren<Renderer>(true);
            }
            if(null == renderers || renderers.Length == 0)
            {
                return;
            }


            // With no textures assigned, the first renderer's current main texture is used, so the
            // look stays as it was.
            if(null == textures || textures.Length == 0)
            {
                textures = new Texture[1];
                textures[0] = renderers[0].material.GetTexture("_MainTex");
            }
            if(null == textures || textures.Length == 0)
            {
                return;
            }

            _textureIndex = UnityEngine.Random.Range(0, textures.Length);

            foreach(Renderer r in renderers)
            {
                // Reading Renderer.material gives each renderer its own material copy, so the
                // texture change does not reach the shared material.
                r.material.SetTexture("_MainTex", textures[_textureIndex]);
            }
        }

        private void Update()
        {
            if(!wasInit)
            {
                return;
            }


            // This runs every frame, so any other change to the local position is overwritten.
            transform.localPosition = localPositions[_positionIndex];
        }
    }
}
