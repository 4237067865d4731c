/*
 * Shows one surprise chosen at random from this box's children while the static isOpened flag is
 * set. Dragging turns the box about y, and a mostly vertical swipe longer than 3.17 world units
 * starts an endless upward drift. A release inside touchAnimButton steps to the surprise's next
 * animation and plays its sound. Input points are swapped in x and y for two of the Constructor's
 * view indices. Audio follows the SoundsActive preference every frame, even while the box is
 * closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Qualatra
{
    public class MagicBoxSurprises : MonoBehaviour
	{
        /// <summary>
        /// Reset to false in OnEnable and cleared by LevelCompletedButton. While it is false,
        /// Update only syncs audio.
        /// </summary>
        public static bool isOpened;
        public Transform touchAnimButton;

        public static GameObject magicBoxCamera;

        [SerializeField] private GameObject _obj;
        [SerializeField] private Animation _anim;
        [SerializeField] private AudioSource _audio;

        [SerializeField] private List<string> _animNames;
        [SerializeField] private int _animIndex;

        [SerializeField] private Vector3 _v3;
        [SerializeField] private Vector3 _start;
        [SerializeField] private Vector3 _current;
        [SerializeField] private Vector3 _rotation;
        [SerializeField] private Vector3 _tmpV3;

        /// <summary>
        /// True from press to release. It gates the drag rotation in Update.
        /// </summary>
        private bool _wasTouch;
        private Rect _rect;

        private static MagicBoxSurprises _instance;
		public static MagicBoxSurprises Instance
		{
			get
			{
				return _instance;
			}
		}


		/// <summary>
		/// Enabling closes the box and takes the current rotation as the base for later drags.
		/// </summary>
		private void OnEnable()
        {
            isOpened = false;
            _wasTouch = false;

            _rotation = transform.localRotation.eulerAngles;

            magicBoxCamera = GameObject.Find("CAMERA MAGIC BOX VIEW");
        }

        private void Awake()
        {
            // A second instance destroys itself, so Instance keeps the first one.
            if(null != _instance)
            {
                DestroyImmediate(gameObject);
                return;
            }

            _instance = this;

            touchAnimButton = GameObject.Find("MagicBox Animation Button").transform;
        }

        /// <summary>
        /// Does nothing once a surprise is chosen, so repeated calls from Update keep the same one.
        /// It then lists every animation state name on the surprise and starts with the last one.
        /// </summary>
        public void SetRandomCurrentSurprise()
        {
            if(null != _obj)
            {
                return;
            }

            _obj = transform.GetChild(UnityEngine.Random.Range(0, transform.childCount)).gameObject;
            _obj.SetActive(true);

            _audio = _obj.GetComponent<AudioSource>();
            _anim = _obj.GetComponent<Animation>();
            if(null != _anim)
            {
                if(null == _animNames)
                {
                    _animNames = new List<string>();
                }
                else
                {
                    _animNames.Clear();
                }

                foreach(AnimationState state in _anim)
                {
                    _animNames.Add(state.name);
                }
                // Starting at the last index means the first Action wraps to index 0.
                _animIndex = _animNames.Count - 1;

                _anim.Play(_animNames[_animIndex]);
            }
        }

        private void Update()
        {
            if(null != _audio)
            {
                // The default of 1 treats a missing preference as sounds on.
                if(PlayerPrefs.GetInt("SoundsActive", 1) == 1)
                {
                    _audio.enabled = true;
                }
                else
                {
                    _audio.enabled = false;
                }
            }

            if(!isOpened)
            {
                return;
            }

            if(_wasTouch)
            {
                // The y angle is the base plus the horizontal drag times 17.17. For example, a
                // drag from x = 1 to x = 0.5 adds 8.585 degrees. The base is updated on release,
                // so the next drag carries on from where this one stopped.
                transform.localRotation = Quaternion.Euler(new Vector3(_rotation.x, _rotation.y + (_start.x - _current.x) * 17.17f, _rotation.z));
            }

            // The surprise is chosen on the first frame the box is open.
            SetRandomCurrentSurprise();

            CheckInput();


            if(null == _anim || null == _animNames)
            {
                return;
            }

            if(_animNames.Count == 0)
            {
                return;
            }

            // When the current animation stops it is started again, so it plays in a loop until
            // Action changes it.
            if(_anim.IsPlaying(_animNames[_animIndex]))
            {
                return;
            }

            _anim.Play(_animNames[_animIndex]);
        }

        public GameObject GetCurrentSurprise()
        {
            return _obj;
        }

        private void ReverseStartInputIfNeeded()
        {
            // For view index 1 or 3, x and y are swapped so that swipes follow the rotated camera.
            // All three Reverse methods use the same rule.
            switch(Constructor.instance.ViewIndex)
            {
                case 0:
                case 2:
                    break;
                case 1:
                case 3:
                    _tmpV3 = _start;
                    _start.x = _tmpV3.y;
                    _start.y = _tmpV3.x;
                    break;
            }
        }

        private void ReverseCurrentInputIfNeeded()
        {
            switch(Constructor.instance.ViewIndex)
            {
                case 0:
                case 2:
                    break;
                case 1:
                case 3:
                    _tmpV3 = _current;
                    _current.x = _tmpV3.y;
                    _current.y = _tmpV3.x;
                    break;
            }
        }

        private void ReverseEndInputIfNeeded()
        {
            switch(Constructor.instance.ViewIndex)
            {
                case 0:
                case 2:
                    break;
                case 1:
                case 3:
                    _tmpV3 = _v3;
                    _v3.x = _tmpV3.y;
                    _v3.y = _tmpV3.x;
                    break;
            }
        }

        /// <summary>
        /// Press and move events only record points and return. Only a release goes on to the
        /// button hit test below.
        /// </summary>
        private void CheckInput()
        {
            if(Input.touchCount > 0)
            {
                if(Input.GetTouch(0).phase.Equals(TouchPhase.Ended))
                {
                    _v3 = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    ReverseEndInputIfNeeded();

                    _rotation = transform.localRotation.eulerAngles;

                    // A swipe counts when the vertical distance beats the horizontal one and is
                    // more than 3.17. For example, from (0,0) to (1,4): 1 < 4 and 4 > 3.17, so the
                    // box flies.
                    if(Mathf.Abs(_start.x - _v3.x) < Mathf.Abs(_v3.y - _start.y) && Mathf.Abs(_v3.y - _start.y) > 3.17f)
                    {
                        // The running flight is stopped before a new one starts, so only one drift
                        // loop runs at a time.
                        StopCoroutine("FlyCoRoutine");
                        StartCoroutine("FlyCoRoutine");
                    }

                    _wasTouch = false;
                }
                else
                {
                    if(Input.GetTouch(0).phase.Equals(TouchPhase.Began))
                    {
                        _start = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                        ReverseStartInputIfNeeded();
                        // The drag starts at the press, not where the last one ended.
                        _current = _start;

                        _wasTouch = true;
                    }
                    else if(Input.GetTouch(0).phase.Equals(TouchPhase.Moved))
                    {
                        _current = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                        ReverseCurrentInputIfNeeded();

                    }
                    return;
                }
            }
            else
            {
                // The mouse path matches the touch path: button up is the release, button down is
                // the press, and held is a move.
                if(Input.GetMouseButtonUp(0))
                {
                    _v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    ReverseEndInputIfNeeded();

                    _rotation = transform.localRotation.eulerAngles;

                    if(Mathf.Abs(_start.x - _v3.x) < Mathf.Abs(_v3.y - _start.y) && Mathf.Abs(_v3.y - _start.y) > 3.17f)
                    {
                        StopCoroutine("FlyCoRoutine");
                        StartCoroutine("FlyCoRoutine");
                    }

                    _wasTouch = false;
                }
                else
                {
                    if(Input.GetMouseButtonDown(0))
                    {
                        _start = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        ReverseStartInputIfNeeded();
                        // The drag starts at the press, not where the last one ended.
                        _current = _start;

                        _wasTouch = true;
                    }
                    else if(Input.GetMouseButton(0))
                    {
                        _current = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        ReverseCurrentInputIfNeeded();

                    }
                    return;
                }
            }


            // The hit test uses the release point after its axis swap. A swipe that ends on the
            // button both starts the flight and steps the animation.
            _rect = new Rect(touchAnimButton.position.x - touchAnimButton.localScale.x * 0.5f, touchAnimButton.position.y - touchAnimButton.localScale.y * 0.5f, touchAnimButton.localScale.x, touchAnimButton.localScale.y);
            if(_rect.Contains(new Vector3(_v3.x, _v3.y, 0f)))
            {
                Action();
            }
        }

        /// <summary>
        /// Steps to the next animation name and wraps at the end. With three names, index 2 goes to
        /// 0. Sound plays only when the preference is on.
        /// </summary>
        private void Action()
        {
            if(null == _anim || null == _animNames)
            {
                return;
            }

            if(_animNames.Count == 0)
            {
                return;
            }

            _animIndex++;
            if(_animIndex >= _animNames.Count)
            {
                _animIndex = 0;
            }

            _anim.Play(_animNames[_animIndex]);

            if(null != _audio)
            {
                if(PlayerPrefs.GetInt("SoundsActive", 1) == 1)
                {
                    _audio.Play();
                }
            }
        }

        /// <summary>
        /// Raises the box by 0.00025 local units at most once per wait. It never ends by itself and
        /// stops only through StopCoroutine or when the coroutine is shut down.
        /// </summary>
        private IEnumerator FlyCoRoutine()
        {
            while(true)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.00025f, transform.localPosition.z);
                yield return new WaitForSeconds(0.01f);
            }
        }
    }
}
