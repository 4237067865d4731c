/*
 * Keeps one music AudioSource alive across scene loads and starts or stops it each frame from a
 * saved on/off setting and the loaded scene. Awake keeps the first instance and reads the setting;
 * Update then applies it.
 */
using UnityEngine;

namespace PrilaRen {
    public class MusicController : MonoBehaviour {
	
		public static MusicController instance;
		public int[] LevelSceneNumber;
		public string[] LevelSceneNames;
		public bool canPlayInAnyScene = false; 
		public bool stopPrefabFromOptions = false;
		private int musicActive = 1;
		
		void Awake(){
			if(null != instance)
			{
				// A later copy removes itself at once, so the static instance stays the first one.
				DestroyImmediate (this.gameObject);
				return;
			}
			instance = this;
			
			GameObject[] musicObjects = GameObject.FindGameObjectsWithTag("QualatraMusic"); 
			if(musicObjects.Length > 1) 
				Destroy (this.gameObject);
			
		    DontDestroyOnLoad (transform.gameObject);
			// A missing key defaults to 1 (music on); any other stored value turns it off.
			musicActive = PlayerPrefs.GetInt("MusicActive", 1);
			if(musicActive == 1){
				stopPrefabFromOptions = false;
			}else{
				stopPrefabFromOptions = true;
			}
		}
		
		void Update () {
			bool canPlay = false;
			if(!stopPrefabFromOptions)
			{
				if(!canPlayInAnyScene){
					// Either a number or a name match counts, and both lists are checked.
					foreach (int levelSceneNumber in LevelSceneNumber) {
						if (Application.loadedLevel == levelSceneNumber) {
							if(!GetComponent<AudioSource>().isPlaying){
								GetComponent<AudioSource> ().Play ();
							}
						   canPlay = true;
						}
					}
		
					foreach (string levelSceneName in LevelSceneNames) {
						if (Application.loadedLevelName == levelSceneName) {
							if(!GetComponent<AudioSource>().isPlaying){
								GetComponent<AudioSource> ().Play ();
							}
							canPlay = true;
						}
					}
		
					// Stops only when neither list matched this frame.
					if((!canPlay) && (GetComponent<AudioSource>().isPlaying)){
						GetComponent<AudioSource >().Stop ();
					}
				}else{
					if(!GetComponent<AudioSource>().isPlaying){
						GetComponent<AudioSource> ().Play ();
					}
					canPlay = true;
				}
				
			}else{
				if(GetComponent<AudioSource>().isPlaying){
					GetComponent<AudioSource >().Stop ();
				}
				
				canPlay = false;
			}
			
			// This runs even when music is off: outside these four scenes the object is destroyed.
			if(Application.loadedLevelName!="InApp_Entry_Page" && 
				Application.loadedLevelName!="InApp_Game_Finish_Scene" && 
				Application.loadedLevelName!="InApp_Level_Manager" && 
				Application.loadedLevelName!="InApp_Unblock_Me")
			{
				DestroyImmediate (this.gameObject);
			}
		}
	}
}
