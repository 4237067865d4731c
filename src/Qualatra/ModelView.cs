/*
 * Init replaces the parent CarView's baby with a new copy of one of modelViews, parents it here,
 * and passes this view's orientation to the copy's RandomView. The model is random while the
 * Constructor is missing or disabled. Otherwise the Constructor's carViewIndex chooses it.
 */
using System;
using UnityEngine;

namespace Qualatra
{
    public class ModelView : MonoBehaviour
	{
        public enum VIEW_TYPE
        {
            Up,
            Right,
            Down,
            Left
        }


        public GameObject[] modelViews;

        public ModelView.VIEW_TYPE viewType;

        private int _modelIndex;

        private CarView _parentCarView;
        public CarView ParentCarView
        {
            get
            {
                return _parentCarView;
            }
        }


        public void Init()
        {
            // An empty or null array returns early and leaves the existing baby in place.
            if(null == modelViews || modelViews.Length < 1)
            {
                return;
            }

            _parentCarView = GetComponentInParent<CarView>();

            if(null == _parentCarView)
            {
                return;
            }

            // The old model is destroyed first, so the car holds only one baby.
            if(null != _parentCarView.baby)
            {
                DestroyImmediate(_parentCarView.baby.gameObject);
                _parentCarView.baby = null;
            }

            // Without a Constructor, or while it is disabled, a random model is picked. Otherwise
            // carViewIndex is clamped into range.
            _modelIndex = ((null == Constructor.instance || !Constructor.instance.isEnabled) ? UnityEngine.Random.Range(0, modelViews.Length) : Mathf.Clamp(Constructor.instance.carViewIndex, 0, modelViews.Length - 1));

            _parentCarView.baby = Instantiate(modelViews[_modelIndex]).transform;
            _parentCarView.baby.parent = transform;

            RandomView rv = _parentCarView.baby.GetComponent<RandomView>();
            if(null != rv)
            {
                // The cast gives Up 0, Right 1, Down 2 and Left 3, which RandomView reduces mod 4.
                rv.Init((int)viewType);
            }
        }
    }
}
