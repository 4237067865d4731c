/*
 * Keeps a car model lined up with its Block each frame and drives the random animations and sounds
 * of its child model, baby. Update first destroys this object if the block is gone, then places it
 * by SetOffsetView, either from the offsetsView table or by mapping the block's position from the
 * grid's point rectangle into its corner rectangle. When nothing is playing, or an idle has run
 * past its random time, a random roll picks a start interaction, a reply or an idle clip. The pick
 * goes through _RandomAnim, which writes currAnimName, and the Play, CrossFade and Blend wrappers
 * then play that name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Qualatra
{
    public class CarView : MonoBehaviour
	{
        public enum Orientype
        {
            None,
            Up,
            Right,
            Down,
            Left
        }

        public bool isCarEnabled = true;

        public GameObject mainBlockEffect;

        public GameObject startPrefab;
        public GameObject movePrefab;
        public GameObject stopPrefab;
        public GameObject hornPrefab;

        public GameObject moveSound;

		public List<OffsetView> offsetsView;

		public Vector3 offsetVector = Vector3.zero;

        public CarView.Orientype orientype;

        public string moveFrontAnimName;
        public string moveBackAnimName;

        public Block block;

        public Transform baby;
        public Renderer planeView;

        public List<string> idleAnims;
        public List<string> moveAnims;
        public List<string> interactionAnimsStart;
        public List<string> interactionAnimsReply;
        public List<string> exitAnims;
        public string currAnimName;

        private Vector3 vec3;
        private int _i;
        private float _f;

        private float _idleTime;
        private float _idleValue;

        public const float CUSTOM_PERCENTS_LIMIT_LEFT = 0.55f;
        public const float CUSTOM_PERCENTS_LIMIT_RIGHT = 0.88f;
        public const float DEFAULT_PERCENTS_LIMIT_LEFT = 0.11f;
        public const float DEFUALT_PERCENTS_LIMIT_RIGHT = 0.22f;
        private float _percentsLimitLeft;
        private float _percentsLimitRight;
        private float _zPos;

        public GameObject splashAquascooterEffect;
        private AnimationClip _tmpAnimClip;


        private void Awake()
        {
            // Auto-offset mode writes this stored depth back, so the car keeps its starting z
            // whatever the block's z is.
            _zPos = transform.position.z;
        }

        public void SetOffsetView()
        {
            // Manual mode uses a block position plus a table offset. Auto mode works out a whole
            // position from the grid's reference points.
            if(!Grid.instance.isAutoCarViewOffset)
            {
                if(block.isMain)
                {
                    // The main block always uses the first table entry.
                    vec3 = offsetsView[0].offsetVec3;
                }
                else if(block.direction == Block.DIRECTION.Horizontal)
                {
                    // Horizontal blocks choose their offset by board row: for example ij[0] = 7
                    // with 6 cols gives index 1. The index must stay below offsetsView.Count.
                    vec3 = offsetsView[block.ij[0] / Grid.instance.cols].offsetVec3;
                }
                else if(block.direction == Block.DIRECTION.Vertical)
                {
                    // Picks the entry whose key is closest to the block's y. The test is a strict
                    // <, so on a tie the earlier entry wins.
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

                    vec3 = offsetsView[_i].offsetVec3;
                }

                transform.position = block.transform.position + vec3;
            }
            else
            {
                vec3 = transform.position;

                // The x fraction is worked out across the point rectangle and then scaled into the
                // corner rectangle. For example, points at 0 and 10 with the block at 2.5 give
                // 0.25, and corners at -4 and 4 then give -4 + 8 × 0.25 = -2, plus offsetVector.x.
                vec3.x = Grid.instance.lowerRightPoint.position.x - Grid.instance.upperLeftPoint.position.x;
                vec3.x = (block.transform.position.x - Grid.instance.upperLeftPoint.position.x) / vec3.x;
                vec3.x = (Grid.instance.cornerBottomRight.position.x - Grid.instance.cornerTopLeft.position.x) * vec3.x;
                vec3.x = Grid.instance.cornerTopLeft.position.x + vec3.x + offsetVector.x;

                // y is measured upward from the lower-right point and laid out from the
                // bottom-right corner, the mirror of the x steps above.
                vec3.y = Grid.instance.upperLeftPoint.position.y - Grid.instance.lowerRightPoint.position.y;
                vec3.y = (block.transform.position.y - Grid.instance.lowerRightPoint.position.y) / vec3.y;
                vec3.y = (Grid.instance.cornerTopLeft.position.y - Grid.instance.cornerBottomRight.position.y) * vec3.y;
                vec3.y = Grid.instance.cornerBottomRight.position.y + vec3.y + offsetVector.y;

                vec3.z = _zPos;

                transform.position = vec3;
            }
        }

        private void Update()
        {
            if(null == block)
            {
                // Returns right away, so no later step touches an object that was just destroyed.
                DestroyImmediate(gameObject);
                return;
            }

			// This runs every frame, so the car follows the block while it moves.
			SetOffsetView();

            if(!isCarEnabled)
            {
                // The car is enabled again through the Constructor on every frame that the flag is
                // false.
                Constructor.instance.EnableCarView(this, true);
            }

            // The audio and animation logic below needs a baby model that has an Animation
            // component.
            if(null == baby || null == baby.GetComponent<Animation>())
            {
                return;
            }

            // Volume is set by which clip is loaded: 0.5 for the background loop and 1 for the
            // snow and splash one-shots.
            if(null != GetComponent<AudioSource>() && GetComponent<AudioSource>().enabled)
            {
                if(GetComponent<AudioSource>().clip == Grid.instance.babiesBgAudioClip)
                {
                    GetComponent<AudioSource>().volume = 0.5f;
                }
                else if(GetComponent<AudioSource>().clip == Grid.instance.snowImpactAudioClip)
                {
                    GetComponent<AudioSource>().volume = 1f;
                }
                else if(GetComponent<AudioSource>().clip == Grid.instance.splashAudioClip)
                {
                    GetComponent<AudioSource>().volume = 1f;
                }
            }

            // Once the grid is Finished, no new animation is picked and the current one plays out.
            if(Grid.instance.state != Grid.STATE.Finished)
            {
                // IsPlayingAnims also writes the playing idle name into currAnimName, and the
                // wrap-mode check below reads that name.
                if(!baby.GetComponent<Animation>().isPlaying || (IsPlayingAnims(idleAnims) && Time.time - _idleTime > _idleValue))
                {
                    _tmpAnimClip = baby.GetComponent<Animation>().GetClip(currAnimName);
                    // A current clip whose wrap mode is not Default or Loop moves the limits to
                    // 0.55 and 0.88: start 55%, reply 33%, idle 12%. Otherwise they are 0.11 and
                    // 0.22: start 11%, reply 11%, idle 78%.
                    if(null != _tmpAnimClip
						&& _tmpAnimClip.wrapMode != WrapMode.Default
						&& _tmpAnimClip.wrapMode != WrapMode.Loop)
                    {
                        _percentsLimitLeft = CUSTOM_PERCENTS_LIMIT_LEFT;
                        _percentsLimitRight = CUSTOM_PERCENTS_LIMIT_RIGHT;
                    }
                    else
                    {
                        _percentsLimitLeft = DEFAULT_PERCENTS_LIMIT_LEFT;
                        _percentsLimitRight = DEFUALT_PERCENTS_LIMIT_RIGHT;
                    }

                    _f = UnityEngine.Random.Range(0f, 1f);
                    // If the start list can't be played, the second test fails because _f is below
                    // the left limit, so the roll falls through to the idle branch.
                    if(_f < _percentsLimitLeft && CrossFadeRandomAnim(interactionAnimsStart))
                    {
                        // Both timers start. Each one checks the current season once its delay
                        // ends, so only a matching season plays its sound.
                        StartCoroutine(SummerSplashAudio(2.1f));
                        StartCoroutine(WinterSnowImpactAudio(1.1f));
                    }
                    else if(_percentsLimitLeft <= _f && _f < _percentsLimitRight)
                    {
                        CrossFadeRandomAnim(interactionAnimsReply);
                    }
                    else
                    {
                        if(null != GetComponent<AudioSource>() && GetComponent<AudioSource>().enabled)
                        {
                            // The background loop is put back only once a one-shot clip has
                            // finished, so a splash or snow sound is never cut off.
                            if(GetComponent<AudioSource>().clip != Grid.instance.babiesBgAudioClip)
                            {
                                if(!GetComponent<AudioSource>().isPlaying)
                                {
                                    GetComponent<AudioSource>().Stop();
                                    GetComponent<AudioSource>().clip = Grid.instance.babiesBgAudioClip;
                                    GetComponent<AudioSource>().loop = true;
                                    GetComponent<AudioSource>().Play();
                                }
                            }
                        }
                        CrossFadeRandomAnim(idleAnims);
                        _idleTime = Time.time;
                        // The idle lasts between 3.11 and 8.28 seconds before the next roll.
                        _idleValue = UnityEngine.Random.Range(0f, 1f) * 5.17f + 3.11f;
                    }
                }
            }
        }

        /// <summary>
        /// After the delay, in summer only, the splash clip replaces the current clip as a
        /// one-shot.
        /// </summary>
        private IEnumerator SummerSplashAudio(float sec)
        {
            yield return new WaitForSeconds(sec);

            if(null != GetComponent<AudioSource>() && GetComponent<AudioSource>().enabled
                && Seasons.CURRENT_SEASON_STRING == Seasons.SUMMER)
            {
                GetComponent<AudioSource>().Stop();
                GetComponent<AudioSource>().clip = Grid.instance.splashAudioClip;
                GetComponent<AudioSource>().loop = false;
                GetComponent<AudioSource>().Play();
            }
        }

        /// <summary>
        /// After the delay, in winter only, the snow impact clip replaces the current clip as a
        /// one-shot.
        /// </summary>
        private IEnumerator WinterSnowImpactAudio(float sec)
        {
            yield return new WaitForSeconds(sec);

            if(null != GetComponent<AudioSource>() && GetComponent<AudioSource>().enabled
                && Seasons.CURRENT_SEASON_STRING == Seasons.WINTER)
            {
                GetComponent<AudioSource>().Stop();
                GetComponent<AudioSource>().clip = Grid.instance.snowImpactAudioClip;
                GetComponent<AudioSource>().loop = false;
                GetComponent<AudioSource>().Play();
            }
        }

        /// <summary>
        /// Returns true for the first name in the list that is playing and records it as
        /// currAnimName. It returns false with no baby or Animation, or with a null or empty list.
        /// </summary>
        public bool IsPlayingAnims(List<string> animsList)
        {
            if(null == baby || null == baby.GetComponent<Animation>() || null == animsList || 0 == animsList.Count)
            {
                return false;
            }

            foreach(var i in animsList)
            {
                if(baby.GetComponent<Animation>().IsPlaying(i))
                {
                    currAnimName = i;
                    return true;
                }
            }

            return false;
        }

		public bool PlayRandomAnim(List<string> animsList)
        {
            if(null == baby || null == baby.GetComponent<Animation>())
            {
                return false;
            }
            
            if(_RandomAnim(animsList))
            {
                baby.GetComponent<Animation>().Play(currAnimName);
            }
            else
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Exit animations cross-fade in at once. Others are queued to start after what is playing
		/// now.
		/// </summary>
		public bool CrossFadeRandomAnim(List<string> animsList)
        {
            if(null == baby || null == baby.GetComponent<Animation>())
            {
                return false;
            }
            
            if(_RandomAnim(animsList))
            {
                if(exitAnims.Contains(currAnimName))
                {
                    baby.GetComponent<Animation>().CrossFade(currAnimName, Seasons.instance.crossFadeAnimation);
                }
                else
                {
                    baby.GetComponent<Animation>().CrossFadeQueued(currAnimName, Seasons.instance.crossFadeAnimation);
                }
            }
            else
            {
                return false;
            }

            return true;
        }

		public bool BlendRandomAnim(List<string> animsList)
        {
            if(null == baby || null == baby.GetComponent<Animation>())
            {
                return false;
            }
            
            if(_RandomAnim(animsList))
            {
                baby.GetComponent<Animation>().Blend(currAnimName);
            }
            else
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Picks a random name and re-rolls while it matches currAnimName, but only for lists with
		/// more than two names. With one or two names a repeat is allowed. It sets currAnimName
		/// without playing it.
		/// </summary>
		private bool _RandomAnim(List<string> animsList)
        {
            if(null == baby || null == animsList || 0 == animsList.Count)
            {
                return false;
            }
            
            string picked;
            bool isSame;
            do
            {
                // The int form of Random.Range leaves out its upper bound, so the index is always
                // from 0 to Count - 1.
                picked = animsList[UnityEngine.Random.Range(0, animsList.Count)];
                isSame = (picked == currAnimName);
            } while(isSame && animsList.Count > 2);

            currAnimName = picked;

            return true;
        }
    }
}
