/*
 * Tints a TextMesh and/or SpriteRenderer on this object from colorList. Start picks the index, at
 * random if startRandom, and applies that color at once. Each unpaused frame counts time up to
 * changeTime, then advances the index and eases the shown color toward it. While paused, the
 * indexed color is set directly every frame.
 */
#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 0414

using UnityEngine;

namespace DartWheelGame
{
	public class DWGAnimateColors : MonoBehaviour 
	{
		public float changeTime = 1f;
		public float changeSpeed = 1f;
		public bool isLooping = true;
		
		public bool startRandom = true;
		
		public Color[] colorList;
		public int colorIndex;
		
		public float changeTimeCount;
		
		public bool isPaused = false;
		
		public void Start()
		{
			if(startRandom)
			{
				// Integer Random.Range excludes its max, so four colors give an index of 0 to 3.
				colorIndex = Mathf.FloorToInt(Random.Range(0, colorList.Length));
			}
			
			SetColor();
		}
		
		public void Update()
		{
			if(!isPaused)
			{
				if(changeTime > 0)
				{
					if(changeTimeCount < changeTime)
					{
						changeTimeCount += Time.deltaTime;
					}
					else
					{
						changeTimeCount = 0f;
						
						if(colorIndex < colorList.Length-1)
						{
							colorIndex += 1;
						}
						else
						{
							// Without looping, the index stays on the last color.
							if(isLooping)
							{
								colorIndex = 0;
							}
						}
					}
				}
				
				TextMesh tm = GetComponent<TextMesh>();
				SpriteRenderer rend = GetComponent<SpriteRenderer>();
				
				if(tm)
				{
					// Lerp eases rather than landing: at changeSpeed 1 and 60 fps, each frame
					// closes about a sixtieth of the remaining gap.
					tm.color = Color.Lerp(tm.color, colorList[colorIndex], changeSpeed * Time.deltaTime);
				}
				if(rend)
				{
					rend.color = Color.Lerp(rend.color, colorList[colorIndex], changeSpeed * Time.deltaTime);
				}
			}
			else
			{
				SetColor();
			}
		}
		
		public void SetColor()
		{
			TextMesh tm = GetComponent<TextMesh>();
			SpriteRenderer rend = GetComponent<SpriteRenderer>();
			
			if(tm)
			{
				tm.color = colorList[colorIndex];
			}
			if(rend)
			{
				rend.color = colorList[colorIndex];
			}
		}
	}
}
